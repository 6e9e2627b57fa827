/*
 * Holds the tool strip menu part of a theme: styled objects for the menu bar and its selected and
 * pressed items, for the drop-down, the image margin and each drop-down item state, plus border
 * and separator colors, a separator gradient setting and a check-margin flag. The constructor runs
 * L_Init, which builds each styled object against the shared theme, assigns its color types, then
 * runs ResetColorDeps and ResetToStandards. LoadFrom and SaveTo map this state to a
 * CXThemeStorageItem as three plain properties and one named sub-item per styled object. CopyFrom
 * copies another menu's state field by field, and L_Dispose releases each child and detaches the
 * theme.
 */
using System.Collections.Generic;

using System.Drawing;
using System.Drawing.Drawing2D;

using Valrozo.CYREZA.Utils;

namespace Valrozo.CYREZA.Theme.ToolStrip
{
    /// <summary>
    /// Each styled member is created in the constructor and stays non-null until L_Dispose. The
    /// public properties return those same instances, so callers change the theme by editing them
    /// in place.
    /// </summary>
    public class CXTSMenu
    {
        #region Private Consts - Storage

        /// <summary>
        /// Sub-item names that SaveTo writes and LoadFrom matches. Each must stay distinct, and
        /// duplicate values would not compile as case labels in the LoadFrom switch.
        /// </summary>
        private const string CYREZA_ITEMNAME_MAIN = "main";
        private const string CYREZA_ITEMNAME_MAINITSEL = "main_itsel";
        private const string CYREZA_ITEMNAME_MAINITPRS = "main_itprs";
        private const string CYREZA_ITEMNAME_DRPDWN = "dropdown";
        private const string CYREZA_ITEMNAME_IMGMARG = "imgmarg";
        private const string CYREZA_ITEMNAME_ITSEL = "itsel";
        private const string CYREZA_ITEMNAME_ITPRS = "itprs";
        private const string CYREZA_ITEMNAME_ITDIS = "itdis";
        private const string CYREZA_ITEMNAME_ITSELDIS = "itseldis";
        private const string CYREZA_ITEMNAME_ITIMGCHK = "itimg_chk";
        private const string CYREZA_ITEMNAME_ITIMGCHKSEL = "itimg_chksel";
        private const string CYREZA_ITEMNAME_ITIMGCHKPRS = "itimg_chkprs";

        /// <summary>
        /// Being const, this default is the same for every theme; only m_showCheckMargin varies per
        /// instance.
        /// </summary>
        private const bool CYREZA_SHOW_CHECKMARGIN = false;

        #endregion

        #region Private Vars

        /// <summary>
        /// Owning theme passed to the constructor. The setters use it for change notification and
        /// ResetColorDeps reads its colors. L_Dispose sets it to null, which also marks the
        /// instance as disposed.
        /// </summary>
        private CXUITheme           m_theme;

        private CXStyledContent     m_main;
        private CXStyledBordered    m_mainItemSelected;
        private CXStyledBordered    m_mainItemPressed;

        private CXStyledContent     m_dropDown;

        private CXStyledContent     m_imageMargin;

        /// <summary>
        /// m_itemSelected and m_itemPressed get the same three color types in L_Init, so they start
        /// out with the same colors.
        /// </summary>
        private CXStyledBordered    m_itemSelected;
        private CXStyledBordered    m_itemPressed;
        private CXStyledBordered    m_itemDisabled;
        private CXStyledBordered    m_itemSelectedDisabled;

        private CXStyledBordered    m_itemImageChecked;
        private CXStyledBordered    m_itemImageCheckedSelected;
        private CXStyledBordered    m_itemImageCheckedPressed;

        /// <summary>
        /// Gets no color type in L_Init; its fallback value comes from the theme through
        /// ResetColorDeps.
        /// </summary>
        private CXUIColor           m_dropDownBorderColor;

        private CXUIColor           m_separatorColor;
        /// <summary>
        /// An int rather than a bool. The shown code only compares, copies and resets it to 0, and
        /// SaveTo and LoadFrom do not store it, so it is kept across CopyFrom but not across a save
        /// and load.
        /// </summary>
        private int                 m_drawSeparatorGradient;

        private bool                m_showCheckMargin;
        #endregion

        #region Constructor and Dispose

        /// <summary>
        /// aTheme must be non-null, because L_Init reads its InstColors through ResetColorDeps.
        /// </summary>
        public CXTSMenu(CXUITheme aTheme)
        {
            m_theme = aTheme;
            L_Init();
        }


