using Valrozo.Model;
namespace Valrozo.Backup
{
  using System;
  using System.IO;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Drawing;
  using System.Diagnostics;
  using System.Windows.Forms;
  using Valrozo.CYREZA;
  using Valrozo.Main;
  using Valrozo.CYREZA.Ctls;
  using Valrozo.CYREZA.Dialog;
  using Valrozo.CYREZA.Dialog.MessageBox;
  using Valrozo.CYREZA.IO;
  using Valrozo.CYREZA.Ctls.Label;
  using Valrozo.CYREZA.Ctls.Table.Model;
  using Valrozo.CYREZA.Ctls.Table.UI;
  using Valrozo.CYREZA.Backup;
  using Valrozo.CYREZA.Help;
  using Valrozo.CYREZA.Theme;
  using Valrozo.CYREZA.Utils;

  public class DlgRestore : CXGenStnDialog
  {
    private const int STN_LABELWIDTH = 140;
    private const int STN_TOP_DIST = 32;

    private System.Windows.Forms.Label m_lblGenType;
    private System.Windows.Forms.ComboBox m_cbxGenType;

    private System.Windows.Forms.Label m_lblBUDir;
    private System.Windows.Forms.TextBox m_txbBUDir;
    private System.Windows.Forms.Button m_btnBrowseBUDir;

    private System.Windows.Forms.Label m_lblBUDesc;
    private CXLabelWithHint m_lbhBUDesc;

    private System.Windows.Forms.Label m_lblTargDir;
    private System.Windows.Forms.TextBox m_txbTargDir;
    private System.Windows.Forms.Button m_btnBrowseTargDir;

    private System.Windows.Forms.Button m_btnRefreshStatistics;
    private System.Windows.Forms.Button m_btnInspectGen;
    private System.Windows.Forms.Button m_btnDeleteGen;

    private CXTable m_tblBUGens;
    private RestoreTableModel   m_tableModel;

    private System.ComponentModel.IContainer components = null;

    public DlgRestore() :
      base(false, null)
    {
      components = new System.ComponentModel.Container();
      L_Init();
    }

    // --------------------------------------------------------------------------
    #region L_Dispose methods

    public override void L_Dispose()
    {
      if (!L_Disposed)
      {
        m_tblBUGens.BasicDataView.RowSelectionModel.ListSelectionChangedEvent -= new CXListSelectionChangedEventHandler(this.OnSelChanged_tbvBUGens);
        m_tblBUGens.BasicDataView.L_CellSelChangedEvent -= new CXCellSelectionChangedEventHandler(OnCellSelChanged_tbvBUGens);

        m_tblBUGens.TableModel = null;
        m_tableModel.L_Dispose();
        m_tblBUGens.L_Dispose();
        m_tblBUGens.L_Dispose();
        m_tblBUGens = null;

        base.L_Dispose();
      }
    }
    #endregion

    // --------------------------------------------------------------------------
    #region Constructor helper methods

    private void L_Init()
    {
      //>>
      this.L_Title      = CXResMan.RM.GetString("dlgRestoreTitle");
      this.OKText       = CXResMan.RM.GetString("dlgRestoreBtnOKText");
      this.BtnOK_Enabled = false;
      this.SetHelpAttribute(new CXHelpAttribute("hdlgRestore"));
      this.AcceptButton = null;
    }

