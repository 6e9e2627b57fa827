using System;
using System.Windows.Forms;
using System.Drawing;


namespace Valrozo.CYREZA.Ctls.Table.UI
{
	/// <summary>
	/// Used to view content of one CRoadX table. 
	/// This view is scrollable both vertically and horizontally.
	/// </summary>
	public class CXScrollableTableView : ContainerControl
	{
		/// <summary>
		/// Set by L_Dispose so that a second call does nothing.
		/// </summary>
		private bool m_disposed;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		// table
		private CXTable fullTable;

		// Controls
		private CXTableView dataView;
		private VScrollBar verticalScB;
		private HScrollBar horizontalScB;

		// Flags
		private bool showVScrBar;		// Vertical scroll bar is on ?
		private bool showHScrBar;		// Horizontal scroll bar is on ?
		private bool m_hideScrollBars;	// Hiding the scroll-bars ?


		/// <summary>
		/// Constructor
		/// </summary>
		public CXScrollableTableView(CXTable aTable):base()
		{
			// Required designer support.
			InitializeComponent();

			// Styles
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer,true);
			this.SetStyle(ControlStyles.UserPaint,true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint,true);

            fullTable = aTable;
			L_Init();
		}


        #region L_Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}


		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion


        #region L_Dispose
        private bool L_IsDisposed
        {
            get
            {
                return m_disposed;
            }
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, 
        /// or resetting unmanaged resources.
        /// </summary>
        public void L_Dispose()
        {
            if ( ! L_IsDisposed)
            {
				// Handlers are detached before the inner view is disposed, so no size or wheel
				// event reaches this control during teardown.
				dataView.DataTableSizeChangedEvent -= new CXDataTableSizeChangedEventHandler(OnDataTableSizeChanged_dataView);
				dataView.MouseWheel -= new MouseEventHandler(OnMouseWheel_dataView);

				verticalScB.ValueChanged -= new System.EventHandler(OnValCha_verticalScB);
				horizontalScB.ValueChanged -= new System.EventHandler(OnValCha_horizontalScB);

				dataView.L_Dispose();

                fullTable = null;

                m_disposed = true;
            }
        }
        #endregion


        /// <summary>
        /// Common initialization performed by constructors.
        /// </summary>
        private void L_Init()
        {
            m_disposed = false;

			// view
            dataView = new CXTableView();
            dataView.DataTableSizeChangedEvent += new CXDataTableSizeChangedEventHandler(OnDataTableSizeChanged_dataView);
			dataView.MouseWheel += new MouseEventHandler(OnMouseWheel_dataView);

			// vSB
			verticalScB = new VScrollBar();
			// Arrow clicks move the view by 10 pixels.
			verticalScB.SmallChange = 10;
			showVScrBar = false;
			verticalScB.Visible = false;
			verticalScB.ValueChanged += new System.EventHandler(OnValCha_verticalScB);

			// hSB
			horizontalScB = new HScrollBar();
			horizontalScB.SmallChange = 10;
			showHScrBar = false;
			horizontalScB.Visible = false;
			horizontalScB.ValueChanged += new System.EventHandler(OnValCha_horizontalScB);

			// container props
			this.Controls.AddRange(new Control[]{verticalScB, horizontalScB, dataView});

			// Lays the view out once so the initial bar state matches the current size.
			adjustCtls();
        }
        #endregion


		#region Properties
        /// <summary>
		/// Should we hide scroll-bars ?
		/// </summary>
		public bool HideScrollBars
		{
			set
			{
				if ( m_hideScrollBars != value )
				{
					m_hideScrollBars = value;
					adjustCtls();
				}
			}
			get
			{
				return m_hideScrollBars;
			}
		}


		/// <summary>
		/// Width of vertical scroll bar
		/// </summary>
		public int VScrollBarWidth
		{
			get
			{
				return verticalScB.Width;
			}
		}


		/// <summary>
		/// Height of horizontal scroll bar
		/// </summary>
		public int HScrollBarHeight
		{
			get
			{
				return horizontalScB.Height;
			}
		}


		/// <summary>
		/// Data view within this compound control
		/// </summary>
		internal CXTableView BasicDataView
		{
			get
			{
				return dataView;
			}
		}


		/// <summary>
		/// Vertical scroll bar small change
		/// </summary>
		internal int VScrollBSmallChange
		{
			set
			{
				verticalScB.SmallChange = value;
			}
			get
			{
				return verticalScB.SmallChange;
			}
		}


		/// <summary>
		/// Provides width of vertical scroll bar, if shown, or 0.
		/// </summary>
		internal int VScrollBarSpace
		{
			get
			{
				if ( showVScrBar )
					return verticalScB.Width;
				return 0;
			}
		}


		/// <summary>
		/// Provides height of horizontal scroll bar, if shown, or 0.
		/// </summary>
		internal int HScrollBarSpace
		{
			get
			{
				if ( showHScrBar )
					return horizontalScB.Height;
				return 0;
			}
		}


		private bool ShowVScrBar
		{
			set
			{
				if ( showVScrBar != value )
				{
					showVScrBar = value;
					// Showing or hiding a bar changes the space left for the view, so the table is
					// told to re-layout.
					verticalScB.Visible = value;
					// layout has changed, some space of this control may be used/not used
					if ( fullTable != null )
						fullTable.vSrcBarVisChanged();
                }
			}

			get
			{
				return showVScrBar;
			}
		}


		private bool ShowHScrBar
		{
			set
			{
				if ( showHScrBar != value )
				{
					showHScrBar = value;
					horizontalScB.Visible = value;
					// layout has changed, some space of this control may be used/not used
					if ( fullTable != null )
						fullTable.hSrcBarVisChanged();
                }
			}

			get
			{
				return showHScrBar;
			}
		}
		#endregion
	

	
        #region move
        internal void extMoveDataViewToX(int newX)
        {
			// Moves started from outside also resync the bars. The bar handlers skip this, since
			// the bar already holds the new value.
			moveDataViewToX(newX);
			setScrollBarValues();
        }


        internal void extMoveDataViewToY(int newY)
        {
			moveDataViewToY(newY);
            setScrollBarValues();
        }


        private void moveDataViewToX(int newX)
        {
			dataView.moveViewToX(newX);
			if ( fullTable != null )
				fullTable.dataTableXMoved(newX);
        }


        private void moveDataViewToY(int newY)
        {
			dataView.moveViewToY(newY);
			if ( fullTable != null )
				fullTable.dataTableYMoved(newY);
        }


        /// <summary>
        /// Sets values of sliders on the scroll bars, sets LargeChange property on ScrollBars
        /// </summary>
        private void setScrollBarValues()
        {
			int largeChange;

			// vertical scroll bar
			if ( dataView.DataTableHeight > 0 )
			{
				// The range runs from 0 to height-1. Value is clamped because a ScrollBar throws
				// when Value is set outside Minimum..Maximum. Setting Value raises ValueChanged,
				// which moves the view to the same position again.
				verticalScB.Maximum = dataView.DataTableHeight - 1;
				verticalScB.Value = Math.Min(dataView.ViewLocation.Y, verticalScB.Maximum);

				// LargeChange equals the visible height, so the thumb is proportional. Example:
				// table 1000, control 200, bar 17 gives a page of 183.
				largeChange = this.Height;
				if ( ShowHScrBar )
					largeChange -= horizontalScB.Height;
				// Skipped when the control is smaller than the bar, since a negative LargeChange
				// is rejected.
				if ( largeChange >= 0 )
					verticalScB.LargeChange = largeChange;
			}

			else
			{
				// With no content the range is 0..100 and the page is 100, so the thumb fills the
				// bar.
				verticalScB.Maximum = 100;
				verticalScB.Value = 0;
				verticalScB.LargeChange = 100;
			}

			// horizontal scroll bar
			if ( dataView.DataTableWidth > 0 )
			{
				horizontalScB.Maximum = dataView.DataTableWidth - 1;
                horizontalScB.Value = Math.Min(dataView.ViewLocation.X, horizontalScB.Maximum);

				largeChange = this.Width;
				if ( ShowVScrBar )
					largeChange -= verticalScB.Width;
				if ( largeChange >= 0 )
					horizontalScB.LargeChange = largeChange;
			}

			else
			{
					horizontalScB.Maximum = 100;
					horizontalScB.Value = 0;
					horizontalScB.LargeChange = 100;
			}
        }
        #endregion


        #region adjustCtls
        /// <summary>
        /// Adjusts sizes and locations of view and scroll bars.
        /// </summary>
        internal void adjustCtls()
        {
            bool wantShowVSB;	// want Horizontal scroll bar ? (table wider than view)
            bool wantShowHSB;	// want Vertical scroll bar ? (table higher than view)

            int effectiveW = this.Width;
            int effectiveH = this.Height;

			// Scroll bars are dropped when explicitly hidden or while the table is printing.
			if ( m_hideScrollBars || ( fullTable != null && fullTable.IsPrinting ) ) // do not want scroll bars
			{
				ShowVScrBar = false;
				ShowHScrBar = false;
			}

            else
            {
				// wantShowVSB holds the table-wider-than-view case, so it drives the horizontal
				// bar; wantShowHSB holds the taller case and drives the vertical bar. A horizontal
				// bar costs height, which may call for a vertical bar, which costs width.
				wantShowVSB = ( dataView.DataTableWidth > effectiveW );
				if ( wantShowVSB )
					effectiveH -= horizontalScB.Height;

				// Example with 17-pixel bars: control 300x200, table 310x190. Wider than 300 gives
				// a horizontal bar and 183 height; 190 > 183 gives a vertical bar.
				wantShowHSB = ( dataView.DataTableHeight > effectiveH );
				if ( wantShowHSB )
					effectiveW -= verticalScB.Width;

				// Rechecked after the width shrank. If it only now turns true, wantShowHSB stays
				// correct, because less height can only make the vertical bar more needed, so one
				// more pass is enough.
				wantShowVSB = ( dataView.DataTableWidth > effectiveW );

				// Both sizes are rebuilt from the full client size using the final decisions.
				effectiveW = this.Width;
				if ( wantShowHSB )
					effectiveW -= verticalScB.Width;
				effectiveH = this.Height;
				if ( wantShowVSB )
					effectiveH -= horizontalScB.Height;


				if ( wantShowHSB )
				{
					// Bars are placed only when shown; hidden bars keep their old bounds.
					verticalScB.Left = effectiveW;
					verticalScB.Height = effectiveH;
				}

				ShowVScrBar = wantShowHSB;


				if ( wantShowVSB )
				{
					horizontalScB.Top = effectiveH;
					horizontalScB.Width = effectiveW;
				}

				ShowHScrBar = wantShowVSB;
			}


			// When the bars are hidden the view takes the whole client area.
			dataView.L_Size = new Size(effectiveW, effectiveH);

            setScrollBarValues();
        }
        #endregion


        #region overriden methods
        protected override void OnResize( EventArgs e )
		{
			base.OnResize(e);

			adjustCtls();
		}
		#endregion


		#region OnValCha_xxx
		private void OnValCha_horizontalScB(object sender, EventArgs e)
		{
			moveDataViewToX(horizontalScB.Value);
		}


		private void OnValCha_verticalScB(object sender, EventArgs e)
		{
			moveDataViewToY(verticalScB.Value);
		}
		#endregion


		#region OnDataTableSizeChanged_dataView
		private void OnDataTableSizeChanged_dataView(object sender, EventArgs e)
		{
			adjustCtls();
		}
		#endregion


		#region OnMouseWheel_dataView
		private void OnMouseWheel_dataView(object sender, MouseEventArgs mea)
		{
			// One wheel notch scrolls half a row per system scroll line. With 3 lines and 20-pixel
			// rows that is 30 pixels; a positive Delta scrolls up.
			int dl = SystemInformation.MouseWheelScrollLines * Math.Sign(mea.Delta);

			// In DataGrid, scrolling by one row by mouse wh. is => (dl > 0) ? Up : Down
			//      here, it is more __smooth__ (?) to do not scroll by entire row, so ...
			//      ( yes, it is dirty :) )
			moveDataViewToY(dataView.ViewLocation.Y - dl * dataView.RowHeight/2);

			setScrollBarValues();
		}
		#endregion
	}
}
