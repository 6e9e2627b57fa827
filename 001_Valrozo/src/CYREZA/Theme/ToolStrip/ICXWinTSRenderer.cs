using System.Windows.Forms;

namespace Valrozo.CYREZA.Theme.ToolStrip
{
  /// <summary>
  /// Validates the properties of a renderer so that it is 
  /// suitable for an CXWin.
  /// </summary>
  public interface ICXWinTSRenderer
  {
    /// <summary>
    /// Creates a new renderer for a CXWin, based on the default renderer that is passed in.
    /// </summary>
    ToolStripRenderer GetNewCXWinRenderer(CXTSDefaultRenderer aCXRenderer);
  }
}
