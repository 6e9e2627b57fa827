using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace Valrozo.CYREZA.Ctls.TabC
{
	/// <summary>
	/// Represents a Tab Label. In C++ terminology this class is the tab 'Ribbon'.
	/// </summary>
	public class CXTabLabel : Control, ICXMnemonicEnabled
	{
		/// <summary>
		/// Container members
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// The base tab control.
		/// </summary>
		private CXGenTabControl m_tabCtl;
		/// <summary>
		/// The tab page owning this label.
		/// </summary>
		private CXTabPage m_tabPage;
		/// <summary>
		/// Preferred size of the label (only the size of the left and the right part of the label).
		/// Actually, this member should only be used by CXGenTabControl.
		/// </summary>
		private Size m_prefSize;
		/// <summary>
		/// True if the mouse is hovering our.
		/// </summary>
		private bool m_inHoverState;
		/// <summary>
		/// Selection rectangle of the 'X'.
		/// </summary>
		private Rectangle m_selRect;
		/// <summary>
		/// Close button rectangle. Corresponds to the area of the 'X'.
		/// </summary>
		private Rectangle m_closeMarkerRect;
		/// <summary>
		/// True if the mouse button is pushed.
		/// </summary>
		private bool m_pushed;
        /// <summary>
        /// Mouse position of the last mousedown event in screen coordinates.
        /// </summary>
        private Point m_oldMousePos;
        /// <summary>
		/// True if the object is in a disposed state. 
		/// </summary>
		protected bool m_disposed = false;

		/// <summary>
		/// Constructor.
		/// </summary>
        /// <param name="tp">Tab page owning this label.</param>
		public CXTabLabel(CXTabPage tp)
		{
			// Sets Name and a default size first; L_Init runs afterwards and overrides the size
			// with the 2x2 placeholder.
			InitializeComponent();

			m_tabCtl = null;
			m_tabPage = tp;
			// User-painted and double-buffered so the style controller draws the whole label in
			// OnPaint without flicker; the label is not selectable, so the tab control keeps
			// keyboard focus.
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.Selectable, false);
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);

			L_Init();
		}

		/// <summary>
		/// Overload for the protected Dispose method. The Dispose method is called from the base class.
		/// </summary>
		/// <param name="disposing">True, if class should be disposed.</param>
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


		/// <summary>
		/// Returns true if this object is already L_Disposed.
		/// </summary>
		protected bool L_Disposed { get { return m_disposed; } }


		/// <summary>
		/// Disposes this object. Since the base class does not provide any 
		/// L_Dispose-mechanism, Dispose is called explicitly.
		/// </summary>
		public virtual void L_Dispose()
		{
			// Only drops the references to the tab control and page; the Windows Forms Dispose is
			// separate and must still be called to release the handle.
			if( !L_Disposed )
			{
				// clear all references to other objects (set to null)
				m_tabCtl = null;
				m_tabPage = null;

				m_disposed = true;
			}
		}


		/// <summary>
		/// Initialization, called from the ctor.
		/// </summary>
		private void InitializeComponent()
		{
            // 
            // CXTabLabel
            // 
            this.Name = "CXTabLabel";
            this.Size = new System.Drawing.Size(150, 24);

        }


		/// <summary>
		/// Initalisation. Called from the ctor.
		/// </summary>
		private void L_Init()
		{
			m_inHoverState = false;
			m_selRect = Rectangle.Empty;
			m_closeMarkerRect = Rectangle.Empty;
			m_pushed = false;
			// Placeholder size until the tab control lays the label out.
			Size = new Size(2, 2);
			BackColor = Color.Transparent;
			AllowDrop = true;
            // Far-off sentinel so a move before any mouse-down is normally past the 5-pixel drag
            // threshold.
            m_oldMousePos = new Point(-9999, -9999);
        }



		/// <summary>
		/// Gets the tab page text.
		/// </summary>
		public string Text
		{
			// Throws once L_Dispose has cleared the page reference.
			get { return m_tabPage.Text; }
		}

		/// <summary>
		/// Overload of Visible property.
		/// </summary>
		public new bool Visible
		{ 
			get { return base.Visible; }
			set 
			{
				base.Visible = value;
				// After the base visibility changes, the tab control is told so it can relayout
				// its labels.
				if( m_tabCtl != null )
					m_tabCtl.SetTabLabelVisibility( this );
			}
		}

		/// <summary>
		/// Gets or sets the owner tab control.
		/// </summary>
		internal CXGenTabControl TabControl
		{
			get { return m_tabCtl; }
			set
			{
				if( m_tabCtl != value )
				{
					m_tabCtl = value;
					// Detaching gives a 2x2 preferred size, while CalcPrefSize without a control
					// gives 10x10.
					if( m_tabCtl != null )
						m_prefSize = m_tabCtl.TabStyleController.GetPreferredSize( this );
					else
						m_prefSize = new Size(2, 2);
				}
			}
		}

		/// <summary>
		/// True if a image has been assigned to this tab label (TabImageName is not null).
		/// </summary>
		internal bool HasTabImage
		{
			get { return (m_tabPage.TabImageName != null && m_tabPage.TabImageName.Length > 0); }
		}

		/// <summary>
		/// Returns the tab page.
		/// </summary>
		internal CXTabPage TabPage
		{
			get { return m_tabPage; }
		}

		/// <summary>
		/// Gets the preferred size of the label. The size is without the 'text'-part, width = only the left and the right part of the label.
		/// Shall only be used by the tab control, for tab border calculations.
		/// </summary>
		internal Size L_PreferredSize { get { return m_prefSize; } }

		/// <summary>
		/// Gets a value indicating whether the mouse is hovering our.
		/// True, if we are in 'hile' mode.
		/// </summary>
		internal bool InHoverState { get { return m_inHoverState; } }

		/// <summary>
		/// True if a mouse button is pushed. Used in conjunction with the mouse button down and up events.
		/// </summary>
		internal bool Pushed { get { return m_pushed; } }

		/// <summary>
		/// Returns the close button rectangle. Can be used for close box calculations.
		/// </summary>
		internal Rectangle CloseButtonRectangle { get { return m_closeMarkerRect; } }

		/// <summary>
		/// Returns the selection rectangle. Can be used for selection calculations.
		/// </summary>
		internal Rectangle SelectionRectangle { get { return m_selRect; } }


		/// <summary>
		/// Calculates the preferred size. The size is the size without the 'text' part.
		/// </summary>
		internal void CalcPrefSize()
		{
			if( m_tabCtl != null )
				m_prefSize = m_tabCtl.TabStyleController.GetPreferredSize( this );
			else
				m_prefSize = new Size(10, 10);				// just arbitrary!
		}


		/// <summary>
		/// Sets the hover state.
		/// </summary>
		/// <param name="sta">New hover state.</param>
		private void SetHoverState(bool sta)
		{
			if( m_inHoverState != sta )
			{
				// Hover can always be cleared but is only set when the label starts at or right of
				// the strip's left edge; the repaint runs even when the set is refused.
				if( !sta 
					|| (sta && this.Left >= 0) )					// Tooltips are possible only if the tab is not fully clipped.
					m_inHoverState = sta;

				Invalidate();
			}
		}

		/// <summary>
		/// Sets the selection rectangle.
		/// </summary>
		/// <param name="aRect">New selection rectangle.</param>
		private void SetSelRect(Rectangle aRect)
		{
			if( !m_selRect.Equals(aRect) )
			{
				m_selRect = aRect;
				Invalidate();
			}
		}

        #region Overloads for Windows Events

		/// <summary>
		/// Overload for the OnPaint-Event
		/// </summary>
		/// <param name="pea">Event args.</param>
		protected override void OnPaint(PaintEventArgs pea)
		{
			base.OnPaint(pea);

			if( m_tabCtl != null )
				m_tabCtl.TabStyleController.PaintTabLabel(pea, this);
		}


		/// <summary>
		/// Overload for the OnFontChanged-Event.
		/// </summary>
		/// <param name="e">Event args.</param>
		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			CalcPrefSize();
		}


		/// <summary>
		/// Overload for the OnResize-Event.
		/// </summary>
		/// <param name="e">Event args.</param>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);

			// The close box exists only while closing is allowed; an empty rectangle makes later
			// Contains tests fail, so no close hit is possible.
			if( m_tabCtl != null
				&& m_tabCtl.TabLabelClosingAllowed )
			{
				m_closeMarkerRect = m_tabCtl.TabStyleController.GetCloseButtonRectangle(this);
			}
			else
			{
				m_closeMarkerRect = Rectangle.Empty;
			}
		}


		/// <summary>
		/// Overload for the OnMouseEnter-Event.
		/// </summary>
		/// <param name="ea">Event args.</param>
		protected override void OnMouseEnter(EventArgs ea)
		{
			base.OnMouseEnter (ea);

			if( m_tabCtl != null
				&& Enabled )
				SetHoverState(true);
		}


		/// <summary>
		/// Overload for the OnMouseLeave-Event.
		/// </summary>
		/// <param name="ea">Event args.</param>
		protected override void OnMouseLeave(EventArgs ea)
		{
			base.OnMouseLeave (ea);

			if( m_tabCtl != null
				&& Enabled )
			{
				SetHoverState(false);
				if( !m_selRect.IsEmpty )
					SetSelRect( Rectangle.Empty );
			}
		}

		/// <summary>
		/// Overload for the OnMouseUp-Event.
		/// </summary>
		/// <param name="mea">Event args.</param>
		protected override void OnMouseUp(MouseEventArgs mea)
		{
			// The page is closed only if the pointer is still over the close box on release, i.e.
			// m_selRect is set; a release elsewhere just brings the current label into view.
			if( mea.Button == MouseButtons.Left )
			{
				// Finish 'button push':
				m_pushed = false;

				// Check if we shall close the page.
				if( 
					m_tabCtl != null 
					&& m_tabCtl.TabLabelClosingAllowed
					&& !m_selRect.IsEmpty )
				{
					// May the page be closed?
					if( m_tabPage.TabColl != null )
					{
						// Disposes the page only when the collection actually removed it, so a
						// refused removal leaves the page intact.
						if( m_tabPage.TabColl.Remove(m_tabPage) )
						{
							m_tabPage.L_Dispose();
						}
					}
				}
					// Check if the tab page shall get focus.
				else
				{
					if( m_tabCtl != null )
						m_tabCtl.SetCurrentLabelVisible ();
					Invalidate();
				}
			}

			base.OnMouseUp (mea);
		}


		/// <summary>
		/// Overload for the OnMouseDown-Event.
		/// Starts drag-and-drop operations.
		/// </summary>
		/// <param name="mea">Event args.</param>
		protected override void OnMouseDown(MouseEventArgs mea)
		{
            if (m_tabCtl != null)
            {
                if (m_tabPage.TabColl != null)
                {
                    // A press on the close box only arms the pushed look; any other press selects
                    // the page and records the screen position used for the drag threshold.
                    if (m_tabCtl.TabLabelClosingAllowed 
						&& !m_selRect.IsEmpty
                        && mea.Button == MouseButtons.Left )
                    {
                        m_pushed = true;
                        Refresh();
                    }
                    else
                    {
                        m_oldMousePos = PointToScreen(new Point(mea.X, mea.Y));
                        m_tabPage.TabColl.TabbedPanel.CurrentPage = m_tabPage;
                        m_tabPage.TabColl.TabbedPanel.fireTabbedPanelClick();
                    }
                }

                // Focus goes to the tab control on every press, including close-box presses.
                m_tabCtl.L_Focus();
            }

            base.OnMouseDown(mea);
		}


		/// <summary>
		/// Overload for the OnMouseMove-Event.
		/// </summary>
		/// <param name="mea">Event args.</param>
		protected override void OnMouseMove(MouseEventArgs mea)
		{
			if( m_tabCtl != null )
			{
				// A left-drag starts page dragging unless the close box is highlighted, so
				// pressing the X never drags the page.
				if( 
					mea.Button == MouseButtons.Left
					&& (
						   !m_tabCtl.TabLabelClosingAllowed 
						   || m_selRect.IsEmpty
						)
					)
				{
					if( m_tabCtl.PageDraggingAllowed )
					{
                        Point p = PointToScreen(new Point(mea.X, mea.Y));
                        // Example: moving from (100,50) to (106,50) is 6 > 5 pixels, so the drag
                        // starts; 5 pixels or less does not.
                        if (Math.Abs(p.X - m_oldMousePos.X) > 5 || Math.Abs(p.Y - m_oldMousePos.Y) > 5)
                            DoDragDrop(m_tabPage, DragDropEffects.Move);
                        // DoDragDrop blocks until the drop ends; the pushed state is cleared
                        // afterwards.
                        m_pushed = false;
					}
				}
				else
				{
					if( this.Left >= 0 &&						// Tooltip are possible only if label is not fully clipped.
						!m_inHoverState )
						SetHoverState(true);

					if( m_tabCtl.TabLabelClosingAllowed )
					{
						if( m_inHoverState
							&& m_closeMarkerRect.Contains(mea.X, mea.Y) )
							SetSelRect( m_closeMarkerRect );
						else
							SetSelRect( Rectangle.Empty );
					}
				}
			}

			base.OnMouseMove (mea);
		}

		/// <summary>
		/// Overload for the OnDragEnter-Event.
		/// You can drag and drop tab pages within the entire tab control (even between the 
		/// different tab levels provided the pages belong to all of one CXTabPageDragController).
		/// </summary>
		/// <param name="dea">Event args.</param>
		protected override void OnDragEnter(DragEventArgs dea)
		{
			base.OnDragEnter (dea);

			// Check if a whole tab collection comes in.
			CXTabPage tp = (CXTabPage)dea.Data.GetData(typeof(CXTabPage));
			if( tp != null )
			{
				// Pages from the same collection can always be reordered; across collections both
				// sides must share one non-null drag controller.
				if( tp.TabColl == this.m_tabPage.TabColl )
					dea.Effect = DragDropEffects.Move;
				else
				{
					// Tab drag controller OK?
					if( this.TabControl.TabPageDragController != null
						&& this.TabControl.TabPageDragController == tp.TabLabel.TabControl.TabPageDragController )
						dea.Effect = DragDropEffects.Move;
					else
						dea.Effect = DragDropEffects.None;
				}

			}
			else
			{
				// Check if whole tabbed paged comes in.
				CXTabPageColl tpc = (CXTabPageColl)dea.Data.GetData(typeof(CXTabPageColl));
				// A whole collection cannot be dropped onto one of its own labels.
				if( tpc != null
					&& tpc != this.m_tabPage.TabColl )
				{
					// Tab drag controller OK?
					if( this.TabControl.TabPageDragController != null
						&& this.TabControl.TabPageDragController == tpc.TabbedPanel.TabPageDragController )
					{
						dea.Effect = DragDropEffects.Move;
					}
					else
						dea.Effect = DragDropEffects.None;
				}
				else
					dea.Effect = DragDropEffects.None;
			}
		}

		/// <summary>
		/// Overload for the OnDragDrop-Event.
		/// You can drag and drop tab pages within the entire tab control (even between the 
		/// different tab levels provided the pages belong to all of one CXTabPageDragController).
		/// </summary>
		/// <param name="dea">Event args.</param>
		protected override void OnDragDrop(DragEventArgs dea)
		{
			base.OnDragDrop (dea);

			// Check if a whole tab collection has been dropped.
			CXTabPage tp = (CXTabPage)dea.Data.GetData(typeof(CXTabPage));
			// Dropping a page onto its own label does nothing.
			if( tp != null 
				&& tp != this.m_tabPage )
			{
				// Is it a tab in my (sub)collection ?
				if( tp.TabColl == this.m_tabPage.TabColl )
					this.m_tabPage.TabColl.movePageTo(tp, this.m_tabPage.CurrIndex);
				else
				{
					// Tab drag controller OK?
					if( this.TabControl.TabPageDragController != null
						&& this.TabControl.TabPageDragController == tp.TabLabel.TabControl.TabPageDragController )
					{
						// Move to new collection:
						this.TabControl.TabPageDragController.movePageTo(tp, this.m_tabPage.TabColl.TabbedPanel, this.m_tabPage.CurrIndex);
					}
				}
			}
			else
			{
				// Check if whole tabbed pane has been dropped.
				CXTabPageColl tpc = (CXTabPageColl)dea.Data.GetData(typeof(CXTabPageColl));
				if( tpc != null
					&& tpc != this.m_tabPage.TabColl )
				{
					// Tab drag controller OK?
					if( this.TabControl.TabPageDragController != null
						&& this.TabControl.TabPageDragController == tpc.TabbedPanel.TabPageDragController )
					{
						// Snapshot because each move removes the page from tpc, which would break
						// enumerating it directly.
						ArrayList tpList = new ArrayList(tpc);
						int pos = this.m_tabPage.CurrIndex;

						// Pages are inserted at consecutive indices from the target label's
						// position, keeping their original order.
						foreach( CXTabPage tpEnt in tpList )
							this.TabControl.TabPageDragController.movePageTo(tpEnt, m_tabPage.TabColl.TabbedPanel, pos++);
					}
				}
			}
		}

        #endregion
    }
}
