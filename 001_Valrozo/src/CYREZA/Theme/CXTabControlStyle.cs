/*
 * Holds a theme's tab control appearance settings. Most settings pair a standard value (the Stn
 * fields) with an explicit override, and a sentinel (-1, None or Color.Empty) in the override
 * means "not set", so getters fall back to the standard. LoadFrom reads overrides from a storage
 * item's properties and from four named sub-items, and SaveTo writes back only the overrides that
 * are set or differ from the standard. Public setters notify the theme only when the value
 * actually changes. A bold font for the current tab label is owned here. It is built from the
 * theme's standard app font, rebuilt when that font changes, and released by L_Dipose or CopyFrom.
 */
using System;
using System.Drawing;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Utils;
using System.Collections.Generic;
using Valrozo.CYREZA.Ctls.TabC;

namespace Valrozo.CYREZA.Theme {
  // *****************************   CXTabControlStyle   *****************************
  public class CXTabControlStyle
  {
    // *** Attritbutes ***
    private	CXUITheme	        m_theme;
    /// <summary>
    /// The reset copies this from m_showTabImagesStn. There is no sentinel, so the getter returns
    /// it directly and never falls back to the standard.
    /// </summary>
    private	bool		        m_showTabImages;
    private	bool		        m_showTabImagesStn;						// stn = standard
    /// <summary>
    /// Non-null only while the current tab label is bold. This object creates and disposes it. Null
    /// means the current label uses the theme's standard font.
    /// </summary>
    private	Font		        m_currTabLabelFont;					// the current font in use {current is aine if holded in standard font}
    private	bool		        m_boldFontForCurrTabLabelStn;		// stn = standard
    /// <summary>
    /// The getter turns -1 into ControlBoxDimmPercStn, and SaveTo skips any value below 0.
    /// </summary>
    private	int			        m_controlBoxDimmPerc;					// set to -1 if not an explicite value - take care to use CoreControlBoxDimmPerc!
    private	int			        m_controlBoxDimmPercStn;			// stn = standard
    private	bool		        m_showPageMenu;										// show 'page menu' item
    private	bool		        m_showPageMenuStn;								// stn = standard
    private	bool		        m_fitTabsToAvailWidth;						// fit tabs to avail width
    private	bool		        m_fitTabsToAvailWidthStn;					// stn = standard
    /// <summary>
    /// TabClosingMode.None here means not set, and the TabClosingMode getter then returns
    /// m_tabClosingModeStn.
    /// </summary>
    private	TabClosingMode	m_tabClosingMode;									// as close button is on the same position than if tab page menu is open, both always do a bit (but may be configured)
    private	TabClosingMode	m_tabClosingModeStn;							// stn = standard
    private	CXStyledContent		    m_controlStyle;							    // style for tab control
    private	CXStyledContent		    m_controlStyleHighlight;				// style for tab control
    private	CXStyledContent		    m_tabLabelStyle;							    // standard style for tab labels
    private	CXStyledContent		    m_tabLabelStyleCurr;						  // style only for the current tab label
    private	CXStyledBordered.CXRoundedIntens	m_roundedIntensStn;	// stn = standard
    /// <summary>
    /// CXRoundedIntens.None means not set, so RoundedIntens then returns m_roundedIntensStn (Weak
    /// after L_Init).
    /// </summary>
    private	CXStyledBordered.CXRoundedIntens	m_roundedIntens;
    private	Color		        	m_tabCtlBorderColorStn;					// stn = standard
    /// <summary>
    /// Color.Empty means not set. Both border color getters then return the matching Stn field,
    /// which ResetColorDeps derives from theme colors.
    /// </summary>
    private	Color		        	m_tabCtlBorderColor;
    private	Color		        	m_tabCtlBorderColorCurrStn;				// stn = standard
    private	Color		        	m_tabCtlBorderColorCurr;
    /// <summary>
    /// CoreValue holds the explicit override that is loaded and saved. ValueCyreza holds a default
    /// derived from the theme, which the LabelMarkColor getter fills in when it is empty.
    /// </summary>
    private	CXUIColor	        	m_labelMarkColor;                 // colors - if given
    
