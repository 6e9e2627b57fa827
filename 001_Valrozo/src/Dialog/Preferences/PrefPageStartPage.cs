//###########################################################
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Valrozo.Ctls.DesPage.Start;
using Valrozo.Exc;
using Valrozo.Main;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Help;

namespace Valrozo.Dialog.Preferences
{
    /// <summary>
    /// Preferences page for the start page: the maximum number of rows in the project table and how
    /// news is fetched (URL, refresh mode, attempts). Values are read from and written to the
    /// StartPageController of the main window.
    /// </summary>
    public class PrefPageStartPage: PreferencesPage
    {
        // CTORS
        //#############################

        /// <summary>
        /// 
        /// </summary>
        public PrefPageStartPage()
            : base(true)
        {
            // Only the container is created here. The visible controls are created in AddControls.
            InitializeComponent();
            L_Init();
        }
 

        // I_Disposable
        //#############################
        /// <summary>
        /// 
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 
        /// </summary>
        public override void L_Dispose()
        {
            // The guard makes a second call do nothing.
            if (!L_Disposed)
            {
                // Drops the cached controller reference, so this page no longer keeps the main
                // window's start page controller reachable.
                m_startPgCntl = null;

                base.L_Dispose();
            }
        }

         //#  I N I T I A L I Z E 
        //###################################################################
        //###################################################################
        //###################################################################
        //###################################################################

        private System.ComponentModel.Container components = null;
        private Label m_lblMaxProjTableRows;
        private NumericUpDown m_nudMaxProjTableRows;
        private GroupBox m_gbxNews;
        private RadioButton m_rbtNewsUpdateNone;
        private RadioButton m_rbtNewsUpdatePStart;
        private RadioButton m_rbtNewsUpdatePeriodic;
        private Label m_lblNewsPeriod;
        private NumericUpDown m_nudNewsPeriod;
        private Label m_lblNewsURL;
        private TextBox m_txbNewsURL;
        private Label m_lblNewsNoOfAtt;
        private NumericUpDown m_nudNewsNoOfAtt;
        /// <summary>
        /// Filled lazily by StartPageCntl. It stays null while no MainForm with a design window
        /// exists.
        /// </summary>
        private StartPageController m_startPgCntl;
        /// <summary>
        /// 
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    
        /// <summary>
        /// 
        /// </summary>
        private void L_Init()
        {
        }