        internal void L_Dispose()
        {
            // The first call clears m_theme before disposing the children, so any later call skips
            // this block and does nothing.
            if (m_theme != null)
            {
                m_theme  = null;

                m_main.L_Dispose();
                m_main = null;

                m_mainItemSelected.L_Dispose();
                m_mainItemSelected = null;

                m_mainItemPressed.L_Dispose();
                m_mainItemPressed = null;

                m_dropDown.L_Dispose();
                m_dropDown = null;

                m_imageMargin.L_Dispose();
                m_imageMargin = null;

                m_itemSelected.L_Dispose();
                m_itemSelected = null;

                m_itemPressed.L_Dispose();
                m_itemPressed = null;

                m_itemDisabled.L_Dispose();
                m_itemDisabled = null;

                m_itemSelectedDisabled.L_Dispose();
                m_itemSelectedDisabled = null;

                m_itemImageChecked.L_Dispose();
                m_itemImageChecked = null;

                m_itemImageCheckedSelected.L_Dispose();
                m_itemImageCheckedSelected = null;

                m_itemImageCheckedPressed.L_Dispose();
                m_itemImageCheckedPressed = null;

                // The two colors are owned here as well and are released along with the styled
                // objects.
                m_dropDownBorderColor.L_Dispose();
                m_dropDownBorderColor = null;

                m_separatorColor.L_Dispose();
                m_separatorColor = null;
            }
        }


                #endregion

        #region Private General routines

        /// <summary>
        /// Creates every child before anything reads or resets them. ResetToStandards and the
        /// public properties assume none of these fields is null.
        /// </summary>
        private void L_Init()
        {
            m_main = new CXStyledContent(m_theme, true);

            m_mainItemSelected = new CXStyledBordered(m_theme, true);
            m_mainItemPressed = new CXStyledBordered(m_theme, true);

            m_dropDown = new CXStyledContent(m_theme, true);
            // Only the drop-down, the image margin, the item states and the separator get color
            // types here. The menu bar objects keep whatever their constructor sets.
            m_dropDown.CoreColor.CyrezaType = StnColorType.MenuBack;
            m_dropDown.CoreForeColor.CyrezaType = StnColorType.MenuFore;

            m_imageMargin = new CXStyledContent(m_theme, true);
            m_imageMargin.CoreColor.CyrezaType = StnColorType.ImageMargin;

            m_itemSelected = new CXStyledBordered(m_theme, true);
            m_itemSelected.CoreColor.CyrezaType = StnColorType.ItemSelectedBack;
            m_itemSelected.CoreForeColor.CyrezaType = StnColorType.ItemSelectedFore;
            m_itemSelected.CoreBorderColor.CyrezaType = StnColorType.ItemSelectedBorder;
             
            m_itemPressed = new CXStyledBordered(m_theme, true);
            m_itemPressed.CoreColor.CyrezaType = StnColorType.ItemSelectedBack;
            m_itemPressed.CoreForeColor.CyrezaType = StnColorType.ItemSelectedFore;
            m_itemPressed.CoreBorderColor.CyrezaType = StnColorType.ItemSelectedBorder;

            m_itemDisabled = new CXStyledBordered(m_theme, true);
            m_itemDisabled.CoreColor.CyrezaType = StnColorType.ItemDisBack;
            m_itemDisabled.CoreForeColor.CyrezaType = StnColorType.ItemDisFore;

            m_itemSelectedDisabled = new CXStyledBordered(m_theme, true);
            m_itemSelectedDisabled.CoreColor.CyrezaType = StnColorType.ItemSelectedDisBack;
            m_itemSelectedDisabled.CoreForeColor.CyrezaType = StnColorType.ItemSelectedDisFore;
            m_itemSelectedDisabled.CoreBorderColor.CyrezaType = StnColorType.ItemSelectedBorder;

            m_itemImageChecked = new CXStyledBordered(m_theme, true);
            m_itemImageChecked.CoreColor.CyrezaType = StnColorType.ImageCheckedBack;
            m_itemImageChecked.CoreBorderColor.CyrezaType = StnColorType.ImageCheckedBorder;

            m_itemImageCheckedSelected = new CXStyledBordered(m_theme, true);
            m_itemImageCheckedSelected.CoreColor.CyrezaType = StnColorType.ImageCheckedBack;
            m_itemImageCheckedSelected.CoreForeColor.CyrezaType = StnColorType.ImageSelectedFore;
            m_itemImageCheckedSelected.CoreBorderColor.CyrezaType = StnColorType.ImageCheckedBorder;

            m_itemImageCheckedPressed = new CXStyledBordered(m_theme, true);

            m_dropDownBorderColor = new CXUIColor(m_theme);

            m_separatorColor = new CXUIColor(m_theme);
            m_separatorColor.CyrezaType = StnColorType.MenuSeparator;

            // ResetColorDeps runs first. ResetToStandards then clears only CoreValue on the border
            // color, so the theme-derived ValueCyreza set here survives.
            ResetColorDeps();
            ResetToStandards();
        }