    /// <summary>
    /// These sub-item names are shared by LoadFrom and SaveTo. Renaming one makes previously saved
    /// themes load without that sub-style.
    /// </summary>
    private const string STN_ITEMNAME_CTL_STY     = "ctl_sty";
    private const string STN_ITEMNAME_CTL_STY_HL  = "ctl_sty_hl";
    private const string STN_ITEMNAME_TLB_STY     = "tlb_sty";
    private const string STN_ITEMNAME_TLB_STY_CURR= "tlb_sty_curr";
    
    /// <summary>
    /// Makes L_Dipose a no-op on any later call.
    /// </summary>
    private	bool		        m_isDisposed;
    
    // *** Constructor ***
    public CXTabControlStyle(CXUITheme aTheme)
    {
      // The theme must be set before L_Init, which builds the sub-styles with it, reads its colors
      // and subscribes to its font event.
      this.m_theme = aTheme;
      this.L_Init();
    }
    /// <summary>
    /// Unsubscribes first so OnFontChanged_theme can no longer rebuild a font on a disposed object.
    /// It then disposes the owned bold font and the four sub-styles, and finally the label mark
    /// color.
    /// </summary>
    internal void L_Dipose()
    {
      if (!m_isDisposed) {
        m_theme.StandardAppFontChanged -= OnFontChanged_theme;
        if (m_currTabLabelFont != null) {
          m_currTabLabelFont.Dispose();
          m_currTabLabelFont = null;
        }
        m_controlStyle.L_Dispose();
        m_controlStyle = null;
        m_controlStyleHighlight.L_Dispose();
        m_controlStyleHighlight = null;
        m_tabLabelStyle.L_Dispose();
        m_tabLabelStyle = null;
        m_tabLabelStyleCurr.L_Dispose();
        m_tabLabelStyleCurr = null;
        m_labelMarkColor.L_Dispose();
        m_labelMarkColor = null;
        m_isDisposed = true;
      }
    }
    /// <summary>
    /// The standard values are set first because ResetToStandards copies them into the overrides.
    /// The sub-objects are created before ResetColorDeps and ResetToStandards because both call
    /// into them. Subscribing to the theme comes last.
    /// </summary>
    private void L_Init()
    {
      m_isDisposed = false;
      m_showTabImagesStn = true;
      m_boldFontForCurrTabLabelStn = false;
      m_controlBoxDimmPercStn = 0;
      m_showPageMenuStn = false;
      m_fitTabsToAvailWidthStn = true;
      m_tabClosingModeStn = TabClosingMode.CloseNotAllowed;
      //
      m_controlStyle          = new CXStyledContent(m_theme);
      m_controlStyleHighlight = new CXStyledContent(m_theme);
      m_tabLabelStyle         = new CXStyledContent(m_theme);
      m_tabLabelStyleCurr     = new CXStyledContent(m_theme);
      m_roundedIntensStn        = CXStyledBordered.CXRoundedIntens.Weak;
      //
      m_labelMarkColor        = new CXUIColor(m_theme);
      //
      this.ResetColorDeps();
      // Runs after ResetColorDeps so that the border color standards already hold theme colors
      // when the overrides are cleared to Color.Empty.
      this.ResetToStandards();
      //
      m_theme.StandardAppFontChanged += OnFontChanged_theme;
    }