    protected override void AddMaskControls(object /*Size*/ aCoordParam)
    {
      this.MaskControl.SuspendLayout();

      //>> Instantiate table and handling classes
      //
      m_tableModel = new RestoreTableModel();
      if (this.CurrentProject != null)
      {
        m_tableModel.SetTargetProject(CurrentProject.BackupId, CurrentProject.Name, false);
      }
      m_tblBUGens = new CXTable();
      m_tblBUGens.TableModel = m_tableModel;
      m_tblBUGens.BasicDataView.CellViewController = new RestoreTableViewController();

      //>> Instantiate gui elements
      //
      this.m_lblGenType   = new System.Windows.Forms.Label();
      this.m_cbxGenType   = new System.Windows.Forms.ComboBox();

      this.m_lblBUDir     = new System.Windows.Forms.Label();
      this.m_txbBUDir     = new System.Windows.Forms.TextBox();
      this.m_btnBrowseBUDir = new System.Windows.Forms.Button();

      this.m_lblBUDesc    = new System.Windows.Forms.Label();
      this.m_lbhBUDesc    = new CXLabelWithHint();

      this.m_lblTargDir   = new System.Windows.Forms.Label();
      this.m_txbTargDir   = new System.Windows.Forms.TextBox();
      this.m_btnBrowseTargDir = new System.Windows.Forms.Button();

      this.m_btnRefreshStatistics = new Button();

      this.m_btnInspectGen   = new System.Windows.Forms.Button();
      this.m_btnDeleteGen    = new System.Windows.Forms.Button();

      this.m_lblGenType.Location      = new System.Drawing.Point(0, 0);
      this.m_lblGenType.Name          = "lblGenType";
      this.m_lblGenType.Size          = new System.Drawing.Size(STN_LABELWIDTH, 23);
      this.m_lblGenType.TabIndex      = 0;
      this.m_lblGenType.Text          = CXResMan.RM.GetString("dlgRestoreLblGenType");
      this.m_lblGenType.TextAlign     = System.Drawing.ContentAlignment.MiddleLeft;

      this.m_cbxGenType.Location      = new System.Drawing.Point(STN_LABELWIDTH, 0);
      this.m_cbxGenType.Name          = "cbxGenType";
      this.m_cbxGenType.Width         = 200;
      this.m_cbxGenType.TabIndex      = 1;
      this.m_cbxGenType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.InitComboBox();

      this.m_lblBUDir.Location    = new System.Drawing.Point(0, STN_TOP_DIST);
      this.m_lblBUDir.Name        = "lblBUDir";
      this.m_lblBUDir.Size        = new System.Drawing.Size(STN_LABELWIDTH, 23);
      this.m_lblBUDir.TabIndex    = 2;
      this.m_lblBUDir.Text        = CXResMan.RM.GetString("dlgRestoreLblBUDir");
      this.m_lblBUDir.TextAlign   = System.Drawing.ContentAlignment.MiddleLeft;

      this.m_txbBUDir.Location    = new System.Drawing.Point(STN_LABELWIDTH, STN_TOP_DIST);
      this.m_txbBUDir.Name        = "txbBUDir";
      this.m_txbBUDir.Size        = new System.Drawing.Size(this.GetMaskSize().Width - this.m_txbBUDir.Location.X - CXSystemDesign.STN_DLG_BTN_SPACING - CXSystemDesign.STN_DLG_BTN_WIDTH, 22);
      this.m_txbBUDir.TabIndex    = 3;
      this.m_txbBUDir.TextChanged += new EventHandler(this.OnTextChanged_txbBUDir);

      this.m_btnBrowseBUDir.Size      = CXSystemDesign.StdDialogButtonSize;
      int topAt = CXPaintUtil.GetCenteredAlignedTop(this.m_txbBUDir, this.m_btnBrowseBUDir);
      CXUITheme.StyledElements.SetWinStyle(this.m_btnBrowseBUDir);
      m_btnBrowseBUDir.Location       = new Point(this.GetMaskSize().Width - CXSystemDesign.STN_DLG_BTN_WIDTH, topAt);
      this.m_btnBrowseBUDir.Name      = "btnBrowseBUDir";
      this.m_btnBrowseBUDir.TabIndex  = 4;
      this.m_btnBrowseBUDir.Text      = CXResMan.RM.GetString("dlgBtnBrowse");
      this.m_btnBrowseBUDir.Click     += new EventHandler(this.OnClick_btnBrowseBUDir);

      this.m_lblTargDir.Location    = new System.Drawing.Point(0, STN_TOP_DIST*2);
      this.m_lblTargDir.Name        = "lblTargDir";
      this.m_lblTargDir.Size        = new System.Drawing.Size(STN_LABELWIDTH, 23);
      this.m_lblTargDir.TabIndex    = 5;
      this.m_lblTargDir.Text        = CXResMan.RM.GetString("dlgRestoreLblTargDir");
      this.m_lblTargDir.TextAlign   = System.Drawing.ContentAlignment.MiddleLeft;

      this.m_txbTargDir.Location    = new System.Drawing.Point(STN_LABELWIDTH, STN_TOP_DIST*2);
      this.m_txbTargDir.Name        = "txbTargDir";
      this.m_txbTargDir.Size        = new System.Drawing.Size(this.GetMaskSize().Width - m_txbTargDir.Location.X - CXSystemDesign.STN_DLG_BTN_SPACING - CXSystemDesign.STN_DLG_BTN_WIDTH, 22);
      this.m_txbTargDir.TabIndex    = 6;
      if (this.CurrentProject != null)
      {
        this.m_txbTargDir.Text          = this.CurrentProject.Path;
        this.m_txbTargDir.Enabled       = false;
      }
      else
      {
        this.m_txbTargDir.KeyPress    += new KeyPressEventHandler(this.OnKeyPress_txbTargDir);
        this.m_txbTargDir.Leave       += new EventHandler(this.OnLeave_txbTargDir);
      }

      this.m_btnBrowseTargDir.Size      = CXSystemDesign.StdDialogButtonSize;
      topAt = CXPaintUtil.GetCenteredAlignedTop(this.m_txbTargDir, this.m_btnBrowseTargDir);
      CXUITheme.StyledElements.SetWinStyle(this.m_btnBrowseTargDir);
      m_btnBrowseTargDir.Location       = new Point(this.GetMaskSize().Width - CXSystemDesign.STN_DLG_BTN_WIDTH, topAt);
      this.m_btnBrowseTargDir.Name      = "btnBrowseTargDir";
      this.m_btnBrowseTargDir.TabIndex  = 7;
      this.m_btnBrowseTargDir.Text      = CXResMan.RM.GetString("dlgBtnBrowse");
      this.m_btnBrowseTargDir.Enabled   = (this.CurrentProject == null);
      if (m_btnBrowseTargDir.Enabled)
      this.m_btnBrowseTargDir.Click     += new EventHandler(this.OnClick_btnBrowseTargDir);

      //>> Table itself
      //
      SetTableLayout();
      int tableWidth = this.GetMaskSize().Width - CXSystemDesign.STN_DLG_BTN_WIDTH - CXSystemDesign.STN_DLG_BTN_SPACING;
      m_tblBUGens.Location = new Point(0, m_txbTargDir.Top + STN_TOP_DIST);
      m_tblBUGens.Size = new Size(
                  tableWidth, this.MaskControl.Height - 
                  m_tblBUGens.Top - STN_TOP_DIST );
      m_tblBUGens.TabIndex  = 8;

      //>> Attached buttons
      //
      CXUITheme.StyledElements.SetWinStyle(this.m_btnRefreshStatistics);
      this.m_btnRefreshStatistics.Location  = new System.Drawing.Point(
        this.GetMaskSize().Width - CXSystemDesign.STN_DLG_BTN_WIDTH, 
        m_tblBUGens.Top + m_tblBUGens.ColHeaderDataView.Height);
      this.m_btnRefreshStatistics.Name      = "btnRefreshStat";
      this.m_btnRefreshStatistics.Size      = CXSystemDesign.StdDialogButtonSize;
      this.m_btnRefreshStatistics.TabIndex  = 9;
      this.m_btnRefreshStatistics.Text      = CXResMan.RM.GetString("dlgRestoreRefreshStat");
      this.m_btnRefreshStatistics.Click     += new EventHandler(this.OnClick_btnRefreshStat);
      this.m_btnRefreshStatistics.Enabled   = m_cbxGenType.Enabled;

      CXUITheme.StyledElements.SetWinStyle(this.m_btnInspectGen);
      this.m_btnInspectGen.Location = new System.Drawing.Point(
        this.GetMaskSize().Width - CXSystemDesign.STN_DLG_BTN_WIDTH, 
        m_btnRefreshStatistics.Bottom + CXSystemDesign.STN_DLG_BTN_SPACING);
      this.m_btnInspectGen.Name     = "btnInspectGen";
      this.m_btnInspectGen.Size     = CXSystemDesign.StdDialogButtonSize;
      this.m_btnInspectGen.TabIndex = 10;
      this.m_btnInspectGen.Text     = CXResMan.RM.GetString("dlgRestoreInspectGen");
      this.m_btnInspectGen.Click    += new EventHandler(this.OnClick_btnInspectGen);
      this.m_btnInspectGen.Enabled  = false;

      CXUITheme.StyledElements.SetWinStyle(this.m_btnDeleteGen);
      this.m_btnDeleteGen.Location  = new System.Drawing.Point(
        this.GetMaskSize().Width - CXSystemDesign.STN_DLG_BTN_WIDTH, 
        m_btnInspectGen.Bottom + CXSystemDesign.STN_DLG_BTN_SPACING*2);
      this.m_btnDeleteGen.Name      = "btnInspectGen";
      this.m_btnDeleteGen.Size      = CXSystemDesign.StdDialogButtonSize;
      this.m_btnDeleteGen.TabIndex  = 11;
      this.m_btnDeleteGen.Text      = CXResMan.RM.GetString("dlgRestoreDeleteGen");
      this.m_btnDeleteGen.Click     += new EventHandler(this.OnClick_btnDeleteGen);
      this.m_btnDeleteGen.Enabled   = false;

      //>> Bottom description label
      //
      this.m_lblBUDesc.Size         = new Size(STN_LABELWIDTH, 23);
      this.m_lblBUDesc.Location     = new System.Drawing.Point(0, 
        this.GetMaskSize().Height - m_lblBUDesc.Height);
      this.m_lblBUDesc.Name         = "lblBUDesc";
      this.m_lblBUDesc.TabIndex     = 12;
      this.m_lblBUDesc.Text         = CXResMan.RM.GetString("dlgRestoreLblBUDecs");
      this.m_lblBUDesc.TextAlign    = System.Drawing.ContentAlignment.MiddleLeft;

      this.m_lbhBUDesc.Size         = new Size(m_txbBUDir.Width, 23);
      this.m_lbhBUDesc.Location     = new System.Drawing.Point(STN_LABELWIDTH, 
        this.GetMaskSize().Height - m_lbhBUDesc.Height);
      this.m_lbhBUDesc.Name         = "lbhBUDesc";
      this.m_lbhBUDesc.TabIndex     = 13;
      this.m_lbhBUDesc.Text         = "- - -";
      this.m_lbhBUDesc.ForeColor    = CXUITheme.Colors.ControlText.Value;

      this.MaskControl.Controls.AddRange(new System.Windows.Forms.Control[] {
        this.m_lblGenType,
        this.m_cbxGenType,
        this.m_lblBUDir,
        this.m_txbBUDir,
        this.m_btnBrowseBUDir,
        this.m_lblBUDesc,
        this.m_lbhBUDesc,
        this.m_lblTargDir,
        this.m_txbTargDir,
        this.m_btnBrowseTargDir,
        this.m_tblBUGens,
        this.m_btnRefreshStatistics,
        this.m_btnInspectGen,
        this.m_btnDeleteGen
      });

      this.MaskControl.ResumeLayout();
    }

