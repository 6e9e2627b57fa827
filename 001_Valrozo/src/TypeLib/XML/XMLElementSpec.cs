using System.Xml.Schema;

using Valrozo.CYREZA;
using Valrozo.Exc;
using Valrozo.CYREZA.Utils;
using Valrozo.Model;
using Valrozo.Model.Schema;
using Valrozo.TypeLib.XML.Renderer;

namespace Valrozo.TypeLib.XML {
	/// <summary>
	/// A member spec for elements of a
	/// schema elements.
	/// </summary>
	public class XMLElementSpec : XMLMemberSpec
	{
		/// <summary>
		/// Create a new member spec for the given schema element.
		/// </summary>
		/// <param name="anXmlSchemaElement">
		/// The schema element described by this spec.
		/// </param>
		/// <param name="aSchema">
		/// The schema the element belongs to.
		/// </param>
		public XMLElementSpec(
            XmlSchemaElement anXmlSchemaElement,
            XMLSchema aSchema
        ) : base(anXmlSchemaElement, aSchema) {
			L_Init();
		} //XMLElementSpec

        /// <summary>
        /// The dispose method
        /// </summary>
        internal override void L_Dispose() {
            if(!L_IsDisposed) {
                //base call
                base.L_Dispose();
            }
        } //L_Dispose

		/// <summary>
		/// Nothing to initialise; kept so the construction sequence matches other specs.
		/// </summary>
		private void L_Init() {
		} //L_Init

		/// <summary>
		/// Overrides XMLMemberSpec to get the element name
		/// </summary>
		public override string Name {
			get {
				return InnerXmlSchemaElement.Name;
			}
		} //Name

		/// <summary>
		/// a MemberSpec property
		/// as long as the value is not a fixed value the value became editable in the PropertyTableView
		/// if it is a fixed value the value became read only in the PropertyTableView
		/// </summary>
		public override bool IsReadOnly {
			get {
				XmlSchemaElement schemaElement = InnerXmlSchemaElement;
				// Only a non-empty fixed value makes the element read-only; a null or empty
				// FixedValue defers to the base rule.
				if(schemaElement.FixedValue != null 
                    && schemaElement.FixedValue.Length > 0)
					return true;
				return base.IsReadOnly;
			}
		} //IsReadOnly

		private XmlSchemaElement InnerXmlSchemaElement {
			get {
				// The cast assumes the base was constructed with an XmlSchemaElement, which the
				// constructor guarantees.
				return (XmlSchemaElement)XMLSchemaObject;
			}
		} //InnerXmlSchemaElement

		/// <summary>
		/// Overrides XMLMemberSpec to get an element
		/// </summary>
		public override object GetValue(object obj) {
            // A non-Component object yields null instead of an exception.
            Component elmComp = obj as Component;
            if(elmComp != null) {
                string elmValue = elmComp.getXmlValue();
                return ConvertSchemaValueStringToNetValue(elmValue);
            } else {
                return null;
            }
		} // GetValue() 

		/// <summary>
		/// Overrides XMLMemberSpec to set the value of an element
		/// </summary>
		public override bool SetValue(object obj, object aValue) {
            bool isAccepted = false;

            Component elmComp = obj as Component;
            if(elmComp != null) {
                // A null value is passed on as a null string, so the component decides whether
                // clearing is accepted.
                string elmValStr = null;
                if(aValue != null)
                    elmValStr = ConvertNetValueToSchemaValueString(aValue);
                // The result is false when obj is not a Component or when the component rejects
                // the value.
                isAccepted = elmComp.setXmlValue(elmValStr);
            }

            return isAccepted;
		} // SetValue() 
		/// <summary>
		/// Overrides XMLMemberSpec to if the element as a Default value
		/// </summary>
		/// <returns>
		/// True if it is set
		/// </returns>
		public override bool HasDefaultValue {
			get {
				// An empty DefaultValue still counts as a default here, whereas SetDefaultValue
				// ignores empty strings.
				return 
				(
					InnerXmlSchemaElement.DefaultValue != null 
				);
			}
		} // HasDefaultValue
		/// <summary>
		/// Overrides XMLMemberSpec to get the element DefaultValue as net string
		/// </summary>
		/// <returns>
		/// A string DefaultValue 
		/// </returns>
		public override object GetDefaultNetValue() {
			return ConvertSchemaValueStringToNetValue(InnerXmlSchemaElement.DefaultValue);
		} // GetDefaultNetValue
		/// <summary>
		/// Overrides XMLMemberSpec to get the element DefaultValue as xml string
		/// </summary>
		/// <returns>
		/// A xml string DefaultValue 
		/// </returns>
		public override string GetDefaultSchemaValueString() {
			return InnerXmlSchemaElement.DefaultValue;
		} // GetDefaultSchemaValueString
        /// <summary>
        /// Writes the default raw, bypassing setXmlValue, and only when it is non-empty. It returns
        /// whether anything was written.
        /// </summary>
        internal override bool SetDefaultValue(Component aTargetComp) {
            bool isDone = false;

            string defValStr = GetDefaultValue();
            if(!string.IsNullOrEmpty(defValStr)) {
                aTargetComp.RawSetXmlValue(defValStr);
                isDone = true;
            }

            return isDone;
        }
    } //XMLElementSpec
}