    /// <summary>
    /// Clears every override back to its standard or sentinel without firing any theme event.
    /// CoreSetBoldFontForCurrTabLabel only creates or disposes the bold font and leaves
    /// notification to its caller.
    /// </summary>
    internal void ResetToStandards()
    {
      m_showTabImages = m_showTabImagesStn;
      this.CoreSetBoldFontForCurrTabLabel(m_boldFontForCurrTabLabelStn);
      m_controlBoxDimmPerc = -1;
      m_showPageMenu = m_showPageMenuStn;
      m_fitTabsToAvailWidth = m_fitTabsToAvailWidthStn;
      // Uses None rather than m_tabClosingModeStn, so the getter keeps following later changes to
      // TabClosingModeStn.
      m_tabClosingMode = TabClosingMode.None;
      m_controlStyle.ResetToStandards();
      m_controlStyleHighlight.ResetToStandards();
      m_tabLabelStyle.ResetToStandards();
      m_tabLabelStyleCurr.ResetToStandards();
      //
      m_roundedIntens = CXStyledBordered.CXRoundedIntens.None;
      m_tabCtlBorderColor = Color.Empty;
      m_tabCtlBorderColorCurr = Color.Empty;
      //
      m_labelMarkColor.CoreValue= Color.Empty;
    }
    /// <summary>
    /// Recomputes the color standards from the theme's current ControlDark and ControlDarkDark. It
    /// clears the label mark's derived value so that the next LabelMarkColor access takes Highlight
    /// again. Explicit overrides are left alone.
    /// </summary>
    internal void ResetColorDeps()
    {
      m_tabCtlBorderColorStn		= m_theme.InstColors.ControlDark.Value;
      m_tabCtlBorderColorCurrStn= m_theme.InstColors.ControlDarkDark.Value;
      m_labelMarkColor.ValueCyreza = Color.Empty;
    }

