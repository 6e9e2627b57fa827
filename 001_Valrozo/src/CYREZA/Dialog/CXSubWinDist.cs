/*
 * Shows a dialog for regrouping sub windows: a 3x3 grid of panels, each standing for one split
 * window of the tile manager and matched to it by panel name. InitPanels fills each matching panel
 * with that split window's tile windows. OK and Apply write the panel contents back through
 * moveTileWin, keeping each window's place in its panel. Reset asks first, then rebuilds the
 * panels from the manager after it resets the attachment. Standard only redistributes the panels
 * by each window's preferred split window name. The m_inAppEvents flag blocks re-entry while
 * messages are pumped during these steps.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Valrozo.CYREZA.Ctls.TWin;
using Valrozo.CYREZA.Ctls.Panel;
using Valrozo.CYREZA.Dialog.WinDist;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.Theme;

namespace Valrozo.CYREZA.Dialog {

	/// <summary>
	/// Dialog to change the sub window allocation.
	/// </summary>
	public class CXSubWinDist : CXGenStnDialog {
		private CXWinTileManager m_winTileMan;

        /// <summary>
        /// Holds the nine panels in column order: the left column top to bottom, then the middle
        /// column, then the right column.
        /// </summary>
        private ArrayList m_winTilePanels;

		/// <summary>
		/// These constants drive both the control layout in AddMaskControls and the size returned
		/// by GetMaskSize, so a change must keep the two in step.
		/// </summary>
		internal static int	WTILEPANEL_HEIGHT = 75;		// height of a single win tile panel
		internal static int	WTILEPANEL_WIDTH = 150;		// width of a single win tile panel
		private static int	WTILEPANEL_SPACING = 2;		// space below or between the win tile panels
		private static int	BORDERWIDTH = 1;			// width of the bordering line of the mask control
		private static int	HEADERHEIGHT = 15;			// height of the header line of a mask of three win tiles

        private CXBordered bpnlWin;
        private System.Windows.Forms.Panel pnlHeader;
        private Button btnApply;
        private Button btnReset;
        private Button btnStandard;

		// flag if doing events of an application after update of the dialog (change of sub window order)
		private bool m_inAppEvents;

        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private IContainer components = null;

		public CXSubWinDist(CXWinTileManager aWinTileMan) {
			m_winTileMan = aWinTileMan;

            InitializeComponent();

			// Relies on AddMaskControls having already created the buttons and m_winTilePanels,
			// since L_Init sets button texts and walks the panel list.
			L_Init();
		}

        /// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if( components != null ) {
                    components.Dispose();
                }
			}
			base.Dispose( disposing );
		}

        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the contents of this method with the
        /// code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
        }

        private void L_Init() {
            m_inAppEvents = false;

            L_Title = CXResMan.RTM.GetString(  "dlgSubWinDistTitle");
            SetHelpAttribute(new CXHelpAttribute("hdlgSubWinDist"));
       
            btnApply.Text = CXResMan.RTM.GetString(  "dlgBtnApply");
            btnReset.Text = CXResMan.RTM.GetString(  "dlgBtnReset");
            btnStandard.Text = CXResMan.RTM.GetString(  "dlgBtnStandard");

            InitPanels();
		}


        private void InitPanels() {
		
            // Split windows whose name matches no panel are skipped. Panels whose name matches no
            // split window stay empty and get no SplitWin from this method.
            CXWinTilePanel pnl = null;

		    // prepare groups of available tile windows 
            foreach (CXMultiTileWin multiTileWin in m_winTileMan.SplitWindows) {
			    // search the associated win tile panel
			    pnl = null;
                foreach (CXWinTilePanel migth in m_winTilePanels) {
				    if (multiTileWin.Name.Equals(migth.Name)) {
					    // Binding SplitWin here is what lets ApplyDist later know which split
					    // window each panel's contents belong to.
					    migth.SplitWin = multiTileWin;
					    pnl = migth;
					    break;
				    }
			    }

			    if (pnl != null) {
				    // add all sub windows of the group to the corresponding panel
                    foreach (ICXTileWin tileWin in multiTileWin.GetAllTileWins()) {
					    pnl.AddTileWin(tileWin);
				    }
			    }
            }
        }


        protected override void AddMaskControls(object aCoordParam) {
			int yPos;
			int xPos;

            MaskControl.SuspendLayout();

			bpnlWin = new CXBordered();
			bpnlWin.L_BorderColor = CXUITheme.StyledElements.TWinTabControlStyle.ControlStyleHighlight.Color;
            bpnlWin.L_BorderWidth = BORDERWIDTH;
            // With the constants shown, the width is 3*150 + 4*2 + 2*1 = 460, which matches the
            // panel part of GetMaskSize.
            int w = 3*WTILEPANEL_WIDTH + (4*WTILEPANEL_SPACING) + (2*BORDERWIDTH);
			bpnlWin.Size = new Size( w, MaskControl.Height);
			MaskControl.Controls.Add( bpnlWin);

			// Panel for header  
			pnlHeader = new System.Windows.Forms.Panel();
            pnlHeader.Size = new Size(bpnlWin.Width - (2*BORDERWIDTH), HEADERHEIGHT);
			pnlHeader.Location = new Point( BORDERWIDTH, BORDERWIDTH);
			pnlHeader.BackColor = bpnlWin.L_BorderColor;
			bpnlWin.Controls.Add( pnlHeader);


            // available win tile panels to move tile windows
			m_winTilePanels = new ArrayList(9); 
            CXWinTilePanel pnl = null;

			// left column
			int xPosL = BORDERWIDTH + WTILEPANEL_SPACING;
			// Reserves twice the header height above the grid, so the first row starts at y = 1 +
			// 2 + 30 = 33.
			int headerHeight = 2 * pnlHeader.Height;
			int yPosL = BORDERWIDTH + WTILEPANEL_SPACING + headerHeight;
			
			pnl = new CXWinTilePanel();
			pnl.Name = "L_NNN";
			pnl.Location = new Point( xPosL, yPosL);
			bpnlWin.Controls.Add(pnl);
			m_winTilePanels.Add(pnl);
			
			pnl = new CXWinTilePanel();
			pnl.Name = "L_NNF";
			// Rows step by height plus spacing (77), giving y = 33, 110 and 187 for the three
			// rows.
			pnl.Location = new Point( xPosL, yPosL + WTILEPANEL_HEIGHT + WTILEPANEL_SPACING);
			bpnlWin.Controls.Add(pnl);
			m_winTilePanels.Add(pnl);

			pnl = new CXWinTilePanel();
			pnl.Name = "L_NF";
			pnl.Location = new Point( xPosL, yPosL + (2 * (WTILEPANEL_HEIGHT + WTILEPANEL_SPACING)));
			bpnlWin.Controls.Add(pnl);
			m_winTilePanels.Add(pnl);

			// middle column

			pnl = new CXWinTilePanel();
			pnl.Name = "L_FNNN";
			// Columns step by width plus spacing (152), giving x = 3, 155 and 307 for the left,
			// middle and right columns.
			pnl.Location = new Point( xPosL + WTILEPANEL_WIDTH + WTILEPANEL_SPACING, yPosL);
			bpnlWin.Controls.Add(pnl);
			m_winTilePanels.Add(pnl);

			
			pnl = new CXWinTilePanel();
			pnl.Name = "L_FNNF";
			pnl.Location = new Point( xPosL + WTILEPANEL_WIDTH + WTILEPANEL_SPACING, yPosL + WTILEPANEL_HEIGHT + WTILEPANEL_SPACING);
			bpnlWin.Controls.Add(pnl);
			m_winTilePanels.Add(pnl);

			pnl = new CXWinTilePanel();
			pnl.Name = "L_FNF";
			pnl.Location = new Point( xPosL + WTILEPANEL_WIDTH + WTILEPANEL_SPACING, yPosL + (2 * (WTILEPANEL_HEIGHT + WTILEPANEL_SPACING)));
			bpnlWin.Controls.Add(pnl);
			m_winTilePanels.Add(pnl);

			// right column

			pnl = new CXWinTilePanel();
			pnl.Name = "L_FFNN";
			pnl.Location = new Point( xPosL + 2 * WTILEPANEL_WIDTH + 2 * WTILEPANEL_SPACING, yPosL);
			bpnlWin.Controls.Add(pnl);
			m_winTilePanels.Add(pnl);

			pnl = new CXWinTilePanel();
			pnl.Name = "L_FFNF";
			pnl.Location = new Point( xPosL + 2 * WTILEPANEL_WIDTH + 2 * WTILEPANEL_SPACING, yPosL + WTILEPANEL_HEIGHT + WTILEPANEL_SPACING);
			bpnlWin.Controls.Add(pnl);
			m_winTilePanels.Add(pnl);

			pnl = new CXWinTilePanel();
			pnl.Name = "L_FFF";
			pnl.Location = new Point( xPosL + 2 * WTILEPANEL_WIDTH + 2 * WTILEPANEL_SPACING, yPosL + 2 * (WTILEPANEL_HEIGHT + WTILEPANEL_SPACING));
			bpnlWin.Controls.Add(pnl);
			m_winTilePanels.Add(pnl);

			// Command buttons
			yPos = 0;
            // Right-aligns the button column inside the mask control.
            xPos = MaskControl.Width - CXSystemDesign.CYREZA_DLG_BTN_WIDTH;

			// Apply
			btnApply = new Button();
            CXUITheme.StyledElements.SetWinStyle( btnApply);
			btnApply.Location = new System.Drawing.Point(xPos, yPos);
			btnApply.Name = "btnApply";
            btnApply.Size = CXSystemDesign.StdDialogButtonSize;
			btnApply.TabIndex = 20;
			btnApply.Text = "btnApply";
			btnApply.Click += new System.EventHandler( btnApply_Click);
			MaskControl.Controls.Add(btnApply);

			// Reset
            yPos = btnApply.Bottom + 2*CXSystemDesign.CYREZA_DLG_BTN_SPACING;
			btnReset = new Button();
            CXUITheme.StyledElements.SetWinStyle( btnReset);
			btnReset.Location = new System.Drawing.Point(xPos, yPos);
			btnReset.Name = "btnReset";
            btnReset.Size = CXSystemDesign.StdDialogButtonSize;
			btnReset.TabIndex = 21;
			btnReset.Text = "btnReset";
			btnReset.Click += new System.EventHandler( btnReset_Click);
			MaskControl.Controls.Add(btnReset);

			// Set standard
            yPos = btnReset.Bottom + CXSystemDesign.CYREZA_DLG_BTN_SPACING/2;
			btnStandard = new Button();
            CXUITheme.StyledElements.SetWinStyle( btnStandard);
			btnStandard.Location = new System.Drawing.Point(xPos, yPos);
			btnStandard.Name = "btnStandard";
            btnStandard.Size = CXSystemDesign.StdDialogButtonSize;
			btnStandard.TabIndex = 22;
			btnStandard.Text = "btnStandard";
			btnStandard.Click += new System.EventHandler( btnStandard_Click);
			MaskControl.Controls.Add(btnStandard);

			MaskControl.ResumeLayout();
		}
        protected override string GetHintText() {
            return CXResMan.RTM.GetString(  "hnmSubWinDistTxt");
        }

        protected override void OK_Clicked() {
            // OK applies the same distribution as the Apply button.
            ApplyDist();
        }

        protected override System.Drawing.Size GetMaskSize() {
            int w, h;
			
			// width of three win tile panels
            w = (3*WTILEPANEL_WIDTH) + (4*WTILEPANEL_SPACING) + (2*BORDERWIDTH);
			// plus panel for control buttons
			w += CXSystemDesign.CYREZA_DLG_BTN_SPACING + CXSystemDesign.CYREZA_DLG_BTN_WIDTH;
			
			// heigth of three win tile panels
			// plus header rows
			h = (2 * HEADERHEIGHT) + (3 * WTILEPANEL_HEIGHT);
			// plus spaces between row panels
            h += 4 * WTILEPANEL_SPACING;
			// plus border
			h += (2 * BORDERWIDTH);

            return new Size( w, h);
        }

		private void ApplyDist() {
			// Clicks that DoAppEvents processes while a move is under way would re-enter here; the
			// flag makes them return at once.
			if (!m_inAppEvents) {
            
                m_inAppEvents =  true;

                try {
			        int i;
			        CXSubWinHolder subWinHolder;
			        ICXTileWin tileWin;

			        foreach (CXWinTilePanel tilePanel in m_winTilePanels) {
				        // The index counts only CXSubWinHolder children, so other controls in a
				        // panel do not shift positions. The first holder goes to position 0.
				        i = -1;
				        foreach (Control control in tilePanel.Controls) {
					        subWinHolder = control as CXSubWinHolder;
					        if (subWinHolder != null) {
						        i++;
						        tileWin = subWinHolder.SubWin;
						        m_winTileMan.moveTileWin( tileWin, tilePanel.SplitWin, i);
						        // Pending messages are processed only after the window named
						        // "twBrowser" has moved; other windows move without a pause.
						        if (tileWin.Name == "twBrowser") {
							        DoAppEvents();
						        }
					        }
				        }
			        }
                }
                finally
                {
                    // Clearing the flag in finally keeps the dialog usable even if a move throws.
                    m_inAppEvents = false;
                }

			}
		}
		private void DoAppEvents() {
			// Handles queued messages, waits 200 ms, then handles whatever that wait queued. Any
			// click handled here runs while the caller is still in progress.
			Application.DoEvents();
			System.Threading.Thread.Sleep(200);
			Application.DoEvents();
		}

		private void btnApply_Click(object sender, EventArgs e) 
        {
			ApplyDist();
		}

		private void btnReset_Click(object sender, EventArgs e) 
        {
			if (!m_inAppEvents) {

                // The flag stays set across the message box and the rebuild, so other buttons are
                // ignored until the reset finishes.
                m_inAppEvents = true;

                try {
                    
                    CXDialogResult res = CXMessageBox.ShowMessage(null, CXIconType.Warning, CXResMan.RTM.GetString("msgResetSubWinDistQ"),
                        CXResMan.RTM.GetString("msgResetSubWinDistH"), CXMessageType.YesNo, false, null,
                        new CXHelpAttribute("hdlgSubWinDistReset"), CXDefaultButton.Btn0);

			        if (res.DlgResult == DialogResult.Yes) {
				        m_winTileMan.resetTileWinAttachment();
				        // Moves focus to the Reset button before the panels' child controls are
				        // cleared.
				        btnReset.Select();
				        // remove sub windows from all panels
                        foreach (CXWinTilePanel panel in m_winTilePanels) {
					        panel.Controls.Clear();
				        }
				        DoAppEvents();
				        // Rebuilds from the manager's state after the reset and binds each panel's
				        // SplitWin again.
				        InitPanels();
			        }
                }
                finally {
                    m_inAppEvents = false;
                }
            }
		}

		private void btnStandard_Click(object sender, EventArgs e) 
        {
			if (!m_inAppEvents) {

				// Unlike Reset, this handler does not set m_inAppEvents itself. It only returns
				// early when another operation has the flag set.
				btnStandard.Select();

                CXWinTilePanel panel;
                ArrayList allTileWins;

                // remove sub windows from all panels
                foreach (object item in m_winTilePanels) {
                    panel = (CXWinTilePanel) item;
					panel.Controls.Clear();
				}

				// prepare standard distribution
                allTileWins = m_winTileMan.getAllTileWins();
                foreach (object item in m_winTilePanels) {
                    panel = (CXWinTilePanel)item;
					// search corresponding sub windows
                    foreach (ICXTileWin tileWin in allTileWins) {
                        if (panel.Name.Equals(tileWin.preferredMultiTileWinName())) {
							panel.AddTileWin(tileWin);
						}
					}
				}
			}
		}

	}
}
