using System.Xml;
using System.Xml.Schema;
using Valrozo.CYREZA;
using Valrozo.TypeLib.XML;

namespace Valrozo.Model.Text
{
	/// <summary>
	/// A RTF based text document that may contain standard placeholder tags.
	/// </summary>
	public class SimpleTextFile : GenTextFile
	{
		private const string STN_TEMPLATE_FILE = "STN_SIMPLETEXT.rtf";

		/// <summary>
		/// Constructor called when an instance of this Project Unit is	sucessfully created or 
		/// read from xml.
		/// </summary>
		/// <param name="anXmlNode">
		/// XmlNode object from which the GenProject node will be read. Will be set to null if
		/// the object is not being read from xml.
		/// </param>
		public SimpleTextFile(XmlNode anXmlNode, XMLSchema aSchema, XMLTypeDict aTypeDict, bool isDeepCopy) : base(anXmlNode, aSchema, aTypeDict, isDeepCopy) 
		{}
		
		/// <summary>
		/// Constructor called when an instance of this class is created from a schema element.
		/// </summary>
		/// <param name="anXmlSchemaElement">
		/// XmlSchemaElement from which the unit is created.
		/// </param>
		public SimpleTextFile(XmlSchemaElement anXmlSchemaElement, XMLSchema aSchema, XmlDocument aTargetXmlDocument) : base(anXmlSchemaElement, aSchema, aTargetXmlDocument)
		{}

		/// <summary>
		/// Called on Disposal of this SimpleText 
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
		/// Returns the text unchanged, so this file type skips the base class's newline handling.
		/// </summary>
		protected override string ConvertNewLineChars(string aText)
			{
			return aText;
			}

		protected override string StnFullFileName
			{
			get {return "SimpleText" + ".rtx";}
			}

		/// <summary>
		/// Builds the copy with this unit's schema and type dictionary, and passes true for the
		/// deep-copy flag.
		/// </summary>
		protected override ProjectUnit GetProjectUnitCopy(XmlNode anXmlNode)
			{
			SimpleTextFile aUnitCopy = new SimpleTextFile(anXmlNode, XMLSchema, TypeDict, true);
			return aUnitCopy;
			}


		}
}
