/*
 * A dialog for changing an image device's scaling quality: interpolation, pixel offset and
 * smoothing modes. The controls are created in AddMaskControls. The constructor's L_Init then
 * needs them to exist when it sets their texts, fills the combo boxes, saves the device's current
 * modes and shows them. Apply and OK both send the three selected modes to the device in one
 * SetImageQuality call. The quality and speed buttons only change the selections. Reset writes the
 * saved modes back to the device and to the selections.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Resources;
using System.Drawing.Drawing2D;

using Valrozo.Utils;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Dialog;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.Theme;

namespace Valrozo.Ctls.ImageDevice
{
  ///////////////////////////////////////////////////////////////////////////
  /// <summary>
  ///修改图像缩放品质参数（插值方式、像素偏移方式、平滑方式）的对话框
  /// </summary>
  public class DlgImDevScalePars : CXGenStnDialog
  {
    #region Fields
    /// <summary>
    ///图像设备
    /// </summary>
    private TWin.ImageDevice m_ImDev;
    
    /// <summary>
    /// 插值方式，可以影响缩放的品质
    /// </summary>
    private System.Windows.Forms.ComboBox m_cbxInterPolMode;
    /// <summary>
    /// 像素偏移方式
    /// </summary>
    private System.Windows.Forms.ComboBox m_cbxPixOffMode;
    /// <summary>
    /// 平滑方式
    /// </summary>
    private System.Windows.Forms.ComboBox m_cbxSmoothMode;

    /// <summary>
    /// 界面上的相应控件
    /// </summary>
    private System.Windows.Forms.Label m_lblInterPolMode;
    private System.Windows.Forms.Label m_lblPixOffMode;
    private System.Windows.Forms.Label m_lblSmoothMode;
    /// <summary>
    /// 优化按钮上方的标签
    /// </summary>
    private System.Windows.Forms.Label m_lblOpitimzeFor;
    /// <summary>
    /// m_btnApply应用按钮
    /// </summary>
    private System.Windows.Forms.Button m_btnApply;
    /// <summary>
    /// 默认质量的优化按钮
    /// </summary>
    private System.Windows.Forms.Button m_btnHighQuality;
    /// <summary>
    /// 默认速度的优化按钮
    /// </summary>
    private System.Windows.Forms.Button m_btnHighSpeed;
    /// <summary>
    /// 复位按钮，恢复原来的参数
    /// </summary>
    private System.Windows.Forms.Button m_btnReset;


    /// <summary>
    /// Temporaeres Sichern bis zum Reset des alten smoohing mode
    /// 保存原来的模式，复位时使用
    /// </summary>
    private InterpolationMode m_OldInterPolMode;
    /// <summary>
    /// The three saved modes are captured once in L_Init and read only by Reset, so Reset returns
    /// to the state at dialog opening, not the state after the last Apply.
    /// </summary>
    private PixelOffsetMode m_OldPixOffMode;
    private SmoothingMode m_OldSmoothMode;

    private System.ComponentModel.IContainer components = null;
    #endregion
    #region Construction/Destruction

    public DlgImDevScalePars(TWin.ImageDevice anImDev)
    {
      // The device must be stored before L_Init, which reads its current modes.
      m_ImDev = anImDev;
      L_Init();
    }
    #endregion
    #region temporary new window's code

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

    private void L_Init()
    {
      // The components container is created here; no InitializeComponent call exists in this
      // dialog.
      this.components = new System.ComponentModel.Container();

      L_Title = CXResMan.RM.GetString("dlgImDevScaleParsTitle");

      m_lblInterPolMode.Text = CXResMan.RM.GetString("dlgImDevIPolLbl");
      m_lblPixOffMode.Text = CXResMan.RM.GetString("dlgImDevPOffLbl");
      m_lblSmoothMode.Text = CXResMan.RM.GetString("dlgImDevSmoLbl");
      m_lblOpitimzeFor.Text = CXResMan.RM.GetString("dlgImDevOptLbl");
      m_btnApply.Text = CXResMan.RTM.GetString("dlgBtnApply");
      m_btnReset.Text = CXResMan.RTM.GetString("dlgBtnReset");
      m_btnHighQuality.Text = CXResMan.RM.GetString("dlgImDevScFBtnHQ");
      m_btnHighSpeed.Text = CXResMan.RM.GetString("dlgImDevScFBtnHS");
      SetHelpAttribute(new CXHelpAttribute("hdlgImDevScalePars"));

      // This must run before the Dlg* properties are used: their getters cast SelectedItem, which
      // would be null in an empty combo box.
      FillComboBoxes();

      // The modes are saved before anything can change the device, so Reset has the opening
      // values.
      m_OldInterPolMode = m_ImDev.ImDevInterpolationMode;
      m_OldPixOffMode = m_ImDev.ImDevPixelOffsetMode;
      m_OldSmoothMode = m_ImDev.ImDevSmoothingMode;
      // Each setter changes the selection only if the value is listed; a device mode such as
      // InterpolationMode.Default matches no entry, so index 0 (HighQualityBicubic) stays
      // selected.
      DlgInterpolationMode = m_OldInterPolMode;
      DlgPixelOffsetMode = m_OldPixOffMode;
      DlgSmoothingMode = m_OldSmoothMode;
    }

    /// <summary>
    /// 初始化combo box中的对象
    /// </summary>
    private void FillComboBoxes()
    {
      // Each entry pairs a localized label with its enum value as the tag; the Dlg* properties
      // search and read these tags.
      m_cbxInterPolMode.Items.Add(
        new TaggedString(CXResMan.RM.GetString("dlgImDevIPolMHQC"),
        InterpolationMode.HighQualityBicubic ));
      m_cbxInterPolMode.Items.Add(
        new TaggedString(CXResMan.RM.GetString("dlgImDevIPolMHQL"),
        InterpolationMode.HighQualityBilinear ));
      m_cbxInterPolMode.Items.Add(
        new TaggedString(CXResMan.RM.GetString("dlgImDevIPolMNNeigh"),
        InterpolationMode.NearestNeighbor ));
      m_cbxInterPolMode.Items.Add(
        new TaggedString(CXResMan.RM.GetString("dlgImDevIPolMBC"),
        InterpolationMode.Bicubic ));
      m_cbxInterPolMode.Items.Add(
        new TaggedString(CXResMan.RM.GetString("dlgImDevIPolMBL"),
        InterpolationMode.Bilinear ));
      m_cbxInterPolMode.Items.Add(
        new TaggedString(CXResMan.RM.GetString("dlgImDevIPolMHQ"),
        InterpolationMode.High));
      m_cbxInterPolMode.Items.Add(
        new TaggedString(CXResMan.RM.GetString("dlgImDevIPolMLQ"),
        InterpolationMode.Low ));
      // selected index 0 = high quallity bicubic:
      m_cbxInterPolMode.SelectedIndex = 0;

      m_cbxPixOffMode.Items.Add( 
        new TaggedString(CXResMan.RM.GetString("dlgImDevPOffHQ"),
        PixelOffsetMode.HighQuality ));
      m_cbxPixOffMode.Items.Add( 
        new TaggedString(CXResMan.RM.GetString("dlgImDevPOffHS"),
        PixelOffsetMode.HighSpeed ));
      // selected index 0 = high quallity offset
      m_cbxPixOffMode.SelectedIndex = 0;
      
      m_cbxSmoothMode.Items.Add( 
        new TaggedString(CXResMan.RM.GetString("dlgImDevSmoHQ"),
        SmoothingMode.HighQuality ));
      m_cbxSmoothMode.Items.Add( 
        new TaggedString(CXResMan.RM.GetString("dlgImDevSmoAn"),
        SmoothingMode.AntiAlias ));
      m_cbxSmoothMode.Items.Add( 
        new TaggedString(CXResMan.RM.GetString("dlgImDevSmoHS"),
        SmoothingMode.HighSpeed ));
      // selected index 0 = high quallity
      m_cbxSmoothMode.SelectedIndex = 0;
    }

    #endregion
    #region ProtectedMethod

    /// <summary>
    /// 创建对话框中的控件：
    /// 左侧是3组标签和combo box，右侧是按钮
    /// </summary>
    /// <param name="aCoordParam"></param>
    protected override void AddMaskControls( object aCoordParam )
    {
      // Layout is suspended so the many location and size assignments below are applied in a
      // single pass at ResumeLayout.
      MaskControl.SuspendLayout();
      // Inter-Polation Mode
      // label
      int currTop = 2, currLeft;
      m_lblInterPolMode = new System.Windows.Forms.Label();
      m_lblInterPolMode.TextAlign = ContentAlignment.MiddleLeft;
      m_lblInterPolMode.Size = new System.Drawing.Size(160, 23);
      m_lblInterPolMode.Location = new System.Drawing.Point(0, currTop);
      m_lblInterPolMode.TabIndex = 0;
      // The label spans x 0 to 160, so Right is 160 and every combo box starts at x 161.
      currLeft = m_lblInterPolMode.Right + 1;
      // combo box
      m_cbxInterPolMode = new ComboBox();
      m_cbxInterPolMode.DropDownStyle = ComboBoxStyle.DropDownList;
      // The width leaves room on the right for the button column and six spacings; the other two
      // combo boxes copy this size.
      m_cbxInterPolMode.Size 
        = new Size( MaskControl.Width - m_lblInterPolMode.Width - CXSystemDesign.STN_DLG_BTN_WIDTH
          - 6 * CXSystemDesign.STN_DLG_BTN_SPACING,
        m_cbxInterPolMode.PreferredHeight );
      m_cbxInterPolMode.Location = new Point(currLeft, currTop);
      m_cbxInterPolMode.TabIndex = 1;

      // Pixel Offset Mode
      // label
      currTop = m_lblInterPolMode.Bottom +(int)(3.5*CXSystemDesign.STN_DLG_BTN_SPACING);
      // Each row starts 3.5 spacings, truncated to int, below the previous label; the first label
      // ends at 2 + 23 = 25.
      m_lblPixOffMode = new System.Windows.Forms.Label();
      m_lblPixOffMode.TextAlign = ContentAlignment.MiddleLeft;
      m_lblPixOffMode.Size = new System.Drawing.Size( m_lblInterPolMode.Width, m_lblInterPolMode.Height );
      m_lblPixOffMode.Location = new System.Drawing.Point( 0, currTop);
      m_lblPixOffMode.TabIndex = 2;
      // combo box
      m_cbxPixOffMode = new ComboBox();
      m_cbxPixOffMode.DropDownStyle = ComboBoxStyle.DropDownList;
      m_cbxPixOffMode.Size 
        = new Size( m_cbxInterPolMode.Width, m_cbxInterPolMode.Height );
      m_cbxPixOffMode.Location = new Point(currLeft, currTop);
      m_cbxPixOffMode.TabIndex = 3;

      // Smoothing Mode
      // label
      currTop = m_lblPixOffMode.Bottom +(int)(3.5*CXSystemDesign.STN_DLG_BTN_SPACING);
      m_lblSmoothMode = new System.Windows.Forms.Label();
      m_lblSmoothMode.TextAlign = ContentAlignment.MiddleLeft;
      m_lblSmoothMode.Size = new System.Drawing.Size( m_lblInterPolMode.Width, m_lblInterPolMode.Height );
      m_lblSmoothMode.Location = new System.Drawing.Point( 0, currTop);
      m_lblSmoothMode.TabIndex = 4;
      // combo box
      m_cbxSmoothMode = new ComboBox();
      m_cbxSmoothMode.DropDownStyle = ComboBoxStyle.DropDownList;
      m_cbxSmoothMode.Size 
        = new Size( m_cbxInterPolMode.Width, m_cbxInterPolMode.Height );
      m_cbxSmoothMode.Location = new Point(currLeft, currTop);
      m_cbxSmoothMode.TabIndex = 5;
      
      // Buttons
      currTop = 0;
      // The button column is right-aligned to the mask and restarts at the top.
      currLeft = MaskControl.Width - CXSystemDesign.STN_DLG_BTN_WIDTH;
      // Apply-Button
      m_btnApply = new System.Windows.Forms.Button();
      CXUITheme.StyledElements.SetWinStyle( m_btnApply );
      m_btnApply.Location = new System.Drawing.Point( currLeft, currTop );
      m_btnApply.Name = "m_btnApply";
      m_btnApply.Size = CXSystemDesign.StdDialogButtonSize;
      m_btnApply.TabIndex = 10;
      m_btnApply.Click += new System.EventHandler( m_btnApply_Click );
      // Reset-Button
      currTop 
        = m_btnApply.Bottom + CXSystemDesign.STN_DLG_BTN_SPACING / 2;
      // Reset sits half a spacing below Apply.
      m_btnReset = new System.Windows.Forms.Button();
      CXUITheme.StyledElements.SetWinStyle( m_btnReset );
      m_btnReset.Location = new System.Drawing.Point( currLeft, currTop );
      m_btnReset.Name = "btnReset";
      m_btnReset.Size = CXSystemDesign.StdDialogButtonSize;
      m_btnReset.TabIndex = 11;
      m_btnReset.Click += new System.EventHandler( m_btnReset_Click );
      // Optimze-For Label
      currTop = m_btnReset.Bottom+2*CXSystemDesign.STN_DLG_BTN_SPACING;
      m_lblOpitimzeFor = new System.Windows.Forms.Label();
      m_lblOpitimzeFor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      m_lblOpitimzeFor.Size 
        = new System.Drawing.Size( CXSystemDesign.STN_DLG_BTN_WIDTH, 23 );
      m_lblOpitimzeFor.Location = new System.Drawing.Point( currLeft, currTop );
      // High-Quality-Button
      currTop = m_lblOpitimzeFor.Bottom +1;
      m_btnHighQuality = new System.Windows.Forms.Button();
      CXUITheme.StyledElements.SetWinStyle( m_btnHighQuality );
      m_btnHighQuality.Location = new System.Drawing.Point( currLeft, currTop );
      m_btnHighQuality.Name = "m_btnHighQuality";
      m_btnHighQuality.Size = CXSystemDesign.StdDialogButtonSize;
      m_btnHighQuality.TabIndex = 12;
      m_btnHighQuality.Click += new System.EventHandler( m_btnHighQuality_Click );
      // High-Speed-Button
      currTop = m_btnHighQuality.Bottom 
        + CXSystemDesign.STN_DLG_BTN_SPACING / 2;
      m_btnHighSpeed = new System.Windows.Forms.Button();
      CXUITheme.StyledElements.SetWinStyle( m_btnHighSpeed );
      m_btnHighSpeed.Location = new System.Drawing.Point( currLeft, currTop);
      m_btnHighSpeed.Name = "m_btnHighSpeed";
      m_btnHighSpeed.Size = CXSystemDesign.StdDialogButtonSize;
      m_btnHighSpeed.TabIndex = 13;
      m_btnHighSpeed.Click += new System.EventHandler( m_btnHighSpeed_Click );

      //  Add Controls:
      MaskControl.Controls.AddRange( new System.Windows.Forms.Control[]
        { 
          // right side Buttons
          m_btnHighSpeed,
          m_btnHighQuality,
          m_lblOpitimzeFor,
          m_btnReset,
          m_btnApply,
          // left side: Combobox/Label pairs
          m_cbxSmoothMode, m_lblSmoothMode,
          m_cbxPixOffMode, m_lblPixOffMode,
          m_cbxInterPolMode, m_lblInterPolMode
        } );
      // This ends the suspension begun at the top of AddMaskControls.
      MaskControl.ResumeLayout();
    }

    protected override string GetHintText() 
    { 
      return CXResMan.RM.GetString("hnmImDevScalePars"); 
    }

    /// <summary>
    /// OK applies the same selections as the Apply button.
    /// </summary>
    protected override void OK_Clicked()
    {
      ApplyScalePars();
    }

    protected override Size GetMaskSize()
    {
      // The mask is a fixed 500 by 165 size, independent of content or font.
      return new Size( 500, 165 );
    }
    #endregion
    #region public access
    public InterpolationMode DlgInterpolationMode
    {
      get
      {
        // dialog: programmer set:
        TaggedString tgs = m_cbxInterPolMode.SelectedItem as TaggedString;
        // This throws if no item is selected; FillComboBoxes avoids that by selecting index 0 in
        // each box.
        return ( InterpolationMode )tgs.Tag;
      }
      set
      {
        // dialog: programmer set:
        if ( DlgInterpolationMode != value )
        {
          // A linear search compares each entry's tag; if no tag matches, the selection is left
          // unchanged.
          foreach( TaggedString ts in this.m_cbxInterPolMode.Items )
          {
            if ( value == ( InterpolationMode )ts.Tag )
            {
              this.m_cbxInterPolMode.SelectedItem = ts;
              break;
            }
          }
        }
      }
    }

    public PixelOffsetMode DlgPixelOffsetMode
    {
      get
      {
        // dialog: programmer set:
        TaggedString tgs = m_cbxPixOffMode.SelectedItem
          as TaggedString;
        return ( PixelOffsetMode )tgs.Tag;

      }
      set
      {
        // dialog: programmer set:
        if ( DlgPixelOffsetMode != value )
        {
          // A value equal to the current selection skips the search; an unlisted value keeps the
          // old selection.
          foreach( TaggedString ts in this.m_cbxPixOffMode.Items )
          {
            if ( value == ( PixelOffsetMode )ts.Tag )
            {
              this.m_cbxPixOffMode.SelectedItem = ts;
              break;
            }
          }
        }
      }
    }

    public SmoothingMode DlgSmoothingMode
    {
      get
      {
        // dialog: programmer set:
        TaggedString tgs = m_cbxSmoothMode.SelectedItem as TaggedString;
        return ( SmoothingMode )tgs.Tag;
      }
      set
      {
        // dialog: programmer set:
        if ( DlgSmoothingMode != value )
        {
          // Same rule as the other setters: the first entry whose tag equals the value becomes
          // selected.
          foreach( TaggedString ts in this.m_cbxSmoothMode.Items )
          {
            if ( value == ( SmoothingMode )ts.Tag )
            {
              this.m_cbxSmoothMode.SelectedItem = ts;
              break;
            }
          }
        }
      }
    }
    #endregion
    #region private method
    private void ApplyScalePars()
    {
      // The three current selections are read and sent to the device together.
      m_ImDev.SetImageQuality( DlgInterpolationMode
        ,DlgPixelOffsetMode, DlgSmoothingMode );
    }
    #endregion
    #region event handling 事件处理程序

    /// <summary>
    /// Button Apply pressed
    /// 应用按钮，与OK时执行的工作相同
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void m_btnApply_Click(object sender, System.EventArgs e)
    {
      ApplyScalePars();
    }
    /// <summary>
    /// 默认质量优化按钮：
    /// 在对话框中选择高质量的参数
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void m_btnHighQuality_Click(object sender, System.EventArgs e)
    {
      // This only changes the dialog; nothing reaches the device until Apply or OK.
      DlgInterpolationMode = InterpolationMode.HighQualityBicubic;
      DlgPixelOffsetMode = PixelOffsetMode.HighQuality;
      DlgSmoothingMode = SmoothingMode.HighQuality;
    }

    /// <summary>
    /// 默认速度优化按钮：
    /// 在对话框中选择高速度的参数
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void m_btnHighSpeed_Click(object sender, System.EventArgs e)
    {
      // These values are listed entries, so all three combo boxes switch to them.
      DlgInterpolationMode = InterpolationMode.Low;
      DlgPixelOffsetMode = PixelOffsetMode.HighSpeed;
      DlgSmoothingMode = SmoothingMode.HighSpeed;
    }

    /// <summary>
    /// Button Reset pressed：
    /// 恢复图像设备原来的参数，并在对话框中显示出来
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void m_btnReset_Click(object sender, System.EventArgs e)
    {
      // Unlike the preset buttons, Reset changes the device at once and then shows the restored
      // modes.
      m_ImDev.SetImageQuality( m_OldInterPolMode
        ,m_OldPixOffMode, m_OldSmoothMode );
      DlgInterpolationMode = m_OldInterPolMode;
      DlgPixelOffsetMode = m_OldPixOffMode;
      DlgSmoothingMode = m_OldSmoothMode;
    }
    #endregion
  }
}
