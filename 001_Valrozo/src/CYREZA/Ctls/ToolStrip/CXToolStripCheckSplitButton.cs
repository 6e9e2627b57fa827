using System;
using System.Windows.Forms;

namespace Valrozo.CYREZA.Ctls.ToolStrip
{
  /// <summary>
  /// Toolbar split button of a composite command that can run itself. Like a ToolStripButton it
  /// has a checked state, which the command sets by name and the renderer paints with its
  /// checked styles.
  /// </summary>
  public class CXToolStripCheckSplitButton : ToolStripSplitButton
  {
    private bool m_checked;

    public bool Checked
    {
      get { return m_checked; }
      set
      {
        if (m_checked != value)
        {
          m_checked = value;
          Invalidate();
        }
      }
    }
  }
}