    private void SetTableLayout()
    {
      CXSimpleTableColsModel colModel = new CXSimpleTableColsModel();

      CXTableColumn col;
      col = new CXTableColumn(0);
      col.BackColor = CXUITheme.Colors.ControlLittleWin;
      col.FixedWidth = 16;
      colModel.addColumn(col);

      col = new CXTableColumn(1, 70);
      col.HeaderValue = CXResMan.RM.GetString("dlgRestoreTblHdrType");
      colModel.addColumn(col);

      col = new CXTableColumn(2, 100);
      col.HeaderValue = CXResMan.RM.GetString("dlgRestoreTblHdrGeneration");
      colModel.addColumn(col);

      col = new CXTableColumn(3, 100);
      col.HeaderValue = CXResMan.RM.GetString("dlgRestoreTblHdrTimeStamp");
      colModel.addColumn(col);

      col = new CXTableColumn(4, 100);
      col.HeaderValue = CXResMan.RM.GetString("dlgRestoreTblHdrSize");
      colModel.addColumn(col);

      col = new CXTableColumn(5, 100);
      col.HeaderValue = CXResMan.RM.GetString("dlgRestoreTblHdrFileCnt");
      colModel.addColumn(col);

      col = new CXTableColumn(6, 100);
      col.HeaderValue = CXResMan.RM.GetString("dlgRestoreTblHdrDirCnt");
      colModel.addColumn(col);

      this.m_tblBUGens.ColumnsModel = colModel;
      this.m_tblBUGens.ShowRowHeader = false;
      this.m_tblBUGens.ShowColumnHeader = true;
      this.m_tblBUGens.GridLineWidth = 1;

      this.m_tblBUGens.HCellSpacing = 4;
      this.m_tblBUGens.VCellSpacing = 2;

      // Attention, you will see different behaviors for Header and Row
      this.m_tblBUGens.TableGridColor = this.BackColor;
      this.m_tblBUGens.HeaderCellBackColor = CXUITheme.Colors.ControlLittleWin;
      this.m_tblBUGens.HeaderForeColor = CXUITheme.Colors.ControlText.Value;
      this.m_tblBUGens.HeaderGridColor = this.BackColor;
      this.m_tblBUGens.BasicDataView.ShowColHeaderGridLine = false;
      this.m_tblBUGens.BasicDataView.EnsureBottomMarginGridLine = false;

      m_tblBUGens.SetColumnWidthFixToPrefWidth(0);
      m_tblBUGens.SetColumnWidthFixToPrefWidth(1);
      m_tblBUGens.SetColumnWidthFixToPrefWidth(2);
      m_tblBUGens.SetColumnWidthFixToPrefWidth(3);
      m_tblBUGens.SetColumnWidthFixToPrefWidth(4);
      m_tblBUGens.SetColumnWidthFixToPrefWidth(5);
      m_tblBUGens.SetColumnWidthFixToPrefWidth(6);
      m_tblBUGens.IndependentFixedWidthCalc = true;

      m_tblBUGens.BasicDataView.InitAsQuickEditTable();
      m_tblBUGens.BasicDataView.TableSelectionCtlBySysDesign = true;
      m_tblBUGens.BasicDataView.SelectFirstCellOnFocus = false;
      m_tblBUGens.BasicDataView.SetSelectionMode(CXListSelectionMode.Single);
      m_tblBUGens.BasicDataView.RowSelectionModel.ListSelectionChangedEvent += new CXListSelectionChangedEventHandler(this.OnSelChanged_tbvBUGens);
      m_tblBUGens.BasicDataView.L_CellSelChangedEvent += new CXCellSelectionChangedEventHandler(this.OnCellSelChanged_tbvBUGens);
    }

