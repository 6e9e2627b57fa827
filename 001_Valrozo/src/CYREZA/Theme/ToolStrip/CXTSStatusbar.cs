/*
 * Keeps the theme's status bar tool strip settings: a nested styled content block, a separator
 * color and a flag for drawing the separator. The constructor stores the theme first and then
 * builds the members, which need it. Building derives the separator color from the theme's
 * ControlDark color and then resets everything to standards. LoadFrom and SaveTo move the settings
 * to and from a theme storage item, and SaveTo writes only what differs from the standards plus
 * the nested "tsstyle" sub-item. Changing DrawSeparator through its setter notifies the theme,
 * while CopyFrom and LoadFrom assign without notifying.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Utils;

namespace Valrozo.CYREZA.Theme.ToolStrip
{
    public class CXTSStatusbar
    {
        /// <summary>
        /// Name of the storage sub-item that holds m_tsStyle; LoadFrom and SaveTo both use it.
        /// </summary>
        private const string STN_ITEMNAME_TSSTYLE = "tsstyle";
        /// <summary>
        /// Standard for m_drawSeparator; SaveTo omits "drawsep" when the flag equals it.
        /// </summary>
        private const Boolean STN_DRAWSEP = true;
        /* m_theme */
        private CXUITheme m_theme;
        /* member properties */
        private CXStyledContent m_tsStyle;
        private CXUIColor m_separatorColor;
        private Boolean m_drawSeparator;

        public CXTSStatusbar(CXUITheme aTheme)
        {
            m_theme = aTheme;
            L_Init();
        }
        internal void L_Dispose() 
        {
            // m_theme doubles as the disposed marker: it is cleared here, so a second call does
            // nothing.
            if (m_theme != null)
            {
                m_theme = null;
                m_tsStyle.L_Dispose();
                m_tsStyle = null;
                m_separatorColor.L_Dispose();
                m_separatorColor = null;
            }
        }
        private void L_Init()
        {
            m_tsStyle = new CXStyledContent(m_theme, true /*aStdIsBackcolorShadow*/);
            m_separatorColor = new CXUIColor(m_theme);
            // ResetColorDeps runs only after both members exist and m_theme is set, since it
            // writes the separator color from the theme's colors.
            ResetColorDeps();
            ResetToStandards();
        }
        /*
         * section-o:internal-functionality
         */
        internal void ResetToStandards()
        {
            m_tsStyle.ResetToStandards();
            // An empty CoreValue marks the separator color as not overridden, so SaveTo skips
            // "sep_col".
            m_separatorColor.CoreValue = Color.Empty;
            m_drawSeparator = STN_DRAWSEP;
        }
        internal void ResetColorDeps()
        {
            m_separatorColor.ValueCyreza = m_theme.InstColors.ControlDark.Value;
        }
        internal void LoadFrom(CXThemeStorageItem aStrgItem)
        {

            // A null item leaves the current settings unchanged.
            if (aStrgItem == null)
            {

                return;
            }
            foreach (KeyValuePair<String, String> kvp in aStrgItem.Properties)
            {
                // Unknown property keys and sub-item names fall through to the default branches
                // and are ignored.
                switch (kvp.Key)
                {
                    case "sep_col":
                        m_separatorColor.CoreValue = CXColorUtil.GetCxColor(kvp.Value);
                        break;
                    case "drawsep":
                        m_drawSeparator = CXThemeStorageItem.ConvertToBool(kvp.Value);
                        break;
                    default:
                        break;
                }
            }
            foreach (CXThemeStorageItem itm in aStrgItem.SubItems)
            {
                switch (itm.Name)
                {
                    case STN_ITEMNAME_TSSTYLE:
                        m_tsStyle.LoadFrom(itm);
                        break;
                    default:
                        break;
                }
            }

        }
        internal void SaveTo(CXThemeStorageItem aStrgItem)
        {
            string strVal = null;
            
            if (!m_separatorColor.CoreValue.IsEmpty)
            {
                strVal = CXColorUtil.GetColorValueString(m_separatorColor.CoreValue, true /*withAlpha*/);
                aStrgItem.AddProperty("sep_col", strVal);
            }
            if (this.m_drawSeparator != STN_DRAWSEP)
            {
                aStrgItem.AddProperty("drawsep", CXThemeStorageItem.ConvertBool(this.m_drawSeparator));
            }
            // The "tsstyle" sub-item is always added, even when the style holds only standards.
            CXThemeStorageItem itm = aStrgItem.AddSubItem(STN_ITEMNAME_TSSTYLE);
            m_tsStyle.SaveTo(itm);
        }
        /*
         * public properties
         */
        public CXStyledContent TSStyle 
        {
            get { return m_tsStyle; }
        }
        public CXUIColor SeparatorColor 
        {
            get { return m_separatorColor; }
        }
        internal Boolean DrawSeparatorStn 
        {
            get { return STN_DRAWSEP; }
        }
        public Boolean DrawSeparator 
        {
            get 
            {
                return m_drawSeparator; 
            }
            set 
            { 
                // The theme is told of a change only when the value actually differs, so setting
                // the same value raises nothing.
                if (m_drawSeparator != value)
                {
                    m_drawSeparator = value;
                    m_theme.OnToolStripStyleChanged();
                }
            } 
        }       
        /*
         * public methods
         */
        public void CopyFrom(CXTSStatusbar aSourceTSStatusbar)
        {
            // Copies values into this instance's own member objects, keeping its references, and
            // raises no change notification.
            m_tsStyle.CopyFrom(aSourceTSStatusbar.m_tsStyle);
            m_separatorColor.CopyFrom(aSourceTSStatusbar.m_separatorColor);
            m_drawSeparator = aSourceTSStatusbar.m_drawSeparator;
        }
    }
}
