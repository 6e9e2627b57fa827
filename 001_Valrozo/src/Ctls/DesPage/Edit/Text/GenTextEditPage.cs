/*
 * Shows a component's text in a text editor control and keeps the two in sync in both directions.
 * Edits typed into the control are pushed into the GenTextFile component, and component-side
 * changes from other sources, such as undo and redo, are written back into the control along with
 * a selection chosen from the undo mode. Subclasses supply the editor control, the type label, the
 * help topic and the context menu through virtual members. Focus changes register the editor as
 * the application's active text editor and share the tab-acceptance setting with the design
 * window. The page also acts as a print data provider and reports the caret line and column as
 * status text.
 */
using System.Windows.Forms;
using System.Drawing;
using System;
using System.Drawing.Printing;
using System.Text;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Ctls.TWin;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA.PropStore;
using Valrozo.CYREZA.Print;
using Valrozo.CYREZA.Help;
using Valrozo.Ctls.TWin;
using Valrozo.Model;
using Valrozo.Model.Text;
using Valrozo.Model.Undo.Text;
using Valrozo.TextEdit.Base;
using Valrozo.Print;
using Valrozo.Main;

namespace Valrozo.Ctls.DesPage.Edit.Text
{
	public class GenTextEditPage : GenCmpEditor, I_PrintablePage, I_TextEditingPage, ICXPrintDataProvider
	{
		#region Member Variables

		private Label	  m_lblTextType  = null;
		private static Type STAT_L_ToolBarType = typeof( GenTextEditToolBar );
		/// <summary>
		/// Distance in pixels from the page top to the type label; adjustCtls stacks both controls
		/// below it.
		/// </summary>
		internal static int BORDER_WIDTH_TOP = 10;
		private TextEdit.GenTextEditor m_textEditor = null;

		/// <summary>
		/// Format strings built once in L_Init from resource text plus " {0}", and filled with the
		/// caret line and column by StatusInfo.
		/// </summary>
		private string m_stnFullLineNoText;
		private string m_stnFullCharNoText;
		#endregion
		#region Windows Designer generated code

		private System.ComponentModel.IContainer components = null;

		#endregion
		public GenTextEditPage( Design aDesWin, Component anEditComponent )
			: base( aDesWin, anEditComponent  )
		{
			InitializeComponent();

			try
			{
				// Any exception during setup is shown in a message box instead of escaping the
				// constructor, so the page can exist without a fully built editor.
				L_Init();
			}
			catch
				( Exception re )
			{
				CXMessageBox.ShowSysExceptionMessage( re.Message + "\n\n" + re.StackTrace );
			}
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
			string lblStrTemplate = CXResMan.RM.GetString( "ctlTextEditLineNoTxt" );

			m_stnFullLineNoText = lblStrTemplate + " {0}";

			lblStrTemplate = CXResMan.RM.GetString( "ctlTextEditCharNoTxt" );
			m_stnFullCharNoText = lblStrTemplate + " {0}";

			m_lblTextType = new Label();
	 
			// This virtual call runs while the constructor chain is still in progress, so
			// overrides must not depend on fields set in a subclass constructor body.
			m_textEditor = GetNewTextEditor();
			this.SuspendLayout();

			// 
			// m_lblTextType
			// 
			m_lblTextType.Text = GetTextTypeLabel();
			m_lblTextType.Left = 1;
			m_lblTextType.Height = m_lblTextType.PreferredHeight;
			// 
			// m_textEditor
			// 

			m_textEditor.Text = GenTextFileComponent.TextData;
			// Writes the control's copy of the text back into the component without the usual
			// change path, so both start from the same string.
			GenTextFileComponent.RawSetTextData( m_textEditor.Text );
			// A read-only project makes the editor read-only for the page's whole lifetime; the
			// flag is only read here.
			m_textEditor.ReadOnly = GenTextFileComponent.getProject().IsReadOnly;

			m_textEditor.Left = 1;
			m_textEditor.TextControl.MouseDown			+= new MouseEventHandler( OnMouseDown_txtCtl );
			m_textEditor.TextControl.GotFocus			+= new EventHandler( OnGotFocusOrClick_txtCtl );
			m_textEditor.TextControl.LostFocus			+= new EventHandler( OnLostFocus_txtCtl );
			m_textEditor.TextControl.Click				+= new EventHandler( OnGotFocusOrClick_txtCtl );
			m_textEditor.TextControl.CXSelectionChangedEvent += new EventHandler( OnCXSelectionChanged_txtCtl );

			m_textEditor.TextControl.TextInserted		+= new TextInsertedEventHandler( OnTextInserted_textEditor );
			m_textEditor.TextControl.TextDeleted		+= new TextDeletedEventHandler( OnTextDeleted_textEditor );
			m_textEditor.TextControl.TextReplaced		+= new TextReplacedEventHandler( OnTextReplaced_textEditor );
			m_textEditor.TextControl.AcceptsTabChanged	+= new EventHandler( OnAcceptsTabCha_txtCtl );

			this.Controls.AddRange
				(
				new Control[]
				  {
					m_lblTextType, 
					m_textEditor
				  }
				);

			this.ResizeRedraw = true;
			// Controls are positioned once while layout is suspended; afterwards adjustCtls
			// repositions them whenever the base page calls it.
			adjustCtls();

			this.ResumeLayout( false );
			this.PerformLayout();

			// Component events are subscribed only after the control holds the text, so every
			// later change applies to matching content.
			GenTextFileComponent.TextInsertedEvent += new TextInsertedEventHandler( OnTextInserted_TxtComp );
			GenTextFileComponent.TextDeletedEvent += new TextDeletedEventHandler( OnTextDeleted_TxtComp );
			GenTextFileComponent.TextReplacedEvent += new TextReplacedEventHandler( OnTextReplaced_TxtComp );

			SetStatusInfo();
		}

