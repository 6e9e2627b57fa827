/*
 * Base for themed dialogs built from three panels docked or placed inside the form: a mask panel
 * for the subclass's main controls, a bottom panel for its buttons, and a transparent status
 * strip, with an optional hint header painted above them. The constructor calls
 * InitializeComponent, which asks the subclass for the mask size and its controls, and then
 * L_Init. L_Init loads theme colours, brushes and pens, builds the hint from GetHintText, grows
 * the form by the hint height and moves the panels down. OnResize recomputes the hint height and
 * the mask size, and OnPaint draws the header and the separator lines. Drawing resources are freed
 * by L_Dispose, not by Dispose.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.Theme;

namespace Valrozo.CYREZA.Dialog
{
    public abstract class CXBaseDialog : System.Windows.Forms.Form
    {
        /// <summary>
        /// Padding above and below the hint content. CalcHintHeight adds it twice, once for each
        /// side.
        /// </summary>
        private static int HINT_SPACING = 8;

        /// <summary>
        /// Stays 0 when there is no hint text, which turns off header painting and leaves the mask
        /// panel at the top margin.
        /// </summary>
        private int m_hintHeight;
        private Image m_hintImage;
        private Image m_hintShadowImage;
        private String m_hintText;

        private CXHelpAttribute m_helpAttr;

        private Panel m_pnlMask;
        private Panel m_pnlBottom;
        private Panel m_pnlStatus;

        private int m_stnDlgMargin;
        private int m_stnBtnSpacing;

        private Color m_colWindow;
        private Color m_colWinLittleCtl;
        private Brush m_brushHintText;
        private Pen m_penCtlLittleCtlDark;
        private Pen m_penCtlLightLight;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// GetMaskSize, AddMaskControls and AddBottomControls are called from InitializeComponent,
        /// and GetHintText from L_Init, all inside the base constructor. Overrides therefore run
        /// before the subclass constructor body and can rely only on field initialisers and, for
        /// AddMaskControls, the coordinate parameter.
        /// </summary>
        protected abstract void AddMaskControls(Object aCoordParam);
        protected abstract void AddBottomControls();
        protected abstract String GetHintText();
        protected abstract Size GetMaskSize();

        public CXBaseDialog()
            : this(true, null)
        {
        }

        /// <summary>
        /// Set only by L_Dispose, so L_Disposed reports that method's state, not the Form's own
        /// disposal.
        /// </summary>
        private bool m_disposed = false;

        /// <summary>
        /// Passing false keeps the default sizable border. aCoordParam is handed unchanged to
        /// AddMaskControls.
        /// </summary>
        public CXBaseDialog(bool isFixedDlg, Object aCoordParam)
        {
            if (isFixedDlg)
                FormBorderStyle = FormBorderStyle.FixedDialog;
            // Must precede L_Init, which moves the panels created here.
            InitializeComponent(aCoordParam);

            // add for flicker free drawing
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);

            L_Init();
        }

        /// <summary>
        /// Releases only the designer container. The shadow image, brush and pens are released by
        /// L_Dispose, which has to be called separately.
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

        #region Properties

        protected bool L_Disposed
        {
            get
            {
                return m_disposed;
            }
        }        

        #endregion Properties

        #region Methods

        /// <summary>
        /// A second call does nothing because m_disposed is set at the end. The shadow image, which
        /// CXImageUtil builds for this dialog, is disposed. The hint image obtained from the
        /// resource manager's cache is only dereferenced.
        /// </summary>
        public virtual void L_Dispose()
        {
            if (!L_Disposed)
            {
                if (m_hintShadowImage != null)
                {
                    m_hintShadowImage.Dispose();
                    m_hintShadowImage = null;
                }
                if (m_brushHintText != null)
                {
                    m_brushHintText.Dispose();
                    m_brushHintText = null;
                }
                if (m_penCtlLittleCtlDark != null)
                {
                    m_penCtlLittleCtlDark.Dispose();
                    m_penCtlLittleCtlDark = null;
                }
                if (m_penCtlLightLight != null)
                {
                    m_penCtlLightLight.Dispose();
                    m_penCtlLightLight = null;
                }
                m_hintImage = null;
                m_disposed = true;
            }
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent(Object aCoordParam)
        {
            components = new System.ComponentModel.Container();

            this.BackColor = CXUITheme.Colors.Control.Value;
            this.ForeColor = CXUITheme.Colors.ControlText.Value;

            SetStnLayoutValues();

            m_pnlMask = new Panel();
            m_pnlBottom = new Panel();
            m_pnlStatus = new Panel();
            m_pnlBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_pnlMask
            // 
            m_pnlMask.Location = new Point(m_stnDlgMargin, m_stnDlgMargin);
            m_pnlMask.Name = "m_pnlMask";
            m_pnlMask.Size = GetMaskSize();
            m_pnlMask.TabIndex = 0;
            m_pnlMask.TabStop = false;
            AddMaskControls(aCoordParam);

            //
            // m_pnlBottom
            //
            m_pnlBottom.Name = "m_pnlBottom";
            m_pnlBottom.Size = new System.Drawing.Size(m_pnlMask.Width + 2 * m_stnDlgMargin, m_stnDlgMargin + CXSystemDesign.STN_DLG_BTN_HEIGHT);
            m_pnlBottom.Dock = DockStyle.Bottom;
            m_pnlBottom.TabIndex = 1;
            m_pnlBottom.TabStop = false;
            AddBottomControls();

            // 
            // m_pnlStatus
            // 
            m_pnlStatus.Name = "m_pnlStatus";
            m_pnlStatus.Size = new System.Drawing.Size(m_pnlMask.Width + 2*m_stnDlgMargin, m_stnDlgMargin);
            m_pnlStatus.Dock = DockStyle.Bottom;
            m_pnlStatus.TabIndex = 2;
            m_pnlStatus.TabStop = false;
            m_pnlStatus.BackColor = Color.Transparent;
         
            //
            // CXBaseDialog
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(m_pnlMask.Width + m_stnDlgMargin*2, m_pnlMask.Bottom + 1 + m_pnlBottom.Height + m_pnlStatus.Height + m_stnDlgMargin+2);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                m_pnlMask,
                m_pnlBottom,
                m_pnlStatus });
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "baseDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "baseDialog";

            m_pnlBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Runs after InitializeComponent, when the panels exist. With a margin of 8 and a hint
        /// height of 48, the form grows by 48 and the mask panel moves to a Top of 56.
        /// </summary>
        private void L_Init()
        {
            Font = CXUITheme.Fonts.StandardDialogFont;
            m_colWindow = CXUITheme.Colors.Window.Value;
            m_colWinLittleCtl = CXUITheme.Colors.WinLittleControl;
            m_brushHintText = new SolidBrush(CXUITheme.Colors.WinTextNormal);
            m_penCtlLittleCtlDark = new Pen(CXUITheme.Colors.ControlLittleControlDark);
            m_penCtlLightLight = new Pen(CXUITheme.Colors.ControlLightLight.Value);
            CreateHintPanel();
            Height += m_hintHeight;
            m_pnlMask.Top = m_hintHeight + m_stnDlgMargin;
            m_pnlBottom.Top = m_pnlMask.Bottom + 1;
            // Fixes the grown initial size, hint included, as the smallest size the user can
            // resize to.
            MinimumSize = this.Size;
            // Starts without a help attribute. Because this runs during construction, an
            // overriding SetHelpAttribute also runs before the subclass constructor body.
            SetHelpAttribute(null);
        } // L_Init

        /// <summary>
        /// Null or empty hint text yields no header at all. Otherwise the icon follows the main
        /// tool strip's icon style: Classic16 gets the classic icon plus a generated shadow image,
        /// and any other style gets the XP icon with no shadow.
        /// </summary>
        private void CreateHintPanel()
        {
            m_hintText = GetHintText();
            if (String.IsNullOrEmpty(m_hintText))
            {
                m_hintImage = null;
                m_hintShadowImage = null;
                m_hintHeight = 0;
            }
            else
            {
                CXIconStyle style = CXUITheme.ToolStrips.GetToolStripIconStyle(CXToolStripWinType.Main);
                String key = "imIcoInfo";
                if (style == CXIconStyle.Classic16)
                {
                    key += "Classic32";
                    m_hintImage = CXResMan.RM.GetCachedImage(key);
                    m_hintShadowImage = CXImageUtil.GetClassicControlShadowImage(m_hintImage);
                }
                else
                { 
                    key += "XP32";
                    m_hintImage = CXResMan.RM.GetCachedImage(key);
                    m_hintShadowImage = null;
                }
                // The height depends on the icon width and the current client width, so it is
                // measured only when there is text.
                CalcHintHeight();               
            }
        } // CreateHintPanel

        /// <summary>
        /// During InitializeComponent the mask panel does not exist yet, so the design constant is
        /// used. On later layout passes the margin is taken from the mask panel's Left. Button
        /// spacing is half the margin rounded up: a margin of 7 gives 4, and a margin of 8 gives 4.
        /// </summary>
        private void SetStnLayoutValues()
        {
            int stnDlgMargin = CXSystemDesign.STN_DLG_MARGIN;
            if (m_pnlMask != null)
            {
                stnDlgMargin = m_pnlMask.Left;
            }
            m_stnDlgMargin = stnDlgMargin;
            m_stnBtnSpacing = (int)Math.Ceiling((float)stnDlgMargin/2);
        } // SetStnLayoutValues

        /// <summary>
        /// Hook for subclasses. OnResize calls it only once the mask panel has child controls.
        /// </summary>
        protected virtual void CalcLayout() { }

        #endregion

        #region Properties

        protected int StnDlgMargin
        {
            get { return m_stnDlgMargin; }
        }

        protected int StnBtnSpacing
        {
            get { return m_stnBtnSpacing; }
        }

        protected String L_Title
        {
            get { return Text; }
            set { Text = value; }
        }

        protected Control MaskControl
        {
            get { return m_pnlMask; }
        }

        protected Control BottomControl
        {
            get { return m_pnlBottom; }
        }

        protected CXHelpAttribute HelpAttribute
        {
            get { return m_helpAttr; }
        }

        protected virtual void SetHelpAttribute(CXHelpAttribute aHlpAtt)
        {
            m_helpAttr = aHlpAtt;
        }

        #endregion Properties

        #region Event handling

        /// <summary>
        /// Text width is the client width minus the left space (two margins plus icon width) and
        /// minus one right margin. For example, client width 400, margin 8 and a 32-pixel icon
        /// leave 344. If the text measures 30.2, the height is 31 + 16 = 47, but the icon floor of
        /// 32 + 16 = 48 wins.
        /// </summary>
        private void CalcHintHeight()
        {
            int leftHintSpace = m_stnDlgMargin * 2 + m_hintImage.Width;
            int hintTextWidth = ClientRectangle.Width - leftHintSpace - m_stnDlgMargin;
            // Measures on the form's own Graphics. Both the Graphics and the StringFormat are
            // disposed right after measuring.
            Graphics g = CreateGraphics();
            StringFormat strFormat = new StringFormat();
            strFormat.LineAlignment = StringAlignment.Center;
            SizeF sz = g.MeasureString(m_hintText, Font, hintTextWidth, strFormat);
            strFormat.Dispose();
            g.Dispose();

            int defHintHeight = HINT_SPACING * 2;
            m_hintHeight = (int)Math.Ceiling(sz.Height) + defHintHeight;
            if (m_hintHeight < (m_hintImage.Height + defHintHeight)) 
                m_hintHeight = m_hintImage.Height + defHintHeight;
        }

        /// <summary>
        /// Resizing rewraps the hint text, so its height is measured again first. The mask height
        /// is the client height minus the hint, two margins, 2 pixels, and the bottom and status
        /// panels. For example, 300 − 48 − 16 − 2 − 31 − 8 = 195. If this runs before L_Init,
        /// m_hintHeight is still 0.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (!String.IsNullOrEmpty(m_hintText))
            {
                CalcHintHeight();
            }

            m_pnlMask.Top = m_hintHeight + StnDlgMargin;
            int mdY = ClientRectangle.Height - m_hintHeight - 2 * StnDlgMargin - 2 - m_pnlBottom.Height - m_pnlStatus.Height;
            int mdW = ClientRectangle.Width - 2 * StnDlgMargin;
            m_pnlMask.Size = new Size(mdW, mdY);
            if (MaskControl.Controls.Count > 0) CalcLayout(); // here we are sure that the "masked" controls are already added to the dialog
        }

        /// <summary>
        /// Refreshes the margin and button spacing after each layout pass, so StnDlgMargin follows
        /// the mask panel's Left.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            SetStnLayoutValues();
        }

        /// <summary>
        /// The header is drawn only when m_hintHeight &gt; 0. The icon is centred vertically: a
        /// hint height of 48 and an icon of 32 give y = 8. The shadow is drawn first, offset 2
        /// pixels right and down, so the icon overlaps it. The text rectangle uses the same width
        /// as CalcHintHeight, so the wrapping matches the measured height.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pea)
        {
            Graphics g = pea.Graphics;
            if (m_hintHeight > 0)
            {
                Rectangle rcHeader = new Rectangle(0, 0, ClientRectangle.Width, m_hintHeight);
                using (LinearGradientBrush gbrush = new LinearGradientBrush(rcHeader,
                    m_colWindow,
                    m_colWinLittleCtl, 75F))
                {
                    g.FillRectangle(gbrush, rcHeader);
                }

                int y = m_hintHeight / 2 - m_hintImage.Height / 2;
                if (m_hintShadowImage != null)
                {
                    CXImageUtil.DrawUnscaledImage(g, m_hintShadowImage, m_stnDlgMargin + 2, y + 2);
                }
                rcHeader = new Rectangle(m_stnDlgMargin, y, m_hintImage.Width, m_hintImage.Height);
                CXImageUtil.DrawUnscaledWeakImage(g, m_hintImage, rcHeader);

                int leftHintSpace = m_stnDlgMargin * 2 + m_hintImage.Width;
                int hintTextWidth = ClientRectangle.Width - leftHintSpace - m_stnDlgMargin;
                rcHeader = new Rectangle(leftHintSpace, 0, hintTextWidth, m_hintHeight);
                StringFormat strFormat = new StringFormat();
                strFormat.LineAlignment = StringAlignment.Center;
                g.DrawString(m_hintText, Font, m_brushHintText, rcHeader, strFormat);
                strFormat.Dispose();

                // A dark line followed by a light line directly below forms the separator under
                // the header. The same pair is drawn just above the bottom panel.
                g.DrawLine(m_penCtlLittleCtlDark, 0, m_hintHeight, ClientRectangle.Width, m_hintHeight);
                g.DrawLine(m_penCtlLightLight, 0, m_hintHeight + 1, ClientRectangle.Width, m_hintHeight + 1);
            }
            g.DrawLine(m_penCtlLittleCtlDark, 0, m_pnlBottom.Top - 2, ClientRectangle.Width, m_pnlBottom.Top - 2);
            g.DrawLine(m_penCtlLightLight, 0, m_pnlBottom.Top - 1, ClientRectangle.Width, m_pnlBottom.Top - 1);
 
            // Called last, so Paint handlers draw over the header and lines.
            base.OnPaint(pea);
        }
 
        #endregion Event handling
    }
}
