/*
 * Defines a command bound to the split window given at construction; perform() asks that window to
 * close its TWins that are not visible.
 */
namespace Valrozo.Cmd.SplittedWin {
  using Valrozo.CYREZA;
  using Valrozo.CYREZA.Cmd;
  using Valrozo.Ctls.TWin;

  public class CloseAll:  CXGenericCommand
  {
    private GenSplittedWin m_spltWin;

    public CloseAll(GenSplittedWin aSpltWin)
    {
      this.m_spltWin = aSpltWin;
      L_Init();
    }

    private void L_Init()
    {
      Name = "cmdSpltWinCloseAll";
      Text = CXResMan.RM.GetString("cmdSpltWinCloseAllTxt");
    }

    public override void perform()
    {
      m_spltWin.CloseNotVisibleTWins();
    }
  }
}
