/*
 * Holds a theme's styles for element states (hot, hot selected, selected, selected focused, edit),
 * a selection border style, two tab-control styles, a start-page style and the FlatStyle given to
 * buttons, check boxes and combo boxes. Each style object is built on first access through its
 * property, which fills in standard values from the owning theme's InstColors. ResetColorDeps
 * pushes current theme colors into styles already built, ResetToStandards restores their
 * standards, and LoadFrom and SaveTo map each style to a CXThemeStorageItem sub-item named by the
 * constants below. Every creating getter reads the theme, so none may run after L_Dispose.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Valrozo.CYREZA.Ctls.TabC;
using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.Ctls;
namespace Valrozo.CYREZA.Theme {
  public class CXStyledElements {
    #region Private members
    /// <summary>
    /// Sub-item names shared by LoadFrom and SaveTo. A stored sub-item whose name matches none of
    /// them is skipped on load, so renaming a constant makes items written under the old name load
    /// nothing.
    /// </summary>
    private const String STN_ITEMNAME_XELHOT="xel_hot";
    private const String STN_ITEMNAME_XELHOTSEL="xel_hotsel";
    private const String STN_ITEMNAME_XELSEL="xel_sel";
    private const String STN_ITEMNAME_XELSELFOC="xel_selfoc";
    private const String STN_ITEMNAME_XELEDIT="xel_edit";
    private const String STN_ITEMNAME_GENCTLSEL="genctlsel";
    private const String STN_ITEMNAME_STY_STN="sty_stn";
    private const String STN_ITEMNAME_STY_TWIN="sty_twin";
    private const String STN_ITEMNAME_STARTPAGE="startpage";
    /// <summary>
    /// The owning theme, read for colors by every getter and reset method. L_Dispose tests it first
    /// and then clears it, so a second L_Dispose call does nothing.
    /// </summary>
    private CXUITheme m_theme;
    /// <summary>
    /// Each style field stays null until its property getter first runs. The reset and dispose
    /// methods skip null fields, so they act only on styles already built.
    /// </summary>
    private CXStyledContent m_xmlElementTypeHot;
    private CXStyledContent m_xmlElementTypeHotSelected;
    private CXStyledContent m_xmlElementTypeSelected;
    private CXStyledContent m_xmlElementTypeSelectedFocused;
    private CXStyledContent m_xmlElementTypeEdit;
    private CXStyledBordered m_genCtlSelected;
    private CXTabControlStyle m_stnTabControlStyle;
    private CXTabControlStyle m_tileWinTabControlStyle;
    private CXStartPageStyle m_startPageStyle;
    /// <summary>
    /// The current FlatStyle applied by SetWinStyle. It starts at StnGenControlStyle, which is
    /// FlatStyle.System.
    /// </summary>
    private FlatStyle m_genCtlStyle;
    #endregion
    #region public interface
    /// <summary>
    /// Stores the theme and sets only the FlatStyle; no style object is built here.
    /// </summary>
    public CXStyledElements(CXUITheme aTheme)
    {
      m_theme=aTheme;
      L_Init();
    }
    /// <summary>
    /// Disposes each built style and nulls its field. Because m_theme is nulled as well, reading a
    /// style property afterwards would build a new style and dereference a null theme.
    /// </summary>
    internal void L_Dispose() {
      if (m_theme!=null) {
        m_theme=null;
        if (m_xmlElementTypeHot!=null) {m_xmlElementTypeHot.L_Dispose();m_xmlElementTypeHot=null;}
        if (m_xmlElementTypeHotSelected!=null) {m_xmlElementTypeHotSelected.L_Dispose();m_xmlElementTypeHotSelected=null;}
        if (m_xmlElementTypeSelected!=null) {m_xmlElementTypeSelected.L_Dispose();m_xmlElementTypeSelected=null;}
        if (m_xmlElementTypeSelectedFocused!=null) {m_xmlElementTypeSelectedFocused.L_Dispose();m_xmlElementTypeSelectedFocused=null;}
        if (m_xmlElementTypeEdit!=null) {m_xmlElementTypeEdit.L_Dispose();m_xmlElementTypeEdit=null;}
        if (m_genCtlSelected!=null) {m_genCtlSelected.L_Dispose();m_genCtlSelected=null;}
        if (m_stnTabControlStyle!=null) {m_stnTabControlStyle.L_Dipose();m_stnTabControlStyle=null;}
        if (m_tileWinTabControlStyle!=null) {m_tileWinTabControlStyle.L_Dipose();m_tileWinTabControlStyle=null;}
        if (m_startPageStyle!=null) {m_startPageStyle.L_Dipose();m_startPageStyle=null;}
      }
    }
    private void L_Init() {
      m_genCtlStyle=StnGenControlStyle;
    }
    /// <summary>
    /// Only styles already built are reset. Styles not yet built get their standards anyway when
    /// first read.
    /// </summary>
    internal void ResetToStandards() {
      if (m_xmlElementTypeHot!=null) m_xmlElementTypeHot.ResetToStandards();
      if (m_xmlElementTypeHotSelected!=null) m_xmlElementTypeHotSelected.ResetToStandards();
      if (m_xmlElementTypeSelected!=null) m_xmlElementTypeSelected.ResetToStandards();
      if (m_xmlElementTypeSelectedFocused!=null) m_xmlElementTypeSelectedFocused.ResetToStandards();
      if (m_xmlElementTypeEdit!=null) m_xmlElementTypeEdit.ResetToStandards();
      if (m_genCtlSelected!=null) m_genCtlSelected.ResetToStandards();
      if (m_stnTabControlStyle!=null) m_stnTabControlStyle.ResetToStandards();
      if (m_tileWinTabControlStyle!=null) m_tileWinTabControlStyle.ResetToStandards();
      if (m_startPageStyle!=null) m_startPageStyle.ResetToStandards();
      m_genCtlStyle=StnGenControlStyle;
    }
    /// <summary>
    /// Writes the theme's current colors into styles already built, using the same color choices as
    /// the creating getters, so a style built before a theme color change ends up matching one
    /// built after it. For both tab styles, the style's own ResetColorDeps runs first and the
    /// SetDep method second, so the assignments in the SetDep methods are the last ones applied.
    /// </summary>
    internal void ResetColorDeps() {
      if (m_xmlElementTypeHot!=null) {
        m_xmlElementTypeHot.CoreColor.ValueCyreza=m_theme.InstColors.Control.Value;
        m_xmlElementTypeHot.CoreForeColor.ValueCyreza=m_theme.InstColors.ControlText.Value;
      }
      if (m_xmlElementTypeHotSelected!=null) {
        m_xmlElementTypeHotSelected.CoreColor.ValueCyreza=m_theme.InstColors.ControlMinWin;
        m_xmlElementTypeHotSelected.CoreForeColor.ValueCyreza=m_theme.InstColors.ControlText.Value;
      }
      if (m_xmlElementTypeSelected!=null) {
        m_xmlElementTypeSelected.CoreColor.ValueCyreza=m_theme.InstColors.WinMinControlMinHighlight;
        m_xmlElementTypeSelected.CoreForeColor.ValueCyreza=m_theme.InstColors.WindowText.Value;
      }
      if (m_xmlElementTypeSelectedFocused!=null) {
        m_xmlElementTypeSelectedFocused.CoreColor.ValueCyreza=m_theme.InstColors.Window.Value;
        m_xmlElementTypeSelectedFocused.CoreForeColor.ValueCyreza=m_theme.InstColors.WindowText.Value;
      }
      if (m_xmlElementTypeEdit!=null) {
        m_xmlElementTypeEdit.CoreColor.ValueCyreza=m_theme.InstColors.WinMinControlMinHighlight;
        m_xmlElementTypeEdit.CoreForeColor.ValueCyreza=m_theme.InstColors.WindowText.Value;
      }
      if (m_genCtlSelected!=null) SetDepGenCtlSel();
      if (m_stnTabControlStyle!=null) {
        m_stnTabControlStyle.ResetColorDeps();
        SetDepStnTabStn();
      }
      if (m_tileWinTabControlStyle!=null) {
        m_tileWinTabControlStyle.ResetColorDeps();
        SetDepTileWinTabStn();
      }
      if (m_startPageStyle!=null) m_startPageStyle.ResetColorDeps();
    }
    /// <summary>
    /// Assigns theme-derived colors to m_stnTabControlStyle. Its two callers are the getter, right
    /// after the field is built, and ResetColorDeps, only when the field is set, so the field is
    /// never null here. The current and the other tab labels get the same colors.
    /// </summary>
    private void SetDepStnTabStn() {
      m_stnTabControlStyle.TabLabelStyle.CoreColor.ValueCyreza=m_theme.InstColors.WinLittleControl;
      m_stnTabControlStyle.TabLabelStyle.CoreForeColor.ValueCyreza=m_theme.InstColors.WinTextNormal;
      m_stnTabControlStyle.TabLabelStyleCurr.CoreColor.ValueCyreza=m_theme.InstColors.WinLittleControl;
      m_stnTabControlStyle.TabLabelStyleCurr.CoreForeColor.ValueCyreza=m_theme.InstColors.WinTextNormal;
      m_stnTabControlStyle.ControlStyle.CoreColor.ValueCyreza=m_theme.InstColors.ControlLittleWin;
      m_stnTabControlStyle.ControlStyle.CoreForeColor.ValueCyreza=m_theme.InstColors.ControlText.Value;
      m_stnTabControlStyle.ControlStyleHighlight.CoreColor.ValueCyreza=m_theme.InstColors.Highlight.Value;
      m_stnTabControlStyle.ControlStyleHighlight.CoreForeColor.ValueCyreza=m_theme.InstColors.HighlightText.Value;
      m_stnTabControlStyle.TabCtlBorderColorStn=m_theme.InstColors.ControlLittleControlDark;
      m_stnTabControlStyle.TabCtlBorderColorCurrStn=m_theme.InstColors.ControlLittleControlText;
    }
    /// <summary>
    /// Does the same for m_tileWinTabControlStyle. Here the current tab label takes Window colors
    /// and the other labels take Control colors. The highlighted control area takes the active
    /// caption colors, and the plain one takes the inactive caption colors.
    /// </summary>
    private void SetDepTileWinTabStn() {
      m_tileWinTabControlStyle.TabLabelStyle.CoreColor.ValueCyreza=m_theme.InstColors.Control.Value;
      m_tileWinTabControlStyle.TabLabelStyle.CoreForeColor.ValueCyreza=m_theme.InstColors.ControlText.Value;
      m_tileWinTabControlStyle.TabLabelStyleCurr.CoreColor.ValueCyreza=m_theme.InstColors.Window.Value;
      m_tileWinTabControlStyle.TabLabelStyleCurr.CoreForeColor.ValueCyreza=m_theme.InstColors.WindowText.Value;
      m_tileWinTabControlStyle.ControlStyle.CoreColor.ValueCyreza=m_theme.InstColors.InactiveCaption.Value;
      m_tileWinTabControlStyle.ControlStyle.CoreForeColor.ValueCyreza=m_theme.InstColors.InactiveCaptionText.Value;
      m_tileWinTabControlStyle.ControlStyleHighlight.CoreColor.ValueCyreza=m_theme.InstColors.ActiveCaption.Value;
      m_tileWinTabControlStyle.ControlStyleHighlight.CoreForeColor.ValueCyreza=m_theme.InstColors.ActiveCaptionText.Value;
    }
    private void SetDepGenCtlSel() {
    }
    /// <summary>
    /// A null item is ignored. Of the properties, only genctlstyle is read, converted by
    /// StringToEnum with StnGenControlStyle passed as the fallback argument. Each recognised
    /// sub-item goes to the matching property getter, which first builds the style with its
    /// standards, so the style's LoadFrom always works on a fully set-up object. Unknown names are
    /// skipped, and a repeated name is simply loaded again over the earlier one.
    /// </summary>
    internal void LoadFrom(CXThemeStorageItem aStrgItem) {
      if (aStrgItem==null) return;
      String pName;
      foreach (System.Collections.Generic.KeyValuePair<String,String> prop in aStrgItem.Properties) {
        pName=prop.Key;
        switch (pName) {
        case "genctlstyle":
          m_genCtlStyle=CXStringUtil.StringToEnum<FlatStyle>(prop.Value,StnGenControlStyle);break;
        default:break;
        }  
      }
      foreach (CXThemeStorageItem sit in aStrgItem.SubItems) {
        pName=sit.Name;
        switch (pName) {
        case STN_ITEMNAME_XELHOT:
          XMLElementTypeHot.LoadFrom(sit);;
          break;
        case STN_ITEMNAME_XELHOTSEL:
          XMLElementTypeHotSelected.LoadFrom(sit);
          break;
        default:break;
        case STN_ITEMNAME_XELSEL:
          XMLElementTypeSelected.LoadFrom(sit);
          break;
        case STN_ITEMNAME_XELSELFOC:
          XMLElementTypeSelectedFocused.LoadFrom(sit);
          break;
        case STN_ITEMNAME_XELEDIT:
          XMLElementTypeEdit.LoadFrom(sit);
          break;
        case STN_ITEMNAME_GENCTLSEL:
          GenCtlSelected.LoadFrom(sit);
          break;
        case STN_ITEMNAME_STY_STN:
          StnTabControlStyle.LoadFrom(sit);
          break;
        case STN_ITEMNAME_STY_TWIN:
          TWinTabControlStyle.LoadFrom(sit);
          break;
        case STN_ITEMNAME_STARTPAGE:
          StartPageStyle.LoadFrom(sit);
          break; 
        }
      }
    }
    /// <summary>
    /// genctlstyle is written only when it differs from System; when it is absent, LoadFrom leaves
    /// the field untouched. Every style gets a sub-item, and because the getters build missing
    /// styles, saving also builds any style not used so far.
    /// </summary>
    internal void SaveTo(CXThemeStorageItem aStrgItem) {
      if (m_genCtlStyle!=StnGenControlStyle) {
        aStrgItem.AddProperty("genctlstyle",m_genCtlStyle.ToString());
      }
      CXThemeStorageItem sIt=aStrgItem.AddSubItem(STN_ITEMNAME_XELHOT);
      XMLElementTypeHot.SaveTo(sIt);
      sIt=aStrgItem.AddSubItem(STN_ITEMNAME_XELHOTSEL);
      XMLElementTypeHotSelected.SaveTo(sIt);
      sIt=aStrgItem.AddSubItem(STN_ITEMNAME_XELSEL);
      XMLElementTypeSelected.SaveTo(sIt);
      sIt=aStrgItem.AddSubItem(STN_ITEMNAME_XELSELFOC);
      XMLElementTypeSelectedFocused.SaveTo(sIt);
      sIt=aStrgItem.AddSubItem(STN_ITEMNAME_XELEDIT);
      XMLElementTypeEdit.SaveTo(sIt);
      sIt=aStrgItem.AddSubItem(STN_ITEMNAME_GENCTLSEL);
      GenCtlSelected.SaveTo(sIt);
      sIt=aStrgItem.AddSubItem(STN_ITEMNAME_STY_STN);
      StnTabControlStyle.SaveTo(sIt);
      sIt=aStrgItem.AddSubItem(STN_ITEMNAME_STY_TWIN);
      TWinTabControlStyle.SaveTo(sIt);
      sIt=aStrgItem.AddSubItem(STN_ITEMNAME_STARTPAGE);
      StartPageStyle.SaveTo(sIt);
    }
    #endregion
    #region public interface
    /// <summary>
    /// Built on first read with the control colors, an empty CoreValue for both colors, a standard
    /// visual style of Flat at 0 percent, and a current visual style of None at -1 percent. The
    /// next four getters follow the same pattern with other theme colors.
    /// </summary>
    public CXStyledContent XMLElementTypeHot{
      get {
        if (m_xmlElementTypeHot==null) {
          m_xmlElementTypeHot=new CXStyledContent(m_theme);
          m_xmlElementTypeHot.CoreColor.ValueCyreza=m_theme.InstColors.Control.Value;
          m_xmlElementTypeHot.CoreColor.CoreValue=Color.Empty;
          m_xmlElementTypeHot.CoreForeColor.ValueCyreza=m_theme.InstColors.ControlText.Value;
          m_xmlElementTypeHot.CoreForeColor.CoreValue=Color.Empty;
          m_xmlElementTypeHot.VisualStyleStn=CXVisualControlStyle.Flat;
          m_xmlElementTypeHot.VisualStyle=CXVisualControlStyle.None;
          m_xmlElementTypeHot.PercentageStn=0;
          m_xmlElementTypeHot.Percentage=-1;
        }
        return m_xmlElementTypeHot;
      }
    }
    /// <summary>
    /// Differs from the hot style only in its background, which is ControlMinWin instead of
    /// Control.
    /// </summary>
    public CXStyledContent XMLElementTypeHotSelected{
      get {
        if (m_xmlElementTypeHotSelected==null) {
          m_xmlElementTypeHotSelected=new CXStyledContent(m_theme);
          m_xmlElementTypeHotSelected.CoreColor.ValueCyreza=m_theme.InstColors.ControlMinWin;
          m_xmlElementTypeHotSelected.CoreColor.CoreValue=Color.Empty;
          m_xmlElementTypeHotSelected.CoreForeColor.ValueCyreza=m_theme.InstColors.ControlText.Value;
          m_xmlElementTypeHotSelected.CoreForeColor.CoreValue=Color.Empty;
          m_xmlElementTypeHotSelected.VisualStyleStn=CXVisualControlStyle.Flat;
          m_xmlElementTypeHotSelected.VisualStyle=CXVisualControlStyle.None;
          m_xmlElementTypeHotSelected.PercentageStn=0;
          m_xmlElementTypeHotSelected.Percentage=-1;
        }
        return m_xmlElementTypeHotSelected;
      }
    }
    /// <summary>
    /// Uses the same colors as the edit style below, WinMinControlMinHighlight with WindowText, so
    /// the two look alike until one of them is changed or loaded separately.
    /// </summary>
    public CXStyledContent XMLElementTypeSelected{
      get {
        if (m_xmlElementTypeSelected==null) {
          m_xmlElementTypeSelected=new CXStyledContent(m_theme);
          m_xmlElementTypeSelected.CoreColor.ValueCyreza=m_theme.InstColors.WinMinControlMinHighlight;
          m_xmlElementTypeSelected.CoreColor.CoreValue=Color.Empty;
          m_xmlElementTypeSelected.CoreForeColor.ValueCyreza=m_theme.InstColors.WindowText.Value;
          m_xmlElementTypeSelected.CoreForeColor.CoreValue=Color.Empty;
          m_xmlElementTypeSelected.VisualStyleStn=CXVisualControlStyle.Flat;
          m_xmlElementTypeSelected.VisualStyle=CXVisualControlStyle.None;
          m_xmlElementTypeSelected.PercentageStn=0;
          m_xmlElementTypeSelected.Percentage=-1;
        }
        return m_xmlElementTypeSelected;
      }
    }
    /// <summary>
    /// Uses the plain Window and WindowText colors.
    /// </summary>
    public CXStyledContent XMLElementTypeSelectedFocused{
      get {
        if (m_xmlElementTypeSelectedFocused==null) {
          m_xmlElementTypeSelectedFocused=new CXStyledContent(m_theme);
          m_xmlElementTypeSelectedFocused.CoreColor.ValueCyreza=m_theme.InstColors.Window.Value;
          m_xmlElementTypeSelectedFocused.CoreColor.CoreValue=Color.Empty;
          m_xmlElementTypeSelectedFocused.CoreForeColor.ValueCyreza=m_theme.InstColors.WindowText.Value;
          m_xmlElementTypeSelectedFocused.CoreForeColor.CoreValue=Color.Empty;
          m_xmlElementTypeSelectedFocused.VisualStyleStn=CXVisualControlStyle.Flat;
          m_xmlElementTypeSelectedFocused.VisualStyle=CXVisualControlStyle.None;
          m_xmlElementTypeSelectedFocused.PercentageStn=0;
          m_xmlElementTypeSelectedFocused.Percentage=-1;
        }
        return m_xmlElementTypeSelectedFocused;
      }
    }
    public CXStyledContent XMLElementTypeEdit{
      get {
        if (m_xmlElementTypeEdit==null) {
          m_xmlElementTypeEdit=new CXStyledContent(m_theme);
          m_xmlElementTypeEdit.CoreColor.ValueCyreza=m_theme.InstColors.WinMinControlMinHighlight;
          m_xmlElementTypeEdit.CoreColor.CoreValue=Color.Empty;
          m_xmlElementTypeEdit.CoreForeColor.ValueCyreza=m_theme.InstColors.WindowText.Value;
          m_xmlElementTypeEdit.CoreForeColor.CoreValue=Color.Empty;
          m_xmlElementTypeEdit.VisualStyleStn=CXVisualControlStyle.Flat;
          m_xmlElementTypeEdit.VisualStyle=CXVisualControlStyle.None;
          m_xmlElementTypeEdit.PercentageStn=0;
          m_xmlElementTypeEdit.Percentage=-1;
        }
        return m_xmlElementTypeEdit;
      }
    }
    /// <summary>
    /// Its colors are given as CyrezaType values rather than color values, and its standard
    /// rounding is corners only.
    /// </summary>
    public CXStyledBordered GenCtlSelected {
      get {
        if (m_genCtlSelected==null) {
          m_genCtlSelected=new CXStyledBordered(m_theme,true);
          m_genCtlSelected.CoreColor.CyrezaType=StnColorType.GenCtlSelBack;
          m_genCtlSelected.CoreBorderColor.CyrezaType=StnColorType.GenCtlSelBorder;
          m_genCtlSelected.CoreForeColor.CyrezaType=StnColorType.GenCtlSelFore;
          m_genCtlSelected.RoundedTypeStn=CXStyledBordered.CXRoundedType.OnlyCornered;
        }
        return m_genCtlSelected;
      }
    }
    /// <summary>
    /// ShowPageMenu and TabClosingMode are set as both the standard and the current value, while
    /// the visual settings below set only the standard ones. SetDepStnTabStn has to follow the
    /// assignment of the field because it reads that field.
    /// </summary>
    public CXTabControlStyle StnTabControlStyle {
      get {
        if (m_stnTabControlStyle==null) {
          m_stnTabControlStyle=new CXTabControlStyle(m_theme);
          m_stnTabControlStyle.ShowPageMenuStn=true;
          m_stnTabControlStyle.ShowPageMenu=m_stnTabControlStyle.ShowPageMenuStn;
          m_stnTabControlStyle.TabClosingModeStn=TabClosingMode.TabLabel;
          m_stnTabControlStyle.TabClosingMode=m_stnTabControlStyle.TabClosingModeStn;
          SetDepStnTabStn();
          m_stnTabControlStyle.TabLabelStyle.VisualStyleStn=CXVisualControlStyle.ContWarped;
          m_stnTabControlStyle.TabLabelStyle.PercentageStn=10;
          m_stnTabControlStyle.TabLabelStyleCurr.VisualStyleStn=CXVisualControlStyle.Shaded;
          m_stnTabControlStyle.TabLabelStyleCurr.PercentageStn=8;
          m_stnTabControlStyle.ControlStyle.VisualStyleStn=CXVisualControlStyle.LinearDarker;
          m_stnTabControlStyle.ControlStyle.PercentageStn=4;
          m_stnTabControlStyle.ControlStyle.AngleStn=180f;
          m_stnTabControlStyle.ControlBoxDimmPercStn=30;
          m_stnTabControlStyle.RoundedIntensStn=CXStyledBordered.CXRoundedIntens.Weak;
        }
        return m_stnTabControlStyle;
      }
    }
    /// <summary>
    /// BoldFontForCurrTabLabel is set as both the standard and the current value, and both control
    /// areas are flat at 0 percent. The standard box dimming is 60, twice the 30 used by the other
    /// tab style.
    /// </summary>
    public CXTabControlStyle TWinTabControlStyle {
      get {
        if (m_tileWinTabControlStyle==null) {
          m_tileWinTabControlStyle=new CXTabControlStyle(m_theme);
          m_tileWinTabControlStyle.BoldFontForCurrTabLabelStn=true;
          m_tileWinTabControlStyle.BoldFontForCurrTabLabel=m_tileWinTabControlStyle.BoldFontForCurrTabLabelStn;
          SetDepTileWinTabStn();
          m_tileWinTabControlStyle.ControlStyle.VisualStyleStn=CXVisualControlStyle.Flat;
          m_tileWinTabControlStyle.ControlStyle.PercentageStn=0;
          m_tileWinTabControlStyle.ControlStyleHighlight.VisualStyleStn=CXVisualControlStyle.Flat;
          m_tileWinTabControlStyle.ControlStyleHighlight.PercentageStn=0;
          m_tileWinTabControlStyle.ControlBoxDimmPercStn=60;
        }
        return m_tileWinTabControlStyle;
      }
    }
    /// <summary>
    /// Chosen by OS release: Windows 2000 gives Warped, XP and Server 2003 give XWarped, and Vista
    /// through 8.1 give Shiny. Any other release gives Shiny when OSVersionIsXPOrNewer holds,
    /// otherwise Flat.
    /// </summary>
    private CXVisualControlStyle StnTileWinHighLightVisualStyle {
      get {
        CXVisualControlStyle res=CXVisualControlStyle.Flat;
        switch(CXEnvironment.OSMainRelease) {
          case CXEnvironment.OSMainVersion.Windows2000:
            res=CXVisualControlStyle.Warped;
            break;
          case CXEnvironment.OSMainVersion.WindowsXP:
          case CXEnvironment.OSMainVersion.WindowsServer2003:
            res=CXVisualControlStyle.XWarped;
            break;
          case CXEnvironment.OSMainVersion.WindowsVista:
          case CXEnvironment.OSMainVersion.Windows7:
          case CXEnvironment.OSMainVersion.Windows8:
          case CXEnvironment.OSMainVersion.Windows8_1:
            res=CXVisualControlStyle.Shiny;
            break;
          default:if (CXEnvironment.OSVersionIsXPOrNewer) res=CXVisualControlStyle.Shiny;
            break;
        }
        return res;
      }
    }
    /// <summary>
    /// The percentage paired with the style above, chosen by the same cases: 55, 30 and 20, and for
    /// other releases 20 when XP or newer, otherwise 0. On Windows 7, for example, the pair is
    /// Shiny at 20.
    /// </summary>
    private int StnTileWinHighLightVisualStylePerc {
      get {
        int res=0;
        switch(CXEnvironment.OSMainRelease) {
          case CXEnvironment.OSMainVersion.Windows2000:
            res=55;
            break;
          case CXEnvironment.OSMainVersion.WindowsXP:
          case CXEnvironment.OSMainVersion.WindowsServer2003:
            res=30;
            break;
          case CXEnvironment.OSMainVersion.WindowsVista:
          case CXEnvironment.OSMainVersion.Windows7:
          case CXEnvironment.OSMainVersion.Windows8:
          case CXEnvironment.OSMainVersion.Windows8_1:
            res=20;
            break;
          default:if (CXEnvironment.OSVersionIsXPOrNewer) res=20;
            break;
        }
        return res;
      }
    }
    /// <summary>
    /// Standard start page: HideCmdImages is false and the control box is dimmed by 60 percent.
    /// </summary>
    public CXStartPageStyle StartPageStyle {
      get {
        if (m_startPageStyle==null) {
          m_startPageStyle=new CXStartPageStyle(m_theme);
          m_startPageStyle.HideCmdImagesStn=false;
          m_startPageStyle.ControlBoxDimmPercStn=60;
        }
        return m_startPageStyle;
      }
    }
    /// <summary>
    /// The standard FlatStyle, used by L_Init and ResetToStandards, as the LoadFrom fallback, and
    /// as the SaveTo test for writing the property.
    /// </summary>
    internal FlatStyle StnGenControlStyle {
      get {
        return FlatStyle.System;
      }
    }
    /// <summary>
    /// The setter calls the theme's OnGenControlStyleChanged only when the value really changes.
    /// CoreGenControlStyle below writes the same field without any notification.
    /// </summary>
    public FlatStyle GenControlStyle{
      get {return m_genCtlStyle;}
      set {
        if (m_genCtlStyle!=value) {
          m_genCtlStyle=value;
          m_theme.OnGenControlStyleChanged();
        }
      }
    }
    internal FlatStyle CoreGenControlStyle {
      get {return m_genCtlStyle;}
      set {m_genCtlStyle=value;}
    }
    /// <summary>
    /// Copies the current FlatStyle onto the control once. A later change of GenControlStyle
    /// reaches the control only if this is called again; the same holds for the two overloads
    /// below.
    /// </summary>
    public void SetWinStyle(Button aButton) {
      aButton.FlatStyle=m_genCtlStyle;
    }
    public void SetWinStyle(CheckBox aCheckBox) {
      aCheckBox.FlatStyle=m_genCtlStyle;
    }
    public void SetWinStyle(ComboBox aComboBox) {
      aComboBox.FlatStyle=m_genCtlStyle;
    }
    /// <summary>
    /// Reads every style on both objects through the getters, so any missing style is built on both
    /// sides before the copy. The FlatStyle is assigned directly, so OnGenControlStyleChanged is
    /// not raised.
    /// </summary>
    public void CopyFrom(CXStyledElements aSourceStyledElements) {
      XMLElementTypeHot.CopyFrom(aSourceStyledElements.XMLElementTypeHot);
      XMLElementTypeHotSelected.CopyFrom(aSourceStyledElements.XMLElementTypeHotSelected);
      XMLElementTypeSelected.CopyFrom(aSourceStyledElements.XMLElementTypeSelected);
      XMLElementTypeSelectedFocused.CopyFrom(aSourceStyledElements.XMLElementTypeSelectedFocused);
      XMLElementTypeEdit.CopyFrom(aSourceStyledElements.XMLElementTypeEdit);
      GenCtlSelected.CopyFrom(aSourceStyledElements.GenCtlSelected);
      StnTabControlStyle.CopyFrom(aSourceStyledElements.StnTabControlStyle);
      TWinTabControlStyle.CopyFrom(aSourceStyledElements.TWinTabControlStyle);
      StartPageStyle.CopyFrom(aSourceStyledElements.StartPageStyle);
      m_genCtlStyle=aSourceStyledElements.m_genCtlStyle;
    }
    #endregion
  }
}