    private void InitComboBox()
    {
      if (this.CurrentProject == null)
      {
        m_cbxGenType.Enabled = false;
      }
      else
      {
        RestoreBUType[] types = new RestoreBUType[] {
                              new RestoreBUType(RestoreBUType.BUType.Main), 
                              new RestoreBUType(RestoreBUType.BUType.AddOn),
                              new RestoreBUType(RestoreBUType.BUType.Manual),
                              new RestoreBUType(RestoreBUType.BUType.All),
                              new RestoreBUType(RestoreBUType.BUType.Other)
                      };

        this.m_cbxGenType.Items.AddRange(types);
        this.m_cbxGenType.SelectedIndexChanged += new EventHandler(this.OnSelectedIndexChanged_cbxGenType);

        if (CurrentProject.HasAutoGenBackup)
          m_cbxGenType.SelectedIndex = 3/*ALL*/;
        else if (CurrentProject.HasManualGenBackup)
          m_cbxGenType.SelectedIndex = 3/*ALL*/;
        else
          m_cbxGenType.SelectedIndex = 4/*OTHER*/;
      }
    }

    //----------------------------------------------------------------------------
    #region Dlg GET Properties.

    public DirectoryInfo SourceBackupDir
    {
      get
      {
        DirectoryInfo dir = null;

        RestoreTableRow row = this.CurrentRestRow;
        if (row != null)
          dir = row.DirInfo;

        return dir;
      }
    }

