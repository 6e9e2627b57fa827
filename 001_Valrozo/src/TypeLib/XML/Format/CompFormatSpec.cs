/*
 * Holds font and color settings for a component, each paired with a flag that says whether it was
 * set, and resolves the effective font values. A getter uses its own value only when the value is
 * set and ApplyFormat accepts the component. Otherwise it calls the virtual GetInherited* methods,
 * which here return the theme's standard application font and which subclasses override to consult
 * other specs. Relative font sizes are resolved against the nearest enclosing DataFile, and
 * GetNewFont combines the three resolved values into a font.
 */
using System.Drawing;
using Valrozo.CYREZA.Theme;
using Valrozo.Model;

using Valrozo.TypeLib.XML.Format;

namespace Valrozo.TypeLib.XML.Format {
  public class CompFormatSpec {
    /// <summary>
    /// The owning spec set, exposed as UIFormatSpecs and cleared by L_Dispose.
    /// </summary>
    private CompFormatSpecSet m_compFormatSpecSet;

    private string m_fontName;
    private FontSize m_fontSize;
    private FontStyle m_fontStyle;
    /// <summary>
    /// The Has* flags tell "not set" apart from a set value that equals the default.
    /// </summary>
    private bool m_hasFontName;
    private bool m_hasFontSize;
    private bool m_hasFontStyle;

    private Color m_backColor;
    private Color m_foreColor;
    private bool m_hasBackColor;
    private bool m_hasForeColor;
    // ---------------------------------------------
    // c'tor
    public CompFormatSpec(CompFormatSpecSet aCompFormatSpecSet) {
      m_compFormatSpecSet = aCompFormatSpecSet;
      // --
      L_Init();
    }
    // ---------------------------------------------
    public virtual void L_Dispose() {
      m_compFormatSpecSet = null;
    }
    // ---------------------------------------------
    private void L_Init() {
      m_fontName = null;
      m_fontSize = null;
      m_fontStyle = FontStyle.Regular;
      m_backColor = Color.Empty;
      m_foreColor = Color.Empty;
      m_hasFontName = false;
      m_hasFontSize = false;
      m_hasFontStyle = false;
      m_hasBackColor = false;
      m_hasForeColor = false;
    }
    // ---------------------------------------------
    protected CompFormatSpecSet UIFormatSpecs {
      get {
        return m_compFormatSpecSet;
      }
    }
    // ---------------------------------------------   
    internal bool HasFontName {
      get {
        return m_hasFontName;
      }
    }
    // ---------------------------------------------   
    internal bool HasFontSize {
      get {
        return m_hasFontSize;
      }
    }
    // ---------------------------------------------   
    internal bool HasFontStyle {
      get {
        return m_hasFontStyle;
      }
    }
    // ---------------------------------------------   
    internal bool HasBackColor {
      get {
        return m_hasBackColor;
      }
    }
    // ---------------------------------------------
    internal bool HasForeColor {
      get {
        return m_hasForeColor;
      }
    }
    // ---------------------------------------------   
    internal string FontName {
      get {
        string ret = null;
        if (m_hasFontName) {
          ret = m_fontName;
        }
        return ret;
      }
      set {
        m_fontName = value;
        // A null or empty name clears the flag, so the name is then inherited.
        m_hasFontName = ! string.IsNullOrEmpty(m_fontName);
      }
    }
    // ---------------------------------------------
    internal FontSize FontSize {
      get {
        return m_fontSize;
      }
      set {
        m_fontSize = value;
        // Any assignment marks the size as set.
        m_hasFontSize = true;
      }
    }
    // ---------------------------------------------
    internal FontStyle FontStyle {
      get {
        FontStyle ret = System.Drawing.FontStyle.Regular;
        if (m_hasFontStyle) {
          ret = m_fontStyle;
        }
        return ret;
      }
      set {
        m_fontStyle = value;
        m_hasFontStyle = true;
      }
    }
    
    // ---------------------------------------------
    internal void SetBackColor(Color aColor) {
      m_backColor = aColor;
      m_hasBackColor = true;
    }
    // ---------------------------------------------
    internal void SetForeColor(Color aColor) {  
      m_foreColor = aColor;
      m_hasForeColor = true;      
    }
    // ---------------------------------------------
    internal Color BackColor {
      get {
        return m_backColor;
      }
      set {
        // Unlike SetBackColor, this setter leaves HasBackColor unchanged, so a color assigned here
        // is used only if the flag was already set.
        m_backColor = value;
      }
    }
    // ---------------------------------------------
    internal Color ForeColor {
      get {
        return m_foreColor;
      }
      set {
        // Like BackColor, this does not touch HasForeColor; SetForeColor sets both.
        m_foreColor = value;        
      }
    }
   
