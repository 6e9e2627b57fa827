/*
 * Stores optional per-cell colors for the table's renderers and editors. A color left at
 * Color.Empty counts as unset, and each getter then returns the current theme color instead, so
 * unset cells follow theme changes without being reassigned.
 */
using System.Drawing;

using Valrozo.CYREZA.Theme;

namespace Valrozo.CYREZA.Ctls.Table.UI {
  public class CXCellFormatter {
    private Color m_backColor;
    private Color m_foreColor;
    private Color m_foreColorDisabled;

    public CXCellFormatter(  ) {
      L_Init();
    }

    internal void L_Dispose() {
    }

    /// <summary>
    /// Color.Empty is the unset marker that the getters test for, so a new formatter reports only
    /// theme colors until something is assigned.
    /// </summary>
    private void L_Init() {
      m_backColor = Color.Empty;
      m_foreColor = Color.Empty;
      m_foreColorDisabled = Color.Empty;
    }

    /*/////////////////////////////////////////////////////////////////////////
     * 
     * Properties
     * 
     * ///////////////////////////////////////////////////////////////////////
     */

    public Color BackColor {
      get {
        if( m_backColor.IsEmpty ) {
          return CXUITheme.Colors.Window.Value;
        }
        return m_backColor;
      }
      set {
        m_backColor = value;
      }
    }

    public Color ForeColor {
      get {
        if( m_foreColor.IsEmpty ) {
          return CXUITheme.Colors.WindowText.Value;
        }
        return m_foreColor;
      }
      set {
        m_foreColor = value;
      }
    }

    public Color ForeColorDisabled {
      get {
        if( m_foreColorDisabled.IsEmpty ) {
          return CXUITheme.Colors.WinTextDisabled;
        }
        return m_foreColorDisabled;
      }
      set {
        m_foreColorDisabled = value;
      }
    }

    /// <summary>
    /// Reports whether a back color was stored, not what BackColor returns: with nothing set this
    /// is false, even though BackColor yields the theme's window color.
    /// </summary>
    public bool HasBackColor {
      get {
        return m_backColor != Color.Empty;
      }
    }

    /*/////////////////////////////////////////////////////////////////////////
     * 
     * Methods
     * 
     * ///////////////////////////////////////////////////////////////////////
     */

    public void SetColors( Color aBackColor, Color aForeColor, Color aForeColorDisabled ) {
      // Passing Color.Empty for any argument clears that color back to its theme fallback.
      m_backColor = aBackColor;
      m_foreColor = aForeColor;
      m_foreColorDisabled = aForeColorDisabled;
    }

  }
}
