/*
 * Lets the user choose a tool strip rendering style and two individual-rendering flags for a theme
 * held in m_workingTheme, which arrives through SetValueHolder. AddControls builds a group box
 * holding a label, a combo box of four tagged styles and two check boxes, then loads their values
 * from the working theme. AcceptValues writes the selection to both the working theme's
 * InstToolStrips and the global CXUITheme.ToolStrips, SetStandardValues loads the Stn defaults,
 * and ResetForNewTheme re-reads the theme. The combo box must be filled before any of these set
 * its selection, because selection works by matching item tags. OnPaint draws a hint text in the
 * space below the group box.
 */
namespace Valrozo.Dialog.Preferences
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Resources;
    using System.Windows.Forms;
    using System.Security.Principal;
    using Valrozo.Utils;
    using Valrozo.CYREZA;
    using Valrozo.CYREZA.Theme;










    /// <summary>
    /// Summary description for PrefPageTSStyles.
    /// </summary>
    public class PrefPageTSStyles : PreferencesPage, IThemeDepPrefPage
    {
        // {{ Fields

        /// <summary>
        /// Working copy of the theme.
        /// </summary>
        CXUITheme                           m_workingTheme              	= null;

        // {{ Controls

        /// <summary>
        /// Group box for the tool strip style. 
        /// </summary>
        GroupBox                            m_gbxTSStyle					= null;
        /// <summary>
        /// Label for the settings. 
        /// </summary>
        Label                               m_lblTSStyleBaseDef             = null;
        /// <summary>
        /// ComboBox for the tool strip style selection.
        /// </summary>
        ComboBox							m_cbxTSStyleBase				= null;
        /// <summary>
        /// Checkbox for subwindows individual.
        /// </summary>
        CheckBox                            m_ckbxTSSubwinIndiv				= null;
        /// <summary>
        /// Checkbox for editor individual.
        /// </summary>
        CheckBox                            m_ckbxTSEditorIndiv				= null;

        /// <summary>
        /// Hint message.
        /// </summary>
        string                              m_hntMessage = null;
        // }} Controls

        // }} Fields

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        // {{ ConstructionAndDestruction

        /// <summary>
        /// C'tor for <c>PrefPageTSStyles</c>.
        /// </summary>
        public PrefPageTSStyles(object aValueHolder) : base(true, true, aValueHolder)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // L_Init is empty, so construction only creates the designer container; the page's
            // controls are built in AddControls.
            L_Init();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only the designer container is disposed here; child controls added to Controls are
            // disposed by the base WinForms Control disposal.
            if(     disposing 
                &&  components != null 
                )
            {
                components.Dispose();
            } // fi

            base.Dispose( disposing );
        }

        /// <summary>
        /// Clears the theme reference but does not dispose the theme object; the L_Disposed check
        /// skips this when the flag is already set.
        /// </summary>
        public override void L_Dispose() 
        {
            if(!L_Disposed) 
            {
                m_workingTheme              = null;
               
                base.L_Dispose();
            } // fi
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        // }} ConstructionAndDestruction

        //{{ SupportFunctions

        /// <summary>
        /// Do some common initialization.
        /// </summary>
        void L_Init()
        {

        }

        /// <summary>
        /// Items are added in a fixed order (System, ProSystemColors, ProOfficeColors, Base), each
        /// TaggedString carrying its CXToolStripStyle in Tag, which SetToolStripStyleCbxVal and
        /// AcceptValues read back; DropDownList prevents typed text, so SelectedItem is one of
        /// these items or null.
        /// </summary>
        private void FillTSStyleBaseDef()
        {
            // select_2 keep order
            // select_2 tool strip style
            m_cbxTSStyleBase.DropDownStyle              = ComboBoxStyle.DropDownList;

            TaggedString cbxItm     = new TaggedString(CXResMan.RM.GetString("dlgOptTSStyleClassic"), CXToolStripStyle.System);
            m_cbxTSStyleBase.Items.Add(cbxItm);

            cbxItm                  = new TaggedString(CXResMan.RM.GetString("dlgOptTSStyleProSys"), CXToolStripStyle.ProSystemColors);
            m_cbxTSStyleBase.Items.Add(cbxItm);

            cbxItm                  = new TaggedString(CXResMan.RM.GetString("dlgOptTSStyleProOff"), CXToolStripStyle.ProOfficeColors);
            m_cbxTSStyleBase.Items.Add(cbxItm);
            
            cbxItm                  = new TaggedString(CXResMan.RM.GetString("dlgOptTSStyleBase"), CXToolStripStyle.Base);
            m_cbxTSStyleBase.Items.Add(cbxItm);
        }

        /// <summary>
        /// Needs m_workingTheme set and the controls created by AddControls, otherwise the member
        /// accesses throw NullReferenceException.
        /// </summary>
        private void SyncCtlValuesWithTheme()
        {
            // select_2 keep order

            // select_2 tool strip style
            SetToolStripStyleCbxVal(m_workingTheme.InstToolStrips.ToolStripStyle);

            m_ckbxTSSubwinIndiv.Checked = m_workingTheme.InstToolStrips.IndividualRenderingSubWin;
            m_ckbxTSEditorIndiv.Checked = m_workingTheme.InstToolStrips.IndividualRenderingEditor;
        }

        //}} SupportFunctions

        //{{ InheritedStuff

        /// <summary>
        /// Sets value holder.
        /// This function is only used for the construction on demand stuff.
        /// The page is loaded dynamically when the user selects a page
        /// in the tree.
        /// </summary>
        protected override void SetValueHolder(object aValueHolder) 
        {
            // select_2 this page is theme tied
            m_workingTheme   = aValueHolder as CXUITheme;
        }
	
        /// <summary>
        /// The hint joins two resource strings with a newline and is drawn later by OnPaint, not by
        /// a control.
        /// </summary>
        protected override void AddControls()
        {
            // {{ generate hint message
            m_hntMessage = CXResMan.RM.GetString("dlgPrefTSStyleHintMsgAtt") + '\n'+ CXResMan.RM.GetString("dlgPrefTSStyleHintMsg");
            // }} generate hint message

            // {{ instantiate \ initialize

            m_gbxTSStyle                = new GroupBox();
            m_lblTSStyleBaseDef         = new Label(); 
            m_cbxTSStyleBase			= new ComboBox();
            m_ckbxTSSubwinIndiv         = new CheckBox();
            m_ckbxTSEditorIndiv         = new CheckBox();
            // }} instantiate \ initialize

            // {{ place controls
            m_gbxTSStyle.SuspendLayout();

            // Both the group box and the page suspend layout while sizes and positions are set,
            // and resume once at the end.
            SuspendLayout();

            // select_2 keep order

            // select_2 TS style

            m_lblTSStyleBaseDef.Text                    = CXResMan.RM.GetString("dlgOptTSStyleBaseDef");
            m_lblTSStyleBaseDef.Size                    = new Size(240, 15);
            // The label sits 2 pixels lower than the combo box, which starts at
            // Stn_GrpBxSpacing_Top.
            m_lblTSStyleBaseDef.Location                = new Point(Stn_GrpBxSpacing_Left, Stn_GrpBxSpacing_Top+2);
            m_lblTSStyleBaseDef.TabIndex                = 0;

            m_cbxTSStyleBase.Size                       = new Size(130, 21);
            // Width is read after the Size assignment, so it is 130; e.g. with Right 400 and a
            // right spacing of 8 the x is 400-8-130-100 = 162, and the Top|Right anchor keeps that
            // 100-pixel gap on resize.
            m_cbxTSStyleBase.Location                   = new Point(ClientRectangle.Right - Stn_GrpBxSpacing_Right - m_cbxTSStyleBase.Width-100, Stn_GrpBxSpacing_Top);
            m_cbxTSStyleBase.Anchor                     = AnchorStyles.Top | AnchorStyles.Right;
            m_cbxTSStyleBase.TabIndex                   = 1;

            // Must run before SyncCtlValuesWithTheme below, since an empty combo box gives
            // SetToolStripStyleCbxVal nothing to select.
            FillTSStyleBaseDef();

            m_ckbxTSSubwinIndiv.Text                    = CXResMan.RM.GetString("dlgOptTSStyleSWinIndiv");
            // The check boxes span the inner width between the left and right spacings and stack 5
            // pixels below the control above.
            m_ckbxTSSubwinIndiv.Size                    = new Size(ClientRectangle.Width-Stn_GrpBxSpacing_Left-Stn_GrpBxSpacing_Right, 21);
            m_ckbxTSSubwinIndiv.Location                = new Point(Stn_GrpBxSpacing_Left, m_cbxTSStyleBase.Bottom + 5);
            m_ckbxTSSubwinIndiv.Anchor                  = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_ckbxTSSubwinIndiv.TabIndex                = 2;

            m_ckbxTSEditorIndiv.Text                    = CXResMan.RM.GetString("dlgOptTSStyleEditIndiv");
            m_ckbxTSEditorIndiv.Size                    = new Size(ClientRectangle.Width-Stn_GrpBxSpacing_Left-Stn_GrpBxSpacing_Right, 21);
            m_ckbxTSEditorIndiv.Location                = new Point(Stn_GrpBxSpacing_Left, m_ckbxTSSubwinIndiv.Bottom + 5);
            m_ckbxTSEditorIndiv.Anchor                  = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_ckbxTSEditorIndiv.TabIndex                = 3;


            // select_2 properties for group box
            m_gbxTSStyle.ForeColor                      = this.ForeColor;
            m_gbxTSStyle.Text                           = CXResMan.RM.GetString("dlgOptTSStyleLblStyle");
            // Height is taken from the last check box's Bottom plus bottom spacing, so the box
            // encloses all four controls; OnPaint starts the hint from this box's Bottom.
            m_gbxTSStyle.Size                           = new Size(ClientRectangle.Width, m_ckbxTSEditorIndiv.Bottom + Stn_GrpBxSpacing_Bottom);
            m_gbxTSStyle.Location                       = new Point(0, 0);
            m_gbxTSStyle.Anchor                         = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_gbxTSStyle.TabIndex                       = 0;
            
            // Child positions were computed from the page's ClientRectangle; they line up inside
            // the group box because it sits at (0,0) with the page's full width.
            m_gbxTSStyle.Controls.AddRange(
                new Control[]
                {   
                    m_ckbxTSEditorIndiv,
                    m_ckbxTSSubwinIndiv,
                    m_cbxTSStyleBase,
                    m_lblTSStyleBaseDef,
                 }
            );

            this.Controls.AddRange(
                new Control[]
                {   
                    m_gbxTSStyle,

                 }
            );


            // }} place controls


            SyncCtlValuesWithTheme();

            // Layout is resumed without an immediate pass, then one explicit PerformLayout runs
            // for each container.
            m_gbxTSStyle.ResumeLayout(false);
            m_gbxTSStyle.PerformLayout();

            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// This page adds no validation of its own.
        /// </summary>
        internal override void CheckValues()
        {
            // select_2 do nothing
            base.CheckValues();
        }

        /// <summary>
        /// Writes only when a combo item is selected; with no selection, neither the style nor the
        /// check box states reach either theme.
        /// </summary>
        internal override void AcceptValues()
        {
            // select_2 keep order
            // select_2 tool strip style
            TaggedString    tsItmTS	= m_cbxTSStyleBase.SelectedItem as TaggedString;
            if(tsItmTS != null) 
            {   
                // Unboxes the enum stored in Tag by FillTSStyleBaseDef.
                CXToolStripStyle    TSS             = (CXToolStripStyle)tsItmTS.Tag;

                // select_2 set base value in theme
                m_workingTheme.InstToolStrips.SetToolStripStyle(TSS, m_ckbxTSSubwinIndiv.Checked, m_ckbxTSEditorIndiv.Checked);

                // select_2 base the work done to the global instance
                CXUITheme.ToolStrips.SetToolStripStyle(TSS, m_ckbxTSSubwinIndiv.Checked, m_ckbxTSEditorIndiv.Checked);
            } // fi
        }

        /// <summary>
        /// Only the controls change here; the theme takes the Stn defaults only when AcceptValues
        /// later runs.
        /// </summary>
        protected override void SetStandardValues()
        {
            // select_2 keep order

            // select_2 TS style
            SetToolStripStyleCbxVal(m_workingTheme.InstToolStrips.ToolStripStyleStn);
            
            m_ckbxTSSubwinIndiv.Checked                 = m_workingTheme.InstToolStrips.IndividualRenderingSubWinStn;
            m_ckbxTSEditorIndiv.Checked                 = m_workingTheme.InstToolStrips.IndividualRenderingEditorStn;
        }

        /// <summary>
        /// Re-reads control values from whatever object m_workingTheme currently references; it
        /// does not change that reference.
        /// </summary>
        public void ResetForNewTheme()
        {
            SyncCtlValuesWithTheme();
        }

        void SetToolStripStyleCbxVal(CXToolStripStyle aTSStyle)
        {
            // Linear search; the first item whose tag equals the style is selected, and if none
            // matches the previous selection stays unchanged.
            for(int i=0; i<m_cbxTSStyleBase.Items.Count; i++) 
            {
                TaggedString    tsItm    = m_cbxTSStyleBase.Items[i] as TaggedString;
                if(tsItm != null) 
                {
                    if(aTSStyle == (CXToolStripStyle)tsItm.Tag) 
                    {
                        m_cbxTSStyleBase.SelectedIndex      = i;
                        return;
                    } // fi
                } // fi
            } // rof
        }

        //}} InheritedStuff

        //{{ Eventhandler

        //{{ OnPaint

        protected override void OnPaint(PaintEventArgs e)
        {
            // select_2 base function
            base.OnPaint(e);

            // select_2 grahpics object
            System.Drawing.Graphics         g   = e.Graphics;

            // select_2 caclulate the padding point  
            int         lY                  = m_gbxTSStyle.Bottom + 12;
            // The hint area runs from 12 pixels below the group box to the bottom margin; e.g.
            // group box Bottom 100, height 400 and margin 40 give lY 112 and a height of
            // 400-112-40 = 248.
            RectangleF  aHintRect           = new RectangleF(0.0f, lY, this.ClientRectangle.Width, this.ClientRectangle.Height-lY-GetBottomMargin());
            
            // On a page too small for the hint, height or width is not positive and nothing is
            // drawn.
            if(aHintRect.Width > 0.0f && aHintRect.Height > 0.0f) 
            {
                g.FillRectangle(this.HintBackgroundBrush, aHintRect);
                // DrawString with a RectangleF wraps the text inside the rectangle and clips at
                // its edges.
                g.DrawString(m_hntMessage, Font, this.HintForegroundBrush, aHintRect, StringFormat.GenericTypographic);
            }

        }

        //}} OnPaint

        //{{ ForeColorChanged
        protected override void OnForeColorChanged( EventArgs e )
        {
            base.OnForeColorChanged (e);

            // The override can run before AddControls has created the group box, so the null check
            // avoids a NullReferenceException; afterwards it keeps the box's color matching the
            // page as set in AddControls.
            if(m_gbxTSStyle != null)
            {
                m_gbxTSStyle.ForeColor                 = this.ForeColor;
            }
        }
        //}} ForeColorChanged

        //}} Eventhandler
    }
}
