/*
 * Hosts an inner editing control over one table cell and turns its focus and key events into stop,
 * cancel and accept notifications for the table. L_Prepare binds the editor to a table view, row
 * and column, loads the cell value through overridable hooks, and copies colours and font onto the
 * inner control. Losing focus runs AbortEditing, which cancels or tries to commit. The
 * m_manStopping flag is raised around StopEditing, CancelEditing and the message boxes so focus
 * changes during those steps do not start a second abort. Subclasses supply the value, validation
 * and arrow-key behaviour by overriding the virtual no-op members.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;


using Valrozo.Main;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Ctls.CtxMenu;
using Valrozo.CYREZA.Ctls.TextEdit;
using Valrozo.CYREZA.Ctls.Table;
using Valrozo.CYREZA.Ctls.Table.UI;
using Valrozo.CYREZA.Dialog.MessageBox;

namespace Valrozo.CYREZA.Ctls.Table.UI.Editor
{
    /// <summary>
    /// Summary description for CXGenCellEditor.
    /// </summary>
    public class CXGenCellEditor : ContainerControl, 
                                   ICXCellEditor, ICXTextEditor, ICXTextContextMenuContainer
	{
        #region Events

        /// <summary>
        /// Raised through the Fire* methods below, so subclasses can add work before or after
        /// notification by overriding those methods.
        /// </summary>
        public event EventHandler EditingStoppedEvent = null;
        public event EventHandler EditingCanceledEvent = null;
        public event EventHandler EditingAcceptedEvent = null;
        public event EventHandler PreferredSizeChangedEvent = null;

        #endregion

		#region Encapsulated Data Members

	    /// <summary>
	    /// Set only by L_Dispose; makes a second L_Dispose call do nothing.
	    /// </summary>
	    private bool m_disposed;

        private CXTableView        m_tableView = null;
        private Type               m_referredType = null;
        private Font               m_Font = null;
        private Control            m_editingControl = null;
        /// <summary>
        /// Difference between the editor's size and the cell rectangle, taken in L_Prepare.
        /// Example: editor 120x22 over a 100x20 cell gives 20 and 2.
        /// </summary>
        private int                m_widthDelta = 0;
        private int                m_heightDelta = 0;
        private Size               m_preferredSize = new Size(0, 0);
        private int                m_currRow = 0;
        private int                m_currCol = 0;
        private CXEditingStartArgument 
                                   m_startArg = null;
        /// <summary>
        /// Caret position for subclasses: 0 by default, or the length of the start argument's init
        /// string after L_Prepare.
        /// </summary>
        private int                m_selStart = 0;
        private bool               m_subFormActivated = false;
        /// <summary>
        /// True while this editor itself stops, cancels or shows a dialog; AbortEditing does
        /// nothing while it is set.
        /// </summary>
        private bool               m_manStopping = false;
        /// <summary>
        /// Lets OnResize skip repositioning the inner control while SetCtlBounds assigns Bounds.
        /// </summary>
        private bool               m_fromManualResize = false;
        private CXCellFormatter    m_cellFormatter = null;
		private System.ComponentModel.Container components = null;

		#endregion
		#region     Construction/Destruction

		/// <summary>
		/// Double buffering with user and WM_PAINT-only painting lets OnPaint draw the border
		/// without flicker.
		/// </summary>
		public CXGenCellEditor(Type aReferredType)
		{
            SetStyle( ControlStyles.OptimizedDoubleBuffer, true );
            SetStyle( ControlStyles.UserPaint, true );
            SetStyle( ControlStyles.AllPaintingInWmPaint, true );			

            m_referredType = aReferredType;

            L_Init();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
            // Only the components container is disposed here; the field cleanup is in L_Dispose.
            if( disposing )
            {            
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        protected bool L_IsDisposed
        {
            get { return m_disposed; }
        }

        //--- ICXResource --------------------
        public virtual void L_Dispose()
        {
            // Clearing EditingControl through its setter also removes the inner control from
            // Controls and unhooks its four handlers.
            if(!L_IsDisposed)
            {
                m_referredType = null;
                m_tableView = null;
                m_Font = null;
                EditingControl = null;
                m_startArg = null;
                m_cellFormatter = null;

                m_disposed = true;
            }
        }

        //--- ICXTableComponent ----------------
        public virtual void L_DisconnectFromTableView()
        {
            m_tableView = null;
        }

        #endregion
        #region Utils

        private void L_Init()
        {
            // Used by Dispose, so it must exist before disposal.
            components = new System.ComponentModel.Container();

            m_disposed = false;
            m_Font = null;
            m_editingControl = null;
            m_widthDelta = 0;
            m_heightDelta = 0;
            m_subFormActivated = false;
            m_manStopping = false;
            m_startArg = null;
            m_fromManualResize = false;
            m_cellFormatter = null;
        }
        #endregion
        #region ICXTextContextMenuContainer Members

        /// <summary>
        /// The inner control as a TextBoxBase, or null when there is no inner control or it is not
        /// a text box.
        /// </summary>
        public TextBoxBase ContextMenuCaller
        {
            get 
            {
                TextBoxBase result = null;

                if( m_editingControl != null )
                {
                    result = ( m_editingControl as TextBoxBase );
                }
                return result;
            }
        }

        public virtual bool HasAdvancedContextMenu
        {
            get { return false; }
        }

        public virtual bool CanDoAdvancedPaste
        {
            get { return false; }
        }

        protected virtual void Handle_KeyLeft( KeyEventArgs ke )
        {
        }

        protected virtual void Handle_KeyRight( KeyEventArgs ke )
        {
        }

        protected virtual void Handle_KeyDown( KeyEventArgs ke )
        {
        }

        protected virtual void Handle_KeyUp( KeyEventArgs ke )
        {
        }
        #endregion
		#region ICXCellEditor Members

        public int CurrRow
        {
            get { return m_currRow; }
        }

        public int CurrColumn
        {
            get { return m_currCol; }
        }

        public CXCellFormatter CellFormatter
        {
            get { return m_cellFormatter; }
            set { m_cellFormatter = value; }
        }

        /// <summary>
        /// Fires EditingStoppedEvent only when IsValidInput passes; the return value tells callers
        /// such as AbortEditing whether to cancel instead.
        /// </summary>
        public virtual bool StopEditing()
        {
            m_manStopping = true;

            bool result = IsValidInput();
            if( result ) FireEditingStopped();

            // Pumps queued messages while m_manStopping is still true, so focus loss caused by
            // listeners does not reach AbortEditing.
            Application.DoEvents();

            m_manStopping = false;

            return result;
        }

        public virtual void CancelEditing()
        {
            // As in StopEditing, the flag is cleared only after DoEvents, so focus messages
            // pumped there do not reach AbortEditing again.
            m_manStopping = true;
            FireEditingCanceled();
            Application.DoEvents();
            m_manStopping = false;
        }

        public virtual void AcceptEditing()
        {
            // Unlike stop and cancel, this leaves m_manStopping unchanged.
            FireEditingAccepted();
            Application.DoEvents();
        }

        public virtual object GetCellValue()
        {
            return null;
        }

        protected bool ManualStopping
        {
            get { return m_manStopping; }
            set { m_manStopping = value; }
        }

        protected int L_SelectionStart
        {
            get { return m_selStart; }
            set { m_selStart = value; }
        }

        protected virtual void SetCellValue( object aValue )
        {
        }

        protected virtual void StoreOldCellValue()
        {
        }

        public virtual bool IsValidInput()
        {
            return true;
        }

        /// <summary>
        /// Swapping the control detaches the old one completely before attaching the new one. The
        /// new control is sized to the client area at once, so it fills the editor even before
        /// SetEditingCtlBounds runs.
        /// </summary>
        internal Control EditingControl
        {
            get { return m_editingControl; }
            set 
            { 
                if( m_editingControl != value )
                {
                    if( m_editingControl != null )
                    {
                        this.Controls.Remove( m_editingControl );
                        m_editingControl.KeyDown -= new KeyEventHandler( OnKeyDown_EditControl );
                        m_editingControl.LostFocus -= new EventHandler( OnLostFocus_EditControl );
                        m_editingControl.Enter -= new EventHandler( OnEnter_EditControl );
                        m_editingControl.Leave -= new EventHandler( OnLeave_EditControl );
                    }

                    m_editingControl = value; 

                    if( m_editingControl != null )
                    {
                        m_editingControl.Bounds = this.ClientRectangle;
                        this.Controls.Add( m_editingControl );
                        m_editingControl.KeyDown += new KeyEventHandler( OnKeyDown_EditControl );
                        m_editingControl.LostFocus += new EventHandler( OnLostFocus_EditControl );
                        m_editingControl.Enter += new EventHandler( OnEnter_EditControl );
                        m_editingControl.Leave += new EventHandler( OnLeave_EditControl );
                    }
                }
            }
        }

        public CXTableView TableView
        {
            get { return m_tableView; }
        }

        public Type ReferredType
        {
            get { return m_referredType; }
        }

        public CXEditingStartArgument StartArgument
        {
            get { return m_startArg; }
        }

        public virtual bool L_Visible
        {
            get { return Visible; }
            set { Visible = value; }
        }

        /// <summary>
        /// Selects the inner control when present, otherwise the editor. Returns whether focus
        /// ended up anywhere inside the editor.
        /// </summary>
        public virtual bool L_Focus()
        {
            if( m_editingControl != null )
            {
                m_editingControl.Select();
            }
            else
            {
                Select();
            }

            return ContainsFocus;
        }

        public Font L_Font
        {
            get { return m_Font; }
            // A non-null value here also keeps L_Prepare from replacing the font with the table's
            // font.
            set 
            { 
                m_Font = value; 
                Font = m_Font;
            }
        }

        public virtual bool ImmediateExec
        {
            get { return false; }
        }

        public virtual bool PerformsRealEditing
        {
            get { return false; }
        }

        public virtual bool HasPendingChanges
        {
            get { return false; }
        }

        public Size L_PreferredSize
        {
            get { return m_preferredSize; }
        }

        protected bool SubFormActivated
        {
            get { return false; }
            set { m_subFormActivated = value; }
        }

        /// <summary>
        /// Equal sizes are ignored, so PreferredSizeChangedEvent is raised only on a real change
        /// and only when withEvent is true.
        /// </summary>
        protected void SetPreferredSize( Size aSize, bool withEvent )
        {
            if( !m_preferredSize.Equals( aSize ) )
            {
                m_preferredSize = aSize;
                if( withEvent ) FirePreferredSizeChanged();
            }
        }

        /// <summary>
        /// Needs a table view: it is reached from SetEditingCtlBounds after a null check, and from
        /// L_Prepare after m_tableView is assigned.
        /// </summary>
        protected virtual Rectangle GetClientRectangle()
        {
            return m_tableView.GetClientCellRect( m_currRow, m_currCol );
        }

        protected virtual void SetEditingCtlBounds()
        {
            if( TableView != null && m_editingControl != null )
            {
                Rectangle r = GetClientRectangle();
                InnerSetEditingCtlBounds( r );
            }
        }

        protected void InnerSetEditingCtlBounds( Rectangle aRect )
        {
            // Moves the control between (1,1) and (0,0) before the Bounds assignment, which then
            // sets the final position and size from aRect.
            if( m_editingControl.Location.Equals( new Point( 1, 1 ) ) )
            {
                m_editingControl.Location = new Point( 0, 0 );
            }
            else
            {
                m_editingControl.Location = new Point( 1, 1 );
            }

            m_editingControl.Bounds = aRect;
        }

        protected virtual void PaintBorder( PaintEventArgs pe )
        {
            Rectangle rect = ClientRectangle;

            // DrawRectangle covers width+1 by height+1 pixels. Example: a 100x20 client area
            // becomes 99x19, outlining pixels 0 to 99 by 0 to 19.
            rect.Width -= 1;
            rect.Height -= 1;

            pe.Graphics.DrawRectangle( CXUITheme.Pens.Highlight, rect );
        }

        public void SetCtlBounds( Rectangle rect )
        {
            // OnResize is suppressed while Bounds changes, and the inner control is placed once
            // afterwards. The finally block clears the flag even if the assignment throws.
            m_fromManualResize = true;
            try
            {
                Bounds = rect;
            }
            finally
            {
                m_fromManualResize = false;
            }

            SetEditingCtlBounds();
        }

        public virtual void L_Prepare( CXTableView aTableView, int aRowIndex, int aColumnIndex, 
                                       CXEditingStartArgument aStartArg )
        {
            // Row and column must be set before GetClientRectangle below, which reads them.
            m_tableView = aTableView;
            m_currRow = aRowIndex;
            m_currCol = aColumnIndex;
            m_startArg = aStartArg;
            m_selStart = 0;

            // The old value is stored after SetCellValue, so a subclass captures the value as
            // loaded from the table before any init string replaces the text.
            SetCellValue( aTableView.L_GetValue( aRowIndex, aColumnIndex ) );
            StoreOldCellValue();

            // Typing that started the edit overwrites the loaded text, and the caret position is
            // put after it. Example: "ab" gives m_selStart 2.
            if( aStartArg != null && aStartArg.InitString != null && m_editingControl != null )
            {
                m_selStart = aStartArg.InitString.Length;
                m_editingControl.Text = aStartArg.InitString;
            }

            Rectangle r = GetClientRectangle();
            m_widthDelta = Width - r.Width;
            m_heightDelta = Height - r.Height;

            // A formatter's colours take priority over the table's per-cell colours.
            if( m_cellFormatter == null )
            {
                BackColor = aTableView.GetCellBackColor( aRowIndex, aColumnIndex );
                ForeColor = aTableView.GetCellForeColor( aRowIndex, aColumnIndex );
            }
            else
            {
                BackColor = m_cellFormatter.BackColor;
                ForeColor = m_cellFormatter.ForeColor;
            }

            if( m_Font == null ) Font = aTableView.Font;

            // Colours and font are copied after they are settled on the editor, so the inner
            // control matches it.
            if( m_editingControl != null )
            {
                m_editingControl.BackColor = BackColor;
                m_editingControl.ForeColor = ForeColor;
                m_editingControl.Font = Font;
            }

            // Starts the preferred size at the cell's size without raising
            // PreferredSizeChangedEvent.
            SetPreferredSize( m_tableView.GetClientCellRect( m_currRow, m_currCol ).Size, false );
        }

        private void AbortEditing()
        {
            // Closes an open context menu first, so it does not stay on screen after the editor
            // goes away.
            if( m_editingControl != null && m_editingControl.ContextMenuStrip != null && m_editingControl.ContextMenuStrip.Visible )
            {
                m_editingControl.ContextMenuStrip.Close();
            }

            // Nothing happens when the editor executes immediately or is already stopping itself.
            if( !ImmediateExec && !m_manStopping && !SubFormActivated )
            {
                // With no pending changes or no current project, the edit is dropped. Otherwise a
                // commit is tried, and it falls back to cancel when validation fails. Example:
                // pending changes, an open project and IsValidInput false lead to StopEditing
                // returning false, then CancelEditing.
                if( !HasPendingChanges || ProjHandler.Inst.CurrentProject == null )
                {
                    CancelEditing();
                }
                else
                {
                    if( !StopEditing() )
                    {
                        CancelEditing();
                    }
                }
            }
        }

        #endregion
        #region Events Handlers/Handling

        protected override void OnResize( EventArgs e )
        {
            base.OnResize( e );

            // SetCtlBounds repositions the inner control itself, so this path handles only resizes
            // that come from elsewhere.
            if( !m_fromManualResize )
            {
                SetEditingCtlBounds();
            }
        }

        protected override void OnPaint( PaintEventArgs pe )
        {
            base.OnPaint( pe );
            PaintBorder( pe );
        }

        protected override void OnEnter( EventArgs e )
        {
            base.OnEnter( e );
            SubFormActivated = false;
        }

        /// <summary>
        /// Both the editor and its inner control abort on focus loss, so leaving either one ends
        /// the edit.
        /// </summary>
        protected override void OnLostFocus( EventArgs e )
        {
            base.OnLostFocus( e );
            AbortEditing();
        }

        private void OnLostFocus_EditControl( object sender, EventArgs e )
        {
            AbortEditing();
        }

        private void OnEnter_EditControl( object sender, EventArgs e )
        {
            // The shared text context menu is attached only while the inner control has focus, and
            // OnLeave_EditControl detaches it.
            m_editingControl.ContextMenuStrip = CXTextContextMenuController.Inst.TextContextMenuStrip;
        }

        private void OnLeave_EditControl( object sender, EventArgs e )
        {
            m_editingControl.ContextMenuStrip = null;
        }

        private void OnKeyDown_EditControl( object sender, KeyEventArgs ke )
        {
            // Only the four arrow keys are forwarded to the virtual hooks; other keys pass through
            // without extra handling.
            if( ke.KeyCode == Keys.Down )
            {
                Handle_KeyDown( ke );
            }
            else if( ke.KeyCode == Keys.Up )
            {
                Handle_KeyUp( ke );
            }
            else if( ke.KeyCode == Keys.Left )
            {
                Handle_KeyLeft( ke );
            }
            else if( ke.KeyCode == Keys.Right )
            {
                Handle_KeyRight( ke );
            }
        }

        protected virtual void FireEditingStopped()
        {
            OnEditingStoppedEvent( new EventArgs() );
        }

        private void OnEditingStoppedEvent( EventArgs e )
        {
            if( EditingStoppedEvent != null ) EditingStoppedEvent( this, e );
        }

        protected virtual void FireEditingCanceled()
        {
            OnEditingCanceledEvent( new EventArgs() );
        }

        private void OnEditingCanceledEvent( EventArgs e )
        {
            if( EditingCanceledEvent != null ) EditingCanceledEvent( this, e );
        }

        protected virtual void FireEditingAccepted()
        {
            OnEditingAcceptedEvent( new EventArgs() );
        }

        private void OnEditingAcceptedEvent( EventArgs e )
        {
            if( EditingAcceptedEvent != null ) EditingAcceptedEvent( this, e );
        }

        private void FirePreferredSizeChanged()
        {
            OnPreferredSizeChangedEvent( new EventArgs() );
        }

        private void OnPreferredSizeChangedEvent( EventArgs e )
        {
            if( PreferredSizeChangedEvent != null ) PreferredSizeChangedEvent( this, e );
        }

        protected void ShowSystemErrorMessageBox( Exception e )
        {
            // The modal box takes focus from the editor, so the flag stops that focus loss from
            // aborting the edit. The other two message box helpers use the same pattern.
            ManualStopping = true;
            CXMessageBox.ShowSysExceptionError( e );
            ManualStopping = false;            
        }

        protected void ShowInputErrorMessageBox( CXStnException se )
        {
            ManualStopping = true;
            CXMessageBox.ShowInputErrorMessage( se );
            ManualStopping = false;            
        }

        protected void ShowAppErrorMessageBox( CXStnException se )
        {
            ManualStopping = true;
            CXMessageBox.ShowAppExceptionError( se );
            ManualStopping = false;            
        }
		#endregion
		#region Cell Editor Controllers Implementations

        /// <summary>
        /// These explicit implementations map ICXCellEditor onto the existing Control members.
        /// </summary>
        Rectangle ICXCellEditor.Bounds { get { return Bounds; } set { Bounds = value; } }
        bool ICXCellEditor.Focus() { return Focus(); }
        void ICXCellEditor.Select() { Select(); }
        bool ICXCellEditor.Visible { get { return Visible; } set { Visible = value; } }

        #endregion
	}
}