    public DirectoryInfo TargetBackupDir
    {
      get
      {
        DirectoryInfo dir = null;

        try 
        {
          dir = new DirectoryInfo(m_txbTargDir.Text);
        }
        catch (Exception exp)
        {
          throw new CXStnException(
            CXResMan.RM.GetString("msgDlgRestoreTargDirInvalid"),
            exp.Message,
            new CXHelpAttribute("hdlgRestoreTargetDirInput"));
        }

        return dir;
      }
    }

    public DateTime SourceBackupTime
    {
      get
      {
        DateTime dateTime = DateTime.MinValue ;

        RestoreTableRow row = this.CurrentRestRow;
        if (row != null)
          dateTime = row.BackupTime;

        return dateTime;
      }
    }
    #endregion

    #endregion

    // --------------------------------------------------------------------------
    #region Inherited from CXGenStnDialog

    protected override string GetHintText()
    {
      if (this.CurrentProject != null)
        return CXResMan.RM.GetString("hnmDlgRestoreOpenProjTxt");
      else
        return CXResMan.RM.GetString("hnmDlgRestoreUndefProjTxt");
    }

    protected override void OK_Clicked()
    {
      try
      {
        DirectoryInfo sourceDir = this.SourceBackupDir;
        if (!Project.HasProject(sourceDir.FullName))
        {
          throw 
            new CXStnException(
              CXResMan.RM.GetString("msgErrDlgRestSouNotAvailM"),
              CXResMan.RM.GetString("msgErrDlgRestSouNotAvailH"),
              new CXHelpAttribute("hdlgErrRestSouNotAvail"));
        }

        DirectoryInfo targDir = GetTargetDirInfo();

        RestoreTableRow row = this.CurrentRestRow;
        string messKey = null;
        string messKeyHelp = null;
        switch(m_tableModel.GetWarningLevel(row))
        {
          case RestoreTableModel.WarningValue.None :
            messKey = "msgDlgRestStartBUM";
            break;
          case RestoreTableModel.WarningValue.BUError:
            messKey = "msgDlgRestStartFroErrBUM";
            messKeyHelp = "msgDlgRestStartFroErrBUH";
            break;
          case RestoreTableModel.WarningValue.ProjIDError :
            messKey = "msgDlgRestStartFroOthIDBUM";
            messKeyHelp = "msgDlgRestStartFroOthIDBUH";
            break;
          case RestoreTableModel.WarningValue.ProjNameError :
            messKey = "msgDlgRestStartFroOthNaBUM";
            messKeyHelp = "msgDlgRestStartFroOthNaBUH";
            break;
        }
        string help = "";
        if (messKeyHelp != null)
        {
          help = CXResMan.RM.GetString(messKeyHelp) + "\n\n";
        }
        help = help
          + CXResMan.RM.GetString("msgDlgRestStartOverwH") + "\n\n"
          + CXResMan.RM.GetString("msgDlgRestStartCloseApps");
        CXDialogResult result = CXMessageBox.ShowMessage(
          CXIconType.Warning,
          CXResMan.RM.GetString(messKey),
          help,
          CXMessageType.YesNo,
          new CXHelpAttribute("hdlgRestoreFromErrBU"));
        if (result.DlgResult != DialogResult.Yes)
          RefuseOK();
      }
      catch (CXStnException stnExp)
      {
        CXMessageBox.ShowInputErrorMessage(stnExp);
        RefuseOK();
      }
    }

