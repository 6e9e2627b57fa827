/*
 * A text-edit command that lets the user pick a highlight colour from a colour table window and
 * applies it as the selection background colour of the active text page. It builds on
 * ColorChoiceCmd and supplies its own name, label, icon, tooltip text and colour table. The colour
 * table carries two extra named entries and starts with entry 13 selected.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Data;

using System.Diagnostics.CodeAnalysis;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Ctls.ColorEditor;

namespace Valrozo.Ctls.DesPage.Edit.Text.Cmd
{
  /// <summary>
  /// 文本编辑命令，修改text中高亮的颜色
  /// </summary>
  public class MarkColorChoiceCmd : ColorChoiceCmd
  {
    public MarkColorChoiceCmd( TWin.Design aDesWin )
      : base( aDesWin )
    {
      L_Init();
    }
    public override void L_Dispose()
    {
      // The guard keeps a second L_Dispose call from reaching the base disposal again.
      if( !L_IsDisposed )
      {
        base.L_Dispose();
      }
    }
    private void L_Init()
    {
      Name = "cmdDPTxtFmtMarkerCol";
      Text = CXResMan.RM.GetString( "cmdDPTxtMarkColor" );
      ImageName = "imIcoTxtFmtMarkColor#it#";
    }
    protected override string GetToolTipTxtFmt()
    {
      return CXResMan.RM.GetString( "cmdDPTxtMarkColorTTTxt" );
    }
    protected override CXColorTableWin GetNewColorTableWin()
    {
      string colNoneName = CXResMan.RM.GetString( "cmdDPTxtMarkColorNone" );
      string colNoHLName = CXResMan.RM.GetString( "cmdDPTxtMarkColorNoHL" );
      CXColorTableWin ctw = new CXColorTableWin( colNoneName, colNoHLName );
      ctw.SetSelectedItem( 13 );
      return ctw;
    }
    public override void perform()
    {
      CXColorTableWin ctw = ColorTableWin;
      // If there is no colour table window, or the active design page is not a SimpleTextEditPage,
      // the command does nothing.
      if ( ctw != null )
      {
        Color color = ctw.CurrentColor;
        SimpleTextEditPage setep 
          = DesignWindow.ActiveDesPage as SimpleTextEditPage;
        if ( setep != null )
        {
          // The chosen colour is applied to the current selection only.
          setep.SetSelectionBackColor( color );
        }
      }
    }
  }
}
