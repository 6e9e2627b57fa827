/*
 * A base control for one page of a preferences dialog. The constructor turns on double-buffered
 * user painting and passes the value holder to SetValueHolder. L_Init then creates the Accept and
 * Standards buttons and calls AddControls, so subclasses can add their own controls. Accept runs
 * CheckValues and then AcceptValues, and Standards calls SetStandardValues. The group box spacings
 * are static and shared by all pages; they are measured once from a temporary GroupBox.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Dialog.MessageBox;

namespace Valrozo.Dialog.Preferences
{
  public class PreferencesPage : Control
  {
    private const int STN_GRPBXSPACING_TOP = 3;
    private const int STN_GRPBXSPACING_HOR = 3;
    private const int STN_GRPBXSPACING_BOT = 8;
    
    protected const int STN_ITEMSPACING_CONNVER = 5;
    protected const int STN_ITEMSPACING_DIFFVER = 12;
    protected const int STN_LABELSPACING_LEFT = 5;
    
    /// <summary>
    /// A value of -1 means the spacing has not been measured yet. L_Init measures it the first time
    /// Top is below zero, and ResetStnSpacing puts all four back to -1 so the next page measures
    /// them again.
    /// </summary>
    protected static int Stn_GrpBxSpacing_Top = -1;
    protected static int Stn_GrpBxSpacing_Bottom = -1;
    protected static int Stn_GrpBxSpacing_Left = -1;
    protected static int Stn_GrpBxSpacing_Right = -1;

    private string m_description;
    
    private Button m_btnAccept;
    private Button m_btnStandards;

    private Color m_heavyDisabledColor;
    private Brush m_hintBackgroundBrush;
    private Brush m_hintForegroundBrush;
    
    public PreferencesPage(bool hasAcceptButton):this(hasAcceptButton, true, null)
    {}
    /// <summary>
    /// Only L_Disposed reads this and only L_Dispose sets it, so the brushes and button handlers
    /// are released once even if L_Dispose is called twice.
    /// </summary>
    private bool m_disposed = false;
    private System.ComponentModel.Container components = null;

    public PreferencesPage(bool hasAcceptButton, bool hasStandardsButton, Object aValueHolder)
    {
      InitializeComponent();
      this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
      this.SetStyle(ControlStyles.UserPaint, true);
      this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
      this.SetStyle(ControlStyles.Selectable, false); // Sel. on check- or radiobutton, alone

      // Runs before L_Init, so the holder is already set when AddControls builds the page. Because
      // this is a base constructor, an override runs before the derived class's own constructor
      // body.
      this.SetValueHolder(aValueHolder);

      this.L_Init(hasAcceptButton, hasStandardsButton);
    }
    
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if(components != null)
          components.Dispose();
      }
      base.Dispose( disposing );
    }
 
    protected bool L_Disposed
    {
      get { return m_disposed; }
    }
   
    /// <summary>
    /// Dispose does not call this, so the hint brushes stay alive until the owner calls L_Dispose
    /// explicitly.
    /// </summary>
    public virtual void L_Dispose()
    {
      if( ! this.L_Disposed )
      {
        m_btnStandards.Click -=  new EventHandler(OnClick_btnStandards);
        m_btnAccept.Click -=  new EventHandler(OnClick_btnAccept);
  
        if( m_hintBackgroundBrush != null )
        {
          m_hintBackgroundBrush.Dispose();
          m_hintBackgroundBrush = null;
        }
        
        if( m_hintForegroundBrush != null )
        {
          m_hintForegroundBrush.Dispose();
          m_hintForegroundBrush = null;
        }

        m_disposed = true;
      }
    }
    private void InitializeComponent()
		{
      this.components = new System.ComponentModel.Container ();
    }

    private void L_Init(bool hasAcceptButton, bool hasStandardsButton)
    {
      if( Stn_GrpBxSpacing_Top < 0 ) InitStnSpacing();
      
      m_heavyDisabledColor = CXUITheme.Colors.WinTextHeavyDisabled;
      m_hintBackgroundBrush = new SolidBrush(CXUITheme.Colors.ControlLittleWin);
      m_hintForegroundBrush = new SolidBrush(CXUITheme.Colors.ControlTextNormal);

      // Both button positions are computed against this fixed 300x200 size. After Dock Fill
      // resizes the page, the right/bottom anchors keep them in the lower right corner.
      this.Size = new Size(300,200);
      
      m_btnAccept = new Button();
      m_btnStandards = new Button();
      
      this.SuspendLayout();

      CXUITheme.StyledElements.SetWinStyle(m_btnAccept);
      m_btnAccept.Size = CXSystemDesign.StdDialogButtonSize;
      m_btnAccept.Text = CXResMan.RM.GetString("dlgPrefBtnAccept");
      // Places Accept directly left of Standards, one pixel above the bottom edge. Example: with
      // width 300, button width 75 and spacing 6, Accept sits at x 144 and Standards at x 225.
      m_btnAccept.Location = new Point(this.Width - (2 * m_btnAccept.Width)  - CXSystemDesign.STN_DLG_BTN_SPACING, this.Height - m_btnAccept.Height - 1);
      m_btnAccept.Visible = hasAcceptButton;
      m_btnAccept.Anchor = (AnchorStyles.Right | AnchorStyles.Bottom);
      m_btnAccept.TabIndex = 50;
      m_btnAccept.Click +=  new EventHandler(OnClick_btnAccept);

      CXUITheme.StyledElements.SetWinStyle(m_btnStandards);
      m_btnStandards.Size = CXSystemDesign.StdDialogButtonSize;
      m_btnStandards.Text = CXResMan.RM.GetString("dlgPrefBtnStandards");
      m_btnStandards.Location = new Point(this.Width - m_btnStandards.Width, this.Height - m_btnStandards.Height - 1);
      m_btnStandards.Visible = hasStandardsButton;
      m_btnStandards.Anchor = (AnchorStyles.Right | AnchorStyles.Bottom);
      m_btnStandards.TabIndex = 51;
      m_btnStandards.Click +=  new EventHandler(OnClick_btnStandards);

      // Positionierung:
      this.Dock = DockStyle.Fill;
    
      // Darstellung:
      this.Visible = false;
            
      // The buttons are added before AddControls, so the subclass controls come after them in the
      // Controls collection.
      this.Controls.AddRange( new Control[] {m_btnAccept, m_btnStandards} );

      this.AddControls();

      this.ResumeLayout();
    }
    
    private void InitStnSpacing() 
    {
      GroupBox gb = new GroupBox();
      // Top and Left are the GroupBox frame inset plus 3. Bottom and Right are the frame thickness
      // below and right of the display rectangle, plus 8 at the bottom and 3 to the right.
      Stn_GrpBxSpacing_Top = gb.DisplayRectangle.Top + STN_GRPBXSPACING_TOP;
      Stn_GrpBxSpacing_Bottom = gb.Bottom - gb.DisplayRectangle.Bottom + STN_GRPBXSPACING_BOT;
      Stn_GrpBxSpacing_Left = gb.DisplayRectangle.Left + STN_GRPBXSPACING_HOR;
      Stn_GrpBxSpacing_Right = gb.Right - gb.DisplayRectangle.Right + STN_GRPBXSPACING_HOR;
      gb.Dispose();
    }

    internal static void ResetStnSpacing()
    {
      Stn_GrpBxSpacing_Top = -1;
      Stn_GrpBxSpacing_Bottom = -1;
      Stn_GrpBxSpacing_Left = -1;
      Stn_GrpBxSpacing_Right = -1;
    }
    
    protected virtual void SetValueHolder(Object aValueHolder)
    {}
    
    protected virtual void AddControls()
    {}
    
    internal virtual void CheckValues()
    {}

    internal virtual void AcceptValues()
    {}
    
    protected virtual void SetStandardValues()
    {}
    
    internal virtual void CalcLayout()
    {}
    
    internal virtual void HelpCalled()
    {}
    
    public string Description
    {
      get { return m_description; }
      set { m_description = value; }
    }

    protected string GetInvalidValueInCatMsg()
    {
      string format = CXResMan.RM.GetString("msgErrPrefPgInvValInCatTxt");
      // Description fills the {0} placeholder of the resource text. A null Description is
      // formatted as an empty string.
      return String.Format(format, this.Description);
    }

    protected int GetBottomMargin()
    {
      int btnHeight = 0;
      if( m_btnStandards != null )
      {
        // Measures from the Standards button even when it is hidden. Example: client height 200
        // and button top 177 give 23 plus the dialog margin.
        btnHeight = this.ClientRectangle.Height - m_btnStandards.Top + CXSystemDesign.STN_DLG_MARGIN;
      }
      return btnHeight;
    }
    
    protected Color WinTextHeavyDisabledColor
    {
      get { return m_heavyDisabledColor; }
    }
    
    protected Brush HintBackgroundBrush
    {
      get { return m_hintBackgroundBrush; }
    }

    protected Brush HintForegroundBrush
    {
      get { return m_hintForegroundBrush; }
    }

    protected virtual void OnClick_btnAccept(object sender, EventArgs e)
    {
      try
      {
        // AcceptValues runs only if CheckValues did not throw. Only CXStnException is caught and
        // shown as an input error; other exceptions propagate.
        CheckValues();
        AcceptValues();
      }
      catch (CXStnException ex)
      {
        CXMessageBox.ShowInputErrorMessage(ex);
      }
    }

    private void OnClick_btnStandards(object sender, EventArgs e)
    {
      SetStandardValues();
    }
  }
}
