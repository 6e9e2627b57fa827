/*
 * Declares a tile control with a name, layout suspension and resumption, and a list of its split
 * windows.
 */
using System.Collections;

namespace Valrozo.CYREZA.Ctls.TWin
{
  public interface ICXWinTileControl
  {
    string Name { get; set; }
    void SuspendLayout();
    void ResumeLayout();
    ArrayList getSplittedWins();
  }
}