        /// <summary>
        /// Resets each styled object through its own ResetToStandards and clears both color
        /// overrides to Color.Empty. Fields are written directly, so unlike the setters no theme
        /// event is raised from here.
        /// </summary>
        internal void ResetToStandards()
        {
            m_main.ResetToStandards();

            m_mainItemSelected.ResetToStandards();
            m_mainItemPressed.ResetToStandards();

            m_dropDown.ResetToStandards();

            m_imageMargin.ResetToStandards();

            m_itemSelected.ResetToStandards();
            m_itemPressed.ResetToStandards();
            m_itemDisabled.ResetToStandards();
            m_itemSelectedDisabled.ResetToStandards();

            m_itemImageChecked.ResetToStandards();
            m_itemImageCheckedSelected.ResetToStandards();
            m_itemImageCheckedPressed.ResetToStandards();

            m_dropDownBorderColor.CoreValue = Color.Empty;

            m_separatorColor.CoreValue = Color.Empty;
            m_drawSeparatorGradient = 0;
            
            // This resets to the same constant that ShowCheckMarginCyreza returns, so after a
            // reset SaveTo writes no "show_chkmrg" property.
            m_showCheckMargin = CYREZA_SHOW_CHECKMARGIN;

        }

        internal void ResetColorDeps()
        {
            // Copies the current ControlDarkDark value once, at call time, so a later change to
            // that theme color reaches the border only if this runs again. Calling it after
            // L_Dispose fails, since m_theme is then null.
            m_dropDownBorderColor.ValueCyreza = m_theme.InstColors.ControlDarkDark.Value;
        }