        /// <summary>
        /// 
        /// </summary>
        protected override void AddControls()
        {
            // m_lblMaxProjTableRows
            m_nudMaxProjTableRows = new NumericUpDown();
            // All controls are created here, not in InitializeComponent. Until this runs, the
            // fields are null, which is why OnForeColorChanged checks m_gbxNews.
            m_lblMaxProjTableRows = new Label();
            SuspendLayout();
            m_lblMaxProjTableRows.Size = new Size(40, 13);
            m_lblMaxProjTableRows.AutoSize = true;
            m_lblMaxProjTableRows.Location = new Point(0, 2);
            String str = CXResMan.RM.GetString("dlgPrefMaxProjTableRows");
            // The range 1 and 30 shown in the label must match Minimum and Maximum below. Changing
            // one without the other makes the text wrong.
            m_lblMaxProjTableRows.Text = String.Format(str, 1, 30);
            m_lblMaxProjTableRows.TabIndex = 0;
            // m_nudMaxProjTableRows
            m_nudMaxProjTableRows.Size = new Size(50, 20);
            // Placed flush with the right edge of the client area and anchored right, so it stays
            // there when the page widens.
            m_nudMaxProjTableRows.Location = new Point(ClientRectangle.Right - m_nudMaxProjTableRows.Width, 0);
            m_nudMaxProjTableRows.Minimum = 1;
            m_nudMaxProjTableRows.Maximum = 30;
            m_nudMaxProjTableRows.DecimalPlaces = 0;
            m_nudMaxProjTableRows.TabIndex = 1;
            m_nudMaxProjTableRows.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            // NumericUpDown throws ArgumentOutOfRangeException for a value outside 1..30, so the
            // controller must hold a row count in that range.
            m_nudMaxProjTableRows.Value = ProjTableRowsCount;
            // m_gbxNews
            int nSpacingLeft = Stn_GrpBxSpacing_Left;
            int nSpacingRight = Stn_GrpBxSpacing_Right;
            int nSpacingTop = Stn_GrpBxSpacing_Top;
            m_rbtNewsUpdateNone = new RadioButton();
            m_rbtNewsUpdateNone.Text = CXResMan.RM.GetString("dlgPrefStPgNewsNone");
            // Fills the group box width minus the left and right spacing, and stretches with the
            // box through its anchors.
            m_rbtNewsUpdateNone.Size = new Size(ClientRectangle.Width - nSpacingLeft - nSpacingRight, 17);
            m_rbtNewsUpdateNone.Location = new Point(nSpacingLeft, nSpacingTop);
            m_rbtNewsUpdateNone.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_rbtNewsUpdateNone.TabIndex = 1;
            m_rbtNewsUpdateNone.CheckedChanged += new System.EventHandler(this.OnCheckedChanged_rbtNewsUpdateNone);
            //
            m_rbtNewsUpdatePStart = new RadioButton();
            m_rbtNewsUpdatePStart.Text = CXResMan.RM.GetString("dlgPrefStPgNewsPStart");
            m_rbtNewsUpdatePStart.Size = new Size(ClientRectangle.Width - nSpacingLeft - nSpacingRight, 17);
            // Each radio button starts at the previous one's Bottom, so the three options stack
            // without gaps.
            m_rbtNewsUpdatePStart.Location = new Point(nSpacingLeft, m_rbtNewsUpdateNone.Bottom);
            m_rbtNewsUpdatePStart.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_rbtNewsUpdatePStart.TabIndex = 2;
            m_rbtNewsUpdatePStart.CheckedChanged += new System.EventHandler(this.OnCheckedChanged_rbtNewsUpdatePStart);
            //
            m_rbtNewsUpdatePeriodic = new RadioButton();
            // AutoSize keeps the periodic option narrow, so the period field at x 160 can sit on
            // the same row.
            m_rbtNewsUpdatePeriodic.AutoSize = true;
            str = CXResMan.RM.GetString("dlgPrefStPgNewsPeriodic");
            // The range 15 and 180 in the text must match the period field's Minimum and Maximum.
            m_rbtNewsUpdatePeriodic.Text = String.Format(str, 15, 180);
            m_rbtNewsUpdatePeriodic.Location = new Point(nSpacingLeft, m_rbtNewsUpdatePStart.Bottom);
            m_rbtNewsUpdatePeriodic.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            m_rbtNewsUpdatePeriodic.TabIndex = 3;
            m_rbtNewsUpdatePeriodic.CheckedChanged += new System.EventHandler(this.OnCheckedChanged_rbtNewsUpdatePeriodic);
            //
            m_nudNewsPeriod = new NumericUpDown();
            m_nudNewsPeriod.Size = new Size(50, 20);
            // Its Top equals the periodic radio's Top, since both use the at-start radio's Bottom.
            m_nudNewsPeriod.Location = new Point(160, m_rbtNewsUpdatePStart.Bottom);
            m_nudNewsPeriod.Minimum = 15;
            m_nudNewsPeriod.Maximum = 180;
            m_nudNewsPeriod.DecimalPlaces = 0;
            m_nudNewsPeriod.TabIndex = 4;
            m_nudNewsPeriod.Anchor = (AnchorStyles.Top | AnchorStyles.Left);
            // Starts disabled at its minimum. Only checking the periodic option enables it,
            // through OnCheckedChanged_rbtNewsUpdatePeriodic.
            m_nudNewsPeriod.Enabled = false;
            m_nudNewsPeriod.Value = 15;
            int nNewsSettting = NewsRefresh;
            // The setting is encoded as -1 for none, 0 for at start only, and any positive value
            // for a period. For example, 45 checks the periodic option and sets the field to 45.
            if (nNewsSettting < 0)
            {
                m_rbtNewsUpdateNone.Checked = true;
            }
            else if (nNewsSettting == 0)
            {
                m_rbtNewsUpdatePStart.Checked = true;
            }
            else
            {
                // Checking this fires the already wired handler, which enables the field before
                // its value is set. A period outside 15..180 would throw here.
                m_rbtNewsUpdatePeriodic.Checked = true;
                m_nudNewsPeriod.Value = nNewsSettting;
            }
            //
            m_lblNewsPeriod = new Label();
            m_lblNewsPeriod.Size = new Size(40, 13);
            m_lblNewsPeriod.AutoSize = true;
            // Placed 10 pixels to the right of the period field and 2 pixels lower, to line up
            // with the field's text.
            m_lblNewsPeriod.Location = new Point(m_nudNewsPeriod.Right + 10, m_nudNewsPeriod.Top + 2);
            m_lblNewsPeriod.Text = CXResMan.RM.GetString("dlgPrefStPgNewsPeriodicApp");
            m_lblNewsPeriod.TabIndex = 5;
            //
            m_lblNewsURL = new Label();
            m_lblNewsURL.Size = new Size(40, 13);
            m_lblNewsURL.AutoSize = true;
            // Placed 12 pixels below the periodic row plus 2 pixels. The text box on the same row
            // omits the extra 2, so the label text lines up with the box text.
            m_lblNewsURL.Location = new Point(nSpacingLeft, m_rbtNewsUpdatePeriodic.Bottom + 2 + 12);
            m_lblNewsURL.Text = CXResMan.RM.GetString("dlgPrefStPgNewsURL");
            m_lblNewsURL.TabIndex = 6;
            //
            m_txbNewsURL = new TextBox();
            // Takes the width that is left after the side spacing and the label width.
            m_txbNewsURL.Size = new Size(ClientRectangle.Width - nSpacingLeft - nSpacingRight - m_lblNewsURL.Width, 22);
            m_txbNewsURL.Location = new Point(m_lblNewsURL.Right, m_rbtNewsUpdatePeriodic.Bottom + 12);
            m_txbNewsURL.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_txbNewsURL.TabIndex = 7;
            m_txbNewsURL.Text = NewsUrl;
            //
            m_lblNewsNoOfAtt = new Label();
            m_lblNewsNoOfAtt.Size = new Size(40, 13);
            m_lblNewsNoOfAtt.AutoSize = true;
            m_lblNewsNoOfAtt.Location = new System.Drawing.Point(nSpacingLeft, m_txbNewsURL.Bottom + 2 + 12);
            str = CXResMan.RM.GetString("dlgPrefStPgNewsNoOfAtts");
            // The range 1 and 10 in the text must match the attempts field's Minimum and Maximum.
            m_lblNewsNoOfAtt.Text = String.Format(str, 1, 10);
            m_lblNewsNoOfAtt.TabIndex = 8;
            //
            int nSpacingBottom = Stn_GrpBxSpacing_Bottom;
            m_nudNewsNoOfAtt = new NumericUpDown();
            m_nudNewsNoOfAtt.Size = new Size(50, 20);
            // Right-aligned inside the group box, keeping the right spacing, and anchored right.
            m_nudNewsNoOfAtt.Location = new Point(ClientRectangle.Right - nSpacingRight - m_nudNewsNoOfAtt.Width, m_txbNewsURL.Bottom + 12);
            m_nudNewsNoOfAtt.Minimum = 1;
            m_nudNewsNoOfAtt.Maximum = 10;
            m_nudNewsNoOfAtt.DecimalPlaces = 0;
			m_nudNewsNoOfAtt.TabIndex = 9;
            m_nudNewsNoOfAtt.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            // Values outside 1..10 make this assignment throw.
            m_nudNewsNoOfAtt.Value = NewsDownloadAttempts;
            //
            m_gbxNews = new GroupBox();
            m_gbxNews.ForeColor = this.ForeColor;
            m_gbxNews.Text = CXResMan.RM.GetString("dlgPrefStPgNews");
            // Child positions are relative to the group box, so its height ends at the attempts
            // field plus the bottom spacing.
            m_gbxNews.Size = new Size(ClientRectangle.Width, m_nudNewsNoOfAtt.Bottom + nSpacingBottom);
            // Placed 12 pixels below the max-rows label on the page.
            m_gbxNews.Location = new Point(0, m_lblMaxProjTableRows.Bottom + 12);
            m_gbxNews.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_gbxNews.TabIndex = 2;
            m_gbxNews.Controls.AddRange(
                new System.Windows.Forms.Control[] { 
                m_nudNewsNoOfAtt, 
                m_lblNewsNoOfAtt, 
                m_txbNewsURL, 
                m_lblNewsURL, 
                m_nudNewsPeriod,
                m_lblNewsPeriod,
                m_rbtNewsUpdatePeriodic,
                m_rbtNewsUpdatePStart,
                m_rbtNewsUpdateNone});
            // The news group and the max-rows pair are added to the page itself. The other
            // controls sit inside the group box.
            Controls.AddRange(
                new System.Windows.Forms.Control[] { 
                m_gbxNews,
                m_nudMaxProjTableRows,
                m_lblMaxProjTableRows});
            // Layout is resumed without an immediate pass, then performed once after all controls
            // are in place.
            ResumeLayout(false);
            PerformLayout();
        }

