using System.ComponentModel;

using Valrozo.Ctls.TWin;
using Valrozo.Ctls.DesPage.VarText;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Help;

namespace Valrozo.Ctls.DesPage.Query {
  /// <summary>
  /// Adds a refresh result page command to the commands of the base hierarchical element toolbar.
  /// </summary>
  public class QueryResultToolBar : DefHierarchicalElementToolBar {
    [CXHelp( "hfTWinQueryResultTb" )]
    private bool bHelpDummy;

    private RefreshResultPageCmd m_cmdRefreshPage;

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    
    /// <summary>
    /// InitializeComponent must run first so that components exists before Dispose can touch it.
    /// </summary>
    public QueryResultToolBar(Design aDesWin):base( aDesWin ) {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
      L_Init();
    }

    #region Dispose
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing ) {
      if( disposing ) {
        if( this.components != null ) {
          this.components.Dispose();
        }
      }
      base.Dispose( disposing );
    }
    #endregion

    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
    }

    private void L_Init() {
      bHelpDummy = false;
      // The condition is always false because bHelpDummy was just set to false; the field exists
      // to carry the CXHelp attribute.
      if(bHelpDummy) CXWAUtil.L_Ignore(null);
    }

    protected override CXCommandGroup GetCommands() {
      // A new refresh command is made on every call and replaces the one held before.
      m_cmdRefreshPage = new RefreshResultPageCmd(DesignWindow);
      m_cmdRefreshPage.ToolbarGroupName = "cmdGrpDesWinQResRefresh";

      CXCommandGroup cmdGrp = new CXCommandGroup( "QueryResultGroup", false, false );
      cmdGrp.add(base.GetCommands());
      cmdGrp.add(m_cmdRefreshPage);

      return cmdGrp;
    }//end GetCommands

    public override void synchronizeWith( GenDesPage aDesPage ) { // called if design page struct changes (comp added/removed)
      base.synchronizeWith(aDesPage); // may cause toolbar items flipping between visible/invisible
    }//end sychronizeWith
  }//end class QueryResultToolBar
}//end namespace
