using System.Xml;
using System.Xml.Schema;
using Valrozo.CYREZA;
using Valrozo.TypeLib.XML;
using Valrozo.Model.Text;

namespace Valrozo.Model.Query
	{
	/// <summary>
	/// A text file holding XPath query definitions.
	/// </summary>
	public class XPathDefFile : VariableTextFile
	{
		private const string STN_TEMPLATE_FILE = "STN_XPATH.xpath";

		/// <summary>
		/// Constructor called when an instance of this Project Unit is	sucessfully created or 
		/// read from xml.
		/// </summary>
		/// <param name="anXmlNode">
		/// XmlNode object from which the GenProject node will be read. Will be set to null if
		/// the object is not being read from xml.
		/// </param>
		public XPathDefFile(XmlNode anXmlNode, XMLSchema aSchema, XMLTypeDict aTypeDict, bool isDeepCopy) : base(anXmlNode, aSchema, aTypeDict, isDeepCopy) 
		{}
		
		/// <summary>
		/// Constructor called when an instance of this class is created from a schema element.
		/// </summary>
		/// <param name="anXmlSchemaElement">
		/// XmlSchemaElement from which the unit is created.
		/// </param>
		public XPathDefFile(XmlSchemaElement anXmlSchemaElement, XMLSchema aSchema, XmlDocument aTargetXmlDocument) : base(anXmlSchemaElement, aSchema, aTargetXmlDocument)
		{}
		/// <summary>
		/// Called on Disposal of this XPath definition file
		/// </summary>
		public override void L_Dispose()
			{
			if(L_IsDisposed)
				return;
			base.L_Dispose();
			}
		protected override string StnTextTemplateFileName
			{
			get {return STN_TEMPLATE_FILE;}
			}

		/// <summary>
		/// Gives this file type a QueryProcessor instead of the base class's variable-text
		/// processor.
		/// </summary>
		internal override Text.GenVarTextProcessor GetNewVarTextProcessor() 
			{
			return new QueryProcessor(this);
			}

		protected override string StnFullFileName
			{
			get {return "XPath" + ".xpx";}
			}


		/// <summary>
		/// Builds the copy with this unit's schema and type dictionary, and passes true for the
		/// deep-copy flag.
		/// </summary>
		protected override ProjectUnit GetProjectUnitCopy(XmlNode anXmlNode)
			{
			XPathDefFile aUnitCopy = new XPathDefFile(anXmlNode, XMLSchema, TypeDict, true);
			return aUnitCopy;
			}
		}
}