        //#  O V E R R I D E S
        //###################################################################
        //###################################################################
        //###################################################################
        //###################################################################

        internal override void CheckValues()
        {
            try
            {
                if (!String.IsNullOrEmpty(m_txbNewsURL.Text))
                {
                    Uri newsURL = new Uri(m_txbNewsURL.Text);
                    String scheme = newsURL.Scheme;
                    if (scheme != Uri.UriSchemeHttp)
                    {
                        throw new StnException(CXResMan.RM.GetString("dlgPrefStPgNewsUrlProtError"));
                    }
                }
            }
            catch (Exception e)
            {
                // Every failure in the try, including the StnException thrown above, is rethrown
                // as one CXStnException. That exception has the category title and a generic
                // message followed by the original message.
                String strTitle = GetInvalidValueInCatMsg();
                String strMessage = CXResMan.RM.GetString("dlgPrefStPgNewsUrlError");
                strMessage += "\n\n" + e.Message;
                throw new CXStnException(strTitle, strMessage, (ICXHelpTopic)null);
            }

            // The base checks run only when the URL check passed.
            base.CheckValues();
        }

        /// <summary>
        /// 
        /// </summary>
        internal override void AcceptValues()
        {
            // The decimal value is cast to int, and the controller is written only when the value
            // differs from the current one.
            int nDummy = (int)m_nudMaxProjTableRows.Value;
            if (nDummy != ProjTableRowsCount) ProjTableRowsCount = nDummy;
            // newsURL
            bool bDownloadNews = false;
            // A changed URL marks that news should be fetched again.
            if (m_txbNewsURL.Text != NewsUrl)
            {
                NewsUrl = m_txbNewsURL.Text;
                bDownloadNews = true;
            }
            // newsNoOfAtts
            nDummy = (int)m_nudNewsNoOfAtt.Value;
            if (nDummy != NewsDownloadAttempts)
            {
                NewsDownloadAttempts = nDummy;
            }
            // NewsRefresh
            int nNewsRefresh = 0;  // -1 == none    0 == onlyAtStart    > 0 == PeriodForNewsUpdate
            // The refresh code is rebuilt from the radios. None gives -1, periodic gives the field
            // value (e.g. 60), and at-start keeps 0.
            if (m_rbtNewsUpdateNone.Checked)
            {
                nNewsRefresh = -1;
            }
            else if (m_rbtNewsUpdatePeriodic.Checked)
            {
                nNewsRefresh = (int)m_nudNewsPeriod.Value;
            }
            // The explicit refresh below runs only when the URL changed and the refresh code did
            // not. A changed refresh code is only written to the controller.
            if (nNewsRefresh != NewsRefresh)
            {
                NewsRefresh = nNewsRefresh;
            }
            else if (bDownloadNews)
            {
                // just refresh
                MainForm m = CXWinApplication.CurrentApplication.StartWindow as MainForm;
                // No refresh is started when no MainForm with a design window is present.
                if (m != null && m.TWDesign != null)
                {
                    m.TWDesign.StartPageCtl.StartNewsTableRefresh(m);
                }
            }
        }