		protected virtual string GetTextTypeLabel()
		{
			// per Overload
			return "";
		}

		protected virtual TextEdit.GenTextEditor GetNewTextEditor()
		{
			return null; // per overload
		}

		#endregion
		#region GenDes Overrides
		public override void setInnerFocus()
		{
			m_textEditor.TextControl.Focus();
		}

		#region Selection methods
		public override GenDesPageWithSelection GetComponentEditor( Component aComp )
		{
			return null;
		}
		#endregion

		#region Print methods

		/// <summary>
		/// The print controller calls this repeatedly: a null argument yields one printer over the
		/// text control, and any later call disposes the object it receives and returns null,
		/// ending the sequence after a single object.
		/// </summary>
		public ICXPrintableObject GetNextPrintObject( ICXPrintableObject aLastPrtObject )
		{
			if
				( aLastPrtObject == null  )
			{
				return new RichTextPrinter( m_textEditor.TextControl );
			}
			else
			{
				aLastPrtObject.L_Dispose();
				return null;
			}
		}


		public void Print( Option aPrnOption )
		{
			StnCompDocHeader 	aDocHeader  = new StnCompDocHeader( EditComponent, true );
			StnCompPageHeader 	aPageHeader = new StnCompPageHeader( EditComponent, true );
			CyrezaFooter			aFooter		= new CyrezaFooter( EditComponent.getProject().DisplayName, true );

			CXPrintController aPC = null;

			// Only an invalid printer is reported here; any other exception propagates, but the
			// finally block still disposes the controller, headers and footer.
			try
			{
				aPC = new CXPrintController
					( EditComponent.DisplayName, Font, this, aDocHeader, aPageHeader, aFooter );

				aPC.Print( aPrnOption );
			}
			catch
				( System.Drawing.Printing.InvalidPrinterException ip )
			{
				CXMessageBox.ShowSysExceptionError( ip );
			}
			finally
			{
				if( aPC != null )
					aPC.L_Dispose();

				aDocHeader.L_Dispose();
				aPageHeader.L_Dispose();
				aFooter.L_Dispose();
			}
		}
		#endregion
		#endregion
		#region I_TextEditingPage Members

		public TextBoxBase TextEditingControl
		{
			get
			{
				return m_textEditor.TextControl;
			}
		}

		public void TextCut()
		{
			m_textEditor.TextCut();
		}

		public void TextCopy()
		{
			m_textEditor.TextCopy();
		}

		public void TextPaste()
		{
			m_textEditor.TextPaste();
		}

		public void AcceptTab( bool aState )
		{
			m_textEditor.AcceptsTab = aState;
		}
		#endregion
		public override CXStatusInfo StatusInfo
		{
			get
			{
				StringBuilder sb = new StringBuilder();

				sb.Append( string.Format( m_stnFullLineNoText, m_textEditor.CaretLine ) );
				sb.Append( "    " );
				sb.Append( string.Format( m_stnFullCharNoText, m_textEditor.CaretColumn ) );

				return new CXStatusInfo( null, sb.ToString() );
			}
		}

		public override System.Type getToolBarType()
		{
			return STAT_L_ToolBarType;
		}


