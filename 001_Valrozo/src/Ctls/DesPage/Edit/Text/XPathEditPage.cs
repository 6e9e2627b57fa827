/*
 * Text editing page for XPath expressions that uses a code editor control with an XPath type
 * label. Focus on the control switches help to an XPath editor topic and attaches the design
 * window's shared text context menu.
 */
using System.Windows.Forms;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA;
using Valrozo.Ctls.TWin;
using Valrozo.Model;
using Valrozo.TextEdit;

namespace Valrozo.Ctls.DesPage.Edit.Text
{
	[ CXHelp( "htDesPgXPathEditor" ) ]
	public class XPathEditPage : GenTextEditPage
	{
		#region Member Variables
		/// <summary>
		/// Created lazily on first access and shared by all instances of this page.
		/// </summary>
		private static CXHelpAttribute		sm_textEditCtlHlp				= null;
		#endregion
		#region Windows Designer generated code

		private System.ComponentModel.IContainer components = null;

		#endregion
		public XPathEditPage( Design aDesWin, Component anEditComponent )
			: base( aDesWin, anEditComponent  )
		{
			InitializeComponent();
			L_Init();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components	= new System.ComponentModel.Container();
		}
		#endregion

		#region Administrative methods

		private void L_Init()
		{
		}

		#endregion
		protected override string GetTextTypeLabel()
		{
			return CXResMan.RM.GetString("ctlTextEditXPathLbl");
		}

		protected override GenTextEditor GetNewTextEditor()
		{
			// Called from the base constructor, so it must not depend on this class's fields.
			return new TextEdit.CodeEditor();
		}

		protected override Valrozo.CYREZA.Help.ICXHelpTopic TextEditCtlHelpTopic
		{
			get
			{
				if
					( sm_textEditCtlHlp == null )
					sm_textEditCtlHlp = new CXHelpAttribute( "hfTWinDesXPathEditCtl");

				return sm_textEditCtlHlp;
			}
		}

		protected override void SetContextMenuStrip()
		{
			// The menu instance belongs to the design window; the base page only sets it on focus
			// and clears it on focus loss.
			TextEditor.TextControl.ContextMenuStrip = DesignWin.StnTextEditContextMenu;
		}
	}
}