        /// <summary>
        /// Resets only the controls, not the controller: 10 rows, the at-start option, the default
        /// URL and 3 attempts. The local value is fixed at 0, so the at-start branch is the one
        /// taken.
        /// </summary>
        protected override void SetStandardValues()
        {
            m_nudMaxProjTableRows.Value = 10;
            int nNewsSettting = 0;  // -1 == none    0 == onlyAtStart    > 0 == PeriodForNewsUpdate
            if (nNewsSettting < 0)
            {
                m_rbtNewsUpdateNone.Checked = true;
            }
            else if (nNewsSettting == 0)
            {
                m_rbtNewsUpdatePStart.Checked = true;
            }
            else
            {
                m_rbtNewsUpdatePeriodic.Checked = true;
                m_nudNewsPeriod.Value = nNewsSettting;
            }
            // The same default that NewsUrl returns when no controller is available.
            m_txbNewsURL.Text = StartPageController.DefaultNewsUrl;
            m_nudNewsNoOfAtt.Value = 3;
        }

        // OverrideStuff
        //#############################

        /// <summary>
        /// 
        /// </summary>
        protected override void OnForeColorChanged(EventArgs e)
        {
            // The group box had its ForeColor set explicitly when it was created, so later changes
            // on the page are copied to it by hand.
            base.OnForeColorChanged(e);

            // A change that arrives before AddControls finds no group box yet.
            if (m_gbxNews != null)
            {
                m_gbxNews.ForeColor = this.ForeColor;
            }
        }

