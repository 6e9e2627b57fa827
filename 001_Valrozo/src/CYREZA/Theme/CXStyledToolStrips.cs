/*
 * Holds a theme's tool-strip settings: a menu, three toolbars and a status bar, each created
 * lazily by its property, plus the overall rendering style, per-window individual-rendering
 * switches and icon styles. The constructor resets all values to the STN_ constants, which also
 * builds the renderers: the main one goes into the global ToolStripManager.Renderer unless the
 * theme is temporary, and the subwindow and editor ones are kept only while their switch is on.
 * LoadFrom reads the properties first and then the sub-items named by the STN_ITEMNAME constants,
 * and SaveTo writes them back. SetToolStripStyle and SetToolStripIconStyle report changes to the
 * owning theme, and L_Dispose releases the parts.
 */
#region NAMESPACES (USINGS)

using System;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.Theme.ToolStrip;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace Valrozo.CYREZA.Theme
{
  public class CXStyledToolStrips
  {
    // THEME-STORAGE
    // -------------
    private const string STN_ITEMNAME_MENU    = "menu";
    private const string STN_ITEMNAME_TBMAIN  = "tbmain";
    private const string STN_ITEMNAME_TBSUBW  = "tbsubw";
    private const string STN_ITEMNAME_TBEDIT  = "tbedit";
    private const string STN_ITEMNAME_STATB   = "statb";
    /// <summary>
    /// Standard style used by ResetToStandards, as the parse fallback in LoadFrom, and by
    /// ToolStripStyle when the stored style is None.
    /// </summary>
    private const CXToolStripStyle STN_TSTYPE = CXToolStripStyle.System; 
    private const Boolean STN_INDIVRREND_SUBWIN = false; 
    private const Boolean STN_INDIVRREND_EDITOR = false; 
    /// <summary>
    /// CXIconStyle.None for a subwindow or editor means "use the main icon style" when read through
    /// GetToolStripIconStyle without coreValueWanted.
    /// </summary>
    internal const CXIconStyle STN_TSICOTYPE_SUBWIN = CXIconStyle.None;
    internal const CXIconStyle STN_TSICOTYPE_EDIT   = CXIconStyle.None;
    /// <summary>
    /// Computed once by the static initializer through GetStnIconStyle, so it is XP24 on XP or
    /// newer and Classic16 otherwise, and it stays fixed for the process.
    /// </summary>
    internal static CXIconStyle STN_TSICOTYPE_MAIN  = GetStnIconStyle();

    /// <summary>
    /// Owning theme; passed to each part when it is created and set to null by L_Dispose, which
    /// also marks the object as disposed.
    /// </summary>
    CXUITheme m_theme;

    /// <summary>
    /// Stays null until its property is first read; each reset, load, save or copy goes through the
    /// property or checks for null.
    /// </summary>
    CXTSMenu m_menu;
    CXTSToolbar m_mainToolbar;
    CXTSToolbar m_subWinToolbar;
    CXTSToolbar m_editorToolbar;
    CXTSStatusbar m_statusbar;

    CXToolStripStyle m_toolStripStyle;
    Boolean m_individualRenderingSubWin;
    /// <summary>
    /// Non-null only while m_individualRenderingSubWin is true; SyncTSRenderers rebuilds or clears
    /// it whenever the style or the switch changes.
    /// </summary>
    ToolStripRenderer m_toolStripRendererSubWin;
    Boolean m_individualRenderingEditor;
    ToolStripRenderer m_toolStripRendererEditor;

    CXIconStyle m_iconStyleMain;
    CXIconStyle m_iconStyleSubWin;
    CXIconStyle m_iconStyleEditor;
    /// <summary>
    /// Set to 16x16 by ResetToStandards; neither LoadFrom nor SaveTo touches it.
    /// </summary>
    Size m_menuImageSize;

    #region CTOR

    public CXStyledToolStrips( CXUITheme aTheme )
    {
      m_theme= aTheme;
      L_Init();
    }

    internal void L_Dispose()
    {
      // The null check on m_theme makes a second call do nothing, because the first call clears it
      // before disposing the parts.
      if ( m_theme != null )
      {
        m_theme= null;

        if ( m_menu != null )
        {
          m_menu.L_Dispose();  m_menu= null;
        }
        if ( m_mainToolbar != null )
        {
          m_mainToolbar.L_Dispose();  m_mainToolbar= null;
        }
        if ( m_subWinToolbar != null )
        {
          m_subWinToolbar.L_Dispose();  m_subWinToolbar= null;
        }
        if ( m_editorToolbar != null )
        {
          m_editorToolbar.L_Dispose();  m_editorToolbar= null;
        }
        if ( m_statusbar != null )
        {
          m_statusbar.L_Dispose();  m_statusbar= null;
        }
        m_toolStripRendererSubWin= null;
        m_toolStripRendererEditor= null;
      }
    }

    void L_Init()
    {
      ResetToStandards();
    }

    /// <summary>
    /// The style and switches must be set before SyncTSRenderers, which reads them to choose the
    /// renderers.
    /// </summary>
    internal void ResetToStandards()
    {
      m_toolStripStyle= STN_TSTYPE;
      m_individualRenderingSubWin= STN_INDIVRREND_SUBWIN;
      m_individualRenderingEditor= STN_INDIVRREND_EDITOR;

      m_iconStyleMain  = STN_TSICOTYPE_MAIN;
      m_iconStyleSubWin= CXIconStyle.None;
      m_iconStyleEditor= CXIconStyle.None;

      SyncTSRenderers();

      m_menuImageSize= new Size( 16, 16 );

      // Parts not yet created stay null here; they get their standard values when their property
      // first creates them.
      if ( m_menu != null ) m_menu.ResetToStandards();
      if ( m_mainToolbar != null ) m_mainToolbar.ResetToStandards();
      if ( m_subWinToolbar != null ) m_subWinToolbar.ResetToStandards();
      if ( m_editorToolbar != null ) m_editorToolbar.ResetToStandards();
      if ( m_statusbar != null ) m_statusbar.ResetToStandards();
    }

    /// <summary>
    /// Only parts that already exist are reset, so a part created later takes its colours from the
    /// theme at creation time.
    /// </summary>
    internal void ResetColorDeps()
    {
      if ( m_menu != null ) m_menu.ResetColorDeps();
      if ( m_mainToolbar != null ) m_mainToolbar.ResetColorDeps();
      if ( m_subWinToolbar != null ) { m_subWinToolbar.ResetColorDeps();
                                       // After its own reset, the subwindow toolbar gets its core
                                       // colours reapplied from the theme, because those colours
                                       // are not fixed constants.
                                       SetDepSubWinToolbarStn();
      }
      if ( m_editorToolbar != null ) m_editorToolbar.ResetColorDeps();
      if ( m_statusbar != null ) m_statusbar.ResetColorDeps();
    }

    /// <summary>
    /// Needs both m_subWinToolbar and m_theme to be non-null; it is called only from the
    /// SubWinToolbar getter after creation and from ResetColorDeps after the null check.
    /// </summary>
    void SetDepSubWinToolbarStn()
    {
      this.m_subWinToolbar.TSStyle.CoreColor.ValueCyreza         =m_theme.InstColors.ControlLittleWin;
      this.m_subWinToolbar.TSStyle.CoreForeColor.ValueCyreza     =m_theme.InstColors.ControlText.Value;
    }

    internal void LoadFrom( CXThemeStorageItem aStrgItem )
    {
      // A null item loads nothing. Keys not listed below are skipped, and values whose key is
      // missing keep their current setting rather than being reset.
      if ( aStrgItem != null )
      {
        String aProp;
        foreach ( var keyValue in aStrgItem.Properties )
        {
          aProp= keyValue.Key;
          if ( aProp == "tsstyle" )
          {
            // The second argument is the fallback passed for text that cannot be turned into the
            // enum.
            m_toolStripStyle= CXStringUtil.StringToEnum( keyValue.Value,ToolStripStyleStn );
          }
          else if ( aProp == "irend_subwin" )
          {
            m_individualRenderingSubWin= CXThemeStorageItem.ConvertToBool( keyValue.Value );
          }
          else if ( aProp == "irend_editor" )
          {
            m_individualRenderingEditor= CXThemeStorageItem.ConvertToBool( keyValue.Value );
          }
          else if ( aProp == "ico_main" )
          {
            m_iconStyleMain= CXStringUtil.StringToEnum( keyValue.Value, STN_TSICOTYPE_MAIN );
          }
          else if ( aProp == "ico_subwin" )
          {
            m_iconStyleSubWin= CXStringUtil.StringToEnum( keyValue.Value, CXIconStyle.None );
          }
          else if ( aProp == "ico_editor" )
          {
            m_iconStyleEditor= CXStringUtil.StringToEnum( keyValue.Value, CXIconStyle.None );
          }
        }
        // Renderers are rebuilt once, after all properties are read, so the order of the keys in
        // storage does not change the result.
        SyncTSRenderers();

        // Reading a part's property creates it if needed, so every named sub-item loads into a
        // part; names that match none of the five constants are skipped.
        foreach ( var item in aStrgItem.SubItems )
        {
          aProp= item.Name;
          if ( aProp == STN_ITEMNAME_MENU )
          {
            TSMenu.LoadFrom( item );
          }
          else if ( aProp == STN_ITEMNAME_TBMAIN )
          {
            MainToolbar.LoadFrom( item );
          }
          else if ( aProp == STN_ITEMNAME_TBSUBW )
          {
            SubWinToolbar.LoadFrom( item );
          }
          else if ( aProp == STN_ITEMNAME_TBEDIT )
          {
            EditorToolbar.LoadFrom( item );
          }
          else if ( aProp == STN_ITEMNAME_STATB )
          {
            Statusbar.LoadFrom( item );
          }
        }
      }
    }

    /// <summary>
    /// A property is written only when it differs from its standard, except tsstyle, which is
    /// written whenever it is not None. For example, with m_iconStyleMain equal to
    /// STN_TSICOTYPE_MAIN, no ico_main entry is written, and a later LoadFrom simply leaves that
    /// value alone.
    /// </summary>
    internal void SaveTo( CXThemeStorageItem aStrgItem )
    {
      if ( m_toolStripStyle != CXToolStripStyle.None )
        aStrgItem.AddProperty( "tsstyle",m_toolStripStyle.ToString() );

      if ( m_individualRenderingSubWin != IndividualRenderingSubWinStn )
        aStrgItem.AddProperty( "irend_subwin",CXThemeStorageItem.ConvertBool(m_individualRenderingSubWin) );

      if ( m_individualRenderingEditor != IndividualRenderingEditorStn )
        aStrgItem.AddProperty( "irend_editor",CXThemeStorageItem.ConvertBool(m_individualRenderingEditor) );

      if ( m_iconStyleMain != STN_TSICOTYPE_MAIN )
        aStrgItem.AddProperty( "ico_main",m_iconStyleMain.ToString() );

      if ( m_iconStyleSubWin != CXIconStyle.None )
        aStrgItem.AddProperty( "ico_subwin",m_iconStyleSubWin.ToString() );

      if ( m_iconStyleEditor != CXIconStyle.None )
        aStrgItem.AddProperty( "ico_editor",m_iconStyleEditor.ToString() );


      // All five sub-items are always written, and reading the properties creates any part that
      // did not exist yet.
      CXThemeStorageItem s1= aStrgItem.AddSubItem( STN_ITEMNAME_MENU );
      TSMenu.SaveTo( s1 );

      s1= aStrgItem.AddSubItem( STN_ITEMNAME_TBMAIN );
      MainToolbar.SaveTo( s1 );

      s1= aStrgItem.AddSubItem( STN_ITEMNAME_TBSUBW );
      SubWinToolbar.SaveTo( s1 );

      s1= aStrgItem.AddSubItem( STN_ITEMNAME_TBEDIT );
      EditorToolbar.SaveTo( s1 );

      s1= aStrgItem.AddSubItem( STN_ITEMNAME_STATB );
      Statusbar.SaveTo( s1 );
    }

    #endregion // CTOR

    #region GETTERS/SETTERS

    public CXTSMenu TSMenu
    {
      get
      {
        // Created on first access so that a theme with no menu in use allocates none.
        if ( m_menu == null ) m_menu= new CXTSMenu( m_theme );
        return m_menu;
      }
    }

    public CXTSToolbar MainToolbar
    {
      get
      {
        if ( m_mainToolbar == null )
        {
          // Standard padding for the main toolbar: 2 vertical and 3 horizontal when the strip is
          // horizontal, 3 and 1 when vertical. The strip background and its overflow button states
          // are also set to twist with the orientation.
          m_mainToolbar= new CXTSToolbar( m_theme );
          m_mainToolbar.HorizontalVPadStn             = 2;
          m_mainToolbar.HorizontalHPadStn             = 3;
          m_mainToolbar.VerticalVPadStn               = 3;
          m_mainToolbar.VerticalHPadStn               = 1;
          m_mainToolbar.TSStyle.TwistOnOrientationStn =true;
          m_mainToolbar.OverflowButton.TwistOnOrientationStn            =true;
          m_mainToolbar.OverflowButtonPressed.TwistOnOrientationStn     =true;
          m_mainToolbar.OverflowButtonSelected.TwistOnOrientationStn    =true;
        }
        return m_mainToolbar;
      }
    }

    public CXTSToolbar SubWinToolbar
    {
      get
      {
        if ( m_subWinToolbar == null )
        {
          m_subWinToolbar= new CXTSToolbar( m_theme );
          m_subWinToolbar.HorizontalVPadStn                   = 2;
          m_subWinToolbar.HorizontalHPadStn                   = 3;
          // Subwindow toolbar standard: a darker linear gradient with percentage 4 at angle 180.
          // Its colours then come from the theme.
          m_subWinToolbar.TSStyle.VisualStyleStn              = CXVisualControlStyle.LinearDarker;
          m_subWinToolbar.TSStyle.PercentageStn = 4;
          m_subWinToolbar.TSStyle.AngleStn      = 180F;
          SetDepSubWinToolbarStn();
        }
        return m_subWinToolbar;
      }
    }

    public CXTSToolbar SubWinToolbarRend
    {
      // With individual rendering off, subwindows use the main toolbar's settings, so callers
      // should read this property rather than SubWinToolbar when drawing.
      get { if ( m_individualRenderingSubWin )
              return SubWinToolbar;
            else
              return MainToolbar;
      }
    }

    public CXTSToolbar EditorToolbar
    {
      get
      {
        if ( m_editorToolbar == null )
        {
          m_editorToolbar                                 = new CXTSToolbar( m_theme );
          m_editorToolbar.HorizontalVPadStn               = 0;
          m_editorToolbar.HorizontalHPadStn               = 1;
        }
        return m_editorToolbar;
      }
    }

    public CXTSToolbar EditorToolbarRend
    {
      // Same rule as SubWinToolbarRend: the editor toolbar's own settings are used only when
      // individual editor rendering is on.
      get { if ( m_individualRenderingEditor )
        return EditorToolbar;
          else
            return MainToolbar;
      }
    }

    public CXTSStatusbar Statusbar
    {
      get
      {
        if ( m_statusbar == null ) m_statusbar= new CXTSStatusbar( m_theme );
        return m_statusbar;
      }
    }

    internal CXToolStripStyle ToolStripStyleStn
    {
      get { return STN_TSTYPE; }
    }

    public CXToolStripStyle ToolStripStyle
    {
      // None is stored when no style was chosen; it is reported as the standard System style.
      get { if ( m_toolStripStyle == CXToolStripStyle.None )
              return ToolStripStyleStn;
            else
              return m_toolStripStyle;
      }
    }

    internal Boolean IndividualRenderingSubWinStn
    {
      get { return STN_INDIVRREND_SUBWIN; }
    }
    public Boolean IndividualRenderingSubWin
    {
      get { return m_individualRenderingSubWin; }
    }

    internal Boolean IndividualRenderingEditorStn
    {
      get { return STN_INDIVRREND_EDITOR; }
    }
    public Boolean IndividualRenderingEditor
    {
      get { return m_individualRenderingEditor; }
    }

    public void SetToolStripStyle( CXToolStripStyle aTSStyle, Boolean doIndivRendSubWin, Boolean doIndivRendEditor )
    {
      // Nothing happens and no event fires when all three values already match the stored ones.
      if ( m_toolStripStyle != aTSStyle || m_individualRenderingSubWin != doIndivRendSubWin || m_individualRenderingEditor != doIndivRendEditor )
      {
        m_toolStripStyle= aTSStyle; 
        m_individualRenderingSubWin= doIndivRendSubWin;
        m_individualRenderingEditor= doIndivRendEditor;

        // Renderers are rebuilt before the theme is notified, so handlers of the change already
        // see the new renderers.
        SyncTSRenderers();

        m_theme.OnToolStripStyleChanged();
      }
    }

    // TOOL-STRIP-RENDERINGS:

    void SyncTSRenderers()
    {
      // A temporary theme must not replace the process-wide renderer, so only a non-temporary
      // theme installs its main renderer globally.
      if ( !m_theme.IsTempTheme )
      {
        ToolStripManager.Renderer= GetTSRenderer( CXToolStripWinType.Main );
      }

      if ( m_individualRenderingSubWin )
        m_toolStripRendererSubWin = GetTSRenderer(CXToolStripWinType.SubWin);
      else
        m_toolStripRendererSubWin = null;

      if ( m_individualRenderingEditor )
        m_toolStripRendererEditor = GetTSRenderer(CXToolStripWinType.Editor);
      else
        m_toolStripRendererEditor= null;
    }

    /// <summary>
    /// System maps to the system renderer and Base to the base renderer. Both Pro styles use the
    /// professional renderer, with the colour-table flag true only for ProSystemColors; None or any
    /// other style yields null.
    /// </summary>
    ToolStripRenderer GetTSRenderer( CXToolStripWinType aTSWinType )
    {
      ToolStripRenderer aTSRend= null;
      Boolean doColTab= m_toolStripStyle == CXToolStripStyle.ProSystemColors;
      switch ( m_toolStripStyle )
      {
        case CXToolStripStyle.System: case CXToolStripStyle.Base:
          if ( m_toolStripStyle == CXToolStripStyle.Base )
            aTSRend= new CXWinTSBaseRenderer( aTSWinType );
          else
            aTSRend= new CXWinTSSysRenderer( aTSWinType );
          break;
        case CXToolStripStyle.ProOfficeColors: case CXToolStripStyle.ProSystemColors:
          aTSRend= CXWinTSProfRenderer.GetNewRenderer( aTSWinType, doColTab );
          break;
      }
      return aTSRend;
    }

    public Boolean IsSystemOrBaseStyleActive
    {
      get { return m_toolStripStyle == CXToolStripStyle.System || m_toolStripStyle == CXToolStripStyle.Base; }
    }

    public Boolean IsBaseStyleActive
    {
      get { return m_toolStripStyle == CXToolStripStyle.Base; }
    }

    /// <summary>
    /// Main and None read back the global renderer, which may belong to a different theme. SubWin
    /// and Editor return null while individual rendering is off.
    /// </summary>
    public ToolStripRenderer GetToolStripRenderer( CXToolStripWinType aTSWinType )
    {
      ToolStripRenderer aTSRend= null;
      switch ( aTSWinType )
      {
        case CXToolStripWinType.None: case CXToolStripWinType.Main:
          aTSRend= ToolStripManager.Renderer;
          break;
        case CXToolStripWinType.SubWin:
          aTSRend= m_toolStripRendererSubWin;
          break;
        case CXToolStripWinType.Editor:
          aTSRend= m_toolStripRendererEditor;
          break;
      }
      return aTSRend;
    }

    // ICON-SIZES:
    // -----------
    public Size MenuImageSize
    {
      get { return m_menuImageSize; }
    }

    /// <summary>
    /// Uses the resolved icon style, so for example a SubWin style of None with a main style of
    /// XP24 gives 24x24. None and any style not listed fall back to 16x16.
    /// </summary>
    public Size GetToolbarIconSize( CXToolStripWinType aTSType )
    {
      Size aSize= Size.Empty;
      switch ( GetToolStripIconStyle(aTSType) )
      {
        case CXIconStyle.Classic16: case CXIconStyle.XP16:
          aSize= new Size( 16, 16 );
          break;
        case CXIconStyle.XP24:
          aSize= new Size( 24, 24 );
          break;
        case CXIconStyle.XP32:
          aSize= new Size( 32, 32 );
          break;
        default:
          aSize= new Size( 16, 16 );
          break;
      }
      return aSize;
    }

    public CXIconStyle GetToolStripIconStyle( CXToolStripWinType aTSWinType )
    {
      return GetToolStripIconStyle( aTSWinType, false );
    }

    /// <summary>
    /// With coreValueWanted true, the stored value is returned as is, and None is not replaced by
    /// the main style. SetToolStripIconStyle relies on this to compare against what is really
    /// stored.
    /// </summary>
    internal CXIconStyle GetToolStripIconStyle( CXToolStripWinType aTSWinType, Boolean coreValueWanted )
    {
      CXIconStyle nIconStyle= CXIconStyle.None;
      switch ( aTSWinType )
      {
        case CXToolStripWinType.None: case CXToolStripWinType.Main:
          nIconStyle= m_iconStyleMain;
          break;
        case CXToolStripWinType.SubWin:
          nIconStyle= m_iconStyleSubWin;
          // Example: m_iconStyleSubWin None and m_iconStyleMain XP16 returns XP16 unless
          // coreValueWanted is set, in which case it returns None.
          if ( nIconStyle == CXIconStyle.None && !coreValueWanted ) nIconStyle= m_iconStyleMain;
          break;
        case CXToolStripWinType.Editor:
          nIconStyle= m_iconStyleEditor;
          if ( nIconStyle == CXIconStyle.None && !coreValueWanted ) nIconStyle= m_iconStyleMain;
          break;
      }
      return nIconStyle;
    }

    public void SetToolStripIconStyle( CXIconStyle anIconStyle, CXToolStripWinType aTSWinType )
    {
      // The comparison uses the stored value, so setting SubWin to None while it holds XP24 counts
      // as a change even when the main style is also XP24.
      CXIconStyle nOldIconStyle= GetToolStripIconStyle( aTSWinType, true );
      if ( nOldIconStyle != anIconStyle )
      {
        // Only Main, SubWin and Editor store a value; None has no case here.
        switch ( aTSWinType )
        {
          case CXToolStripWinType.Main:
            m_iconStyleMain= anIconStyle;
            break;
          case CXToolStripWinType.SubWin:
            m_iconStyleSubWin= anIconStyle;
            break;
          case CXToolStripWinType.Editor:
            m_iconStyleEditor= anIconStyle;
            break;
        }
        m_theme.OnIconStyleChangedEvent();
      }
    }

    /// <summary>
    /// Called only to set the static STN_TSICOTYPE_MAIN, so the operating system check runs once.
    /// </summary>
    static CXIconStyle GetStnIconStyle()
    {
      CXIconStyle nStyleRet= CXIconStyle.Classic16;
      if ( CXEnvironment.OSVersionIsXPOrNewer ) nStyleRet= CXIconStyle.XP24;
      return nStyleRet;
    }

    #endregion // GETTERS/SETTERS

    public void CopyFrom( CXStyledToolStrips aSourceStyledToolStrips )
    {
      // Each part is copied through its own CopyFrom, and reading the properties creates missing
      // parts on both objects.
      this.TSMenu.CopyFrom( aSourceStyledToolStrips.TSMenu );
      this.MainToolbar.CopyFrom( aSourceStyledToolStrips.MainToolbar );
      this.SubWinToolbar.CopyFrom( aSourceStyledToolStrips.SubWinToolbar );
      this.EditorToolbar.CopyFrom( aSourceStyledToolStrips.EditorToolbar );
      this.Statusbar.CopyFrom( aSourceStyledToolStrips.Statusbar );

      this.m_toolStripStyle             = aSourceStyledToolStrips.m_toolStripStyle;
      this.m_individualRenderingSubWin  = aSourceStyledToolStrips.m_individualRenderingSubWin;
      // The renderer objects themselves are shared with the source, not rebuilt. The global
      // ToolStripManager.Renderer is not changed, and no theme event is raised.
      this.m_toolStripRendererSubWin    = aSourceStyledToolStrips.m_toolStripRendererSubWin;
      this.m_individualRenderingEditor  = aSourceStyledToolStrips.m_individualRenderingEditor;
      this.m_toolStripRendererEditor    = aSourceStyledToolStrips.m_toolStripRendererEditor;

      this.m_iconStyleMain    = aSourceStyledToolStrips.m_iconStyleMain;
      this.m_iconStyleSubWin  = aSourceStyledToolStrips.m_iconStyleSubWin;
      this.m_iconStyleEditor  = aSourceStyledToolStrips.m_iconStyleEditor;

      this.m_menuImageSize = aSourceStyledToolStrips.m_menuImageSize;
    }

  } // CXStyledToolStrips
}
