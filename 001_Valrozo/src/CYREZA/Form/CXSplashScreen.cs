/*
 * A borderless, topmost splash form with a logo column on the left and a text panel that
 * subclasses fill. Subclasses report the size of their text through L_PreferredWidth and
 * L_PreferredHeight, and recalcSize reads both to size the whole window. As an info window it
 * fades in on load and fades out when clicked. Both fades run on one timer whose direction is set
 * by m_isOpening. Closing clears the application's splash reference, then closes the form or only
 * hides it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;


namespace Valrozo.CYREZA.Form
{
  public class CXSplashScreen : System.Windows.Forms.Form
  {
    /// <summary>
    /// The timer fires every 50 ms. Each tick adds 0.3 to opacity when fading in, and removes 0.1
    /// (0.3 for info windows) when fading out.
    /// </summary>
    private const double TIMER_INTERVAL   = 50D;
    private const double OPACITY_DEC      = 0.1;
    private const double OPACITY_INFO_DEC = 0.3;
    private const double MAX_OPACITY      = 0.95;

    private System.Windows.Forms.Panel m_pnlContent;
    private System.Windows.Forms.PictureBox m_pboLogo;
    private System.Windows.Forms.Panel m_pnlLogo;
    private System.Windows.Forms.Panel m_pnlText;
    private System.Windows.Forms.Label m_lblWinClose;
    /// <summary>
    /// A tiny button placed off-screen and used as AcceptButton, so pressing Enter runs the same
    /// close handler as a click.
    /// </summary>
    private System.Windows.Forms.Button m_btnCR;
    /// <summary>
    /// SynchronizingObject is set to this form, so Elapsed runs on the UI thread and may change
    /// Opacity and close the form.
    /// </summary>
    private System.Timers.Timer m_timer;
    /// <summary>
    /// When true the timer fades in; when false it fades out and then closes.
    /// </summary>
    private bool m_isOpening;

    ///<summary>
    /// Required designer variable.
    ///</summary>
    private System.ComponentModel.Container components = null;

    //- Contructor(s) ------------------------------------------------------------------------
    public CXSplashScreen()
    {
      InitializeComponent();
      L_Init();
    }

    //- protected overriden methods ---------------------------------------------------------
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
        if (disposing)
        {
          if (m_timer != null)
          {
            m_timer.Elapsed -= m_timerHdlr;
            m_timer.Dispose();
            m_timer = null;
          }
        }

      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.m_pnlContent = new System.Windows.Forms.Panel();
      this.m_pnlText = new System.Windows.Forms.Panel();
      this.m_pnlLogo = new System.Windows.Forms.Panel();
      this.m_pboLogo = new System.Windows.Forms.PictureBox();
      this.m_lblWinClose = new System.Windows.Forms.Label();
      this.m_btnCR = new System.Windows.Forms.Button();
      this.m_pnlContent.SuspendLayout();
      this.m_pnlLogo.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_pboLogo)).BeginInit();
      this.SuspendLayout();
      // 
      // pnlContent
      // 
      this.m_pnlContent.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(64)))), ((int)(((byte)(158)))));
      this.m_pnlContent.Controls.Add(this.m_pnlText);
      this.m_pnlContent.Controls.Add(this.m_pnlLogo);
      this.m_pnlContent.Location = new System.Drawing.Point(1, 1);
      this.m_pnlContent.Name = "pnlContent";
      this.m_pnlContent.Size = new System.Drawing.Size(256, 192);
      this.m_pnlContent.TabIndex = 2;
      // 
      // pnlText
      // 
      this.m_pnlText.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(85)))), ((int)(((byte)(174)))));
      this.m_pnlText.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_pnlText.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(249)))), ((int)(((byte)(251)))));
      this.m_pnlText.Location = new System.Drawing.Point(152, 0);
      this.m_pnlText.Name = "pnlText";
      this.m_pnlText.Size = new System.Drawing.Size(104, 192);
      this.m_pnlText.TabIndex = 7;
      this.m_pnlText.Click += new System.EventHandler(this.winClose_Click);
      // 
      // pnlLogo
      // 
      this.m_pnlLogo.Controls.Add(this.m_pboLogo);
      this.m_pnlLogo.Controls.Add(this.m_lblWinClose);
      this.m_pnlLogo.Dock = System.Windows.Forms.DockStyle.Left;
      this.m_pnlLogo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(249)))), ((int)(((byte)(251)))));
      this.m_pnlLogo.Location = new System.Drawing.Point(0, 0);
      this.m_pnlLogo.Name = "pnlLogo";
      this.m_pnlLogo.Size = new System.Drawing.Size(152, 192);
      this.m_pnlLogo.TabIndex = 6;
      this.m_pnlLogo.Click += new System.EventHandler(this.winClose_Click);
      // 
      // pboLogo
      // 
      this.m_pboLogo.Location = new System.Drawing.Point(10, 10);
      this.m_pboLogo.Name = "pboLogo";
      this.m_pboLogo.Size = new System.Drawing.Size(112, 80);
      this.m_pboLogo.TabIndex = 5;
      this.m_pboLogo.TabStop = false;
      this.m_pboLogo.Click += new System.EventHandler(this.winClose_Click);
      // 
      // lblWinClose
      // 
      this.m_lblWinClose.Cursor = System.Windows.Forms.Cursors.Hand;
      this.m_lblWinClose.Location = new System.Drawing.Point(2, 174);
      this.m_lblWinClose.Name = "lblWinClose";
      this.m_lblWinClose.Size = new System.Drawing.Size(100, 23);
      this.m_lblWinClose.TabIndex = 7;
      this.m_lblWinClose.MouseLeave += new System.EventHandler(this.lblWinClose_MouseLeave);
      this.m_lblWinClose.Click += new System.EventHandler(this.winClose_Click);
      this.m_lblWinClose.MouseEnter += new System.EventHandler(this.lblWinClose_MouseEnter);
      // 
      // btnCR
      // 
      this.m_btnCR.Location = new System.Drawing.Point(-10, -10);
      this.m_btnCR.Name = "btnCR";
      this.m_btnCR.Size = new System.Drawing.Size(6, 6);
      this.m_btnCR.TabIndex = 3;
      this.m_btnCR.Click += new System.EventHandler(this.winClose_Click);
      // 
      // CXSplashScreen
      // 
      this.AcceptButton = this.m_btnCR;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(128)))), ((int)(((byte)(196)))));
      this.ClientSize = new System.Drawing.Size(432, 344);
      this.Controls.Add(this.m_btnCR);
      this.Controls.Add(this.m_pnlContent);
      this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
      this.Name = "CXSplashScreen";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "SplashScreen";
      this.TopMost = true;
      this.m_pnlContent.ResumeLayout(false);
      this.m_pnlLogo.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.m_pboLogo)).EndInit();
      this.ResumeLayout(false);

    }

    private void L_Init()
    {
      // Non-info windows keep this opacity for good, because OnLoad starts the fade-in only for
      // info windows.
      Opacity = MAX_OPACITY;
      m_timer = new System.Timers.Timer(TIMER_INTERVAL);
      m_timer.Elapsed += m_timerHdlr;
      m_timer.SynchronizingObject = this;
      m_pnlContent.BackColor = Color.FromArgb(0, 56, 137);
      m_pnlText.BackColor = Color.FromArgb(28, 76, 153);
    }

    #region Properties
    //- Protected Methods ---------------------------------------------------------------------
    //- Protected Virtual Methods -------------------------------------------------------------
    //- Public & internal Virtual Methods -----------------------------------------------------
    //- Public Virtual Properties -------------------------------------------------------------
    public virtual int L_PreferredHeight { get { return 0; } }
    public virtual int L_PreferredWidth { get { return 0; } }

    //- Public Methods ------------------------------------------------------------------------
    //- Public Properties ---------------------------------------------------------------------
    public bool AsInfoWindow
    {
      // The close label's visibility also serves as the info-window flag read by OnLoad, the click
      // handler and the fade step.
      get { return m_lblWinClose.Visible; }
      set 
      {
        m_lblWinClose.Visible = value;
      }
    }
    //- protected Properties --------------------------------------------------------------------
    protected Image SplashImage
    {
      get { return m_pboLogo.Image; }
      set
      { 
        if (m_pboLogo.Image != value)
        {
          // The picture box is resized to the image, so value must not be null.
          m_pboLogo.Size = value.Size;
          m_pboLogo.Image = value;
        }
      }
    }

    protected Panel TextPanel { get { return m_pnlText; } }
    #endregion

    //- private Methods (4) -------------------------------------------------------------------
    protected void recalcSize()
    {
      m_lblWinClose.Text = CXResMan.RTM.GetString("dlgBtnCloseWin");
      m_lblWinClose.Width = m_lblWinClose.PreferredWidth;
      m_lblWinClose.Height = m_lblWinClose.PreferredHeight;

      // Needs m_pboLogo.Image to be set first. Example: a 112-wide image and a 60-wide label give
      // max(132, 64) = 132 for the left column.
      int wLeftColMaxWidth = Math.Max(m_pboLogo.Image.Width + 20, m_lblWinClose.Width + 4);
      // Left column plus the subclass text width, plus one pixel of border on each side, because
      // m_pnlContent sits at (1,1).
      int wW = wLeftColMaxWidth + this.L_PreferredWidth + 2 * 1;
      int wContMaxHei = Math.Max(m_pboLogo.Image.Height + 10, this.L_PreferredHeight);
      
      // Integer halves centre the label, e.g. 132/2 - 60/2 = 36.
      m_lblWinClose.Left = (int)Math.Ceiling((double)(wLeftColMaxWidth / 2  - m_lblWinClose.Width / 2));
      m_lblWinClose.Top  = wContMaxHei + 10;
      m_pboLogo.Left = (int)Math.Ceiling((double)(wLeftColMaxWidth / 2 - m_pboLogo.Width / 2));

      // The form ends 10 pixels below the close label plus the two border pixels. The content
      // panel is 2 pixels smaller so the border shows.
      int wH = m_lblWinClose.Bottom + 10 + 2 * 1;
      this.Size = new Size(wW, wH);
      m_pnlContent.Size = new Size(wW - 2 * 1, wH - 2 * 1);

      m_pnlLogo.Width = wLeftColMaxWidth;
    }

    /// <summary>
    /// Starts the fade-out; the timer closes the form once opacity reaches 0.
    /// </summary>
    internal void l_Close()
    {
      m_isOpening = false;
      m_timer.Start();
    }

    internal void ImmediateClose()
    {
      coreClose();
    }

    private void coreClose()
    {
      CXWinApplication.CurrentApplication.SplashScreen = null;
      // While the global handler is processing an exception, the form is only hidden.
      if (Valrozo.Main.GlobalExceptionHandler.IsHandlingException)
      {
        this.Hide();
      }
      else
        this.Close();
    }

    //- protected overriden methods (1) ---------------------------------------------------------
    protected override void OnLoad(EventArgs e)
    {
      if (AsInfoWindow)
      {
        m_isOpening = true;
        Opacity = 0.0D;
        m_timer.Start();
      }
      base.OnLoad(e);
    }

    //- protected Methods (3) ------------------------------------------------------------------
    protected void winClose_Click(object sender, EventArgs e)
    {
      // Clicks anywhere on the splash close it only in info-window mode.
      if (AsInfoWindow)
        l_Close();
    }
    
    private void lblWinClose_MouseEnter(object sender, EventArgs e)
    {
      m_lblWinClose.Font = Theme.CXFonts.GetFont(this.Font, FontStyle.Underline);
    }

    private void lblWinClose_MouseLeave(object sender, EventArgs e)
    {
      m_lblWinClose.Font = Theme.CXFonts.GetFont(this.Font, FontStyle.Regular);
    }
    //- internal / private Methods (3) ------------------------------------------------------------------

    void m_timerHdlr(object sender, System.Timers.ElapsedEventArgs e)
    {
      if (m_isOpening)
      {
        // Fade-in from 0 runs 0.3, 0.6, 0.9, then is capped at 0.95, and the next tick stops the
        // timer.
        if (Opacity >= MAX_OPACITY)
          m_timer.Stop();
        else
        {
          double wO = Opacity;
          wO += OPACITY_INFO_DEC;
          wO = Math.Min(wO, MAX_OPACITY);
          Opacity = wO;
        }
      }
      else
      {
        // The clamp below sets exactly 0, so this equality test is reached. Example for an info
        // window: 0.95, 0.65, 0.35, 0.05, 0, then close.
        if (Opacity == 0)
        {
          m_timer.Stop();
          coreClose();
        }
        else
        {
          double wO = Opacity;
          if (AsInfoWindow)
            wO -= OPACITY_INFO_DEC;
          else
            wO -= OPACITY_DEC;
          wO = Math.Max(wO, 0D);
          Opacity = wO;
        }
      }
    }
  }
}
