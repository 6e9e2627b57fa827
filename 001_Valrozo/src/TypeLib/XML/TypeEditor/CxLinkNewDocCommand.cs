/*
 * A menu command that creates a new document in a CxLinkEditor from a given template file. The
 * command name is built from the template's file name without its extension, so a template
 * "Report.xml" gives "cmdCxNewDocReport". On perform, the document is created only when
 * AppConnector's existing-link-file check returns true. Any exception is shown in a message box
 * and does not leave the method.
 */
using System;
using System.IO;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.Exc;
using Valrozo.Connector;

namespace Valrozo.TypeLib.XML.TypeEditor
{
	public class CxLinkNewDocCommand : CXGenericCommand
	{
		// ========== Instance Variables ========== 

		private CxLinkEditor
			m_editor;

		private FileInfo
			m_templateFile;


		// ======== Constructors ======== 
		public CxLinkNewDocCommand(CxLinkEditor aCxLinkEditor, FileInfo aTemplateFile)
		{
			m_editor = aCxLinkEditor;
			m_templateFile = aTemplateFile;
			L_Init();
		}

		public override void L_Dispose()
		{
			// The guard makes a second disposal do nothing.
			if (!L_IsDisposed)
			{
				base.L_Dispose();

				m_editor = null;
				m_templateFile = null;

			}
		}

		// ======== Initialization ========

		private void L_Init()
		{
			string suffix = m_templateFile.Extension;
			// Extension includes the dot, so its length removes ".xml" as a whole. A name without
			// an extension has an empty Extension and is kept whole.
			string prefix = m_templateFile.Name.Substring(0, (m_templateFile.Name.Length - suffix.Length));
			Name = "cmdCxNewDoc" + prefix;
		}

		// ========== Event Handling ========== 

		public override void perform()
		{
			try
			{
				if (AppConnector.Inst.CheckForExistingLinkFile())
				{
					m_editor.CreateNewDoc(m_templateFile);
				}
			}
			catch (SavePermException ex)
			{
				CXMessageBox.ShowMessage(ex.Message, ex.Explanation);
			}
			catch (CXStnException ste)
			{
				CXMessageBox.ShowAppExceptionError(ste);
			}
			catch (Exception ex)
			{
				CXMessageBox.ShowSysExceptionError(ex);
			}
		}
	}
}