    // *******************   other stuff   *************************
    internal void LoadFrom(CXThemeStorageItem aStrgItem)
    {
      // A null item leaves every setting unchanged.
      if (aStrgItem == null) { return; }
      string pname;
      //
      foreach (KeyValuePair<string, string> attPair in aStrgItem.Properties) {
        pname = attPair.Key;
        switch (pname) {
          case "show_tabims": {
            m_showTabImages = CXThemeStorageItem.ConvertToBool(attPair.Value);
            break;
          }
          case "bldfnt_curr": {
            // Goes through the core setter because the bold state is held as a font object, not as
            // a bool.
            CoreSetBoldFontForCurrTabLabel(
              CXThemeStorageItem.ConvertToBool(attPair.Value));
            break;
          }
          case "ctlbx_dimm": {
            // Unlike the ControlBoxDimmPerc setter, this does not check the range. A stored value
            // below 0 simply acts as not set.
            m_controlBoxDimmPerc = CXThemeStorageItem.ConvertToInt(attPair.Value);
            break;
          }
          case "show_pgmen": {
            m_showPageMenu = CXThemeStorageItem.ConvertToBool(attPair.Value);
            break;
          }
          case "fittabs_toava": {
            m_fitTabsToAvailWidth = CXThemeStorageItem.ConvertToBool(attPair.Value);
            break;
          }
          case "tabclosemode": {
            // Passes None as the fallback, and None in turn means "use the standard mode".
            m_tabClosingMode = 
              CXStringUtil.StringToEnum<TabClosingMode>(attPair.Value, TabClosingMode.None);
            break;
          }
          case "rndintens": {
            m_roundedIntens = CXStringUtil.StringToEnum<CXStyledBordered.CXRoundedIntens>(
              attPair.Value, CXStyledBordered.CXRoundedIntens.None);
            break;
          }
          case "bordercolor": {
            m_tabCtlBorderColor = CXColorUtil.GetCxColor(attPair.Value);
            break;
          }
          case "bordercol_curr": {
            m_tabCtlBorderColorCurr = CXColorUtil.GetCxColor(attPair.Value);
            break;
          }
          case "labelmarkcolor": {
            m_labelMarkColor.CoreValue = CXColorUtil.GetCxColor(attPair.Value);
            break;
          }
        }
      }
      // Sub-items are matched by name to the four styles, and any other names are skipped.
      foreach (CXThemeStorageItem subItem in aStrgItem.SubItems) {
        pname = subItem.Name;
        switch (pname) {
          case STN_ITEMNAME_CTL_STY: {
            m_controlStyle.LoadFrom(subItem);
            break;
          }
          case STN_ITEMNAME_CTL_STY_HL: {
            m_controlStyleHighlight.LoadFrom(subItem);
            break;
          }
          case STN_ITEMNAME_TLB_STY: {
            m_tabLabelStyle.LoadFrom(subItem);
            break;
          }
          case STN_ITEMNAME_TLB_STY_CURR: {
            m_tabLabelStyleCurr.LoadFrom(subItem);
            break;
          }
        }
      }
    }
    /// <summary>
    /// Writes only values that deviate: booleans that differ from their standard, and
    /// sentinel-based settings that are set. The four sub-items are always added, whatever their
    /// content.
    /// </summary>
    internal void SaveTo(CXThemeStorageItem aStrgItem)
    {
      string sVal = null;
      if (m_showTabImages != m_showTabImagesStn) {
        aStrgItem.AddProperty("show_tabims", CXThemeStorageItem.ConvertBool(m_showTabImages));
      }
      // Reads the property because the bold state is derived from whether a bold font exists.
      if (BoldFontForCurrTabLabel != m_boldFontForCurrTabLabelStn) {
        aStrgItem.AddProperty("bldfnt_curr", CXThemeStorageItem.ConvertBool(BoldFontForCurrTabLabel));
      }
      // The -1 "not set" value is skipped, but 0 is a real override. For example,
      // m_controlBoxDimmPerc = 0 writes ctlbx_dimm with ConvertInt(0).
      if (m_controlBoxDimmPerc >= 0) {
        sVal = CXThemeStorageItem.ConvertInt(m_controlBoxDimmPerc);
        aStrgItem.AddProperty("ctlbx_dimm", sVal);
      }
      if (m_showPageMenu != m_showPageMenuStn) {
        aStrgItem.AddProperty("show_pgmen", CXThemeStorageItem.ConvertBool(m_showPageMenu));
      }
      if (m_fitTabsToAvailWidth != m_fitTabsToAvailWidthStn) {
        aStrgItem.AddProperty("fittabs_toava", CXThemeStorageItem.ConvertBool(m_fitTabsToAvailWidth));
      }
      // Any explicitly set mode is saved, even if it equals TabClosingModeStn.
      if (m_tabClosingMode != TabClosingMode.None) {
        aStrgItem.AddProperty("tabclosemode", m_tabClosingMode.ToString());
      }
      if (m_roundedIntens != CXStyledBordered.CXRoundedIntens.None) {
        aStrgItem.AddProperty("rndintens", m_roundedIntens.ToString());
      }
      if (!m_tabCtlBorderColor.IsEmpty) {
        sVal = CXColorUtil.GetColorValueString(m_tabCtlBorderColor, true);
        aStrgItem.AddProperty("bordercolor", sVal);
      }
      if (!m_tabCtlBorderColorCurr.IsEmpty) {
        sVal = CXColorUtil.GetColorValueString(m_tabCtlBorderColorCurr, true);
        aStrgItem.AddProperty("bordercol_curr", sVal);
      }
      SaveColor(m_labelMarkColor, "labelmarkcolor", aStrgItem);
      // *** subitems
      CXThemeStorageItem subItem = aStrgItem.AddSubItem(STN_ITEMNAME_CTL_STY);
      m_controlStyle.SaveTo(subItem);
      subItem = aStrgItem.AddSubItem(STN_ITEMNAME_CTL_STY_HL);
      m_controlStyleHighlight.SaveTo(subItem);
      subItem = aStrgItem.AddSubItem(STN_ITEMNAME_TLB_STY);
      m_tabLabelStyle.SaveTo(subItem);
      subItem = aStrgItem.AddSubItem(STN_ITEMNAME_TLB_STY_CURR);
      m_tabLabelStyleCurr.SaveTo(subItem);
    }
    /// <summary>
    /// Saves only the explicit CoreValue. A default derived from Highlight is never written out.
    /// </summary>
    private void SaveColor(CXUIColor aColor, string aPropName, CXThemeStorageItem aStrgItem)
    {
      string sVal;
      if (!aColor.CoreValue.IsEmpty) {
        sVal = CXColorUtil.GetColorValueString(aColor.CoreValue, true);
        aStrgItem.AddProperty(aPropName, sVal);
      }
    }