    protected override Size GetMaskSize()
    {
      return new Size(520, 260);
    }

    protected override void CalcLayout()
    {
      //>> Adjust elements under layout controls manager
      //   by changing size & location to the width provided.
      //   These maintain the height of the control.
      // 
      int labelTop = m_lblBUDir.Top;

      int btnLeft = this.MaskControl.Width - m_btnBrowseBUDir.Width;

      int btnTopAt = CXPaintUtil.GetCenteredAlignedTop(this.m_txbBUDir, this.m_btnBrowseBUDir);
      m_btnBrowseBUDir.Location = new Point(btnLeft, btnTopAt);

      m_txbBUDir.Width = this.MaskControl.Width - m_txbBUDir.Left
        - m_btnBrowseBUDir.Width - StnBtnSpacing;

      btnTopAt = CXPaintUtil.GetCenteredAlignedTop(this.m_txbTargDir, this.m_btnBrowseTargDir);
      m_btnBrowseTargDir.Location = new Point(btnLeft, btnTopAt);

      m_txbTargDir.Width = m_txbBUDir.Width;

      m_tblBUGens.Top = m_txbTargDir.Top + labelTop;

      int tableWidth = this.MaskControl.Width - m_btnBrowseBUDir.Width - StnBtnSpacing;
      m_tblBUGens.Size = new Size(
            tableWidth, this.MaskControl.Height - 
            m_tblBUGens.Top - labelTop );

      m_btnRefreshStatistics.Location = new System.Drawing.Point( btnLeft,
                          m_tblBUGens.Top + m_tblBUGens.ColHeaderDataView.Height);
      m_btnInspectGen.Location = new Point( btnLeft, 
                          m_btnRefreshStatistics.Bottom + StnBtnSpacing/2);
      m_btnDeleteGen.Location = new System.Drawing.Point( btnLeft, 
                          m_btnInspectGen.Bottom + StnBtnSpacing*2);


      //>> Bottom description label
      //
      m_lbhBUDesc.Width = m_txbBUDir.Width;

      m_lblBUDesc.Top = this.MaskControl.Height - m_lblBUDesc.Height;
      m_lbhBUDesc.Top = this.MaskControl.Height - m_lbhBUDesc.Height;
    }
    #endregion

    // --------------------------------------------------------------------------
    #region Other non-public methods

    private Project CurrentProject
    {
      get
      {
        return ProjHandler.Inst.CurrentProject;
      }
    }

    private RestoreBUType.BUType CurrentGenType
    {
      get 
      {
        object selObj = m_cbxGenType.SelectedItem;
        if (selObj == null)
          return RestoreBUType.BUType.Other;
        else
          return ((RestoreBUType)selObj).BackupType;
      }
    }

    private RestoreTableRow CurrentRestRow
    {
      get
      {
        RestoreTableRow res = null;
        int[] selIdx = m_tblBUGens.BasicDataView.RowSelectionModel.GetSelectedIndices();
        if (selIdx.Length > 0)
        {
          res = m_tableModel.l_getRowObject(selIdx[0]) as RestoreTableRow;
        }
        return res;
      }
    }

    private void SyncCtlsWithSelection()
    {
      RestoreTableRow row = this.CurrentRestRow;
      bool hasAnRow = !(row == null);
      this.m_btnInspectGen.Enabled = hasAnRow;
      this.m_btnDeleteGen.Enabled = hasAnRow;
      this.BtnOK_Enabled = hasAnRow;

      if (!m_txbBUDir.Enabled && this.CurrentGenType == RestoreBUType.BUType.All)
      {
        // Synchronize project dir with generation selection
        if (row != null)
        {
          m_txbBUDir.Text = row.DirInfo.Parent.FullName;
          m_lbhBUDesc.Text = row.ProjectName;
        }
        else
        {
          m_txbBUDir.Text = "";
          m_lbhBUDesc.Text = "- - -";
        }
      }
    }