        /// <summary>
        /// A null item is ignored. Unknown keys and sub-item names are skipped, and anything absent
        /// keeps its current value, so a caller that wants a clean load resets first. If a name
        /// appears twice, both entries are applied in order and the later one wins for the plain
        /// properties.
        /// </summary>
        internal void LoadFrom(CXThemeStorageItem aStrgItem)
        {
            if (aStrgItem == null) return;

            string itmName;
            foreach (KeyValuePair<string, string> item in aStrgItem.Properties)
            {
                itmName = item.Key;
                switch (itmName)
                {
                    case "ddbrd_col":
                        // The stored text is parsed back with CXColorUtil.GetCxColor, the
                        // counterpart of GetColorValueString in SaveTo, and becomes the override
                        // in CoreValue.
                        m_dropDownBorderColor.CoreValue = CXColorUtil.GetCxColor(item.Value);
                        break;
                    case "sep_col":
                        m_separatorColor.CoreValue = CXColorUtil.GetCxColor(item.Value);
                        break;
                    case "show_chkmrg":
                        // Assigned to the field directly, so loading does not call
                        // OnToolStripStyleChanged the way the ShowCheckMargin setter does.
                        m_showCheckMargin = CXThemeStorageItem.ConvertToBool(item.Value);
                        break;
                }
            }

            // The sub-item names are the CYREZA_ITEMNAME_* constants that SaveTo uses. Renaming
            // one breaks loading of themes that were already saved.
            foreach (CXThemeStorageItem si in aStrgItem.SubItems)
            {
                itmName = si.Name;
                switch(itmName)
                {
                    case CYREZA_ITEMNAME_MAIN:
                        m_main.LoadFrom(si);
                        break;
                    case CYREZA_ITEMNAME_MAINITSEL:
                        m_mainItemSelected.LoadFrom(si);
                        break;
                    case CYREZA_ITEMNAME_MAINITPRS:
                        m_mainItemPressed.LoadFrom(si);
                        break;
                    case CYREZA_ITEMNAME_DRPDWN:
                        m_dropDown.LoadFrom(si);
                        break;
                    case CYREZA_ITEMNAME_IMGMARG:
                        m_imageMargin.LoadFrom(si);
                        break;
                    case CYREZA_ITEMNAME_ITSEL:
                        m_itemSelected.LoadFrom(si);
                        break;
                    case CYREZA_ITEMNAME_ITPRS:
                        m_itemPressed.LoadFrom(si);
                        break;
                    case CYREZA_ITEMNAME_ITDIS:
                        m_itemDisabled.LoadFrom(si);
                        break;
                    case CYREZA_ITEMNAME_ITSELDIS:
                        m_itemSelectedDisabled.LoadFrom(si);
                        break;
                    case CYREZA_ITEMNAME_ITIMGCHK:
                        m_itemImageChecked.LoadFrom(si);
                        break;
                    case CYREZA_ITEMNAME_ITIMGCHKSEL:
                        m_itemImageCheckedSelected.LoadFrom(si);
                        break;
                    case CYREZA_ITEMNAME_ITIMGCHKPRS:
                        m_itemImageCheckedPressed.LoadFrom(si);
                        break;
                }
            }
                                
        }
        /// <summary>
        /// aStrgItem must be non-null, unlike in LoadFrom. For example, with an empty border
        /// override, a separator override set and the check margin turned on, it writes "sep_col"
        /// and "show_chkmrg" and then the twelve sub-items.
        /// </summary>
        internal void SaveTo(CXThemeStorageItem aStrgItem)
        {
            string tmp = null;

            // An empty CoreValue means no override, so nothing is written and a later load leaves
            // the current value in place.
            if (!m_dropDownBorderColor.CoreValue.IsEmpty)
            {
                tmp = CXColorUtil.GetColorValueString(m_dropDownBorderColor.CoreValue, true);
                aStrgItem.AddProperty("ddbrd_col", tmp);
            }

            if (!m_separatorColor.CoreValue.IsEmpty)
            {
                tmp = CXColorUtil.GetColorValueString(m_separatorColor.CoreValue, true);
                aStrgItem.AddProperty("sep_col", tmp);
            }

            // ShowCheckMarginCyreza always returns the constant default, so only a non-default
            // choice is stored. Loading without the key keeps whatever value is current.
            if (m_showCheckMargin != ShowCheckMarginCyreza)
            {
                aStrgItem.AddProperty("show_chkmrg", CXThemeStorageItem.ConvertBool(m_showCheckMargin));
            }



            // All twelve sub-items are always added, whatever their content, in the same order the
            // fields are declared.
            CXThemeStorageItem subItem = aStrgItem.AddSubItem(CYREZA_ITEMNAME_MAIN);
            m_main.SaveTo(subItem);

            subItem = aStrgItem.AddSubItem(CYREZA_ITEMNAME_MAINITSEL);
            m_mainItemSelected.SaveTo(subItem);

            subItem = aStrgItem.AddSubItem(CYREZA_ITEMNAME_MAINITPRS);
            m_mainItemPressed.SaveTo(subItem);

            subItem = aStrgItem.AddSubItem(CYREZA_ITEMNAME_DRPDWN);
            m_dropDown.SaveTo(subItem);

            subItem = aStrgItem.AddSubItem(CYREZA_ITEMNAME_IMGMARG);
            m_imageMargin.SaveTo(subItem);

            subItem = aStrgItem.AddSubItem(CYREZA_ITEMNAME_ITSEL);
            m_itemSelected.SaveTo(subItem);

            subItem = aStrgItem.AddSubItem(CYREZA_ITEMNAME_ITPRS);
            m_itemPressed.SaveTo(subItem);

            subItem = aStrgItem.AddSubItem(CYREZA_ITEMNAME_ITDIS);
            m_itemDisabled.SaveTo(subItem);

            subItem = aStrgItem.AddSubItem(CYREZA_ITEMNAME_ITSELDIS);
            m_itemSelectedDisabled.SaveTo(subItem);

            subItem = aStrgItem.AddSubItem(CYREZA_ITEMNAME_ITIMGCHK);
            m_itemImageChecked.SaveTo(subItem);

            subItem = aStrgItem.AddSubItem(CYREZA_ITEMNAME_ITIMGCHKSEL);
            m_itemImageCheckedSelected.SaveTo(subItem);

            subItem = aStrgItem.AddSubItem(CYREZA_ITEMNAME_ITIMGCHKPRS);
            m_itemImageCheckedPressed.SaveTo(subItem);

        }
        #endregion

        #region Public general Props

        /// <summary>
        /// Like the other styled-object properties, this has no setter and returns the live
        /// instance rather than a copy.
        /// </summary>
        public CXStyledContent Main
        {
            get
            {
                return m_main;
            }
        }

        public CXStyledBordered MainItemSelected
        {
            get
            {
                return m_mainItemSelected;
            }
        }

        public CXStyledBordered MainItemPressed
        {
            get
            {
                return m_mainItemPressed;
            }
        }

