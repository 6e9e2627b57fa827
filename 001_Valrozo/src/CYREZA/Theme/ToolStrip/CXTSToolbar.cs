/*
 * Keeps the toolbar part of a UI theme. It holds a content style for the strip, bordered styles
 * for each item state and for the overflow button, a content style for the overflow drop-down,
 * item-group options, the separator color and gradient, and paddings for horizontal and vertical
 * layout. The style objects are created once in the constructor and are then reset, loaded, saved,
 * copied and disposed in place, so references returned by the getters stay valid. LoadFrom and
 * SaveTo map each style to a named storage sub-item and each scalar to a property. Setters notify
 * the theme only when a value actually changes.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;

using Valrozo.CYREZA.Utils;

namespace Valrozo.CYREZA.Theme.ToolStrip {
    public class CXTSToolbar {
        /// <summary>
        /// These names are shared by LoadFrom and SaveTo. Renaming one stops stored themes from
        /// loading into the matching style.
        /// </summary>
        private const string STN_ITEMNAME_TSSTYLE = "tsstyle";
        private const string STN_ITEMNAME_IT = "item";
        private const string STN_ITEMNAME_ITSEL = "itsel";
        private const string STN_ITEMNAME_ITPRS = "itprs";
        private const string STN_ITEMNAME_ITDIS = "itdis";
        private const string STN_ITEMNAME_ITCHK = "itchk";
        private const string STN_ITEMNAME_ITSELCHK = "itselchk";
        private const string STN_ITEMNAME_ITSELDIS = "itseldis";
        private const string STN_ITEMNAME_ITCHKDIS = "itchkdis";
        private const string STN_ITEMNAME_OFBTN = "ofbtn";
        private const string STN_ITEMNAME_OFBTNSEL = "ofbtnsel";
        private const string STN_ITEMNAME_OFBTNPRS = "ofbtnprs";
        private const string STN_ITEMNAME_OFDRPDWN = "ofdrpdwn";

        /// <summary>
        /// These standards are exposed through BuildItemGroupsStn and RoundedIntensStn. SaveTo
        /// skips any value equal to them.
        /// </summary>
        private const bool STN_BUILD_ITGRPS = false;
        private const CXStyledBordered.CXRoundedIntens STN_GRP_RNDINT = CXStyledBordered.CXRoundedIntens.None;

        /// <summary>
        /// This is the upper bound the padding setters accept. Larger values are ignored without
        /// notification.
        /// </summary>
        internal const int STN_MAX_PAD = 10;

        private CXUITheme       m_theme = null;

        // TS -- SyleSet ...
        private CXStyledContent     m_tsStyle = null;
        private CXStyledBordered    m_item = null;
        private CXStyledBordered    m_itemSelected = null;
        private CXStyledBordered    m_itemPressed = null;
        private CXStyledBordered    m_itemDisabled = null;
        private CXStyledBordered    m_itemChecked = null;
        private CXStyledBordered    m_itemSelectedChecked = null;
        private CXStyledBordered    m_itemSelectedDisabled = null;
        private CXStyledBordered    m_itemCheckedDisabled = null;
        private CXStyledBordered    m_overflowBtn = null;
        private CXStyledBordered    m_overflowBtnSelected = null;
        private CXStyledBordered    m_overflowBtnPressed = null;
        private CXStyledContent     m_overflowDropDown = null;

        // TS -- Group ...
        private bool                            m_buildItemGroups = STN_BUILD_ITGRPS;
        private CXStyledBordered.CXRoundedIntens   m_groupRoundIntens = STN_GRP_RNDINT;

        // TS -- Separator ...
        private CXUIColor      m_separatorColor = null;
        /// <summary>
        /// This field is not range-checked, and it is not loaded or saved. It is reset to 0 and
        /// copied by CopyFrom.
        /// </summary>
        private int             m_drawSeparatorGradient = 0;

        // align HORZ ...
        private int m_hAlignVPadStn = 0;
        private int m_hAlignVPad = -1;
        private int m_hAlignHPadStn = 0;
        private int m_hAlignHPad = -1;

        // align VERT ...
        private int m_vAlignVPadStn = 0;
        private int m_vAlignVPad = -1;
        private int m_vAlignHPadStn = 0;
        private int m_vAlignHPad = -1;


        public CXTSToolbar( CXUITheme aTheme ) {
            m_theme = aTheme;
            L_Init();
        }

        /// <summary>
        /// Clearing m_theme first makes a second call do nothing. Every owned style and the
        /// separator color are disposed in turn.
        /// </summary>
        internal void L_Dispose() {
            if ( m_theme != null ) {
                m_theme = null;

                m_tsStyle.L_Dispose();

                m_item.L_Dispose();
                m_itemSelected.L_Dispose();
                m_itemPressed.L_Dispose();
                m_itemDisabled.L_Dispose();
                m_itemChecked.L_Dispose();
                m_itemSelectedChecked.L_Dispose();
                m_itemSelectedDisabled.L_Dispose();
                m_itemCheckedDisabled.L_Dispose();

                m_overflowBtn.L_Dispose();
                m_overflowBtnSelected.L_Dispose();
                m_overflowBtnPressed.L_Dispose();
                m_overflowDropDown.L_Dispose();

                m_separatorColor.L_Dispose();
            }
        }

        /// <summary>
        /// Every object must be created before ResetColorDeps and ResetToStandards run, because
        /// both dereference them.
        /// </summary>
        private void L_Init() {
            // TS -- SyleSet ...
            m_tsStyle               = new CXStyledContent( m_theme, true );

            m_item                  = new CXStyledBordered( m_theme, true );
            m_itemSelected          = new CXStyledBordered( m_theme, true );
            m_itemPressed           = new CXStyledBordered( m_theme, true );
            m_itemDisabled          = new CXStyledBordered( m_theme, true );
            m_itemChecked           = new CXStyledBordered( m_theme, true );
            m_itemSelectedChecked   = new CXStyledBordered( m_theme, true );
            m_itemSelectedDisabled  = new CXStyledBordered( m_theme, true );
            m_itemCheckedDisabled   = new CXStyledBordered( m_theme, true );

            m_overflowBtn           = new CXStyledBordered( m_theme, true );
            m_overflowBtnSelected   = new CXStyledBordered( m_theme, true );
            m_overflowBtnPressed    = new CXStyledBordered( m_theme, true );
            m_overflowDropDown      = new CXStyledContent( m_theme, true );

            // TS -- Separator ...
            m_separatorColor        = new CXUIColor( m_theme );

            // ResetColorDeps fills the separator's ValueCyreza from the theme. ResetToStandards
            // then clears its CoreValue, which is the part that SaveTo writes.
            ResetColorDeps();
            ResetToStandards();
        }

        internal void ResetToStandards() {
            m_tsStyle.ResetToStandards();

            m_item.ResetToStandards();
            m_itemSelected.ResetToStandards();
            m_itemPressed.ResetToStandards();
            m_itemDisabled.ResetToStandards();
            m_itemChecked.ResetToStandards();
            m_itemSelectedChecked.ResetToStandards();
            m_itemSelectedDisabled.ResetToStandards();
            m_itemCheckedDisabled.ResetToStandards();

            m_overflowBtn.ResetToStandards();
            m_overflowBtnSelected.ResetToStandards();
            m_overflowBtnPressed.ResetToStandards();
            m_overflowDropDown.ResetToStandards();

            m_buildItemGroups = STN_BUILD_ITGRPS;
            m_groupRoundIntens = STN_GRP_RNDINT;

            // An empty CoreValue means no separator color is stored, so SaveTo omits sep_col.
            m_separatorColor.CoreValue = Color.Empty;
            m_drawSeparatorGradient = 0;

            // Setting the overrides to -1 makes each padding getter return its Stn value. The Stn
            // values themselves are left unchanged.
            m_hAlignVPad = -1;
            m_hAlignHPad = -1;
            m_vAlignVPad = -1;
            m_vAlignHPad = -1;
        }

        /// <summary>
        /// This reads m_theme.InstColors, so it needs a live theme and must not run after
        /// L_Dispose.
        /// </summary>
        internal void ResetColorDeps() {
            m_separatorColor.ValueCyreza = m_theme.InstColors.ControlDark.Value;
        }

        /// <summary>
        /// Properties are read first and sub-items second, and unknown keys and names are skipped.
        /// Settings that are absent keep their current values, so loading over a modified object
        /// does not restore the standards. No theme notification is raised while loading.
        /// </summary>
        internal void LoadFrom( CXThemeStorageItem aStrgItem ) {
            if ( aStrgItem == null ) return;

            foreach ( KeyValuePair<string,string> aProp in aStrgItem.Properties ) {
                switch ( aProp.Key ) {
                case "sep_col":
                    m_separatorColor.CoreValue = CXColorUtil.GetCxColor( aProp.Value );
                    break;
                case "blditgrps":
                    m_buildItemGroups = CXThemeStorageItem.ConvertToBool( aProp.Value );
                    break;
                case "grp_rndint":
                    // The fallback value passed here is None.
                    m_groupRoundIntens = CXStringUtil.StringToEnum( aProp.Value, CXStyledBordered.CXRoundedIntens.None );
                    break;

                case "halign_vpad":
                    // Unlike the property setters, loaded paddings are not checked against the
                    // range -1 to STN_MAX_PAD.
                    m_hAlignVPad = CXThemeStorageItem.ConvertToInt( aProp.Value );
                    break;
                case "halign_hpad":
                    m_hAlignHPad = CXThemeStorageItem.ConvertToInt( aProp.Value );
                    break;
                case "valign_vpad":
                    m_vAlignVPad = CXThemeStorageItem.ConvertToInt( aProp.Value );
                    break;
                case "valign_hpad":
                    m_vAlignHPad = CXThemeStorageItem.ConvertToInt( aProp.Value );
                    break;

                default:
                    break;
                }
            }

            foreach ( CXThemeStorageItem aSubItem in aStrgItem.SubItems ) {
                switch ( aSubItem.Name ) {
                case STN_ITEMNAME_TSSTYLE:
                    m_tsStyle.LoadFrom( aSubItem );
                    break;

                case STN_ITEMNAME_IT:
                    m_item.LoadFrom( aSubItem );
                    break;
                case STN_ITEMNAME_ITSEL:
                    m_itemSelected.LoadFrom( aSubItem );
                    break;
                case STN_ITEMNAME_ITPRS:
                    m_itemPressed.LoadFrom( aSubItem );
                    break;
                case STN_ITEMNAME_ITDIS:
                    m_itemDisabled.LoadFrom( aSubItem );
                    break;
                case STN_ITEMNAME_ITCHK:
                    m_itemChecked.LoadFrom( aSubItem );
                    break;
                case STN_ITEMNAME_ITSELCHK:
                    m_itemSelectedChecked.LoadFrom( aSubItem );
                    break;
                case STN_ITEMNAME_ITSELDIS:
                    m_itemSelectedDisabled.LoadFrom( aSubItem );
                    break;
                case STN_ITEMNAME_ITCHKDIS:
                    m_itemCheckedDisabled.LoadFrom( aSubItem );
                    break;

                case STN_ITEMNAME_OFBTN:
                    m_overflowBtn.LoadFrom( aSubItem );
                    break;
                case STN_ITEMNAME_OFBTNSEL:
                    m_overflowBtnSelected.LoadFrom( aSubItem );
                    break;
                case STN_ITEMNAME_OFBTNPRS:
                    m_overflowBtnPressed.LoadFrom( aSubItem );
                    break;

                case STN_ITEMNAME_OFDRPDWN:
                    m_overflowDropDown.LoadFrom( aSubItem );
                    break;

                default:
                    break;
                }
            }
        }

        /// <summary>
        /// A scalar is written only when it holds a non-standard value: a non-empty separator
        /// color, changed group settings, or a padding override of 0 or more. A padding of -1 is
        /// omitted, so it loads back as unset; an override of 3, for example, is written as
        /// halign_vpad=3. Every style sub-item is always written, even when it holds standard
        /// values.
        /// </summary>
        internal void SaveTo( CXThemeStorageItem aStrgItem ) {
            string aValStr = null;

            if ( !m_separatorColor.CoreValue.IsEmpty ) {
                aValStr = CXColorUtil.GetColorValueString( m_separatorColor.CoreValue, true );
                aStrgItem.AddProperty( "sep_col", aValStr );
            }

            if ( m_buildItemGroups != this.BuildItemGroupsStn ) aStrgItem.AddProperty( "blditgrps", CXThemeStorageItem.ConvertBool( m_buildItemGroups ) );
            if ( m_groupRoundIntens != this.RoundedIntensStn ) aStrgItem.AddProperty( "grp_rndint", m_groupRoundIntens.ToString() );

            if ( m_hAlignVPad >= 0 ) aStrgItem.AddProperty( "halign_vpad", CXThemeStorageItem.ConvertInt( m_hAlignVPad ) );
            if ( m_hAlignHPad >= 0 ) aStrgItem.AddProperty( "halign_hpad", CXThemeStorageItem.ConvertInt( m_hAlignHPad ) );
            if ( m_vAlignVPad >= 0 ) aStrgItem.AddProperty( "valign_vpad", CXThemeStorageItem.ConvertInt( m_vAlignVPad ) );
            if ( m_vAlignHPad >= 0 ) aStrgItem.AddProperty( "valign_hpad", CXThemeStorageItem.ConvertInt( m_vAlignHPad ) );

            CXThemeStorageItem aSubItem;
            // The sub-item order matches LoadFrom's cases. LoadFrom matches by name, though, so
            // the order does not affect reading.
            aSubItem = aStrgItem.AddSubItem( STN_ITEMNAME_TSSTYLE );
            m_tsStyle.SaveTo( aSubItem );

            aSubItem = aStrgItem.AddSubItem( STN_ITEMNAME_IT );
            m_item.SaveTo( aSubItem );
            aSubItem = aStrgItem.AddSubItem( STN_ITEMNAME_ITSEL );
            m_itemSelected.SaveTo( aSubItem );
            aSubItem = aStrgItem.AddSubItem( STN_ITEMNAME_ITPRS );
            m_itemPressed.SaveTo( aSubItem );
            aSubItem = aStrgItem.AddSubItem( STN_ITEMNAME_ITDIS );
            m_itemDisabled.SaveTo( aSubItem );
            aSubItem = aStrgItem.AddSubItem( STN_ITEMNAME_ITCHK );
            m_itemChecked.SaveTo( aSubItem );
            aSubItem = aStrgItem.AddSubItem( STN_ITEMNAME_ITSELCHK );
            m_itemSelectedChecked.SaveTo( aSubItem );
            aSubItem = aStrgItem.AddSubItem( STN_ITEMNAME_ITSELDIS );
            m_itemSelectedDisabled.SaveTo( aSubItem );
            aSubItem = aStrgItem.AddSubItem( STN_ITEMNAME_ITCHKDIS );
            m_itemCheckedDisabled.SaveTo( aSubItem );

            aSubItem = aStrgItem.AddSubItem( STN_ITEMNAME_OFBTN );
            m_overflowBtn.SaveTo( aSubItem );
            aSubItem = aStrgItem.AddSubItem( STN_ITEMNAME_OFBTNSEL );
            m_overflowBtnSelected.SaveTo( aSubItem );
            aSubItem = aStrgItem.AddSubItem( STN_ITEMNAME_OFBTNPRS );
            m_overflowBtnPressed.SaveTo( aSubItem );
            aSubItem = aStrgItem.AddSubItem( STN_ITEMNAME_OFDRPDWN );
            m_overflowDropDown.SaveTo( aSubItem );
        }


        /// <summary>
        /// The style getters return the owned instances, which callers change in place. These
        /// remain valid until L_Dispose.
        /// </summary>
        public CXStyledContent TSStyle {
            get { return m_tsStyle; }
        }

        public CXStyledBordered Item {
            get { return m_item; }
        }
        public CXStyledBordered ItemSelected {
            get { return m_itemSelected; }
        }
        public CXStyledBordered ItemPressed {
            get { return m_itemPressed; }
        }
        public CXStyledBordered ItemDisabled {
            get { return m_itemDisabled; }
        }
        public CXStyledBordered ItemChecked {
            get { return m_itemChecked; }
        }
        public CXStyledBordered ItemSelectedChecked {
            get { return m_itemSelectedChecked; }
        }
        public CXStyledBordered ItemSelectedDisabled {
            get { return m_itemSelectedDisabled; }
        }
        public CXStyledBordered ItemCheckedDisabled {
            get { return m_itemCheckedDisabled; }
        }

        public CXStyledBordered OverflowButton {
            get { return m_overflowBtn; }
        }
        public CXStyledBordered OverflowButtonSelected {
            get { return m_overflowBtnSelected; }
        }
        public CXStyledBordered OverflowButtonPressed {
            get { return m_overflowBtnPressed; }
        }
        public CXStyledContent OverflowDropDown {
            get { return m_overflowDropDown; }
        }


        internal bool BuildItemGroupsStn {
          get { return STN_BUILD_ITGRPS; }
        }
        /// <summary>
        /// The setter notifies the theme only when the value changes. RoundedIntens follows the
        /// same rule.
        /// </summary>
        public bool BuildItemGroups {
            get { return m_buildItemGroups; }
            set {
              if ( m_buildItemGroups != value ) {
                m_buildItemGroups = value;
                m_theme.OnToolStripStyleChanged();
              }
            }
        }

        internal CXStyledBordered.CXRoundedIntens RoundedIntensStn {
          get { return STN_GRP_RNDINT; }
        }
        public CXStyledBordered.CXRoundedIntens RoundedIntens {
            get { return m_groupRoundIntens; }
            set {
              if ( m_groupRoundIntens != value ) {
                m_groupRoundIntens = value;
                m_theme.OnToolStripStyleChanged();
              }
            }
        }


        public CXUIColor SeparatorColor {
            get { return m_separatorColor; }
        }
        /// <summary>
        /// A gradient change fires the colors-changed event instead of the toolstrip-style event.
        /// </summary>
        public int DrawSeparatorGradient {
            get { return m_drawSeparatorGradient; }
            set {
              if ( m_drawSeparatorGradient != value ) {
                m_drawSeparatorGradient = value;
                m_theme.FireColorsChangedEvent();
              }
            }
        }


        /// <summary>
        /// The Stn setters neither notify the theme nor check the range.
        /// </summary>
        internal int HorizontalVPadStn {
            get { return m_hAlignVPadStn; }
            set { m_hAlignVPadStn = value; }
        }
        /// <summary>
        /// The getter returns the override when it is 0 or more, and the standard otherwise. For
        /// example, with an override of -1 and Stn 2 it returns 2; after setting 4 it returns 4.
        /// The setter accepts -1 to STN_MAX_PAD, where -1 reverts to the standard. Equal or
        /// out-of-range values are ignored without notification.
        /// </summary>
        public int HorizontalVPad {
            get {
                if ( m_hAlignVPad < 0 )
                  return m_hAlignVPadStn;
                else
                  return m_hAlignVPad;
            }
            set {
              if ( m_hAlignVPad != value && value >= -1 && value <= STN_MAX_PAD ) {
                m_hAlignVPad = value;
                m_theme.OnToolStripStyleChanged();
              }
            }
        }
        /// <summary>
        /// The Core getters return the raw override, which is -1 when unset.
        /// </summary>
        internal int CoreHorizontalVPad {
            get { return m_hAlignVPad; }
        }

        internal int HorizontalHPadStn {
            get { return m_hAlignHPadStn; }
            set { m_hAlignHPadStn = value; }
        }
        /// <summary>
        /// This follows the same override, range and notification rules as HorizontalVPad.
        /// </summary>
        public int HorizontalHPad {
            get {
                if ( m_hAlignHPad < 0 )
                  return m_hAlignHPadStn;
                else
                  return m_hAlignHPad;
            }
            set {
              if ( m_hAlignHPad != value && value >= -1 && value <= STN_MAX_PAD ) {
                m_hAlignHPad = value;
                m_theme.OnToolStripStyleChanged();
              }
            }
        }
        internal int CoreHorizontalHPad {
            get { return m_hAlignHPad; }
        }


        internal int VerticalVPadStn {
            get { return m_vAlignVPadStn; }
            set { m_vAlignVPadStn = value; }
        }
        /// <summary>
        /// This follows the same override, range and notification rules as HorizontalVPad, for
        /// vertical layout.
        /// </summary>
        public int VerticalVPad {
            get {
                if ( m_vAlignVPad < 0 )
                  return m_vAlignVPadStn;
                else
                  return m_vAlignVPad;
            }
            set {
              if ( m_vAlignVPad != value && value >= -1 && value <= STN_MAX_PAD ) {
                m_vAlignVPad = value;
                m_theme.OnToolStripStyleChanged();
              }
            }
        }
        internal int CoreVerticalVPad {
            get { return m_vAlignVPad; }
        }

        internal int VerticalHPadStn {
            get { return m_vAlignHPadStn; }
            set { m_vAlignHPadStn = value; }
        }
        /// <summary>
        /// This follows the same override, range and notification rules as HorizontalVPad, for
        /// vertical layout.
        /// </summary>
        public int VerticalHPad {
            get {
                if ( m_vAlignHPad < 0 )
                  return m_vAlignHPadStn;
                else
                  return m_vAlignHPad;
            }
            set {
              if ( m_vAlignHPad != value && value >= -1 && value <= STN_MAX_PAD ) {
                m_vAlignHPad = value;
                m_theme.OnToolStripStyleChanged();
              }
            }
        }
        internal int CoreVerticalHPad {
            get { return m_vAlignHPad; }
        }


        /// <summary>
        /// Values are copied into the existing style objects instead of replacing them, so
        /// references from the getters stay valid. The Stn paddings are copied too, unlike in
        /// ResetToStandards. No theme notification is raised.
        /// </summary>
        public void CopyFrom( CXTSToolbar aSourceTSToolbar ) {
            m_tsStyle.CopyFrom( aSourceTSToolbar.m_tsStyle );

            m_item.CopyFrom( aSourceTSToolbar.m_item );
            m_itemSelected.CopyFrom( aSourceTSToolbar.m_itemSelected );
            m_itemPressed.CopyFrom( aSourceTSToolbar.m_itemPressed );
            m_itemDisabled.CopyFrom( aSourceTSToolbar.m_itemDisabled );
            m_itemChecked.CopyFrom( aSourceTSToolbar.m_itemChecked );
            m_itemSelectedChecked.CopyFrom( aSourceTSToolbar.m_itemSelectedChecked );
            m_itemSelectedDisabled.CopyFrom( aSourceTSToolbar.m_itemSelectedDisabled );
            m_itemCheckedDisabled.CopyFrom( aSourceTSToolbar.m_itemCheckedDisabled );

            m_overflowBtn.CopyFrom( aSourceTSToolbar.m_overflowBtn );
            m_overflowBtnSelected.CopyFrom( aSourceTSToolbar.m_overflowBtnSelected );
            m_overflowBtnPressed.CopyFrom( aSourceTSToolbar.m_overflowBtnPressed );
            m_overflowDropDown.CopyFrom( aSourceTSToolbar.m_overflowDropDown );

            m_buildItemGroups       = aSourceTSToolbar.m_buildItemGroups;
            m_groupRoundIntens      = aSourceTSToolbar.m_groupRoundIntens;

            m_separatorColor.CopyFrom( aSourceTSToolbar.m_separatorColor );
            m_drawSeparatorGradient = aSourceTSToolbar.m_drawSeparatorGradient;

            m_hAlignVPadStn = aSourceTSToolbar.m_hAlignVPadStn;
            m_hAlignVPad = aSourceTSToolbar.m_hAlignVPad;
            m_hAlignHPadStn = aSourceTSToolbar.m_hAlignHPadStn;
            m_hAlignHPad = aSourceTSToolbar.m_hAlignHPad;

            m_vAlignVPadStn = aSourceTSToolbar.m_vAlignVPadStn;
            m_vAlignVPad = aSourceTSToolbar.m_vAlignVPad;
            m_vAlignHPadStn = aSourceTSToolbar.m_vAlignHPadStn;
            m_vAlignHPad = aSourceTSToolbar.m_vAlignHPad;
        }
    }
}