    private void SyncWithGenType()
    {
      RestoreBUType.BUType buType = this.CurrentGenType;
      // Sync states of controls according to generation
      bool isOtherType = (buType == RestoreBUType.BUType.Other);
      m_txbBUDir.Enabled  = isOtherType;
      m_btnBrowseBUDir.Enabled = isOtherType;

      // try to setup UI parameters
      try
      {
        Project project = this.CurrentProject;
        switch(buType)
        {
          case RestoreBUType.BUType.Main :
            m_txbBUDir.Text = project.AutoMainGenBackupFullDir;
            m_tableModel.SetBUDirectory(m_txbBUDir.Text, RestoreBUType.BUType.Main);
            break;
          case RestoreBUType.BUType.AddOn :
            m_txbBUDir.Text = project.AutoSubGenBackupFullDir;
            m_tableModel.SetBUDirectory(m_txbBUDir.Text, RestoreBUType.BUType.AddOn);
            break;
          case RestoreBUType.BUType.Manual :
            m_txbBUDir.Text = project.ManualGenBackupFullDir;
            m_tableModel.SetBUDirectory(m_txbBUDir.Text, RestoreBUType.BUType.Manual);
            break;
          case RestoreBUType.BUType.All :
            m_txbBUDir.Text = "";
            m_tableModel.SetBUDirectories(
                                  project.AutoMainGenBackupFullDir, 
                                  project.AutoSubGenBackupFullDir, 
                                  project.ManualGenBackupFullDir);
            break;
          case RestoreBUType.BUType.Other :
            m_tableModel.SetBUDirectory(m_txbBUDir.Text, RestoreBUType.BUType.Other);
            break;
        }//switch(buType)

        if (buType != RestoreBUType.BUType.All)
          this.m_lbhBUDesc.Text = GetBUDescFromFirstGen();

        // Handle possible changes to controls
        this.m_btnRefreshStatistics.Enabled = m_tableModel.RowCount > 0;
      }
      catch (Exception sysExp)
      {
        CXMessageBox.ShowSysExceptionError(sysExp);
      }
    }

    private string GetBUDescFromFirstGen()
    {
      string res = "- - -";
      RestoreTableRow row =m_tableModel.l_getRowObject(0) as RestoreTableRow;
      if (row != null)
        res = row.ProjectName;
      return res;
    }

    private void HandleTargetDirChanges(bool withMessage)
    {
      try 
      {
        DirectoryInfo targetDir = GetTargetDirInfo();
        m_tableModel.SetTargetProject(null, targetDir.Name, true);
      }
      catch (CXStnException stnExp)
      {
        if (withMessage)
          CXMessageBox.ShowInputErrorMessage(stnExp);
      }
    }

    private DirectoryInfo GetTargetDirInfo()
    {
      DirectoryInfo directory = null;
      try 
      {
        directory = new DirectoryInfo(m_txbTargDir.Text);

        // Filter invalid directories.
        if (directory.Exists)
        {
          if (directory.GetFiles().Length > 0 || directory.GetDirectories().Length > 0)
          {
            string dirFilePath;

            string ctlFilePath = Path.Combine(directory.FullName, "_CXBUGen.ctl");
            FileInfo ctlFileInfo = new FileInfo(ctlFilePath);
            if (ctlFileInfo.Exists)
            {
              throw new CXStnException(
                CXResMan.RM.GetString("msgDlgRestoreTargDirNoBUDir"));
            }

            dirFilePath = Project.GetFullProjectFilePath(directory.FullName);
            FileInfo projFInfo = new FileInfo(dirFilePath);
            if (!projFInfo.Exists)
            {
              FileInfo backupFInfo = 
                ProjHandler.Inst.GetSaveCtlFileInfo(directory);
              if (!backupFInfo.Exists)
              {
                throw new CXStnException(
                  CXResMan.RM.GetString("msgDlgRestoreTargDirNoProjDir"));
              }
            }
          }
        }

        Project.IsAdmittedProjDir(directory, false);
      }
      catch (Exception exp)
      {
        string msg = "("+m_txbTargDir.Text+")\n\n"+exp.Message;
        throw new CXStnException(
          CXResMan.RM.GetString("msgDlgRestoreTargDirInvalid"),
          msg,
          new CXHelpAttribute("hdlgRestoreTargetDirInput"));
      }

      return directory;
    }
    #endregion

    // --------------------------------------------------------------------------
    #region Event handlers

    private void OnSelectedIndexChanged_cbxGenType(object sender, EventArgs e)
    {
      m_txbBUDir.Text = "";
      this.SyncWithGenType();
    }

    private void OnClick_btnBrowseBUDir(object sender, EventArgs e)
    {
      FolderBrowserDialog folderBrowser = new FolderBrowserDialog();

      folderBrowser.SelectedPath = m_txbBUDir.Text;
      folderBrowser.ShowNewFolderButton = false;
      folderBrowser.Description = CXResMan.RM.GetString("msgHntDlgRestBUDir");
      DialogResult res = folderBrowser.ShowDialog(this);
      if (res == DialogResult.OK)
      {
        m_txbBUDir.Text = folderBrowser.SelectedPath;
      }

      folderBrowser.Dispose();
    }

    private void OnClick_btnBrowseTargDir(object sender, EventArgs e)
    {
      FolderBrowserDialog folderBrowser = new FolderBrowserDialog();

      folderBrowser.SelectedPath = m_txbTargDir.Text;
      folderBrowser.ShowNewFolderButton = true;
      folderBrowser.Description = CXResMan.RM.GetString("msgHntDlgRestTargDir");
      DialogResult res = folderBrowser.ShowDialog(this);
      if (res == DialogResult.OK)
      {
        m_txbTargDir.Text = folderBrowser.SelectedPath;
        this.HandleTargetDirChanges(true);
      }

      folderBrowser.Dispose();
    }

