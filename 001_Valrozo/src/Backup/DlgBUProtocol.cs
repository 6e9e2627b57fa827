/*
 * Shows a backup protocol, read through a table model built from the given path, in a fixed
 * three-column, single-selection table with a Close button below it. The constructor stores the
 * path first, and then InitializeComponent builds the model, the table and the button.
 * SetTableLayout sets up the columns, and adjustCtls places both controls. OnResize calls
 * adjustCtls again, so the table keeps filling the client area above the button. L_Dispose
 * releases the table and its model on its own; Dispose(bool) only releases the designer
 * components.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Backup;
using Valrozo.CYREZA.Theme;
using static Valrozo.CYREZA.CXResMan;
using Valrozo.CYREZA.Ctls.Table.Model;
using Valrozo.CYREZA.Ctls.Table.UI;

namespace Valrozo.Backup {
  public class DlgBUProtocol : System.Windows.Forms.Form	{
    
    private CXTable m_tblProtocol;
    private BUProtocolTableModel m_tableModel;
    private Button m_btnClose;
    
    /// <summary>
    /// Benötigte Designervariable.
    /// </summary>
    private System.ComponentModel.Container components = null;
    private string m_protocolPath;

    public DlgBUProtocol( string aProtocolPath) {
      // The path must be set before InitializeComponent, because that method creates
      // BUProtocolTableModel from m_protocolPath; if it were set after, the model would get null.
      m_protocolPath = aProtocolPath;
      //
      // Erforderlich für die Windows Form-Designerunterstützung
      //
      InitializeComponent();      
      L_Init();
    }

    /// <summary>
    /// Die verwendeten Ressourcen bereinigen.
    /// </summary>
    protected override void Dispose( bool disposing) {
      if( disposing) {
        if (components != null) 	{
          components.Dispose();
        }
      }
      base.Dispose( disposing);
    }

    /// <summary>
    /// The table is detached from its model before the model is disposed, and only then is the
    /// table itself disposed. The field is set to null at the end, so the table must not be used
    /// after this call.
    /// </summary>
    public void L_Dispose() {
      m_tblProtocol.TableModel = null;
      m_tableModel.L_Dispose();
      m_tblProtocol.L_Dispose();
      m_tblProtocol = null;
    }
    
    #region Vom Windows Form-Designer generierter Code
    /// <summary>
    /// Erforderliche Methode für die Designerunterstützung. 
    /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden. 
    /// </summary>
    private void InitializeComponent() {

      // main window layout
      m_tableModel = new BUProtocolTableModel( m_protocolPath);
      this.m_tblProtocol = new Valrozo.CYREZA.Ctls.Table.UI.CXTable();
      this.m_tblProtocol.TableModel = m_tableModel;
      this.m_tblProtocol.BasicDataView.CellViewController = new BUProtocolTableViewController();
      
      this.m_btnClose = new System.Windows.Forms.Button();
      
      this.SuspendLayout();
      // main dialog window
      this.BackColor = CXUITheme.Colors.Control.Value;
      this.ForeColor = CXUITheme.Colors.ControlText.Value;
      this.ClientSize = new System.Drawing.Size( 584, 407);
      this.SetTableLayout();
      int tblWidth  = ClientSize.Width - 2 * CXSystemDesign.STN_DLG_MARGIN;
      int tblHeight = ClientSize.Height - 3 * CXSystemDesign.STN_DLG_MARGIN - CXSystemDesign.STN_DLG_BTN_HEIGHT;
      this.m_tblProtocol.Location = new System.Drawing.Point( CXSystemDesign.STN_DLG_MARGIN, CXSystemDesign.STN_DLG_MARGIN);
      this.m_tblProtocol.Size = new System.Drawing.Size( tblWidth, tblHeight);
      this.m_tblProtocol.TabIndex = 0;

      // dlg btn close
      this.m_btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
      CXUITheme.StyledElements.SetWinStyle( m_btnClose);
      this.m_btnClose.Location = new System.Drawing.Point(392, 312);
      this.m_btnClose.Name = "btnClose";
      this.m_btnClose.Size = CXSystemDesign.StdDialogButtonSize;
      this.m_btnClose.TabIndex = 1;
      this.m_btnClose.Text = RTM.GetString( "dlgBtnClose");
      
      this.AcceptButton = this.m_btnClose;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6, 13);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      // inner controls
      this.Controls.Add( this.m_btnClose);
      this.Controls.Add( this.m_tblProtocol);
      
      this.ShowIcon = false;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(592,440);
      this.Name = "DlgBUProtocol";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = RM.GetString( "dlgBUProtocolTitle");
      this.ResumeLayout( false);
      
      // some general ui
      this.Font = CXUITheme.Fonts.StandardDialogFont;
      
      adjustCtls();
    }
    #endregion

    private void L_Init() {
      // nothing else
    }
    
    private void SetTableLayout() {
      // Column 0 shows the type, column 1 the timestamp and column 2 the text, and each is fixed
      // to its preferred width. This runs inside InitializeComponent after BackColor has been set,
      // because the grid and header grid colors copy this.BackColor.
      CXSimpleTableColsModel simpleColsModel = new CXSimpleTableColsModel();
      CXTableColumn tCol = new CXTableColumn( 0);
      tCol.HeaderValue = RM.GetString( "dlgBUProtTblHdrType");
      simpleColsModel.addColumn( tCol);
      tCol = new CXTableColumn( 1);
      tCol.HeaderValue = RM.GetString( "dlgBUProtTblHdrTStamp");
      simpleColsModel.addColumn( tCol);
      tCol = new CXTableColumn( 2);
      tCol.HeaderValue = RM.GetString( "dlgBUProtTblHdrText");
      simpleColsModel.addColumn( tCol);      
      m_tblProtocol.ColumnsModel = simpleColsModel;
      // display values
      m_tblProtocol.ShowRowHeader = false;
      m_tblProtocol.ShowColumnHeader = true;
      m_tblProtocol.GridLineWidth = 1;
      m_tblProtocol.HCellSpacing = 4;
      m_tblProtocol.VCellSpacing = 2;
      m_tblProtocol.TableGridColor = this.BackColor;
      // table header colors
      m_tblProtocol.HeaderCellBackColor = CXUITheme.Colors.ControlLittleWin;
      m_tblProtocol.HeaderForeColor = CXUITheme.Colors.ControlText.Value;
      m_tblProtocol.HeaderGridColor = this.BackColor;
      // basic data view
      m_tblProtocol.BasicDataView.ShowColHeaderGridLine = false;
      m_tblProtocol.BasicDataView.EnsureBottomMarginGridLine = false;
      m_tblProtocol.SetColumnWidthFixToPrefWidth( 0);
      m_tblProtocol.SetColumnWidthFixToPrefWidth( 1);
      m_tblProtocol.SetColumnWidthFixToPrefWidth( 2);
      
      
      m_tblProtocol.IndependentFixedWidthCalc = true;
      m_tblProtocol.BasicDataView.SelectFirstCellOnFocus = false;
      // set selection mode
      m_tblProtocol.BasicDataView.SetSelectionMode( Valrozo.CYREZA.Ctls.Table.Model.CXListSelectionMode.Single);
    }
    
    // some internal auxiliaries
    private void adjustCtls() {
      // the table should use all the client size
      int tblWidth = ClientSize.Width - 2 * m_tblProtocol.Left;
      // The table keeps one margin on the left and right, and three vertical margins plus the
      // button height; with a client size of 584x407, a margin M and a button height H, the table
      // is (584-2M) x (407-3M-H).
      int tblHeight = ClientSize.Height - 3 * m_tblProtocol.Top - m_btnClose.Height;
      m_tblProtocol.Size = new Size( tblWidth, tblHeight);
      
      // bottom bar btns
      int btnTop    = tblHeight + 2 * m_tblProtocol.Top;
      // The button sits one margin below the table and is right-aligned with the table's right
      // edge.
      int btnLeft   = m_tblProtocol.Right - m_btnClose.Width;
      m_btnClose.Location = new Point( btnLeft, btnTop);
    }
    
    // overrides
    protected override void OnResize( EventArgs e) {
      // The base handler runs first, then the controls are placed again for the new client size.
      base.OnResize (e);
      adjustCtls();
    }
  }
}