		#region Member Variables
		#endregion
		#region Additional Overloads
		public override void l_close()
		{
			// Unhooked before base.l_close, because the base clears EditComponent and
			// GenTextFileComponent would then be null.
			GenTextFileComponent.TextInsertedEvent -= new TextInsertedEventHandler( OnTextInserted_TxtComp );
			GenTextFileComponent.TextDeletedEvent -= new TextDeletedEventHandler( OnTextDeleted_TxtComp );
			GenTextFileComponent.TextReplacedEvent -= new TextReplacedEventHandler( OnTextReplaced_TxtComp );
			base.l_close();

			m_textEditor.ContextMenu 			 = null;	// **** IMPPRTNT dispose later may produce weird exceptions in ContextMenu class

			m_textEditor.TextControl.MouseDown	-= new MouseEventHandler( OnMouseDown_txtCtl );
			m_textEditor.TextControl.GotFocus	-= new EventHandler( OnGotFocusOrClick_txtCtl );
			m_textEditor.TextControl.LostFocus 	-= new EventHandler( OnLostFocus_txtCtl );
			m_textEditor.TextControl.Click		-= new EventHandler( OnGotFocusOrClick_txtCtl );
			m_textEditor.TextControl.CXSelectionChangedEvent -= new EventHandler( OnCXSelectionChanged_txtCtl );
			m_textEditor.TextControl.TextInserted	-= new TextInsertedEventHandler( OnTextInserted_textEditor );
			m_textEditor.TextControl.TextDeleted	-= new TextDeletedEventHandler( OnTextDeleted_textEditor );
			m_textEditor.TextControl.TextReplaced	-= new TextReplacedEventHandler( OnTextReplaced_textEditor );
			m_textEditor.TextControl.AcceptsTabChanged	-= new EventHandler( OnAcceptsTabCha_txtCtl );
			// Every handler attached in L_Init is detached before the editor is disposed, so a
			// late control event cannot reach a page that has closed.
			m_textEditor.L_Dispose();
			m_textEditor				= null;
		}

		public override void SelectComponent( Component aComp )
		{
			// per Overload
		}
		#endregion
		#region Layout
		protected override void adjustCtls()
		{
			if
				( m_textEditor != null )
			{
				// Example: with a page 300 by 200 and a label height of 13, the label sits at top
				// 10 with width 298, and the editor at top 25 with size 298 by 174.
				int wdt = this.Width - 2;
				m_lblTextType.Width = wdt;

				int tp	= BORDER_WIDTH_TOP;
				m_lblTextType.Top = tp;
				tp += m_lblTextType.Height + 2;

				m_textEditor.Top	= tp;
				m_textEditor.Size   = new System.Drawing.Size( wdt, this.Height - tp - 1 );

			}
		}

		protected override void CalcPrefCtlSizes()
		{
			m_lblTextType.Height	= m_lblTextType.PreferredHeight;
		}
		#endregion

		#region Prop Persistence implemenations
		protected override void InnerInvalidateOnTranslationChanges()
		{
		}
		#endregion


		#region Member Access
		/// <summary>
		/// Requires the edited component to be a GenTextFile; for any other component the cast
		/// yields null.
		/// </summary>
		internal GenTextFile GenTextFileComponent
		{
			get
			{
				return EditComponent as GenTextFile;
			}
		}

		protected virtual ICXHelpTopic TextEditCtlHelpTopic
		{
			get
			{
				// per Overload
				return null;
			}
		}

		protected virtual void SetContextMenuStrip()
		{
			// per overload
		}

		protected TextEdit.GenTextEditor TextEditor
		{

			get
			{
				return m_textEditor;
			}
		}
		#endregion

		private void SyncTools()
		{
			DesignWin.SynchronizeTools( this );
		}

		protected void EnsureVisibiltyAndFocus()
		{   
			// Focus is only requested if the text control lacks it, and the page is made visible
			// first because a hidden control cannot take focus.
			if( ! m_textEditor.TextControl.Focused )
			{
				if( ! Visible )
				{
					Visible = true;
				}
				m_textEditor.TextControl.Focus();
			}
		}


		#region Event Handlers

		private void OnTextInserted_textEditor( Object sender, TextChangedEventArgs e )
		{
			// Each typed change is forwarded to the component, which raises its own event; the
			// _TxtComp handlers below then skip it because the modifier is this control.
			GenTextFileComponent.InsertText( e );
		}

		private void OnTextDeleted_textEditor( Object sender, TextChangedEventArgs e )
		{
			GenTextFileComponent.DeleteText( e );
		}

		private void OnTextReplaced_textEditor( Object sender, TextReplacedEventArgs e )
		{
			GenTextFileComponent.ReplaceText( e );
		}


