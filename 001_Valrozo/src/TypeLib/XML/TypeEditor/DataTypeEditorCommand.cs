using Valrozo.CYREZA.Cmd;
using Valrozo.TypeLib.XML.Renderer;

namespace Valrozo.TypeLib.XML.TypeEditor
{
	/// <summary>
	/// Command used in conjunction with the SchemaDataTypeEditor
	/// </summary>
	public class DataTypeEditorCommand : DefaultEditorCommand
	{
		// ========== Instance Variables ========== 

		private string 
			m_qName;

		/// <summary>
		/// Category passed back to the editor on perform so lookups can tell equal display names
		/// apart.
		/// </summary>
		private SchemaDataTypeRenderer.SDTypeCategory 
			m_typeCat;

		// ======== Constructors ======== 

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="anEditor">The TypeEditor</param>
		/// <param name="aValueString">the usability name</param>
		public DataTypeEditorCommand(DefaultEditor anEditor, string aValueString, 
			string aQName, SchemaDataTypeRenderer.SDTypeCategory aTypeCat)
			: base(anEditor, aValueString)
		{
			L_Init();
			m_qName = aQName;
			m_typeCat = aTypeCat;
		}

		// ======== Initialization ========

		private void L_Init()
		{
			// All data type commands share this name; they are told apart by text and category,
			// not by name.
			Name = "cmdTagEditor";
		}

		// ========== Overriden Methods ========== 

		/// <summary>
		/// Sets the DataType in the parentTypeEditor
		/// </summary>
		public override void perform()
		{
			SchemaDataTypeEditor dataRefTagEditor = TypeEditor as SchemaDataTypeEditor;
			if (dataRefTagEditor != null)
			{
				// Base Text is the display name; the editor resolves it back to the qualified name
				// through its command list.
				dataRefTagEditor.SetDataTypeFromUI(base.Text, m_typeCat);
			}
		}

		public string XmlDataTypeName
		{
			get
			{
				return m_qName;
			}
		}

		public SchemaDataTypeRenderer.SDTypeCategory TypeCategory
		{
			get
			{
				return m_typeCat;
			}
		}
	}
}
