/*
 * Lays out two child controls, top/left and bottom/right, on either side of a CXSplitter, and
 * reports a combined minimum size and its own visibility to whatever contains it. Children that
 * implement ICXMinSize are subscribed to, so their minimum-size and visibility changes flow into
 * computeMinSizeValues and the TopLeftVisible/BottomRightVisible setters. Those setters in turn
 * update the splitter's visibility, this panel's Visible state and its MinWidth/MinHeight events.
 * Because the panel itself implements ICXMinSize, a CXSplitted can be nested as a side of another
 * one and changes propagate upward. Positioning happens in adjustSubPanels from the splitter's
 * current Left or Top, and the split position is saved to and restored from a property store under
 * the control's Name.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Valrozo.CYREZA.Ctls.Panel 
{		
	/// <summary>
	/// L Control Category
	/// </summary>
	public class CXSplitted : System.Windows.Forms.Panel, ICXMinSize, Valrozo.CYREZA.PropStore.ICXStatePersistComp
	{		
		#region E Member
		private bool				l_Visible;	// ignoriere base.Visible
        /// <summary>
        /// User switch for the splitter bar; the bar is only shown when this and both sides are
        /// visible, see checkSplitterVisibility.
        /// </summary>
        private bool              visibleSplitter;
        /// <summary>
        /// Stored side visibility, used only when the side control does not implement ICXMinSize;
        /// otherwise the getters read the control's own L_Visible.
        /// </summary>
        private bool              topLeftVisible;
        private bool              bottomRightVisible;
        private bool              toggleSplitAlignAllowed;
	    /// <summary>
	    /// Combined minimum size written by computeMinSizeValues and exposed through ICXMinSize; it
	    /// stays 0 while no visible child contributes a minimum.
	    /// </summary>
	    private int				minWidth;
	    private int				minHeight;
        /// <summary>
        /// Position used by restoreState when the store holds no saved value.
        /// </summary>
        private int               preferredSplitPosition;	
        
        /// <summary>
        /// Splitter created with this panel as its owner; most split settings of this class forward
        /// to it and are not copied here.
        /// </summary>
        private CXSplitter       wSplitter;
		private Control			topOrLeftPnl;
		private Control			bottomOrRightPnl;
		#endregion
		
        #region E event handling 
        public event CXMinSizeChangedEventHandler     MinSizeChangedEvent;
        public event CXVisibleChangedEventHandler     L_VisibleChangedEvent;
        #endregion

		#region E construct
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The designer container is created first, then L_Init builds the splitter and the two
		/// placeholder panels.
		/// </summary>
		public CXSplitted()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			this.L_Init();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			this.components = new System.ComponentModel.Container();
		}
		#endregion
		
		
		/// <summary>
		/// Starts hidden with two empty placeholder panels and both sides hidden, so the panel only
		/// becomes visible once a side is shown.
		/// </summary>
		private void L_Init() {

			// define a standard layout
			base.Visible = false;
			
			l_Visible = false;
			
			minHeight = 0;
			minWidth = 0;
            	
			// The splitter must exist before the side setters below, which call
			// checkSplitterVisibility and read its alignment, L_Visible and Extend.
			wSplitter = new CXSplitter( this );			
            visibleSplitter = true;

			// define empty rooms
			topOrLeftPnl = new System.Windows.Forms.Panel();
			bottomOrRightPnl = new System.Windows.Forms.Panel();			
			
			// All three controls must be children of this panel before the side setters and layout
			// code touch them.
			this.Controls.AddRange( new Control[] { bottomOrRightPnl, wSplitter, topOrLeftPnl});
			
            // Both false leaves base.Visible false and the splitter hidden; l_Visible is already
            // false, so no L_VisibleChangedEvent fires here.
            this.TopLeftVisible = false;
            this.BottomRightVisible = false;

            toggleSplitAlignAllowed = false;
			preferredSplitPosition = 0;
			
			// Double-clicking the splitter may swap the split alignment, see OnDblClick_WSplitter.
			wSplitter.DoubleClick += new EventHandler(this.OnDblClick_WSplitter);
		}
		#endregion

		#region E functions
		/// <summary>
		/// Hides Control.Visible rather than overriding it, so code holding this panel as a plain
		/// Control sets base.Visible directly and bypasses l_Visible and L_VisibleChangedEvent. The
		/// setter only acts when the requested value differs from l_Visible.
		/// </summary>
		public bool Visible {
			get {
				return base.Visible; // l_Visible ist eine Teilmenge
			}
			set {
				if( l_Visible != value ) {
					l_Visible = value;
					
					// Use basis visible as trigger for redraw, establish layout
					// not onMove or onResize
					base.Visible = value;
					
					// Lets a containing CXSplitted re-read L_Visible through its
					// OnTopLeftL_VisChanged or OnBottomRightL_VisChanged handler.
					OnL_VisibleChangedEvent(new EventArgs());
				}
				
			}	
		}



        /// <summary>
        /// Swapping a side control moves the ICXMinSize subscriptions from the old control to the
        /// new one, recomputes the combined minimum size and lets the splitter re-check its
        /// positions against the new limits. The new control's Visible is not set here.
        /// </summary>
        public Control TopLeftControl {
            get {
                return topOrLeftPnl;
            }
            set {
                // Detach first so the old control no longer drives this panel's minimum size or
                // side visibility after it is removed.
                this.removeTopLeftEvHndl();
                this.Controls.Remove(topOrLeftPnl);
                topOrLeftPnl = value;
                this.Controls.Add(topOrLeftPnl);
                this.addTopLeftEvHndl();
                
                this.computeMinSizeValues();
                wSplitter.ensurePossibleLocations();
            }
        }

        /// <summary>
        /// Same replacement steps as TopLeftControl, for the second side.
        /// </summary>
        public Control BottomRightControl {
            get {
                return bottomOrRightPnl;
            }
            set {
                this.removeBottomRightEvHndl();
                this.Controls.Remove(bottomOrRightPnl);
                bottomOrRightPnl = value;
                this.Controls.Add(bottomOrRightPnl);
                this.addBottomRightEvHndl();

                this.computeMinSizeValues();
                wSplitter.ensurePossibleLocations();
            }
        }

        /// <summary>
        /// Prefers the child's L_Visible when it implements ICXMinSize, so a nested CXSplitted
        /// decides its side's visibility; the stored field only applies to plain controls.
        /// </summary>
        public bool TopLeftVisible {
            get {
                ICXMinSize    mlc;
                mlc = this.TopLeftControl as ICXMinSize;
                if ( mlc != null)
                    return mlc.L_Visible;                    
                else
                    return topLeftVisible;
            }
            // Setting a side drives the whole chain: the side control's Visible, the splitter bar,
            // this panel's own Visible (true if either side shows, read through the getters), the
            // minimum sizes and a repaint.
            set {
                topLeftVisible = value;
                topOrLeftPnl.Visible = value;
                this.checkSplitterVisibility();
                this.Visible = ( this.TopLeftVisible || this.BottomRightVisible);
                this.computeMinSizeValues();
                this.Invalidate();
            }
        }


        /// <summary>
        /// Mirror of TopLeftVisible for the second side.
        /// </summary>
        public bool BottomRightVisible {
            get {
                ICXMinSize    mlc;
                mlc = this.BottomRightControl as ICXMinSize;
                if ( mlc != null)
                    return mlc.L_Visible;                    
                else
                    return bottomRightVisible;
            }
            set {
                bottomRightVisible = value;
                bottomOrRightPnl.Visible = value;
                this.checkSplitterVisibility();
                this.Visible = ( this.TopLeftVisible || this.BottomRightVisible);
                this.computeMinSizeValues();
                this.Invalidate();
            }
        }


        /// <summary>
        /// Only the bar's visibility is recomputed here, not the minimum sizes or the layout.
        /// </summary>
        public bool VisibleSplitter {
            get {
                return visibleSplitter;
            }
            set {
                visibleSplitter = value;
                this.checkSplitterVisibility();                        
            }
        }
        
        /// <summary>
        /// Changing the axis changes which child dimensions are summed, so the minimum sizes are
        /// recomputed.
        /// </summary>
        public CXSplitter.Alignment  SplitAlignment {
            get {
                return wSplitter.Align;
            }
            set {
                wSplitter.Align = value;                
                this.computeMinSizeValues();
            }
        }

        /// <summary>
        /// Read by OnDblClick_WSplitter; false after construction, so a double-click does nothing
        /// until enabled.
        /// </summary>
        public bool ToggleSplitAlignmentAllowed {
            get {
                return toggleSplitAlignAllowed;
            }
            set {
                toggleSplitAlignAllowed = value;
            }
        }

        public CXSplitter.FixedOrientation FixedPanel {
            get {
                return wSplitter.FixedPanel;
            }           
            set {
                wSplitter.FixedPanel = value;
            }
        }
        
        /// <summary>
        /// Overwritten by computeMinSizeValues whenever it runs, with the fixed side's minimum
        /// width or height.
        /// </summary>
        public int FixedPanelMinSize {
            get {
                return wSplitter.FixedPanelMinSize;
            }
            set {
                wSplitter.FixedPanelMinSize = value;
            }
        }


        /// <summary>
        /// Likewise overwritten by computeMinSizeValues with the other side's minimum.
        /// </summary>
        public int VariablePanelMinSize {
            get {
                return wSplitter.VariablePanelMinSize;
            }
            set {
                wSplitter.VariablePanelMinSize = value;
            }
        }

        public int SplitPosition {
            get {
                return wSplitter.SplitPosition;
            }
            set {
                wSplitter.SplitPosition = value;
            }
        }

        /// <summary>
        /// Value added to the minimum along the split axis in computeMinSizeValues when the
        /// splitter's L_Visible is true.
        /// </summary>
        public int SplitExtend {
            get {
                return wSplitter.Extend;
            }
            set {
                wSplitter.Extend = value;
            }
        }


        public CXSplitter.DekoType    DekorationType {
            get {
                return wSplitter.DekorationType;
            }
            set {
                wSplitter.DekorationType = value;
            }
        }


        public Color    DekorationColor {
            get {
                return wSplitter.DekorationColor;
            }
            set {
                wSplitter.DekorationColor = value;
            }
        }


        public Color    SplitColor {
            get {
                return wSplitter.BackColor;
            }
            set {
                wSplitter.BackColor = value;
            }
        }


        /// <summary>
        /// Only read by restoreState as the fallback; setting it does not move the splitter.
        /// </summary>
        public int PreferredSplitPosition {
            get {
                return preferredSplitPosition;
            }
            set {
                preferredSplitPosition = value;
            }
        }
		#endregion

		
		#region L_ICXMinSize Members
	
		/// <summary>
		/// Reports the last value set through Visible, unlike the Visible getter, which returns
		/// base.Visible.
		/// </summary>
		public bool L_Visible {
			get {
				return l_Visible;
			}
		}
		
	
		/// <summary>
		/// Raises MinSizeChangedEvent only when the value actually changes, so a containing
		/// CXSplitted does not recompute for no-op updates.
		/// </summary>
		public int MinWidth {
			get {
				return minWidth;
			}
			set {
				if( minWidth != value ) {
					minWidth = value;
					
					OnMinSizeChangedEvent(new EventArgs());
				}
			}
		}

		/// <summary>
		/// Same change-only event rule as MinWidth.
		/// </summary>
		public int MinHeight {
			get {
				return minHeight;
			}
			set {
				if( minHeight != value ) {
					minHeight = value;
					
					OnMinSizeChangedEvent(new EventArgs());
				}
			}
		}
		#endregion

        #region make persistent implementation
        /// <summary>
        /// Builds the storage path from a copy of the caller's path plus this control's Name, so
        /// the caller's list is left untouched, and stores the split position under the key
        /// SpltPos. Panels with the same Name under the same path share one entry.
        /// </summary>
        public void saveState( System.Collections.ArrayList al, PropStore.ICXPropStorage propStore ) {
            ArrayList    sl = new ArrayList( al );
            sl.Add( this.Name );
            propStore.setPropertyValue( sl, "SpltPos", this.SplitPosition );
        }


        /// <summary>
        /// Uses the saved position when present, passing the current position as the lookup
        /// default; with nothing saved it falls back to PreferredSplitPosition, which is 0 unless
        /// set.
        /// </summary>
        public void restoreState( System.Collections.ArrayList al, PropStore.ICXPropStorage propStore ) {
            ArrayList    sl = new ArrayList( al );
            sl.Add( this.Name );
            if ( propStore.hasPropertyValue( sl, "SpltPos" ) )
                this.SplitPosition = propStore.getPropertyValue( sl, "SpltPos", this.SplitPosition);            
            else
                this.SplitPosition = this.PreferredSplitPosition;            
        }
        #endregion

        #region package functions
        /// <summary>
        /// Places both sides from the splitter's current position while layout is suspended, so the
        /// bound changes are applied together. With one side visible that side fills the client
        /// area; with neither visible the bottom/right control is sized to fill it.
        /// </summary>
        internal void adjustSubPanels() {
            this.SuspendLayout();
            
            if ( this.TopLeftVisible && this.BottomRightVisible ) {
                // The first side is anchored at the client origin; only its size depends on the
                // splitter.
                this.topOrLeftPnl.Location = this.ClientRectangle.Location;
            
                // split apart -> variable rooms
                if ( this.SplitAlignment == CXSplitter.Alignment.Vertical)
                    this.adjustLayoutForVerticalSplitAlignment();
                else
                    this.adjustLayoutForHorizontalSplitAlignment();
            } else {
                if ( this.TopLeftVisible)
                    this.topOrLeftPnl.Bounds = this.ClientRectangle;
                else
                    this.bottomOrRightPnl.Bounds = this.ClientRectangle;                    
            }
            this.ResumeLayout();
        }
        #endregion


        #region private functions
        /// <summary>
        /// The left width is the splitter's Left clamped to the client width; the right side starts
        /// after the splitter when its L_Visible is true and takes the rest. Example: client 400
        /// wide, Left 150, visible splitter 4 wide gives left width 150 and right side at x 154
        /// with width 246; with the splitter hidden it starts at 150 with width 250.
        /// </summary>
        private void adjustLayoutForVerticalSplitAlignment() {
            // main
            if ( ClientRectangle.Width > wSplitter.Left)
                topOrLeftPnl.Width = wSplitter.Left;            
            else
                topOrLeftPnl.Width = ClientRectangle.Width;
            
            topOrLeftPnl.Height = ClientRectangle.Height;
        
            // detail
            int         desiredWidth = 0;
            int         offsetX = wSplitter.Left;

            if ( wSplitter.L_Visible)
                offsetX = offsetX + wSplitter.Width;

            // A splitter at 0 with no visible width puts the right side at the origin with the
            // full client width.
            if ( offsetX > 0) {
                bottomOrRightPnl.Location = new Point( offsetX, 0);
                desiredWidth = ClientRectangle.Width - offsetX;
            } else {
                bottomOrRightPnl.Location = new Point( 0, 0);
                desiredWidth = ClientRectangle.Width;
            }

            // bottom room
            bottomOrRightPnl.Width = desiredWidth;
            bottomOrRightPnl.Height = ClientRectangle.Height;
        }

        /// <summary>
        /// Same computation as the vertical case along the other axis, using Top and Height.
        /// </summary>
        private void adjustLayoutForHorizontalSplitAlignment() {
            //wobei der wert von top die Höhe des ersten panels bezeichnet

            // main
            if ( ClientRectangle.Height > wSplitter.Top)
                topOrLeftPnl.Height = wSplitter.Top;            
            else
                topOrLeftPnl.Height = ClientRectangle.Height;
            
            topOrLeftPnl.Width = ClientRectangle.Width;
        
            // detail
            int         desiredHeight = 0;
            int         offsetY = wSplitter.Top;

            if ( wSplitter.L_Visible)
                offsetY = offsetY + wSplitter.Height;
                
            if ( offsetY > 0) {
                bottomOrRightPnl.Location = new Point( 0, offsetY);
                desiredHeight = ClientRectangle.Height - offsetY;
            } else {
                bottomOrRightPnl.Location = new Point( 0, 0);
                desiredHeight = ClientRectangle.Height;
            }

            // bottom room
            bottomOrRightPnl.Height = desiredHeight;
            bottomOrRightPnl.Width = ClientRectangle.Width;
        }


        /// <summary>
        /// The bar shows only when both sides and VisibleSplitter are true, so hiding either side
        /// also hides the bar.
        /// </summary>
        private void checkSplitterVisibility() {
            wSplitter.Visible = ( this.TopLeftVisible && this.BottomRightVisible && this.VisibleSplitter );
        }
        #endregion



        #region private functions for minSize propagation
        /// <summary>
        /// These four getters return 0 for controls that do not implement ICXMinSize, so plain
        /// controls add no minimum.
        /// </summary>
        private int getMinWidthTopLeft() {
            ICXMinSize     mlc;
            mlc = this.TopLeftControl as ICXMinSize;
            if ( mlc != null)
                return mlc.MinWidth;      
            else
                return 0;
        }


        private int getMinHeightTopLeft() {
            ICXMinSize     mlc;
            mlc = this.TopLeftControl as ICXMinSize;
            if ( mlc != null)
                return mlc.MinHeight;
            else
                return 0;
        }


        private int getMinWidthBottomRight() {
            ICXMinSize     mlc;
            mlc = this.BottomRightControl as ICXMinSize;
            if ( mlc != null)
                return mlc.MinWidth;
            else
                return 0;
        }


        private int getMinHeightBottomRight() {
            ICXMinSize     mlc;
            mlc = this.BottomRightControl as ICXMinSize;
            if ( mlc != null)
                return mlc.MinHeight;
            else
                return 0;
        }


        /// <summary>
        /// Along the split axis minimums add up, across it the largest wins. Vertical example: left
        /// min width 100 and height 50, splitter L_Visible with Extend 5, right min width 80 and
        /// height 70 gives MinWidth 185 and MinHeight 70. Hidden sides add nothing to the totals,
        /// but the fixed and variable minimums passed to the splitter use both children regardless
        /// of visibility.
        /// </summary>
        private void computeMinSizeValues() {
            int     mw = 0;
            int     mh = 0;
            
            if ( this.SplitAlignment == CXSplitter.Alignment.Vertical) {
                if ( this.TopLeftVisible) {
                    mw += this.getMinWidthTopLeft();
                    mh = this.getMinHeightTopLeft();
                }
                if ( wSplitter.L_Visible)
                    mw += wSplitter.Extend;

                if ( this.BottomRightVisible) {
                    mw += this.getMinWidthBottomRight();
                    mh = Math.Max( mh, this.getMinHeightBottomRight());
                }

                // The fixed side supplies FixedPanelMinSize and the other side
                // VariablePanelMinSize.
                if ( this.FixedPanel == CXSplitter.FixedOrientation.TopLeft) {
                    this.FixedPanelMinSize = this.getMinWidthTopLeft();
                    this.VariablePanelMinSize = this.getMinWidthBottomRight();
                } else {
                    this.FixedPanelMinSize = this.getMinWidthBottomRight();
                    this.VariablePanelMinSize = this.getMinWidthTopLeft();
                }
            } else {
                if ( this.TopLeftVisible) {
                    mh += this.getMinHeightTopLeft();
                    mw = this.getMinWidthTopLeft();
                }
                if ( wSplitter.L_Visible)
                    mh += wSplitter.Extend;
                            
                if ( this.BottomRightVisible) {
                    mh += this.getMinHeightBottomRight();
                    mw = Math.Max( mw, this.getMinWidthBottomRight());
                }

                if ( this.FixedPanel == CXSplitter.FixedOrientation.TopLeft) {
                    this.FixedPanelMinSize = this.getMinHeightTopLeft();
                    this.VariablePanelMinSize = this.getMinHeightBottomRight();
                } else {
                    this.FixedPanelMinSize = this.getMinHeightBottomRight();
                    this.VariablePanelMinSize = this.getMinHeightTopLeft();
                }
            }
            // Set through the properties so MinSizeChangedEvent fires only if a value changed,
            // passing the update to any containing panel.
            this.MinWidth = mw;
            this.MinHeight = mh;            
        }


        /// <summary>
        /// Unsubscribing with a new delegate works because delegate removal matches by target and
        /// method; each add has a matching remove around a control swap.
        /// </summary>
        private void removeTopLeftEvHndl() {
            if( this.TopLeftControl != null) {
                ICXMinSize   mlc = this.topOrLeftPnl as ICXMinSize;            
                if( mlc != null) {
                    mlc.MinSizeChangedEvent -= new CXMinSizeChangedEventHandler(this.OnMinSize_Changed);
                    mlc.L_VisibleChangedEvent -= new CXVisibleChangedEventHandler( this.OnTopLeftL_VisChanged);
                }
            }
        }


        private void addTopLeftEvHndl() {
            if( this.TopLeftControl != null) {
                ICXMinSize   mlc = topOrLeftPnl as ICXMinSize;
                if( mlc != null) {
                    mlc.MinSizeChangedEvent += new CXMinSizeChangedEventHandler(this.OnMinSize_Changed);
                    mlc.L_VisibleChangedEvent += new CXVisibleChangedEventHandler(this.OnTopLeftL_VisChanged);
                }
            }
        }


        private void removeBottomRightEvHndl() {
            if( this.BottomRightControl != null) {
                ICXMinSize   mlc = this.bottomOrRightPnl as ICXMinSize;
                if( mlc != null) {
                    mlc.MinSizeChangedEvent -= new CXMinSizeChangedEventHandler(this.OnMinSize_Changed);
                    mlc.L_VisibleChangedEvent -= new CXVisibleChangedEventHandler(this.OnBottomRightL_VisChanged);
                }
            }
        }


        private void addBottomRightEvHndl() {
            if( this.BottomRightControl != null) {
                ICXMinSize   mlc = this.bottomOrRightPnl as ICXMinSize;
                if( mlc != null) {
                    mlc.MinSizeChangedEvent += new CXMinSizeChangedEventHandler(this.OnMinSize_Changed);
                    mlc.L_VisibleChangedEvent += new CXVisibleChangedEventHandler(this.OnBottomRightL_VisChanged);
                }
            }
        }        
        #endregion



        #region L_Event Handling
        /// <summary>
        /// Re-runs the TopLeftVisible setter with the child's new L_Visible so the splitter, this
        /// panel's visibility and the minimum sizes follow the child.
        /// </summary>
        private void OnTopLeftL_VisChanged( Object sender, System.EventArgs e) {
            // set this panels visible status accordingly
            if( this.TopLeftControl is ICXMinSize)
                this.TopLeftVisible = ((ICXMinSize) this.TopLeftControl).L_Visible;
        }


        private void OnBottomRightL_VisChanged( Object sender, System.EventArgs e) {
            // set this panels visible status accordingly
            if( this.BottomRightControl is ICXMinSize)
                this.BottomRightVisible = ((ICXMinSize) this.BottomRightControl).L_Visible;
        }


        /// <summary>
        /// Any child's minimum change triggers a full recompute covering both sides and the
        /// splitter limits.
        /// </summary>
        private void OnMinSize_Changed( Object sender, System.EventArgs ea) {
            // evtl. constraints ignorieren
            this.computeMinSizeValues();
        }


        /// <summary>
        /// Without the flag the double-click is ignored; otherwise any alignment other than
        /// Horizontal becomes Horizontal, and the change goes through SplitAlignment so the minimum
        /// sizes are recomputed.
        /// </summary>
        private void OnDblClick_WSplitter(Object sender, EventArgs ea) {
            if ( this.ToggleSplitAlignmentAllowed ) 
                if ( this.SplitAlignment == CXSplitter.Alignment.Horizontal )
                    this.SplitAlignment = CXSplitter.Alignment.Vertical;
                else
                    this.SplitAlignment = CXSplitter.Alignment.Horizontal;                        
        }

        
        /// <summary>
        /// Raised only from the MinWidth and MinHeight setters.
        /// </summary>
        private void OnMinSizeChangedEvent( EventArgs e) {
            if( MinSizeChangedEvent != null)
                MinSizeChangedEvent( this, e);
        }
		

        /// <summary>
        /// Raised only from the Visible setter when l_Visible changes.
        /// </summary>
        private void OnL_VisibleChangedEvent( EventArgs e) {
            if( L_VisibleChangedEvent != null)
                L_VisibleChangedEvent( this, e);
        }
		#endregion

	}

}
