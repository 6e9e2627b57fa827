/*
 * A design page for editing XSLT text, built on the generic text edit page. It supplies the label
 * for the text type, a CodeEditor as the editing control, and a help topic for that control. The
 * help topic is created on first use and then reused. The text control's context menu is taken
 * from the design window. Its components container is created during construction and disposed
 * only on an explicit Dispose.
 */
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Resources;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Xml.Xsl;

using Valrozo.TextEdit;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Help;
using Valrozo.Model;

namespace Valrozo.Ctls.DesPage.Edit.Text
{
  /// <summary>
  /// 编辑XSLT文本的设计页面
  /// </summary>
  [CXHelp("htDesPgXsltEditor")]
  public class XsltEditPage : GenTextEditPage
  {
    #region attributes
    
    /// <summary>
    /// Created in InitializeComponent and disposed in Dispose(true).
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    /// <summary>
    /// 文本编辑控件的帮助主题
    /// </summary>
    private static CXHelpAttribute sm_textEditCtlHlp = null;
    #endregion
    #region construction XSLT ctl window page and related flags
    public XsltEditPage( Ctls.TWin.Design aDesWin, Model.Component anEditComponent )
      : base( aDesWin, anEditComponent )
    {
      InitializeComponent();
      L_Init();
    }
    #endregion
    #region Disposing

    protected override void Dispose( bool disposing )
    {
      // Managed components are released only when disposing is true, not on a finalizer pass.
      if( disposing )
      {
        if(components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }
    #endregion
    #region new container code

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
    }
    private void L_Init()
    {
    }
    #endregion
    #region Overrides
    protected override string GetTextTypeLabel()
    {
      return CXResMan.RM.GetString( "ctlTextEditXSLTLbl" );
    }
    /// <summary>
    /// 返回新的代码编辑器
    /// </summary>
    /// <returns></returns>
    protected override GenTextEditor GetNewTextEditor()
    {
      return new CodeEditor();
    }
    /// <summary>
    /// 文本编辑控件的帮助主题
    /// </summary>
    protected override ICXHelpTopic TextEditCtlHelpTopic
    {
      get
      {
        // The field is static, so the first access creates one help attribute that every
        // XsltEditPage then returns.
        if ( sm_textEditCtlHlp == null )
          sm_textEditCtlHlp = new CXHelpAttribute( "hfTWinDesXSLTEditCtl" );
        return sm_textEditCtlHlp;
      }
    }
    /// <summary>
    /// 设置文本编辑控件的上下文菜单
    /// </summary>
    protected override void SetContextMenuStrip()
    {
      // The menu comes from the design window rather than being built here.
      this.TextEditor.TextControl.ContextMenuStrip 
        = DesignWin.StnTextEditContextMenu;
    }
    #endregion
  }

}