    // ---------------------------------------------
    internal Font GetNewFont(Component aComp) {
      Font ret = null;
      string fName = GetFontName(aComp, aComp);
      float fSize = GetFontSize(aComp, aComp);
      FontStyle fStyle = GetFontStyle(aComp, aComp);
      // Returns null instead of a font when no name resolves or the resolved size is not positive.
      if (! string.IsNullOrEmpty(fName) && (fSize > 0)) {
        ret = CXFonts.GetFont(fName, fSize, fStyle);
      }
      return ret;
    }   
    
    // ---------------------------------------------
    protected string GetFontName(Component anOriComp, Component aComp) {
      if (m_hasFontName && ApplyFormat(anOriComp, aComp)) {
        return m_fontName;
      } else {
        return GetInheritedFontName(anOriComp, aComp);
      }  
    }
    // ---------------------------------------------
    internal float GetFontSize(Component anOriComp, Component aComp) {
      float ret = 0;
      if (m_hasFontSize && ApplyFormat(anOriComp, aComp)) {
        // An absolute size is used as it stands. A relative size starts from the theme font size,
        // or from GetBaseAbsFontSize of the enclosing data file when there is one. It is then
        // passed through GetSize, unless aComp is itself a DataFile, whose base size is taken
        // unchanged.
        if (m_fontSize.SizeType == FontSize.FontSizeType.Abs) {
          ret = m_fontSize.Size; 
        } else {
          ret = CXUITheme.Fonts.StandardAppFont.Size;
          DataFile df = GetDataFile(aComp);
          if (df != null) {
            ret = GetBaseAbsFontSize(df);
          }
          if (!(aComp is DataFile)) {
            ret = m_fontSize.GetSize(ret);
          }
        }
      } else {
        ret = GetInheritedFontSize(anOriComp, aComp);
      }
      return ret;
    }
    // ---------------------------------------------
    protected FontStyle GetFontStyle(Component anOriComp, Component aComp) {      
      if (m_hasFontStyle && ApplyFormat(anOriComp, aComp)) {
        return m_fontStyle;
      } else {
        return GetInheritedFontStyle(anOriComp, aComp);
      }
    }
    // ---------------------------------------------
    protected virtual string GetInheritedFontName(Component anOriComp, Component aComp) {
      return CXUITheme.Fonts.StandardAppFont.Name;      
    }
    // ---------------------------------------------
    protected virtual float GetInheritedFontSize(Component anOriComp, Component aComp) {
      return CXUITheme.Fonts.StandardAppFont.Size;
    }
    // ---------------------------------------------
    protected float CalcFontSize(CompFormatSpec aFmtSpec, float aBaseSize) {
      float ret = aBaseSize;
      if (aFmtSpec.HasFontSize) {
        FontSize fs = aFmtSpec.FontSize;
        if (fs.SizeType == FontSize.FontSizeType.Abs) {
          ret = fs.Size; 
        } else {
          ret = fs.GetSize(ret);
        }
      }
      return ret;
    }
    // ---------------------------------------------
    internal virtual float GetBaseAbsFontSize(DataFile aDataComp) {      
      return CXUITheme.Fonts.StandardAppFont.Size;
    }    
    // ---------------------------------------------
    protected virtual FontStyle GetInheritedFontStyle(Component anOriComp, Component aComp) {
      return CXUITheme.Fonts.StandardAppFont.Style;
    }
    // ---------------------------------------------
    protected virtual bool ApplyFormat(Component anOriComp, Component aCheckComp) {
      // By default, own settings apply only to the component that started the lookup or to any
      // DataFile. For example, in an overriding lookup that climbs to a parent, the parent's own
      // font name is skipped for the child unless the parent is a DataFile.
      return (aCheckComp is DataFile) || (anOriComp == aCheckComp);
    }
    // ---------------------------------------------
    private DataFile GetDataFile(Component aComp) {
      DataFile ret = aComp as DataFile;
      // Walks up through the parents, starting with aComp itself, and returns null when none of
      // them is a DataFile.
      if ((ret == null) && (aComp.Parent != null)) {
        ret = GetDataFile(aComp.Parent);
      }
      return ret;
    }
  }
}