    private void OnClick_btnRefreshStat(object sender, EventArgs e)
    {
      List<CXStnException> excList = null;
            
      Form    wnd = CXWinApplication.CurrentApplication.StartWindow;
      wnd.Cursor = Cursors.WaitCursor;
      try 
      {
        excList = m_tableModel.RefreshStatistics();
      }
      finally
      {
        wnd.Cursor = Cursors.Default;
      }

      if (excList.Count > 0)
      {
        System.Text.StringBuilder strB = new System.Text.StringBuilder();
        for (int i = 0; i < excList.Count; i++)
        {
          if (i < 4)
          {
            if (i > 0) strB.Append("\n\n");
            strB.Append(excList[i].Message);
          }
          else if (i == 4)
          {
            strB.Append("\n\n. . .");
          }
          else
          {
            break;
          }
        }

        CXMessageBox.ShowSysExceptionMessage(strB.ToString());
      }
    }

    private void OnClick_btnInspectGen(object sender, EventArgs e)
    {
      RestoreTableRow row = this.CurrentRestRow;
      if (row != null)
      {
        string argStr = Project.GetFullProjectFilePath(row.DirInfo.FullName);
        if (Project.HasProject(row.DirInfo.FullName))
        {
          argStr = "\"" + argStr + "\"" ;
          try 
          {
            Process.Start(Application.ExecutablePath, argStr);
          }
          catch (Exception exp)
          {
            CXMessageBox.ShowSysExceptionError(exp);
          }
        }
        else
        {
          CXStnException stnExp = 
            new CXStnException(
              CXResMan.RM.GetString("msgErrDlgRestSouNotAvailM"),
              CXResMan.RM.GetString("msgErrDlgRestSouNotAvailH"),
              new CXHelpAttribute("hdlgErrRestSouNotAvail"));
          CXMessageBox.ShowInputErrorMessage(stnExp);
        }
      }
    }

    private void OnClick_btnDeleteGen(object sender, EventArgs e)
    {
      RestoreTableRow row = this.CurrentRestRow;
      if (row != null)
      {
        CXDialogResult result = CXMessageBox.ShowMessage(
          CXIconType.Warning,
          CXResMan.RM.GetString("msgDlgRestoreDelBUGenM"),
          CXResMan.RM.GetString("msgDlgRestoreDelBUGenH"),
          CXMessageType.YesNo,
          new CXHelpAttribute("hdlgRestoreDelBUGen"),
          CXDefaultButton.None);

        if (row.DirInfo.Exists)
        {
          if (result.DlgResult == DialogResult.Yes)
          {
            Form    wnd = CXWinApplication.CurrentApplication.StartWindow;
            wnd.Cursor = Cursors.WaitCursor;
            try 
            {
              try
              {
                string savedDir = Directory.GetCurrentDirectory();
                CXIOUtils.DeleteFullDir(row.DirInfo);

                CXBackupController buCtrl = new CXBackupController();
                if (CXBackupController.IsMainBackupName(row.DirInfo.Name))
                {
                  buCtrl.CompressMainGeneration(row.DirInfo.Parent);
                }
                else if (CXBackupController.IsSubBackupName(row.DirInfo.Name))
                {
                  buCtrl.CompressSubGeneration(row.DirInfo.Parent);
                }
                else if (CXBackupController.IsManualBackupName(row.DirInfo.Name))
                {
                  buCtrl.CompressManualGeneration(row.DirInfo.Parent);
                }

                this.SyncWithGenType();
              }
              catch (Exception exp)
              {
                CXMessageBox.ShowSysExceptionError(exp);
              }
            }
            finally
            {
              wnd.Cursor = Cursors.Default;
            }
          }
        }
      }
    }

    private void OnSelChanged_tbvBUGens(object sender, CXListSelectionChangedEventArgs e)
    {
      SyncCtlsWithSelection();
    }

    private void OnCellSelChanged_tbvBUGens(object sender, CXCellSelectionEventArgs e)
    {
      SyncCtlsWithSelection();
    }

    private void OnTextChanged_txbBUDir(object sender, EventArgs e)
    {
      // We do not handle any thing till the gen type is changed
      if (m_txbBUDir.Enabled)
        this.SyncWithGenType();
    }

    private void OnKeyPress_txbTargDir(object sender, KeyPressEventArgs ke)
    {
      if (ke.KeyChar == '\r')
      {
        ke.Handled = true;
        this.HandleTargetDirChanges(true);
      }
    }

    private void OnLeave_txbTargDir(object sender, EventArgs e)
    {
      this.HandleTargetDirChanges(false);
    }
    #endregion
  }
}
