/*
 * Holds text editor settings: font, bracket highlighting and tab width, with highlighting on and a
 * tab width of 4 by default. Without its own font, an instance returns one default font shared by
 * all instances.
 */
namespace Valrozo.TextEdit
{
  public class EditorProperties
  {
    /// <summary>
    /// Created by the first instance only; L_Dispose never frees it, because it releases only
    /// m_font.
    /// </summary>
    static System.Drawing.Font sm_defaultFont;
    System.Drawing.Font m_font;

    bool m_doBracketHighlight;

    int m_tabWidth;

    public EditorProperties() {
      L_Init();
    }

    internal void L_Dispose() {
      if (m_font != null) {
        m_font.Dispose();
        m_font = null;
      }
    }

    void L_Init() {
      if (sm_defaultFont==null) {
        sm_defaultFont = new System.Drawing.Font("Courier New", 10);
        // We can not use CXUItheme.Fonts.XXX, because it is not initialized
        // when the application frame is initialized, so we skip this level for now.
      }
      m_doBracketHighlight = true;
      m_tabWidth = 4;
    }

    #region public updated editor properties
    public System.Drawing.Font Font
    {
      get
      {
        if (m_font==null) {
          return sm_defaultFont;
        }
        return m_font;
      }
      // Setting a different font disposes the previous one, so an assigned font is owned and later
      // disposed by this instance. Assigning the font already held does nothing.
      set
      {
        if (m_font != value) {
          if (m_font != null) {
             m_font.Dispose();
          }
          m_font = value;
        }
      }
    }

    public bool DoBracketHighlight
    {
      get
      {
        return m_doBracketHighlight;
      }
      set
      {
       m_doBracketHighlight = value;
      }
    }

    public int TabWidth
    {
      get
      {
        return m_tabWidth;
      }
      set
      {
        m_tabWidth = value;
      }
    }
    #endregion updated editor properties
  }
}
