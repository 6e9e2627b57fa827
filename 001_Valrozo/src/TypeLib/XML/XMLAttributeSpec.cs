using System.Xml.Schema;

using Valrozo.Model;

namespace Valrozo.TypeLib.XML {
	/// <summary>
	/// A member spec for attributes of
	/// schema elements.
	/// </summary>
	public class XMLAttributeSpec : XMLMemberSpec
	{
		/// <summary>
		/// Create a new member spec for the given schema attribute.
		/// </summary>
		/// <param name="anXmlSchemaAttribute">
		/// The schema attribute described by this spec.
		/// </param>
		/// <param name="aSchema">
		/// The schema the attribute belongs to.
		/// </param>
		public XMLAttributeSpec(
            XmlSchemaAttribute anXmlSchemaAttribute,
            XMLSchema aSchema
        ) : base(anXmlSchemaAttribute, aSchema) {
		} //XMLAttributeSpec

		/// <summary>
		/// Overrides XMLMemberSpec to get the attribute name
		/// </summary>
		public override string Name {
			get {
				return InnerXmlSchemaAttribute.Name;
			}
		} //Name

		/// <summary>
		/// A fixed value makes the attribute read only in the PropertyTableView.
		/// </summary>
		public override bool IsReadOnly {
			get {
				XmlSchemaAttribute schemaAttribute = InnerXmlSchemaAttribute;
				if(schemaAttribute.FixedValue != null
                    && schemaAttribute.FixedValue.Length > 0)
					return true;
				return base.IsReadOnly;
			}
		} //IsReadOnly

		private XmlSchemaAttribute InnerXmlSchemaAttribute {
			get {
				return (XmlSchemaAttribute)XMLSchemaObject;
			}
		} //InnerXmlSchemaAttribute

		/// <summary>
		/// Overrides XMLMemberSpec to get the value of the attribute (or its schema default)
		/// </summary>
		public override object GetValue(object obj) {
            Component attComp = obj as Component;
            if(attComp != null) {
                string attValue = attComp.getXmlAttributeValue(this);
                return ConvertSchemaValueStringToNetValue(attValue);
            } else {
                return null;
            }
		} // GetValue()

		/// <summary>
		/// Overrides XMLMemberSpec to set the value of the attribute
		/// </summary>
		public override bool SetValue(object obj, object aValue) {
            bool isAccepted = false;

            Component attComp = obj as Component;
            if(attComp != null) {
                string attValStr = null;
                if(aValue != null)
                    attValStr = ConvertNetValueToSchemaValueString(aValue);
                isAccepted = attComp.setXmlAttributeValue(this, attValStr);
            }

            return isAccepted;
		} // SetValue()

		/// <summary>
		/// True if the schema gives the attribute a default value
		/// </summary>
		public override bool HasDefaultValue {
			get {
				return InnerXmlSchemaAttribute.DefaultValue != null;
			}
		} // HasDefaultValue

		/// <summary>
		/// The schema default value of the attribute as net value
		/// </summary>
		public override object GetDefaultNetValue() {
			return ConvertSchemaValueStringToNetValue(InnerXmlSchemaAttribute.DefaultValue);
		} // GetDefaultNetValue

		/// <summary>
		/// The schema default value of the attribute as xml string
		/// </summary>
		public override string GetDefaultSchemaValueString() {
			return InnerXmlSchemaAttribute.DefaultValue;
		} // GetDefaultSchemaValueString

        /// <summary>
        /// Writes the appinfo default (lp_att defaultValue) raw into the new component's attribute,
        /// only when it is non-empty. It returns whether anything was written.
        /// </summary>
        internal override bool SetDefaultValue(Component aTargetComp) {
            bool isDone = false;

            string defValStr = GetDefaultValue();
            if(!string.IsNullOrEmpty(defValStr)) {
                isDone = aTargetComp.rawSetXmlAttributeValue(Name, defValStr);
            }

            return isDone;
        }
    } //XMLAttributeSpec
}