    // ********************   properties   *************************
    // 
    // *** entire
    internal bool ShowTabImagesStn {
      get { return m_showTabImagesStn; }
      set { m_showTabImagesStn = value; }
    }
    public bool ShowTabImages {
      get { return m_showTabImages; }
      // Tab images change label sizes, so the theme gets a size-relevant change, and only when the
      // value differs.
      set { 
        if (m_showTabImages != value) {
          m_showTabImages = value; 
          m_theme.OnTabCtlSizeRelChanged();
        }
      }
    }
    internal bool BoldFontForCurrTabLabelStn {
      get { return m_boldFontForCurrTabLabelStn; }
      set { m_boldFontForCurrTabLabelStn = value; }
    }
    public bool BoldFontForCurrTabLabel {
      // Returns true only while an owned font exists and that font is bold.
      get { 
        if (m_currTabLabelFont != null) {
          return m_currTabLabelFont.Bold;
        }
        return false;
      }
      set { 
        if (this.CoreSetBoldFontForCurrTabLabel(value)) {
          m_theme.OnTabCtlSizeRelChanged(); // this also is a fundamental relevant changed
        }
      }
    }
    /// <summary>
    /// Returns true only when the bold state changed. Turning bold on builds a bold variant of
    /// StandardTabLabelFont. Turning it off disposes the owned font. Callers decide whether to
    /// notify the theme.
    /// </summary>
    internal bool CoreSetBoldFontForCurrTabLabel(bool aValue)
    {
      bool result = false;
      if (this.BoldFontForCurrTabLabel != aValue) {
        if (aValue) {
          m_currTabLabelFont = CXFonts.GetFont (this.StandardTabLabelFont, FontStyle.Bold);
        } else {
          if (m_currTabLabelFont != null) {
            // Clears the field before disposing, so the field never refers to a disposed font.
            Font aFont = m_currTabLabelFont;
            m_currTabLabelFont = null;
            aFont.Dispose();
          }
        }
        result = true;
      }
      return result;
    }
    public Font CurrTabLabelFont { // get only
      // Falls back to the theme's standard font whenever no bold font is held.
      get {
        if (m_currTabLabelFont != null) { return m_currTabLabelFont; }
        return this.StandardTabLabelFont;
      }
    }
    public Font StandardTabLabelFont {
      get { return m_theme.InstFonts.StandardAppFont;   }
    }
    internal Color TabCtlBorderColorStn {
      get { return m_tabCtlBorderColorStn;    }
      set { m_tabCtlBorderColorStn = value;   }
    }
    public Color TabCtlBorderColor {
      // Setting Color.Empty removes the override, and the getter returns the standard color again.
      get { 
        if (m_tabCtlBorderColor.IsEmpty) { return m_tabCtlBorderColorStn; }
        return m_tabCtlBorderColor;
      }
      set {
        if (m_tabCtlBorderColor != value) {
          m_tabCtlBorderColor = value;
          m_theme.FireColorsChangedEvent();
        }
      }
    }
    /// <summary>
    /// Returns the raw override, including Color.Empty, so callers can tell whether a value is set.
    /// </summary>
    internal Color CoreTabCtlBorderColor {
      get { return m_tabCtlBorderColor; }
    }
    internal Color TabCtlBorderColorCurrStn {
      get { return m_tabCtlBorderColorCurrStn;    }
      set { m_tabCtlBorderColorCurrStn = value;   }
    }
    public Color TabCtlBorderColorCurr {
      get { 
        if (m_tabCtlBorderColorCurr.IsEmpty) { return m_tabCtlBorderColorCurrStn; }
        return m_tabCtlBorderColorCurr;
      }
      set {
        if (m_tabCtlBorderColorCurr != value) {
          m_tabCtlBorderColorCurr = value;
          m_theme.FireColorsChangedEvent();
        }
      }
    }
    internal Color CoreTabCtlBorderColorCurr {
      get { return m_tabCtlBorderColorCurr; }
    }				
    public CXUIColor LabelMarkColor {
      get { 
        // Lazily fills the derived value from the theme's Highlight. It returns the owned object
        // itself, so callers change this style's color when they change it.
        if (m_labelMarkColor.ValueCyreza.IsEmpty) {
          m_labelMarkColor.ValueCyreza = m_theme.InstColors.Highlight.Value;
        }
        return m_labelMarkColor;
      }
    }				
    internal int ControlBoxDimmPercStn {
      get { return m_controlBoxDimmPercStn;   }
      set { m_controlBoxDimmPercStn = value;  }
    }
    public int ControlBoxDimmPerc {
      get { 
        if (m_controlBoxDimmPerc < 0) return this.ControlBoxDimmPercStn;
        return m_controlBoxDimmPerc;
      }
      // Only -1 to 100 is accepted, and anything else is silently ignored. For example, setting
      // 150 leaves the value unchanged, while setting -1 makes the getter return
      // ControlBoxDimmPercStn (0 after L_Init).
      set { 
        if (m_controlBoxDimmPerc != value  &&  value >= -1  &&  value <= 100) {
          m_controlBoxDimmPerc = value; 
          m_theme.FireColorsChangedEvent();
        }
      }
    }
    /// <summary>
    /// Returns the raw value, including -1, unlike ControlBoxDimmPerc.
    /// </summary>
    internal int CoreControlBoxDimmPerc {
      get { return m_controlBoxDimmPerc;   }
    }
    internal bool ShowPageMenuStn {
      get { return m_showPageMenuStn;   }
      set { m_showPageMenuStn = value;  }
    }
    public bool ShowPageMenu {
      get { return m_showPageMenu; }
      // Changes to the page menu alter the control box, so the theme is told through
      // OnTabCtlControlBoxChanged.
      set { 
        if (m_showPageMenu != value) {
          m_showPageMenu = value; 
          m_theme.OnTabCtlControlBoxChanged();
        }
      }
    }
    internal bool FitTabsToAvailWidthStn {
      get { return m_fitTabsToAvailWidthStn;   }
      set { m_fitTabsToAvailWidthStn = value;  }
    }
    public bool FitTabsToAvailWidth {
      get { return m_fitTabsToAvailWidth; }
      // Like ShowPageMenu, this is reported as a control box change, not as a size change.
      set { 
        if (m_fitTabsToAvailWidth != value) {
          m_fitTabsToAvailWidth = value; 
          m_theme.OnTabCtlControlBoxChanged();
        }
      }
    }
    internal TabClosingMode TabClosingModeStn {
      get { return m_tabClosingModeStn;   }
      set { m_tabClosingModeStn = value;  }
    }
    public TabClosingMode TabClosingMode {
      get { 
        if (m_tabClosingMode == TabClosingMode.None) {
          return this.TabClosingModeStn;
        } else {
          return m_tabClosingMode; 
        }
      }
      // Setting None reverts to the standard mode. Both theme notifications fire on any change.
      set {
        if (m_tabClosingMode != value) {
          m_tabClosingMode = value;
          m_theme.OnTabCtlControlBoxChanged();
          m_theme.OnTabCtlSizeRelChanged(); // cuz close button in close mode needs space when highlighted/curr etc. 
          //   (or no close button in as-only-close-button-mode)
        }
      } 
    }
    /// <summary>
    /// Each sub-style getter returns the owned instance, which LoadFrom, SaveTo and CopyFrom also
    /// update in place.
    /// </summary>
    public CXStyledContent ControlStyle {
      get { return m_controlStyle;   }
    }
    public CXStyledContent ControlStyleHighlight {
      get { return m_controlStyleHighlight;   }
    }
    public CXStyledContent TabLabelStyle {			
      get { return m_tabLabelStyle;   }
    }
    public CXStyledContent TabLabelStyleCurr {
      get { return m_tabLabelStyleCurr;   }
    }
    internal CXStyledBordered.CXRoundedIntens RoundedIntensStn {
      get { return m_roundedIntensStn;   }
      set { m_roundedIntensStn = value;  }
    }
    public CXStyledBordered.CXRoundedIntens RoundedIntens {
      get { 
        if (m_roundedIntens == CXStyledBordered.CXRoundedIntens.None) {
          return this.RoundedIntensStn;
        }
        return m_roundedIntens; 
      }
      // None cannot be held as an explicit choice, because the getter treats it as "use
      // RoundedIntensStn".
      set {
        if (m_roundedIntens != value) {
          m_roundedIntens = value;
          m_theme.OnTabCtlSizeRelChanged();
        }
      }
    }
 

