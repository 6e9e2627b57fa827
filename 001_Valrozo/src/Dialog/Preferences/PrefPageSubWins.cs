/*
 * Preferences page for the standard tab control style: how tabs are closed, whether a page menu is
 * shown and whether tabs are fitted to the available width. AddControls builds a group box holding
 * a combo box and two check boxes, and fills them from
 * CXUITheme.StyledElements.StnTabControlStyle. AcceptValues writes the control values back into
 * that style object, and SetStandardValues resets the controls to the style's standard values.
 * Combo items are TaggedString entries whose tag carries the TabClosingMode, so selection and
 * lookup work by enum value rather than by display text.
 */
namespace Valrozo.Dialog.Preferences
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using Valrozo.Utils;
    using Valrozo.CYREZA;
    using Valrozo.CYREZA.Ctls.TabC;
    using Valrozo.CYREZA.Theme;

    public class PrefPageSubWins : PreferencesPage
    {
        private System.Windows.Forms.GroupBox m_gbxTabRegCtl;
        private System.Windows.Forms.Label m_lblTabClosingMode;
        private System.Windows.Forms.ComboBox m_cbxTabClosingMode;
        private System.Windows.Forms.CheckBox m_ckbxShowPageMenu;
        private System.Windows.Forms.CheckBox m_ckbxFitTabsToAvlWidth;
                
        private System.ComponentModel.Container components = null;
        
		#region constructors

        public PrefPageSubWins() : base(true)
        {
            InitializeComponent();
			L_Init();
        }

		#endregion constructors

		#region dispose
		
		#region methods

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

        /// <summary>
        /// Forwards to the base only once; a call made after L_Disposed already reports disposal
        /// does nothing.
        /// </summary>
        public override void L_Dispose ()
        {
            if (!L_Disposed)
            {
                base.L_Dispose();
            }
        }
			
		#endregion methods
		
		#endregion dispose

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
        }

        #endregion

		#region init - methods 

		#region methods 

		private void L_Init () 
		{
		}

        /// <summary>
        /// Adds the three modes in a fixed order and selects the one currently set in the style. If
        /// the current mode is none of them, nothing is selected and GetCbxTabClMode later falls
        /// back to the standard mode.
        /// </summary>
        private void FillTabClosingModeList()
        {
            TabClosingMode              currTabClMode = CXUITheme.StyledElements.StnTabControlStyle.TabClosingMode;
            
            AddTabClosingMode(TabClosingMode.TabLabel, currTabClMode);
            AddTabClosingMode(TabClosingMode.Central, currTabClMode);
            AddTabClosingMode(TabClosingMode.Both, currTabClMode);
        }
        
        private void AddTabClosingMode(TabClosingMode aTabClMode, TabClosingMode aCurrTabClMode)
        {
            // Display text comes from resources, and the enum value is kept as the item's tag.
            TaggedString            ts = new TaggedString(GetTabClosingModeName(aTabClMode), aTabClMode);
                        
            this.m_cbxTabClosingMode.Items.Add(ts);
            if (aCurrTabClMode == aTabClMode)
                this.m_cbxTabClosingMode.SelectedItem = ts;
        }

        private string GetTabClosingModeName(TabClosingMode aTabClosingMode)
        {
            // Resource key is the fixed prefix plus the enum name, e.g. TabLabel gives
            // dlgTabCtlTabClModeTabLabel; it is looked up in RTM, not in RM like the page's other
            // texts.
            string  tabClModeRName = "dlgTabCtlTabClMode" + aTabClosingMode.ToString ();
                        
            return CXResMan.RTM.GetString(tabClModeRName);
        }
		#endregion methods

        #endregion init - methods 
		
		#region protected methods

		/// <summary>
		/// Creates the controls in code; layout is suspended on both the group box and the page
		/// while positions and sizes are set, then resumed and performed once at the end.
		/// </summary>
		protected override void AddControls()
        {
            m_gbxTabRegCtl = new GroupBox();
            m_lblTabClosingMode = new Label();
            m_cbxTabClosingMode = new ComboBox();
            m_ckbxShowPageMenu = new CheckBox();
            m_ckbxFitTabsToAvlWidth = new CheckBox();

         	m_gbxTabRegCtl.SuspendLayout ();
			this.SuspendLayout ();

			// m_lblTabClosingMode

            this.m_lblTabClosingMode.Text = CXResMan.RM.GetString("dlgPrefTabRegTabClMode");
            this.m_lblTabClosingMode.Size = new System.Drawing.Size(240, 15);
            // Sits 2 pixels lower than the combo box, which starts at the top spacing.
            this.m_lblTabClosingMode.Location = new System.Drawing.Point(Stn_GrpBxSpacing_Left,
                                                                     Stn_GrpBxSpacing_Top+2);
            this.m_lblTabClosingMode.TabIndex = 0;

			// m_cbxTabClosingMode

            this.m_cbxTabClosingMode.DropDownStyle = ComboBoxStyle.DropDownList;
            this.m_cbxTabClosingMode.DropDownWidth = 180;
            this.m_cbxTabClosingMode.Margin = new Padding(0, 2, 2, 2);
            this.m_cbxTabClosingMode.Size = new System.Drawing.Size(150, 21);
            // Right-aligned: x is the page's client right edge minus the right spacing minus the
            // 150-pixel width, and the Top|Right anchor keeps it there when the page is resized.
            this.m_cbxTabClosingMode.Location = new System.Drawing.Point(ClientRectangle.Right - Stn_GrpBxSpacing_Right - m_cbxTabClosingMode.Width,
                                                                    Stn_GrpBxSpacing_Top);
            this.m_cbxTabClosingMode.Anchor = AnchorStyles.Top |
                                             AnchorStyles.Right;
            this.m_cbxTabClosingMode.TabIndex = 1;
            // Must run after the combo box is created, since AddTabClosingMode adds items to it
            // and selects the current mode.
            FillTabClosingModeList();
            
			// m_ckbxShowPageMenu

            this.m_ckbxShowPageMenu.Text = CXResMan.RM.GetString("dlgPrefTabRegShowPageMenu");			
            // Full width between the left and right spacing, stretched along with the page by the
            // Left|Right anchor.
            this.m_ckbxShowPageMenu.Size = new System.Drawing.Size(this.ClientRectangle.Width-Stn_GrpBxSpacing_Left-Stn_GrpBxSpacing_Right, 21);
            // Stacked 12 pixels below the combo box; e.g. with a top spacing of 20 the combo ends
            // at 41 and this box starts at 53.
            this.m_ckbxShowPageMenu.Location = new System.Drawing.Point(Stn_GrpBxSpacing_Left,
                                                                   m_cbxTabClosingMode.Bottom+12);
            this.m_ckbxShowPageMenu.Anchor = AnchorStyles.Top |
                                            AnchorStyles.Left |
                                            AnchorStyles.Right;
            this.m_ckbxShowPageMenu.Checked = CXUITheme.StyledElements.StnTabControlStyle.ShowPageMenu;
            this.m_ckbxShowPageMenu.TabIndex = 2;

            // m_ckbxFitTabsToAvlWidth

            this.m_ckbxFitTabsToAvlWidth.Text = CXResMan.RM.GetString("dlgPrefTabRegFitTabsToAWidth");
            this.m_ckbxFitTabsToAvlWidth.Size = new System.Drawing.Size(this.ClientRectangle.Width-Stn_GrpBxSpacing_Left-Stn_GrpBxSpacing_Right, 21);
            // Placed 5 pixels below the previous check box; continuing the example, it starts at
            // 79 and ends at 100.
            this.m_ckbxFitTabsToAvlWidth.Location = new System.Drawing.Point(Stn_GrpBxSpacing_Left,
                                                                   m_ckbxShowPageMenu.Bottom+5);
            this.m_ckbxFitTabsToAvlWidth.Anchor = AnchorStyles.Top |
                                            AnchorStyles.Left |
                                            AnchorStyles.Right;
            this.m_ckbxFitTabsToAvlWidth.Checked = CXUITheme.StyledElements.StnTabControlStyle.FitTabsToAvailWidth;
            this.m_ckbxFitTabsToAvlWidth.TabIndex = 3;
            // m_gbxTabRegCtl

            this.m_gbxTabRegCtl.ForeColor = ForeColor;
            this.m_gbxTabRegCtl.Text = CXResMan.RM.GetString("dlgPrefTabDesTabRCtl");
            // Height reaches the last check box's bottom plus the bottom spacing, so the example
            // gives 100 plus that spacing.
            this.m_gbxTabRegCtl.Size = new System.Drawing.Size(this.ClientRectangle.Width, m_ckbxFitTabsToAvlWidth.Bottom + Stn_GrpBxSpacing_Bottom);
            this.m_gbxTabRegCtl.Location = new System.Drawing.Point(0, 0);
            this.m_gbxTabRegCtl.Anchor = AnchorStyles.Top |
                                         AnchorStyles.Left |
                                         AnchorStyles.Right;
            this.m_gbxTabRegCtl.TabIndex = 0;
            this.m_gbxTabRegCtl.Controls.AddRange(new System.Windows.Forms.Control[]{m_ckbxFitTabsToAvlWidth,
                                                                                    m_ckbxShowPageMenu,
                                                                                    m_cbxTabClosingMode,
                                                                                    m_lblTabClosingMode});

			// show gb-standard

        	this.Controls.AddRange(new System.Windows.Forms.Control[]{m_gbxTabRegCtl});

         	// ResumeLayout(false) followed by PerformLayout applies the whole batch of changes in
         	// one layout pass per container.
         	m_gbxTabRegCtl.ResumeLayout (false);
         	m_gbxTabRegCtl.PerformLayout ();
			this.ResumeLayout (false);
			this.PerformLayout ();
		}

		/// <summary>
		///  Interface to ask PreferencesPage to test whether all values are in valid range, if not adapt the values
		/// </summary>
        internal override void CheckValues()
		{
			// Adds no checks of its own; the combo is a drop-down list and the other two controls
			// hold booleans.
			base.CheckValues ();
		}

		/// <summary>
		/// Interface to ask PreferencesPage to accept all temp values to GlobSettings-values
		/// </summary>
 		internal override void AcceptValues ()
		{
            CXTabControlStyle       tabStyle = CXUITheme.StyledElements.StnTabControlStyle;
            
            // The mode written is the selected item's tag, not the combo text; GetCbxTabClMode
            // supplies the fallback when nothing is selected.
            tabStyle.TabClosingMode = GetCbxTabClMode();
            tabStyle.ShowPageMenu = this.m_ckbxShowPageMenu.Checked;
            tabStyle.FitTabsToAvailWidth = this.m_ckbxFitTabsToAvlWidth.Checked;
        }

        /// <summary>
        /// Sets the Standard-Values to the Controls of the Page
        /// </summary>
        protected override void SetStandardValues()
        {
            CXTabControlStyle       tabStyle = CXUITheme.StyledElements.StnTabControlStyle;

            
            // Uses the style's ...Stn standard values, not its current ones, and only updates the
            // controls; nothing is stored until AcceptValues runs.
            SetCbxClMode(tabStyle.TabClosingModeStn);
            this.m_ckbxShowPageMenu.Checked = tabStyle.ShowPageMenuStn;
            this.m_ckbxFitTabsToAvlWidth.Checked = tabStyle.FitTabsToAvailWidthStn;
        }

        protected override void OnForeColorChanged(System.EventArgs e)
        {
            base.OnForeColorChanged (e);

            // The group box exists only after AddControls has run, so color changes before that
            // are skipped.
            if (this.m_gbxTabRegCtl != null)
            {
                this.m_gbxTabRegCtl.ForeColor = ForeColor;
            }
        }
        
        private void SetCbxClMode(TabClosingMode aTabClMode)
        {
            // Searches by tag rather than text; if no item matches, the selection is left
            // unchanged.
            for (int i=0; i < this.m_cbxTabClosingMode.Items.Count; i++)
            {
                TaggedString            clmode = this.m_cbxTabClosingMode.Items[i] as TaggedString;
                
                if ((clmode != null) && ((TabClosingMode)clmode.Tag == aTabClMode))
                {
                    this.m_cbxTabClosingMode.SelectedIndex = i;
                    return;
                }
            }
        }
        
        private TabClosingMode GetCbxTabClMode()
        {
            // Falls back to the standard closing mode when nothing is selected.
            TabClosingMode          tabClMode = CXUITheme.StyledElements.StnTabControlStyle.TabClosingModeStn;
            TaggedString            clmode = this.m_cbxTabClosingMode.SelectedItem as TaggedString;
            
            if (clmode != null)
            {
                tabClMode = (TabClosingMode)clmode.Tag;
            }
            
            return tabClMode;
        }
        #endregion protected methods

	}
}