		private void OnGotFocusOrClick_txtCtl( Object sender, EventArgs ea )
		{
			// The tab setting lives on the design window and is copied in on each focus or click,
			// so toggling it on one page carries over to the others.
			m_textEditor.TextControl.AcceptsTab	= DesignWin.TextEditAcceptTab;
			CXWinApplication.CurrentApplication.HelpManager.Topic = TextEditCtlHelpTopic;

			// Clicking into the text selects the edited component, and the editor becomes the
			// application's active text editor.
			SetSelectedComponents( EditComponent );
			ProjHandler.Inst.SetActiveTextEditor( m_textEditor );

			SetContextMenuStrip( );

		}

		private void OnLostFocus_txtCtl( Object sender, EventArgs ea )
		{
			// The context menu is removed on focus loss and set again by SetContextMenuStrip on
			// the next focus or click.
			m_textEditor.TextControl.ContextMenuStrip = null;	

			ProjHandler.Inst.ResetActiveTextEditor( m_textEditor );

		}

		private void OnAcceptsTabCha_txtCtl( Object sender, EventArgs ea )
		{
			// Writes the control's new state back to the design window so the shared setting stays
			// in step.
			DesignWin.TextEditAcceptTab = m_textEditor.TextControl.AcceptsTab;
		}

		private void OnMouseDown_txtCtl ( Object sender, MouseEventArgs mea )
		{
			if
				( ! m_textEditor.TextControl.Focused )
			{
				m_textEditor.TextControl.Focus();
			}
		}

		protected virtual void OnCXSelectionChanged_txtCtl( Object sender, EventArgs ea )
		{
			DesignWin.SynchronizeTextEditMenu( m_textEditor.TextControl );
			SetStatusInfo();
		}

		protected virtual void OnTextInserted_TxtComp( object sender, TextModificationEventArgs ea )
		{
			// might have been also triggered by ourselves
			// e.g. by calling InsertText() after OnTextInserted_textEditor(...)

			if( ea.Modifier != m_textEditor.TextControl )
			{
				TextChangedEventArgs tcea = ea as TextChangedEventArgs;
				if( tcea != null )
				{
					// An insertion replaces zero characters at StartIndex with the inserted text.
					SetEditorTextNoEvents( tcea.StartIndex, 0, tcea.Text, ea );
				}
			}
		}

		
		protected virtual void OnTextDeleted_TxtComp( object sender, TextModificationEventArgs ea )
		{
			// might have been also triggered by ourselves
			// e.g. by calling DeleteText() after OnTextDeleted_textEditor(...)

			if( ea.Modifier != m_textEditor.TextControl )
			{
				TextChangedEventArgs tcea = ea as TextChangedEventArgs;
				if( tcea != null )
				{
					// A deletion replaces as many characters as the deleted text is long with the
					// empty string; e.g. deleting "abc" at 5 replaces 5..7 with nothing.
					SetEditorTextNoEvents( tcea.StartIndex, tcea.Text.Length, "", ea );
				}
			}
		}

		protected virtual void OnTextReplaced_TxtComp( object sender, TextModificationEventArgs ea )
		{
			if( ea.Modifier != m_textEditor.TextControl )
			{
				TextReplacedEventArgs trea = ea as TextReplacedEventArgs;
				if( trea != null )
				{
					// The span of the old text is replaced by the new text; the lengths may
					// differ.
					SetEditorTextNoEvents( trea.StartIndex, trea.OldText.Length, trea.NewText, ea );
				}
			}
		}

		private void SetEditorTextNoEvents( int aSelStart, int aSelLen, string aText, TextModificationEventArgs ea )
		{
			// Index 0 of the result is the selection start and index 1 is its length, passed to
			// SetTextFragment after the text fragment arguments.
			int[] tSel = GetTextSelection( ea );
			m_textEditor.TextControl.SetTextFragment( aSelStart, aSelLen, aText, tSel[0], tSel[1] );
		}

		protected int[] GetTextSelection( TextModificationEventArgs etea )
		{
			int[] aSel = new int[2];

			// Undo restores the selection recorded before the change and redo the selection after
			// it; a Undo or Redo request also needs a selection holder.
			if
				( etea.SelectionHolder != null && etea.TextMementoMode != TextMementoMode.None  )
			{
				switch( etea.TextMementoMode )
				{
				case TextMementoMode.Undo:
					aSel[0] = etea.SelectionHolder.LastSelectionStart;
					aSel[1] = etea.SelectionHolder.LastSelectionLength;
					break;
				case TextMementoMode.Redo:
					aSel[0] = etea.SelectionHolder.CurrSelectionStart;
					aSel[1] = etea.SelectionHolder.CurrSelectionLength;
					break;
				}
			}
			else
			{
				// Without undo information the caret is placed at the change start with no
				// selection, e.g. an insertion at 5 leaves selection (5, 0).
				aSel[0] = etea.StartIndex;
				aSel[1] = 0;
			}
			return aSel;
		}
		#endregion

	}
}
