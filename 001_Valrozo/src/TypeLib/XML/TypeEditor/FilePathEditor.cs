/*
 * A path cell editor for XML schema attribute values that picks files through an open-file dialog.
 * SetSchemaObject reads the dialog filter from the attribute's lp_fdlg appinfo elements.
 * ShowEditorWindow chooses the starting folder from the current value, a directory remembered
 * across all instances, or the project path. IsValidInput checks the entered file reference before
 * the base validation.
 */
using System;
using System.Xml;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Schema;
using System.IO;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Ctls;
using Valrozo.CYREZA.Ctls.Table.UI;
using Valrozo.CYREZA.Ctls.Table.UI.Editor;
using Valrozo.CYREZA.Ctls.Table.UI.Renderer;
using Valrozo.CYREZA.IO;

using Edit = Valrozo.Ctls.DesPage.Edit;
using Valrozo.Ctls.DesPage.Edit.XML;
using Valrozo.Main;

namespace Valrozo.TypeLib.XML.TypeEditor
{
	public class FilePathEditor : CxPathEditor
	{
		#region Constructor
		public FilePathEditor(Type aReferredType) : base(aReferredType)
		{
			L_Init();
		}
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		public override void L_Dispose()
		{
			if (!L_IsDisposed)
			{
				base.L_Dispose();
				m_fileDlgFilter = null;
			}
		}

		#region Component Designer generated code
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void L_Init()
		{
			components = new System.ComponentModel.Container();

			m_fileDlgFilter = null;
		}
		#endregion

		#endregion Constructor

		public override void SetSchemaObject(XMLSchemaObjectInfo aSchemaObjectInfo, bool onlyRendering)
		{
			base.SetSchemaObject (aSchemaObjectInfo, onlyRendering);
			// Reset for each schema object so a filter from an earlier attribute is not kept.
			m_fileDlgFilter = null;

		
			XmlSchemaAttribute xsdAtt = aSchemaObjectInfo.SchemaObject as XmlSchemaAttribute;
			if (xsdAtt != null)
			{
				System.Collections.ArrayList appInfs = XMLSchemaUtils.GetLAppInfoElements(xsdAtt);
				String key;
				foreach (XmlElement appInf in appInfs)
				{
					if (appInf.LocalName == "lp_fdlg")
					{
						key = null;
						key = appInf.GetAttribute("filterID");
						// GetAttribute returns an empty string for a missing attribute, so the
						// length test covers absence.
						if(key.Length > 0)
						{
							Valrozo.CYREZA.Globalization.ICXTranslator translator = aSchemaObjectInfo.XMLSchema.Translator;
							if (translator!=null)
								m_fileDlgFilter = translator.GetTranslation(key);
						}
						// A translated filterID wins; the literal filter attribute is used only
						// when no translation was found. With several lp_fdlg elements, the last
						// one that yields a filter wins.
						if (m_fileDlgFilter==null || m_fileDlgFilter.Length == 0)
						{
							key = appInf.GetAttribute("filter");
							if(key.Length > 0)
								m_fileDlgFilter = key;
						}
					}
				}
			}
		}

		public override Boolean IsValidInput()
		{
			bool valid = false;

			try
			{
				string text = EditingControl.Text;

				// Empty input skips the file check; a CXStnException from the check or from base
				// validation is shown and the input is reported invalid.
				if(!string.IsNullOrEmpty(text))
					CXIOUtils.CheckFileRef(text, true);

				valid = base.IsValidInput();
			}
			catch(CXStnException e)
			{
				ShowInputErrorMessageBox(e);
			}

			return valid;
		}

		protected override void ShowEditorWindow(bool initByMouse)
		{
			// Set while the modal dialog is open and cleared once it returns.
			ManualStopping = true;
			OpenFileDialog openFileDia = new OpenFileDialog();
			openFileDia.Multiselect = false;
			openFileDia.RestoreDirectory = true;
			// Files that do not exist yet may be chosen.
			openFileDia.CheckFileExists = false;
			openFileDia.Title = CXWinApplication.CurrentApplication.Name
				+ " - "
				+ CXResMan.RM.GetString("dlgXFilePathTitle");

			if (m_fileDlgFilter!=null && m_fileDlgFilter.Length > 0)
			{
				openFileDia.Filter = m_fileDlgFilter;
				openFileDia.FilterIndex = 0;
			}

			// set initial directory
			String pathText = FullPathName;
			// With an empty value, the folder used last by any instance is tried first, then the
			// current project's path.
			if (string.IsNullOrEmpty(pathText))
			{
				if (!string.IsNullOrEmpty(TMP_LASTOPENDIRNAME))
				{
					openFileDia.InitialDirectory = TMP_LASTOPENDIRNAME;
				}
				else
				{
					if (ProjHandler.Inst.CurrentProject != null)
					{
						openFileDia.InitialDirectory = ProjHandler.Inst.CurrentProject.Path;
					}
				}
			}
			else
			{
				// initial directory will be taken from file
				openFileDia.InitialDirectory = null;
				try
				{
					// Splits the project-relative full path into file name and folder; if the path
					// cannot be parsed, the last-used folder is used instead.
					FileInfo fileInfo = new FileInfo(pathText);
					openFileDia.FileName = fileInfo.Name;
					openFileDia.InitialDirectory = fileInfo.DirectoryName;
				}
				catch (System.Exception ex)
				{
					openFileDia.FileName = "";
					openFileDia.InitialDirectory = TMP_LASTOPENDIRNAME;
					CXWAUtil.L_Ignore(ex);
				}
			}

			DialogResult result = openFileDia.ShowDialog(CXWinApplication.CurrentApplication.StartWindow);
			ManualStopping = false;
			if (result == DialogResult.OK)
			{
				string newName = openFileDia.FileName;
				try
				{
					FileInfo fileInfo = new FileInfo(newName);
					// Remembered for the next dialog; a parse failure here still stores the chosen
					// name.
					TMP_LASTOPENDIRNAME = fileInfo.DirectoryName;
				}
				catch (System.Exception ex)
				{
					CXWAUtil.L_Ignore(ex);
				}
				// Stores the name returned by the dialog, not a project-relative path.
				SetValueString(newName);
			}
			openFileDia.Dispose();
		}

		/// <summary>
		/// Static, so the remembered folder is shared by every editor instance.
		/// </summary>
		internal static string TMP_LASTOPENDIRNAME = null;
		private string m_fileDlgFilter;

		/// <summary>
		/// Combines the project path with the entered text; an empty entry stays empty.
		/// </summary>
		private string FullPathName
		{
			get
			{
				var pathText = EditingControl.Text;
				if (!string.IsNullOrEmpty(pathText))
				{
					pathText = CXIOUtils.CombinePaths(ProjHandler.Inst.ProjectPath, pathText);
				}
				return pathText;
			}
		}
	}
}