        public CXStyledContent DropDown
        {
            get
            {
                return m_dropDown;
            }
        }

        public CXStyledContent ImageMargin
        {
            get
            {
                return m_imageMargin;
            }
        }

        public CXStyledBordered ItemSelected
        {
            get
            {
                return m_itemSelected;
            }
        }

        public CXStyledBordered ItemPressed
        {
            get
            {
                return m_itemPressed;
            }
        }

        public CXStyledBordered ItemDisabled
        {
            get
            {
                return m_itemDisabled;
            }
        }

        public CXStyledBordered ItemSelectedDisabled
        {
            get
            {
                return m_itemSelectedDisabled;
            }
        }

        public CXStyledBordered ItemImageChecked
        {
            get
            {
                return m_itemImageChecked;
            }
        }

        public CXStyledBordered ItemImageCheckedSelected
        {
            get
            {
                return m_itemImageCheckedSelected;
            }
        }

        public CXStyledBordered ItemImageCheckedPressed
        {
            get
            {
                return m_itemImageCheckedPressed;
            }
        }

        /// <summary>
        /// CoreValue holds the saved override, and ValueCyreza holds the fallback taken from the
        /// theme.
        /// </summary>
        public CXUIColor DropDownBorderColor
        {
            get
            {
                return m_dropDownBorderColor;
            }
        }

        public CXUIColor SeparatorColor
        {
            get { return m_separatorColor; }
        }

        /// <summary>
        /// The setter raises FireColorsChangedEvent only when the value really changes; setting 0
        /// while it is already 0 fires nothing.
        /// </summary>
        public int DrawSeparatorGradient
        {
            get
            {
                return m_drawSeparatorGradient;
            }
            set
            {
                if (m_drawSeparatorGradient != value)
                {
                    m_drawSeparatorGradient = value;
                    m_theme.FireColorsChangedEvent();
                }
            }
        }

        /// <summary>
        /// Always returns the constant default. SaveTo compares against it to decide whether to
        /// store the flag.
        /// </summary>
        internal bool ShowCheckMarginCyreza
        {
            get
            {
                return CYREZA_SHOW_CHECKMARGIN;
            }
        }

        /// <summary>
        /// A change here calls OnToolStripStyleChanged rather than the colors event that
        /// DrawSeparatorGradient fires, and only when the new value differs.
        /// </summary>
        public bool ShowCheckMargin
        {
            get
            {
                return m_showCheckMargin;
            }
            set
            {
                if (m_showCheckMargin != value)
                {
                    m_showCheckMargin = value;
                    m_theme.OnToolStripStyleChanged();
                }
            }
        }
        #endregion

        #region Public Routines

        /// <summary>
        /// aSourceTSMenu must be non-null. m_theme is not copied, so this menu stays bound to its
        /// own theme. The private fields of the other instance are read directly, and the two flags
        /// are assigned without calling their setters, so no notification is raised.
        /// </summary>
        public void CopyFrom(CXTSMenu aSourceTSMenu)
        {
            m_main.CopyFrom(aSourceTSMenu.m_main);

            m_mainItemSelected.CopyFrom(aSourceTSMenu.m_mainItemSelected);
            m_mainItemPressed.CopyFrom(aSourceTSMenu.m_mainItemPressed);

            m_dropDown.CopyFrom(aSourceTSMenu.m_dropDown);

            m_imageMargin.CopyFrom(aSourceTSMenu.m_imageMargin);

            m_itemSelected.CopyFrom(aSourceTSMenu.m_itemSelected);
            m_itemPressed.CopyFrom(aSourceTSMenu.m_itemPressed);
            m_itemDisabled.CopyFrom(aSourceTSMenu.m_itemDisabled);
            m_itemSelectedDisabled.CopyFrom(aSourceTSMenu.m_itemSelectedDisabled);

            m_itemImageChecked.CopyFrom(aSourceTSMenu.m_itemImageChecked);
            m_itemImageCheckedSelected.CopyFrom(aSourceTSMenu.m_itemImageCheckedSelected);
            m_itemImageCheckedPressed.CopyFrom(aSourceTSMenu.m_itemImageCheckedPressed);

            m_dropDownBorderColor.CopyFrom(aSourceTSMenu.m_dropDownBorderColor);
            m_separatorColor.CopyFrom(aSourceTSMenu.m_separatorColor);
            m_drawSeparatorGradient = aSourceTSMenu.m_drawSeparatorGradient;

            m_showCheckMargin = aSourceTSMenu.m_showCheckMargin;
        }
        #endregion
    }
}
