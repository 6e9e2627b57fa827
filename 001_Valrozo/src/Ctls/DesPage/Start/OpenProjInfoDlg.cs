/*
 * Builds, in code, a fixed-size themed dialog that shows a project's name, last-opened date and
 * path, each as a value label under a caption label, followed by a checkbox for deleting the
 * project's entry and a Close button. Layout runs top to bottom, and each control's position comes
 * from the Bottom of the control above it, so the order of steps in L_Init matters. Callers
 * construct the dialog, fill it through SetValues, show it, and then read ProjectEntryDeletion.
 * OnPaint draws a window-coloured band over the upper area and separator lines, all placed from
 * the current control positions.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Ctls;
using Valrozo.CYREZA.Ctls.Label;
using Valrozo.CYREZA.Theme;

namespace Valrozo.Ctls.DesPage.Start {
    /// <summary>
    /// Dialog showing name, last opening date and path of a project
    /// and offering to delete the project entry
    /// </summary>
    public class OpenProjInfoDlg:Form {
        /// <summary>
        /// InitializeComponent must run first because it creates the components container that
        /// Dispose later releases; L_Init then builds every visible control.
        /// </summary>
        public OpenProjInfoDlg() {
            InitializeComponent();
            L_Init();
        }

        
        /// <summary>
        /// Only the components container is released here; base.Dispose handles the rest of the
        /// form.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            if(disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        
        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
        }
        /// <summary>
        /// Positions, sizes and the final client size are derived from earlier controls, so
        /// reordering the blocks below breaks the layout.
        /// </summary>
        private void L_Init() {
            this.SuspendLayout();
            this.BackColor = CXUITheme.Colors.Control.Value;
            this.ForeColor = CXUITheme.Colors.ControlText.Value;

            // m_lblProName
            m_lblProName = new Label();
            m_lblProName.Location = new Point( CXSystemDesign.STN_DLG_MARGIN, CXSystemDesign.STN_DLG_MARGIN );
            m_lblProName.Name = "m_lblProName";
            m_lblProName.Text = CXResMan.RM.GetString( "dlgOpenProjInfoProName" );
            // Every caption and value label shares the content width STN_CNT_WIDTH (350 pixels)
            // and a fixed height of 18 pixels.
            m_lblProName.Size = new Size( STN_CNT_WIDTH, 18 );
            m_lblProName.TabIndex = 0;
            m_lblProName.BackColor = CXUITheme.Colors.Window.Value;
            m_lblProName.ForeColor = CXUITheme.Colors.WindowText.Value;
            
            // m_lwhProName
            m_lwhProName = new CXLabelWithHint();
            // The value label sits 1 pixel below its caption so the pair reads as one group, while
            // a full margin separates one group from the next.
            m_lwhProName.Location = new Point( 
                CXSystemDesign.STN_DLG_MARGIN,
                m_lblProName.Bottom + 1 );
            m_lwhProName.Name = "m_lwhProName";
            m_lwhProName.Text = "";
            m_lwhProName.Size = new Size( STN_CNT_WIDTH, 18 );
            m_lwhProName.TabIndex = 1;
            // The other two value labels copy these colours, so changing them here restyles all
            // three.
            m_lwhProName.BackColor = CXUITheme.Colors.WinLittleControl;
            m_lwhProName.ForeColor = CXUITheme.Colors.WinTextNormal;

            // m_lblDateOpened
            m_lblDateOpened = new Label();
            m_lblDateOpened.Location = new Point( CXSystemDesign.STN_DLG_MARGIN, m_lwhProName.Bottom + CXSystemDesign.STN_DLG_MARGIN );
            m_lblDateOpened.Name = "m_lblDateOpened";
            m_lblDateOpened.Text = CXResMan.RM.GetString( "dlgOpenProjInfoDateOp" );
            m_lblDateOpened.Size = new Size( STN_CNT_WIDTH, 18 );
            m_lblDateOpened.TabIndex = 2;
            // Copies the first caption's colours so all captions stay consistent.
            m_lblDateOpened.BackColor = m_lblProName.BackColor;
            m_lblDateOpened.ForeColor = m_lblProName.ForeColor;
            
            // m_lwhDateOpened
            m_lwhDateOpened = new CXLabelWithHint();
            m_lwhDateOpened.Location = new Point( 
                CXSystemDesign.STN_DLG_MARGIN,
                m_lblDateOpened.Bottom + 1 );
            m_lwhDateOpened.Name = "m_lwhDateOpened";
            m_lwhDateOpened.Text = "";
            m_lwhDateOpened.Size = new Size( STN_CNT_WIDTH, 18 );
            m_lwhDateOpened.TabIndex = 3;
            m_lwhDateOpened.BackColor = m_lwhProName.BackColor;
            m_lwhDateOpened.ForeColor = m_lwhProName.ForeColor;

            // m_lblPath
            m_lblPath = new Label();
            m_lblPath.Location = new Point( CXSystemDesign.STN_DLG_MARGIN, m_lwhDateOpened.Bottom + CXSystemDesign.STN_DLG_MARGIN );
            m_lblPath.Name = "m_lblPath";
            m_lblPath.Text = CXResMan.RM.GetString( "dlgOpenProjInfoPath" );
            m_lblPath.Size = new Size( STN_CNT_WIDTH, 18 );
            m_lblPath.TabIndex = 4;
            m_lblPath.BackColor = m_lblProName.BackColor;
            m_lblPath.ForeColor = m_lblProName.ForeColor;
            
            // m_lwhPath
            m_lwhPath = new CXLabelWithHint();
            m_lwhPath.Location = new Point(
                CXSystemDesign.STN_DLG_MARGIN, 
                m_lblPath.Bottom + 1 );
            m_lwhPath.Name = "m_lwhPath";
            m_lwhPath.Text = "";
            m_lwhPath.Size = new Size( STN_CNT_WIDTH, 18 );
            m_lwhPath.TabIndex = 5;
            m_lwhPath.BackColor = m_lwhProName.BackColor;
            m_lwhPath.ForeColor = m_lwhProName.ForeColor;

            // m_cbxDelProjEntry
            m_cbxDelProjEntry = new CheckBox();
            // The gap above the checkbox is 1.5 margins, truncated by the int cast; for example, a
            // margin of 7 gives a gap of 10.
            m_cbxDelProjEntry.Location = new Point(
                CXSystemDesign.STN_DLG_MARGIN,
                m_lwhPath.Bottom + (int)( CXSystemDesign.STN_DLG_MARGIN * 1.5 ) );
            m_cbxDelProjEntry.Name = "cbxDelProjEntry";
            m_cbxDelProjEntry.Text = CXResMan.RM.GetString( "dlgOpenProjDelPrjEntry");

            // PreferredSize measures the text on a single line; if it is wider than the 350-pixel
            // content width, the height is doubled so the text can wrap onto a second line, and
            // text needing three lines still gets only two.
            int iTextWidth = m_cbxDelProjEntry.PreferredSize.Width;
            int iHeight = m_cbxDelProjEntry.PreferredSize.Height;
            if( iTextWidth > STN_CNT_WIDTH ) {
                iHeight *= 2;
            }

            m_cbxDelProjEntry.Size = new Size(
                STN_CNT_WIDTH,
                iHeight   );
            m_cbxDelProjEntry.TabIndex = 6;
            m_cbxDelProjEntry.Checked = false;
            m_cbxDelProjEntry.BackColor = CXUITheme.Colors.Window.Value;
            m_cbxDelProjEntry.ForeColor = CXUITheme.Colors.WindowText.Value;

            // m_btnClose
            m_btnClose = new Button();
            CXUITheme.StyledElements.SetWinStyle( m_btnClose );
            // Right-aligns the button so its right edge matches the right edge of the content
            // column.
            m_btnClose.Location = new Point(
                CXSystemDesign.STN_DLG_MARGIN + STN_CNT_WIDTH - CXSystemDesign.STN_DLG_BTN_WIDTH,
                m_cbxDelProjEntry.Bottom + CXSystemDesign.STN_DLG_MARGIN * 2 + 2 );
            m_btnClose.Name = "m_btnClose";
            m_btnClose.Text = CXResMan.RM.GetString( "dlgBtnCloseTxt" );
            m_btnClose.Size = CXSystemDesign.StdDialogButtonSize;
            m_btnClose.TabIndex = 8;
            m_btnClose.Click += new EventHandler( OnClick_btnClose );
            // Pressing Enter triggers the Close button.
            this.AcceptButton = m_btnClose;

            
            // OpenProjInfoDlg
            #region FormProperties
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            // The client width is the content width plus one margin on each side, and the height
            // ends one margin below the button. This must run after every control has been
            // positioned.
            this.ClientSize = new Size( 
                STN_CNT_WIDTH + 2*CXSystemDesign.STN_DLG_MARGIN, 
                m_btnClose.Bottom + CXSystemDesign.STN_DLG_MARGIN );
            this.Controls.AddRange( new Control[] { 
                m_lblProName,
                m_lwhProName,
                m_lblDateOpened,
                m_lwhDateOpened,
                m_lblPath,
                m_lwhPath,
                m_cbxDelProjEntry,
                m_btnClose } );
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OpenProjInfoDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout( false );
            this.Text = CXResMan.RM.GetString("dlgOpenProjInfoTitle");

            this.Font = CXUITheme.Fonts.StandardDialogFont;
            #endregion
        }

        /// <summary>
        /// The values are written straight into the hint labels without checks, so call this before
        /// showing the dialog.
        /// </summary>
        public void SetValues( string aProName, string aDateTimeStr, string aPath ) {
            m_lwhProName.Text = aProName;
            m_lwhDateOpened.Text = aDateTimeStr;
            m_lwhPath.Text = aPath;
        }


        /// <summary>
        /// Reflects the checkbox state at the moment of reading, which is normally after the dialog
        /// has closed.
        /// </summary>
        public bool ProjectEntryDeletion {
            get { return m_cbxDelProjEntry.Checked; }
        }


        protected override void OnPaint(PaintEventArgs pea) {
            System.Drawing.Graphics graph = pea.Graphics;

            // The band ends at the button top minus the first label's left offset (the dialog
            // margin) minus 2; for example, a button top of 200 and a margin of 7 give y = 191.
            int iColWinEndY = m_btnClose.Top - m_lblProName.Left - 2;
            Rectangle rcTopDlg = new Rectangle( 0, 0, this.ClientRectangle.Width, iColWinEndY );
            // Fills the upper area in the window colour, matching the labels' and checkbox's
            // backgrounds so they blend into the band.
            graph.FillRectangle( CXUITheme.Brushes.Window, rcTopDlg );

            Pen pen = CXUITheme.Pens.ControlLittleControlDark;
            // Draws a thin separator 3 pixels above the checkbox, spanning its width.
            graph.DrawLine( pen, m_cbxDelProjEntry.Left, m_cbxDelProjEntry.Top - 3, m_cbxDelProjEntry.Right, m_cbxDelProjEntry.Top -3  );

            // A dark line followed by a light line one pixel lower gives the band's lower edge an
            // etched look.
            graph.DrawLine( pen, 0, iColWinEndY, this.ClientRectangle.Width, iColWinEndY );
            iColWinEndY++;
            graph.DrawLine( CXUITheme.Pens.ControlLightLight, 0, iColWinEndY, this.ClientRectangle.Width, iColWinEndY);
        }


        /// <summary>
        /// Closes the form without setting a DialogResult, so callers rely on ProjectEntryDeletion
        /// rather than on the return value of ShowDialog.
        /// </summary>
        private void OnClick_btnClose( object sender, EventArgs e ) {
            this.Close();
        }

        #region Members
        /// <summary>
        /// This value is static and shared by all instances; every width and horizontal position
        /// above is derived from it.
        /// </summary>
        private static int STN_CNT_WIDTH = 350;
        private System.ComponentModel.IContainer components;
        
        
        private Label m_lblProName;
        private CXLabelWithHint m_lwhProName;

        private Label m_lblDateOpened;
        private CXLabelWithHint m_lwhDateOpened;

        private Label m_lblPath;
        private CXLabelWithHint m_lwhPath;

        private CheckBox m_cbxDelProjEntry;

        private Button m_btnClose;

        #endregion
    }
}