    // *********************   'X' copy   ***************************
    public void CopyFrom(CXTabControlStyle aSourceTabCtlStyle)
    {
      // Copies both standards and overrides field by field without firing theme events. Sub-styles
      // and the label mark color are copied into this object's own instances, not shared.
      m_showTabImages = aSourceTabCtlStyle.m_showTabImages;
      m_showTabImagesStn = aSourceTabCtlStyle.m_showTabImagesStn;
      // The own bold font is disposed, and a separate font is requested from CXFonts rather than
      // assigning the source's reference, because each style disposes the font it holds.
      if (m_currTabLabelFont != null) {
        m_currTabLabelFont.Dispose();
        m_currTabLabelFont = null;
      }
      if (aSourceTabCtlStyle.m_currTabLabelFont != null) {
        m_currTabLabelFont = CXFonts.GetFont(aSourceTabCtlStyle.m_currTabLabelFont, aSourceTabCtlStyle.m_currTabLabelFont.Style);
      }
      m_boldFontForCurrTabLabelStn = aSourceTabCtlStyle.m_boldFontForCurrTabLabelStn;
      m_controlBoxDimmPerc = aSourceTabCtlStyle.m_controlBoxDimmPerc;
      m_controlBoxDimmPercStn = aSourceTabCtlStyle.m_controlBoxDimmPercStn;
      m_showPageMenu = aSourceTabCtlStyle.m_showPageMenu;
      m_showPageMenuStn = aSourceTabCtlStyle.m_showPageMenuStn;
      m_fitTabsToAvailWidth = aSourceTabCtlStyle.m_fitTabsToAvailWidth;
      m_fitTabsToAvailWidthStn = aSourceTabCtlStyle.m_fitTabsToAvailWidthStn;
      m_tabClosingMode = aSourceTabCtlStyle.m_tabClosingMode;
      m_tabClosingModeStn = aSourceTabCtlStyle.m_tabClosingModeStn;
      m_controlStyle.CopyFrom(aSourceTabCtlStyle.m_controlStyle);
      m_controlStyleHighlight.CopyFrom(aSourceTabCtlStyle.m_controlStyleHighlight);
      m_tabLabelStyle.CopyFrom(aSourceTabCtlStyle.m_tabLabelStyle);
      m_tabLabelStyleCurr.CopyFrom(aSourceTabCtlStyle.m_tabLabelStyleCurr);
      m_roundedIntensStn = aSourceTabCtlStyle.m_roundedIntensStn;
      m_roundedIntens = aSourceTabCtlStyle.m_roundedIntens;
      // The color standards are copied as well, even though ResetColorDeps normally derives them
      // from this style's own theme.
      m_tabCtlBorderColorStn = aSourceTabCtlStyle.m_tabCtlBorderColorStn;
      m_tabCtlBorderColor = aSourceTabCtlStyle.m_tabCtlBorderColor;
      m_tabCtlBorderColorCurrStn = aSourceTabCtlStyle.m_tabCtlBorderColorCurrStn;
      m_tabCtlBorderColorCurr = aSourceTabCtlStyle.m_tabCtlBorderColorCurr;
      m_labelMarkColor.CopyFrom(aSourceTabCtlStyle.m_labelMarkColor);
    }

    // ******************   inherited events   **********************
    // from font object - handler for event
    private void OnFontChanged_theme(object sender, EventArgs e)
    {
      // Only a held bold font needs rebuilding from the new standard font. Without one,
      // CurrTabLabelFont already returns the theme's current font. The new font is assigned before
      // the old one is disposed.
      if (m_currTabLabelFont != null) {
        Font oldFont = m_currTabLabelFont;
        m_currTabLabelFont = CXFonts.GetFont (this.StandardTabLabelFont, FontStyle.Bold);
        oldFont.Dispose();
      }
    }
  }
}
