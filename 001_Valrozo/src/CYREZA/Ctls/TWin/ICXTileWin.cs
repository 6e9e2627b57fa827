/*
 * Declares a tile window that a CXMultiTileWin can host, extending the minimum-size contract with
 * texts, an image name, shortcut keys and a tile command. Paired members such as l_beforeClose and
 * l_close, or l_beforeMove and l_afterMove, give a hook before and after each step.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Ctls.Panel;
using Valrozo.CYREZA.PropStore;

namespace Valrozo.CYREZA.Ctls.TWin
{
  public interface ICXTileWin : ICXMinSize
  {
    /// <summary>
    /// A separate member from the L_Visible inherited through ICXMinSize.
    /// </summary>
    bool Visible { get; set; }
    string Name { get; set; }
    string Text { get; set; }
    string ShortDesc { get; set; }
    string ImageName { get; set; }
    IButtonControl AcceptButton { get; }
    CXStatusInfo StatusInfo { get; }
    Keys ShortcutKeys { get; set; }
    CXWinTileCmd WinTileCommand { get; }

    string preferredMultiTileWinName();
    bool preferredVisibleState();
    void setInnerFocus();
    /// <summary>
    /// Takes a list and a property store, the same pair ICXStatePersistComp.restoreState takes.
    /// </summary>
    void restoreVisibleState(ArrayList al, ICXPropStorage propStore);
    bool l_beforeClose();
    void l_close();
    bool l_beforeMove(CXMultiTileWin aTargetMTWin, int aTargetIndex);
    void l_afterMove();
    void mtwVisibleChanged(CXMultiTileWin aMTWin);

    event EventHandler Enter;
    event EventHandler TextChanged;
    event EventHandler ImageNameChangedEvent;
  }
}