        // Props
        //#############################
        private StartPageController StartPageCntl
        {
            get
            {
                // The controller is looked up again on each access while it is null, and cached
                // once it is found.
                if (m_startPgCntl == null)
                {
                    MainForm m = CXWinApplication.CurrentApplication.StartWindow as MainForm;
                    if (m != null && m.TWDesign != null)
                    {
                        m_startPgCntl = m.TWDesign.StartPageCtl;
                    }
                }
                return m_startPgCntl;
            }
        }

        private int ProjTableRowsCount
        {
            get
            {
                // Fallback when no controller exists. It equals the standard value of 10 set in
                // SetStandardValues.
                int nRows = 10;
                if (StartPageCntl != null)
                {
                    nRows = StartPageCntl.ProjTableModel.MaxRows;
                }
                return nRows;
            }
            set
            {
                // Without a controller, the setter does nothing and the value is lost.
                if (StartPageCntl != null)
                {
                    StartPageCntl.ProjTableModel.MaxRows = value;
                }
            }
        }

        private int NewsRefresh
        {
            get
            {
                // Without a controller, the refresh code reads as 0, which selects the at-start
                // option.
                int nNewsRefresh = 0;
                if (StartPageCntl != null)
                {
                    nNewsRefresh = StartPageCntl.NewsTableRefresh;
                }
                return nNewsRefresh;
            }
            set
            {
                if (StartPageCntl != null)
                {
                    StartPageCntl.NewsTableRefresh = value;
                }
            }
        }

        private String NewsUrl
        {
            get
            {
                // The default URL is returned when no controller is present, so the text box is
                // never left without a URL for that reason.
                String str = StartPageController.DefaultNewsUrl;
                if (StartPageCntl != null)
                {
                    str = StartPageCntl.NewsUrl;
                }
                return str;
            }
            set
            {
                if (StartPageCntl != null)
                {
                    StartPageCntl.NewsUrl = value;
                }
            }
        }

        private int NewsDownloadAttempts
        {
            get
            {
                // Fallback of 3 attempts, the same as the standard value.
                int nAttempts = 3;
                if (StartPageCntl != null)
                {
                    nAttempts = StartPageCntl.NewsDownloadAttempts;
                }
                return nAttempts;
            }
            set
            {
                // Writes are skipped silently when the main window's controller is unavailable.
                if (StartPageCntl != null)
                {
                    StartPageCntl.NewsDownloadAttempts = value;
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        private void OnCheckedChanged_rbtNewsUpdateNone(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 
        /// </summary>
        private void OnCheckedChanged_rbtNewsUpdatePStart(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 
        /// </summary>
        private void OnCheckedChanged_rbtNewsUpdatePeriodic(object sender, EventArgs e)
        {
            // This handler fires both when the periodic option is checked and when it is
            // unchecked, so the field's enabled state follows that option.
            m_nudNewsPeriod.Enabled = m_rbtNewsUpdatePeriodic.Checked;
            if (!m_nudNewsPeriod.Enabled)
            {
                // Leaving the periodic option resets the period to its minimum of 15.
                m_nudNewsPeriod.Value = 15;
            }
        }
    }
}
