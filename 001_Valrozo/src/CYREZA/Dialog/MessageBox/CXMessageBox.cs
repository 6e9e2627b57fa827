/*
 * A modal Windows Forms message box that sizes itself to fit its main text, an optional
 * explanation, an optional help link and an optional checkbox, within the screen's working area.
 * The static Show* methods all funnel into one nine-argument ShowMessage. It closes a visible
 * splash screen, builds the form, shows it modally over the active form, and returns the button
 * result together with the checkbox state. The constructor stores the options and calls L_Init.
 * L_Init builds the command panel, runs the text layout twice, sets the client size and then
 * anchors the buttons from the right edge. OnPaint draws the text, icon and separator, and the
 * mouse handlers make the help text behave like a link.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Resources;
using Valrozo.CYREZA.WinAPI;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.Form;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Utils;

namespace Valrozo.CYREZA.Dialog.MessageBox {
  public class CXMessageBox : System.Windows.Forms.Form {

    /// <summary>
    /// Edge length in pixels reserved for the icon, used for both width and height; it matches the
    /// 32-pixel image resources chosen in OnPaint.
    /// </summary>
    private const int STN_ICON_EXT = 32;

    private CXIconType m_icoType;
    private CXMessageType m_msgType;

    private bool m_hasChkBox;

    /// <summary>
    /// Top of the icon. CalcTextLayout moves it down to centre the icon against a main text taller
    /// than the icon.
    /// </summary>
    private int m_imLocationY;

    private string m_mainText;
    private Font m_mainTextFont;
    /// <summary>
    /// Result of CalcTextLayout; SetClientSize, the help-link placement and OnPaint all read it.
    /// </summary>
    private Rectangle m_mainTxtRect;

    private string m_explText;
    private Rectangle m_explTxtRect;

    private ICXHelpTopic m_helpTopic;
    private string m_moreHlpText;
    /// <summary>
    /// Width and height are measured in CalcTextLayout and Y is set after the text above it is
    /// placed; it doubles as the mouse hit area for the link.
    /// </summary>
    private Rectangle m_moreHlpTxtRect;

    private Panel m_pnlCmds;
    private CheckBox m_ckbUsrRequest;
    private string m_txtChkBoxLabel;
    /// <summary>
    /// Filled only by GetMinCmdPanelWidth when a checkbox is shown; OnPaint_pnlCmds draws the label
    /// into it.
    /// </summary>
    private Rectangle m_ckbLblRect;

    /// <summary>
    /// After L_Init the buttons run right to left as m_btn0, m_btn1, m_btn2. m_btn0 is visible in
    /// every message type and acts as Close, No or Cancel.
    /// </summary>
    private Button m_btn0;
    private Button m_btn1;
    private Button m_btn2;

    private CXDefaultButton m_defaultButton;

    #region dlg design parameters
    /// <summary>
    /// These start from CXSystemDesign constants and are overwritten in L_Init with values read
    /// back from the laid-out controls.
    /// </summary>
    private int m_stnDlgMargin;
    private int m_stnDlgBtnWidth;
    private int m_stnDlgBtnSpacing;
    #endregion



    #region constructor and dispose

    /// <summary>
    /// Private, so instances come only from the static ShowMessage. All layout happens in L_Init
    /// before the beep.
    /// </summary>
    private CXMessageBox( string aTitle, CXIconType anIconType, string aMainText, string anExplanationText,
      CXMessageType aMsgType, bool aShowChkBox, string aChkBoxLabel, ICXHelpTopic aHelpTopic, CXDefaultButton aDefaultButton ) : base() {
      Text = aTitle;

      m_icoType = anIconType;
      m_mainText = aMainText;
      m_explText = anExplanationText;
      m_msgType = aMsgType;
      m_hasChkBox = aShowChkBox;        
      m_txtChkBoxLabel = aChkBoxLabel;
      m_helpTopic = aHelpTopic;
      m_defaultButton = aDefaultButton;

      m_stnDlgMargin = CXSystemDesign.STN_DLG_MARGIN;
      m_stnDlgBtnWidth = CXSystemDesign.STN_DLG_BTN_WIDTH;
      m_stnDlgBtnSpacing = CXSystemDesign.STN_DLG_BTN_SPACING;

      // Text and icon are drawn directly in OnPaint, so painting is double-buffered and done
      // entirely in WM_PAINT.
      this.SetStyle( ControlStyles.OptimizedDoubleBuffer, true );
      this.SetStyle( ControlStyles.UserPaint, true );
      this.SetStyle( ControlStyles.AllPaintingInWmPaint, true );

      // Must exist before L_Init, because Dispose releases it.
      components = new System.ComponentModel.Container();

      L_Init();

      // Warning and Error play the same beep, and Question and InputErr stay silent. None matches
      // no case and is also silent.
      switch( m_icoType ) {
        case CXIconType.Warning:
          NativeMethods.MessageBeep( 1u );
          break;
        case CXIconType.Error:
          NativeMethods.MessageBeep( 1u );
          break;
        case CXIconType.Question:
        case CXIconType.InputErr:
          break;
      }

    }

    /// <summary>
    /// The enlarged main-text font is not released here. L_Dispose releases it, and ShowMessage
    /// calls L_Dispose just before this.
    /// </summary>
    protected override void Dispose( bool disposing ) {
      if( disposing ) {
        if( components != null ) {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }


    #region explicit/deterministic finalization

    /// <summary>
    /// Guards L_Dispose so the font is disposed at most once.
    /// </summary>
    private bool m_disposed = false;

    protected bool L_Disposed {
      get { return m_disposed; }
    }

    public virtual void L_Dispose() {
      if( !L_Disposed ) {
        if( m_mainTextFont != null ) m_mainTextFont.Dispose();
        m_disposed = true;
      }
    }

    #endregion

    #endregion



    #region init and layout

    private void L_Init() {

      m_imLocationY = m_stnDlgMargin;

      // Without a help topic m_moreHlpText stays null, and every later use of it is guarded by the
      // same m_helpTopic check.
      if( m_helpTopic != null ) m_moreHlpText = CXResMan.RTM.GetString( "dlgMsgMoreHlpTxt" );

      // A shown checkbox with a null or empty label gets the default label from the resources.
      if( m_hasChkBox && (m_txtChkBoxLabel == null || m_txtChkBoxLabel.Length == 0) ) {
        m_txtChkBoxLabel = CXResMan.RTM.GetString( "dlgCbxHide" );
      }

      m_ckbUsrRequest = new CheckBox();
      m_btn0 = new Button();
      m_btn1 = new Button();
      m_btn2 = new Button();
      m_pnlCmds = new Panel();

      SuspendLayout();
      m_pnlCmds.SuspendLayout();

      // Runs while layout is suspended, so positions based on the design constants take effect
      // without intermediate layout passes.
      PrepareCommandPanel();

      BackColor = CXUITheme.Colors.Window.Value;

      // Font-based autoscaling uses these base dimensions as the reference when the form font
      // differs.
      AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
      AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

      Controls.AddRange( new Control[] { m_pnlCmds } );

      MaximizeBox = false;
      MinimizeBox = false;
      FormBorderStyle = FormBorderStyle.FixedDialog;
      Name = "L_MsgBox";
      ShowIcon = false;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.CenterParent;

      m_pnlCmds.ResumeLayout( false );
      ResumeLayout( false );

      // First pass, using the design constants and the default form font.
      SetMainTextFont();
      CalcTextLayout();
      SetClientSize();

      // Setting the font raises OnFontChanged, which rebuilds m_mainTextFont at the new size.
      this.Font = CXUITheme.Fonts.StandardMsgBoxFont;

      // Centres over the active form if there is one, otherwise on the screen.
      if( ActiveForm != null ) {
        StartPosition = FormStartPosition.CenterParent;
      } else {
        StartPosition = FormStartPosition.CenterScreen;
      }

      // Reads the metrics back from the controls so the second pass uses their current sizes. The
      // spacing follows from PrepareCommandPanel's placement: with m_btn0.Left 180, m_btn1.Left 99
      // and width 75, the spacing is 180-99-75 = 6.
      m_stnDlgMargin = m_ckbUsrRequest.Left;
      m_stnDlgBtnWidth = m_btn0.Width;
      m_stnDlgBtnSpacing = m_btn0.Left - m_btn1.Left - m_stnDlgBtnWidth;

      // Second pass with the new font and the read-back metrics; the final client size comes from
      // here.
      CalcTextLayout();
      SetClientSize();

      // Anchors the buttons to the right edge. Hidden buttons are positioned too, which is
      // harmless.
      m_btn0.Left = ClientSize.Width - m_stnDlgBtnWidth - m_stnDlgMargin;
      m_btn1.Left = m_btn0.Left - m_stnDlgBtnWidth - m_stnDlgBtnSpacing;
      m_btn2.Left = m_btn1.Left - m_stnDlgBtnWidth - m_stnDlgBtnSpacing;

    }

    /// <summary>
    /// Takes the main text bottom minus the top margin, which leaves the text height plus any
    /// downward shift for the icon. It then adds the explanation and help-link blocks, but never
    /// less than the icon height. Example: main rect at Y 12 with height 40 gives 40; an
    /// explanation of 30 plus a margin of 12 gives 82. The client height is then 82 + 24 + 2 +
    /// panel height, where the 2 is the separator line drawn in OnPaint.
    /// </summary>
    private void SetClientSize() {

      int clHght = m_mainTxtRect.Bottom - m_stnDlgMargin;
      if( m_explText != null && m_explText.Length > 0 ) clHght += m_explTxtRect.Height + m_stnDlgMargin;
      if( m_helpTopic != null ) clHght += m_moreHlpTxtRect.Height + IconSpacing;
      clHght = Math.Max( clHght, STN_ICON_EXT );

      int clWdth = m_mainTxtRect.Width + m_stnDlgMargin * 2;
      if( m_icoType != CXIconType.None ) clWdth += STN_ICON_EXT + IconSpacing;

      ClientSize = new System.Drawing.Size( clWdth, clHght + m_stnDlgMargin * 2 + 2 + m_pnlCmds.Height );
    }

    /// <summary>
    /// These button positions are provisional, left to right; L_Init recomputes them from the right
    /// edge. The checkbox is made square so only the box shows, and its label is painted
    /// separately.
    /// </summary>
    private void PrepareCommandPanel() {
      m_ckbUsrRequest.Location = new Point( m_stnDlgMargin, m_stnDlgMargin );
      m_ckbUsrRequest.Width = m_ckbUsrRequest.Height;
      m_ckbUsrRequest.FlatStyle = FlatStyle.System;

      m_btn2.Location = new Point( m_stnDlgMargin, m_stnDlgMargin );
      m_btn2.Size = new Size( m_stnDlgBtnWidth, CXSystemDesign.STN_DLG_BTN_HEIGHT );
      CXUITheme.StyledElements.SetWinStyle( m_btn2 );

      m_btn1.Location = new Point( m_btn2.Left + m_stnDlgBtnWidth + m_stnDlgBtnSpacing, m_stnDlgMargin );
      m_btn1.Size = new Size( m_stnDlgBtnWidth, CXSystemDesign.STN_DLG_BTN_HEIGHT );
      CXUITheme.StyledElements.SetWinStyle( m_btn1 );

      m_btn0.Location = new Point( m_btn1.Left + m_stnDlgBtnWidth + m_stnDlgBtnSpacing, m_stnDlgMargin );
      m_btn0.Size = new Size( m_stnDlgBtnWidth, CXSystemDesign.STN_DLG_BTN_HEIGHT );
      CXUITheme.StyledElements.SetWinStyle( m_btn0 );

      m_pnlCmds.BackColor = CXUITheme.Colors.Control.Value;
      m_pnlCmds.ForeColor = CXUITheme.Colors.ControlText.Value;
      m_pnlCmds.Dock = DockStyle.Bottom;
      // The panel is exactly one button tall plus a margin above and below.
      m_pnlCmds.Height = m_stnDlgMargin * 2 + CXSystemDesign.STN_DLG_BTN_HEIGHT;
      m_pnlCmds.Controls.AddRange( new Control[] { m_ckbUsrRequest, m_btn2, m_btn1, m_btn0 } );

      m_pnlCmds.Paint += new PaintEventHandler( OnPaint_pnlCmds );

      m_ckbUsrRequest.Visible = m_hasChkBox;

      switch( m_msgType ) {
        // Close shows only m_btn0 and sets no CancelButton.
        case CXMessageType.Close:
          m_btn2.Visible = false;
          m_btn1.Visible = false;
          m_btn0.Text = CXResMan.RTM.GetString( "dlgMsgBtnCloseTxt" );
          m_btn0.Click += new EventHandler( OnClick_CloseBtn );
          break;
        case CXMessageType.YesNo:
          m_btn2.Visible = false;
          m_btn1.Text = CXResMan.RTM.GetString( "dlgMsgBtnYesTxt" );
          m_btn1.Click += new EventHandler( OnClick_YesBtn );
          m_btn0.Text = CXResMan.RTM.GetString( "dlgMsgBtnNoTxt" );
          m_btn0.Click += new EventHandler( OnClick_NoBtn );
          // YesNo removes the caption's control box and sets no CancelButton, so Escape does not
          // dismiss it.
          ControlBox = false;
          break;
        case CXMessageType.YesNoCancel:
          m_btn2.Text = CXResMan.RTM.GetString( "dlgMsgBtnYesTxt" );
          m_btn2.Click += new EventHandler( OnClick_YesBtn );
          m_btn1.Text = CXResMan.RTM.GetString( "dlgMsgBtnNoTxt" );
          m_btn1.Click += new EventHandler( OnClick_NoBtn );
          m_btn0.Text = CXResMan.RTM.GetString( "dlgMsgBtnCancelTxt" );
          m_btn0.Click += new EventHandler( OnClick_CancelBtn );
          // Escape triggers Cancel in YesNoCancel and OKCancel.
          CancelButton = m_btn0;
          break;
        case CXMessageType.OKCancel:
          m_btn2.Visible = false;
          m_btn1.Text = CXResMan.RTM.GetString( "dlgMsgBtnOKTxt" );
          m_btn1.Click += new EventHandler( OnClick_OKBtn );
          m_btn0.Text = CXResMan.RTM.GetString( "dlgMsgBtnCancelTxt" );
          m_btn0.Click += new EventHandler( OnClick_CancelBtn );
          CancelButton = m_btn0;
          break;
      }

      SetDefaultButton();

    }

    /// <summary>
    /// Default-button matrix. None makes Close's button the default and leaves the other types
    /// without one. Btn0 applies only to YesNo (No) and Close, so OKCancel and YesNoCancel ignore
    /// it. Btn1 gives Yes in YesNo, No in YesNoCancel and OK in OKCancel. Btn2 applies only to
    /// YesNoCancel (Yes).
    /// </summary>
    private void SetDefaultButton() {
      switch( m_defaultButton ) {
        case CXDefaultButton.None:
          if( m_msgType == CXMessageType.Close ) AcceptButton = m_btn0;
          break;
        case CXDefaultButton.Btn0:
          if( m_msgType == CXMessageType.YesNo || m_msgType == CXMessageType.Close ) {
            AcceptButton = m_btn0;
          }
          break;
        case CXDefaultButton.Btn1:
          if( m_msgType != CXMessageType.Close ) AcceptButton = m_btn1;
          break;
        case CXDefaultButton.Btn2:
          if( m_msgType == CXMessageType.YesNoCancel ) AcceptButton = m_btn2;
          break;
      }
    }

    #endregion

    #region static public method calls


    public static void ShowInputErrorMessage( CXStnException e ) {
      ShowInputErrorMessage( e.Message, e.Explanation, e.HelpTopic );
    }

    public static void ShowInputErrorMessage( string aMainText, string anExplanationText ) {
      ShowInputErrorMessage( aMainText, anExplanationText, null );
    }

    /// <summary>
    /// Shown without an icon, with a single Close button.
    /// </summary>
    public static void ShowInputErrorMessage( string aMainText, string anExplanationText, ICXHelpTopic aHelpTopic ) {
      ShowMessage( CXIconType.None, aMainText, anExplanationText, CXMessageType.Close, aHelpTopic );
    }

    public static void ShowSeriousInputErrorMessage( string aMainText, string anExplanationText, ICXHelpTopic aHelpTopic ) {
      ShowMessage( CXIconType.Warning, aMainText, anExplanationText, CXMessageType.Close, aHelpTopic );
    }

    /// <summary>
    /// The main text is a fixed resource heading and the exception message becomes the explanation,
    /// so the long text goes into the smaller font.
    /// </summary>
    public static void ShowSysExceptionError( Exception e ) {
      ShowMessage( CXIconType.Error, CXResMan.RTM.GetString( "msgErrSysOccC" ), e.Message, CXMessageType.Close, null );
    }

    public static void ShowSysExceptionMessage( string aMessageText ) {
      ShowMessage( CXIconType.Error, CXResMan.RTM.GetString( "msgErrSysOccC" ), aMessageText, CXMessageType.Close, null );
    }

    public static void ShowAppExceptionError( CXStnException anAppExc ) {
      ShowMessage( CXIconType.Error, anAppExc.Message, anAppExc.Explanation, CXMessageType.Close, anAppExc.HelpTopic );
    }

    /// <summary>
    /// Both IDs are looked up in RM. The title ID supplies the main text, not the window caption.
    /// The explanation is the hint, a blank line and the exception message, plus another blank line
    /// and the inner message when that is non-empty.
    /// </summary>
    public static void ShowGenExceptionError( Exception anExc, string aMsgTitleID, string aMsgHntID ) {
      string strHdString = CXResMan.RM.GetString( aMsgHntID );
      StringBuilder strMsgSB = new StringBuilder();
      strMsgSB.Append( strHdString );
      strMsgSB.Append( "\n\n" );
      strMsgSB.Append( anExc.Message );


      if( anExc.InnerException != null && !string.IsNullOrEmpty( anExc.InnerException.Message ) ) {
        strMsgSB.Append( "\n\n" );
        strMsgSB.Append( anExc.InnerException.Message );
      }
      ShowMessage( CXIconType.Error, CXResMan.RM.GetString( aMsgTitleID ), strMsgSB.ToString(), CXMessageType.Close, null );
    }


    /// <summary>
    /// The overloads below add arguments step by step. Missing ones default to no icon, Close, no
    /// checkbox, no help topic, no title and CXDefaultButton.None.
    /// </summary>
    public static CXDialogResult ShowMessage( string aMainText ) {
      return ShowMessage( aMainText, null );
    }

    public static CXDialogResult ShowMessage( string aMainText, string anExplanationText ) {
      return ShowMessage( CXIconType.None, aMainText, anExplanationText, CXMessageType.Close, false, null, null );
    }

    public static CXDialogResult ShowMessage( string aMainText, string anExplanationText, ICXHelpTopic aHelpTopic ) {
      return ShowMessage( CXIconType.None, aMainText, anExplanationText, CXMessageType.Close, aHelpTopic );
    }

    public static CXDialogResult ShowMessage( CXIconType anIconType, string aMainText, string anExplanationText,
      CXMessageType aMsgType, ICXHelpTopic aHelpTopic ) {
      return ShowMessage( anIconType, aMainText, anExplanationText, aMsgType, false, null, aHelpTopic );
    }

    public static CXDialogResult ShowMessage( CXIconType anIconType, string aMainText, string anExplanationText,
      CXMessageType aMsgType, ICXHelpTopic aHelpTopic, CXDefaultButton aDefaultButton ) {
      return ShowMessage( null, anIconType, aMainText, anExplanationText, aMsgType, false, null, aHelpTopic, aDefaultButton );
    }

    public static CXDialogResult ShowMessage( CXIconType anIconType, string aMainText, string anExplanationText,
      CXMessageType aMsgType, bool aShowChkBox, string aChkBoxLabel, ICXHelpTopic aHelpTopic ) {
      return ShowMessage( null, anIconType, aMainText, anExplanationText, aMsgType, aShowChkBox, aChkBoxLabel, aHelpTopic, CXDefaultButton.None );
    }

    /// <summary>
    /// A null or empty title falls back to the application name; without a current application it
    /// stays empty.
    /// </summary>
    public static CXDialogResult ShowMessage( string aTitle, CXIconType anIconType, string aMainText, string anExplanationText,
      CXMessageType aMsgType, bool aShowChkBox, string aChkBoxLabel, ICXHelpTopic aHelpTopic, CXDefaultButton aDefaultButton ) {

      CXWinApplication app = CXWinApplication.CurrentApplication;
      CXSplashScreen spsc = null;
      if( app != null ) spsc = app.SplashScreen;
      // Closes a visible splash screen first, so it does not cover or compete with the modal box.
      if( spsc != null && spsc.Visible ) spsc.ImmediateClose();

      string winTitle = aTitle;
      if( string.IsNullOrEmpty( winTitle ) && app != null ) winTitle = app.Name;
      CXMessageBox dlg = new CXMessageBox( winTitle, anIconType, aMainText, anExplanationText,
        aMsgType, aShowChkBox, aChkBoxLabel, aHelpTopic, aDefaultButton );
      
      System.Windows.Forms.Form actForm = System.Windows.Forms.Form.ActiveForm;
      DialogResult dlgState = DialogResult.None;
      // Without an active form the dialog has no owner.
      if( actForm == null ) dlgState = dlg.ShowDialog();
      else dlgState = dlg.ShowDialog( actForm );      

      // The result is built before disposal, because UserReqState reads the checkbox control.
      CXDialogResult crslt = new CXDialogResult( dlgState, dlg.UserReqState );
      dlg.L_Dispose();
      dlg.Dispose();

      return crslt;      
    }

    #endregion



    #region properties

    /// <summary>
    /// Checked state of the checkbox control, whether or not it was visible.
    /// </summary>
    internal bool UserReqState {
      get { return m_ckbUsrRequest.Checked; }
    }

    /// <summary>
    /// Half the margin, e.g. margin 12 gives 6; it follows the margin read back in L_Init.
    /// </summary>
    private int IconSpacing {
      get { return m_stnDlgMargin / 2; }
    }

    #endregion



    #region helper methods

    /// <summary>
    /// Chooses a text width and height, then places the main text, explanation and help link.
    /// </summary>
    private void CalcTextLayout() {

      int ofsX = m_stnDlgMargin;

      // Text is never narrower than the command panel needs, minus the outer margins.
      int minWidth = GetMinCmdPanelWidth() - m_stnDlgMargin * 2;
      // Preferred upper width for text. When an icon is shown its column is taken out of this and
      // of the minimum.
      int maxTxtWdth = 400;

      if( m_icoType != CXIconType.None ) {
        ofsX += STN_ICON_EXT + IconSpacing;
        minWidth -= STN_ICON_EXT + IconSpacing;
        maxTxtWdth -= STN_ICON_EXT + IconSpacing;
      }

      int tgtWidth = Math.Max( minWidth, maxTxtWdth );
      int tgtHght = 0;
      int expTxtHght = 0;
      Rectangle tgtDA = CXSystemDesign.WorkingArea;      

      using( Graphics g = this.CreateGraphics() ) {
        using( StringFormat sf = new StringFormat() ) {
          // Width 4000 is effectively unwrapped, giving the single-line width of the main text.
          SizeF idealMainSz = g.MeasureString( m_mainText, m_mainTextFont, 4000, sf );
          int iMainWd = (int) Math.Ceiling( idealMainSz.Width );

          SizeF mainTxtSize = g.MeasureString( m_mainText, m_mainTextFont, tgtWidth, sf );
          SizeF expTxtSize = new SizeF( 0, 0 );
          if( m_explText != null && m_explText.Length > 0 ) expTxtSize = g.MeasureString( m_explText, this.Font, tgtWidth, sf );

          int suggHght = (int) Math.Ceiling( mainTxtSize.Height ) + (int) Math.Ceiling( expTxtSize.Height );

          // Keeps the measured text area and derives a width with a width-to-height ratio of about
          // prpt (4 without icon, 3 with). Example: width 400 and height 50 give area 20000;
          // sqrt(20000*4) = 282.8 becomes 283, and 20000/283 is about 71 high.
          int sqrSz = tgtWidth * suggHght;
          int prpt = 4;
          if( m_icoType != CXIconType.None ) prpt = 3;
          tgtWidth = (int) Math.Ceiling( Math.Sqrt( sqrSz * prpt ) );

          // If the main text would fit on one line under the cap but the ratio width would wrap
          // it, it widens to keep one line. Example: single-line width 320 and ratio width 283
          // give 320.
          if( iMainWd < maxTxtWdth && tgtWidth < iMainWd ) tgtWidth = iMainWd;
          tgtWidth = Math.Max( minWidth, tgtWidth );

          // The help link is never wrapped, so the text column is widened to at least its width.
          if( m_helpTopic != null ) {
            SizeF linkSize = g.MeasureString( m_moreHlpText, this.Font, 4000, sf );
            int linkWidth = (int) Math.Ceiling( linkSize.Width );
            int linkHght = (int) Math.Ceiling( linkSize.Height );
            m_moreHlpTxtRect = new Rectangle( ofsX, 0, linkWidth, linkHght );
            tgtWidth = Math.Max( linkWidth, tgtWidth );
          }

          // Werte für Maximalbreite ber.
          int maxTgtWidth = tgtDA.Width
            - SystemInformation.FixedFrameBorderSize.Width * 2
            - 30 // Fenster Shadow
            - m_stnDlgMargin * 2;
          if( m_icoType != CXIconType.None ) maxTgtWidth -= STN_ICON_EXT + IconSpacing;
          // Caps the width to the working area after frame borders, a 30-pixel shadow allowance,
          // margins and the icon column.
          tgtWidth = Math.Min( tgtWidth, maxTgtWidth );

          // Re-measures at the final width, since the heights change when the width does.
          mainTxtSize = g.MeasureString( m_mainText, m_mainTextFont, tgtWidth, sf );
          expTxtSize = new SizeF( 0, 0 );
          if( m_explText != null && m_explText.Length > 0 ) expTxtSize = g.MeasureString( m_explText, this.Font, tgtWidth, sf );

          tgtHght = (int) Math.Ceiling( mainTxtSize.Height );
          expTxtHght = (int) Math.Ceiling( expTxtSize.Height );

        }
      }

      int ofsY = m_stnDlgMargin;
      m_imLocationY = m_stnDlgMargin;
      
      // Centres icon and main text against each other with integer halves. Text 20 high: the text
      // moves down 16-10 = 6. Text 50 high: the icon moves down 25-16 = 9.
      if( m_icoType != CXIconType.None ) {
        if( tgtHght > STN_ICON_EXT ) m_imLocationY += (int) Math.Ceiling( (double) ((tgtHght / 2) - (STN_ICON_EXT / 2)) );
        else ofsY += (int) Math.Ceiling( (double) ((STN_ICON_EXT / 2) - (tgtHght / 2)) );
      }

      // Prüfung, ob ich den Text rein kriege.
      int maxInnerHght = tgtDA.Height
        - SystemInformation.FixedFrameBorderSize.Height * 2
        - 30 // Fenster Shadow
        - SystemInformation.CaptionHeight
        - m_pnlCmds.Height
        - 2 // Die Trennleiste zw. messagebereich und command panel
        - m_stnDlgMargin * 2
        - (ofsY - m_stnDlgMargin); // evtl. Verschiebung wg. ICON Höhen

      // The help link and the gap before the explanation also come out of the height budget.
      if( m_helpTopic != null ) maxInnerHght -= m_moreHlpTxtRect.Height + IconSpacing;
      if( m_explText != null && m_explText.Length > 0 ) maxInnerHght -= m_stnDlgMargin;

      // When the text does not fit, a main text that fits keeps its height and the explanation is
      // cut to the rest, clipped when drawn. Otherwise the explanation is dropped, the main text
      // is clipped to the budget and the icon returns to the top.
      if( maxInnerHght < (tgtHght + expTxtHght) ) {
        if( expTxtHght > 0 ) {
          int tstTgtHght = maxInnerHght - tgtHght;
          if( tstTgtHght > 0 ) {
            expTxtHght = tstTgtHght;
          } else {
            tgtHght = maxInnerHght;
            m_imLocationY = m_stnDlgMargin;
            m_explText = null;
            m_explTxtRect.Height = 0;
          }
        } else {
          tgtHght = maxInnerHght;
        }
      }

      m_mainTxtRect = new Rectangle( ofsX, ofsY, tgtWidth, tgtHght );
      
      // The explanation sits one margin below the main text, at the same width.
      if( m_explText != null && m_explText.Length > 0 ) m_explTxtRect = new Rectangle( ofsX, m_mainTxtRect.Bottom + m_stnDlgMargin, tgtWidth, expTxtHght );
      if( m_helpTopic != null ) {
        int prefY = m_mainTxtRect.Bottom;
        if( m_explText != null && m_explText.Length > 0 ) prefY = m_explTxtRect.Bottom;
        // The help link sits IconSpacing below the lowest text block.
        m_moreHlpTxtRect.Y = prefY + IconSpacing;
      }

    }

    /// <summary>
    /// Minimum command-panel width. It also computes m_ckbLblRect as a side effect, which
    /// OnPaint_pnlCmds relies on. Example: margin 12, width 75, YesNo, no checkbox gives 24+75 =
    /// 99, then +87 = 186, then +60 = 246.
    /// </summary>
    private int GetMinCmdPanelWidth() {
      int minPnlW = m_stnDlgMargin * 2 + m_stnDlgBtnWidth;
      switch( m_msgType ) {
        case CXMessageType.YesNo:
        case CXMessageType.OKCancel:
          minPnlW += m_stnDlgMargin + m_stnDlgBtnWidth;
          break;
        case CXMessageType.YesNoCancel:
          minPnlW += m_stnDlgMargin * 2 + m_stnDlgBtnWidth * 2;
          break;
        default:
          break;
      }
      if( m_hasChkBox ) {
        int txtWdth = 0;
        using( Graphics g = this.CreateGraphics() ) {
          using( StringFormat sf = new StringFormat() ) {
            SizeF txtSize = new SizeF( 0, 0 );
            if( m_txtChkBoxLabel != null && m_txtChkBoxLabel.Length > 0 ) txtSize = g.MeasureString( m_txtChkBoxLabel, this.Font, 2000, sf );
            int txtHght = (int) Math.Ceiling( txtSize.Height );
            txtWdth = (int) Math.Ceiling( txtSize.Width );
            int lblLeft = m_ckbUsrRequest.Right;
            // Centres the label on the checkbox with integer halves: box 17 and text 13 give a top
            // offset of 8-6 = 2.
            int lblTop = m_ckbUsrRequest.Top + (int) Math.Ceiling( (double) ((m_ckbUsrRequest.Height / 2) - (txtHght / 2)) );
            m_ckbLblRect = new Rectangle( lblLeft, lblTop, txtWdth, txtHght );
          }
        }
        minPnlW += m_stnDlgMargin * 3 + m_ckbUsrRequest.Width + txtWdth; 
      } else {
        // Without a checkbox, five margins of free space stand in for it.
        minPnlW += m_stnDlgMargin * 5;
      }
      return minPnlW;
    }


    /// <summary>
    /// The main text uses the form's font family at 3 points larger. The previous font is disposed
    /// before being replaced.
    /// </summary>
    private void SetMainTextFont() {
      if( m_mainTextFont != null ) m_mainTextFont.Dispose();
      m_mainTextFont = CXFonts.GetFont( this.Font.FontFamily.Name, this.Font.SizeInPoints+3 );
    }

    /// <summary>
    /// Hover state of the help link; it drives the cursor, the link brush and whether OnClick opens
    /// help.
    /// </summary>
    private bool m_mouseOverHlpLink = false;

    /// <summary>
    /// Acts only on a change, so mouse moves over the same area do not repaint the whole form.
    /// </summary>
    private void SetMouseOverHlpLink( bool aValue ) {
      if( aValue != m_mouseOverHlpLink ) {
        m_mouseOverHlpLink = aValue;
        if( m_mouseOverHlpLink ) Cursor = Cursors.Hand;
        else this.Cursor = Cursors.Default;
        Invalidate();
      }
    }

    /// <summary>
    /// The value set here is what ShowDialog returns in ShowMessage.
    /// </summary>
    private void SetDialogResult( DialogResult aDlgResult ) {
      DialogResult = aDlgResult;
      Close();
    }

    #endregion



    #region overrides

    /// <summary>
    /// Only the font is rebuilt here. Rectangles are not recomputed; L_Init recalculates after its
    /// own font change.
    /// </summary>
    protected override void OnFontChanged( EventArgs e ) {
      base.OnFontChanged( e );
      SetMainTextFont();
    }

    protected override void OnPaint( PaintEventArgs e ) {
      base.OnPaint( e );

      Graphics gfx = e.Graphics;

      using( StringFormat sf = new StringFormat() ) {


        // Falls back to the form font if the enlarged font does not exist yet.
        Font tmpFont = this.Font;
        if( m_mainTextFont != null ) tmpFont = m_mainTextFont;
        gfx.DrawString( m_mainText, tmpFont, CXUITheme.Brushes.WinTextDisabledMinHighlight, m_mainTxtRect, sf );

        if( m_explText != null && m_explText.Length > 0 )
          gfx.DrawString( m_explText, this.Font, CXUITheme.Brushes.WinTextNormal, m_explTxtRect, sf );

        if( m_helpTopic != null ) {
          Brush b = CXUITheme.Brushes.WinTextDisabledMinHighlight;
          // The link brush changes while hovered, which is the only visual cue that it is
          // clickable.
          if( m_mouseOverHlpLink ) b = CXUITheme.Brushes.WindowText;
          gfx.DrawString( m_moreHlpText, this.Font, b, m_moreHlpTxtRect, sf );
        }
      }

      if( m_icoType != CXIconType.None ) {
        // The image ID is a kind prefix plus a style suffix, e.g. Warning with Classic16 gives
        // "imIcoWarningClassic32". InputErr reuses the question image, and a missing image is
        // skipped.
        CXIconStyle iStyle = CXUITheme.ToolStrips.GetToolStripIconStyle( CXToolStripWinType.Main );
        string iResID = null;
        if( iStyle == CXIconStyle.Classic16 ) iResID = "Classic32";
        else iResID = "XP32";

        Image icon = null;

        switch( m_icoType ) {
          case CXIconType.Warning:
            iResID = "imIcoWarning" + iResID;
            break;
          case CXIconType.Error:
            iResID = "imIcoError" + iResID;
            break;
          case CXIconType.Question:
            iResID = "imIcoQuestion" + iResID;
            break;
          case CXIconType.InputErr:
            iResID = "imIcoQuestion" + iResID;
            break;
        }
        
        icon = CXResMan.RM.GetCachedImage( iResID );
        if( icon != null ) CXImageUtil.DrawUnscaledImage( gfx, icon, m_stnDlgMargin, m_imLocationY );
      }

      // Two lines directly above the panel form the 2-pixel separator counted in SetClientSize and
      // CalcTextLayout.
      gfx.DrawLine( CXUITheme.Pens.ControlLittleControlDark, 0, m_pnlCmds.Top - 2, this.ClientRectangle.Width, m_pnlCmds.Top - 2 );
      gfx.DrawLine( CXUITheme.Pens.ControlLightLight, 0, m_pnlCmds.Top - 1, this.ClientRectangle.Width, m_pnlCmds.Top - 1 );

    }

    protected override void OnMouseMove( MouseEventArgs e ) {
      base.OnMouseMove( e );
      // Hover tracking runs only when a help link exists.
      if( m_helpTopic != null ) SetMouseOverHlpLink( m_moreHlpTxtRect.Contains( e.X, e.Y ) );      
    }

    protected override void OnMouseLeave( EventArgs e ) {
      base.OnMouseLeave( e );
      if( m_helpTopic != null ) SetMouseOverHlpLink( false );
    }

    /// <summary>
    /// Clicks anywhere on the form surface arrive here; only a click while the link is hovered
    /// opens help.
    /// </summary>
    protected override void OnClick( EventArgs e ) {
      base.OnClick( e );
      if( m_helpTopic != null && m_mouseOverHlpLink ) {
        try {
          string url = m_helpTopic.GetUrl();
          CXEnvironment.ShowWebPageExternal( url );
        } catch( CXExcUrlNotFound excUNF ) {
          ICXHelpTopic tgtTpc = null;
          // The nested box offers the exception's own topic only if it differs from this one, so
          // it never offers the same failing link again.
          if( excUNF.HelpTopic != null && !excUNF.HelpTopic.Equals( m_helpTopic ) ) tgtTpc = excUNF.HelpTopic;
          CXMessageBox.ShowMessage( CXIconType.Error, excUNF.Message, excUNF.Explanation, CXMessageType.Close, tgtTpc );
        } finally {
          // Resets hover so the cursor and link colour return to normal even after an error.
          SetMouseOverHlpLink( false );
        }
      }
    }

    #endregion



    #region component designer generated code

    private IContainer components;

    #endregion



    #region generated event handling code
    private void OnClick_CloseBtn( object sender, EventArgs e ) {
      // The Close button reports DialogResult.None to SetDialogResult.
      SetDialogResult( DialogResult.None );
    }
    private void OnClick_YesBtn( object sender, EventArgs e ) {
      SetDialogResult( DialogResult.Yes );
    }
    private void OnClick_NoBtn( object sender, EventArgs e ) {
      SetDialogResult( DialogResult.No );
    }
    private void OnClick_CancelBtn( object sender, EventArgs e ) {
      SetDialogResult( DialogResult.Cancel );
    }
    private void OnClick_OKBtn( object sender, EventArgs e ) {
      SetDialogResult( DialogResult.OK );
    }

    /// <summary>
    /// The label is painted text rather than a control, so clicking it does not toggle the
    /// checkbox.
    /// </summary>
    private void OnPaint_pnlCmds( object sender, PaintEventArgs e ) {
      using( StringFormat sf = new StringFormat() ) {
        e.Graphics.DrawString( m_txtChkBoxLabel, this.Font, CXUITheme.Brushes.ControlTextNormal, m_ckbLblRect, sf );
      }
    }

    #endregion
  }


}
