using System;
using System.Collections.Generic;
using System.Drawing;
using Valrozo.CYREZA.Utils;

namespace Valrozo.CYREZA.Theme
{
    /// <summary>
    /// Valrozo.STN.Theme.CXStyledContent extends the CXStyledArea 
    /// by a foreground color for the content.
    /// </summary>
    public class CXStyledContent : CXStyledArea
    {
        /// <summary>
        /// Fore colour with its own standard and override, resolved like the base colour.
        /// </summary>
        private CXUIColor m_cxForeColor;

        /**
         * Constructors and disposing this object. 
         * */
        /// <summary>
        /// The constructor sets the overall properties needed to run
        /// the styled content.
        /// </summary>
        public CXStyledContent(CXUITheme aTheme)
            : base(aTheme)
        {
            // Runs after the base constructor has set the theme, because CXTheme is needed to
            // create the colour.
            L_Init(false);
        }
        /// <summary>
        /// The constructors sets the overall properties needed to run
        /// the styled content.
        /// Empty-properties will be set if the withEmptyStns flag is set.
        /// </summary>
        public CXStyledContent(CXUITheme aTheme, Boolean withEmptyStns)
            : base(aTheme, withEmptyStns)
        {
            // The flag is passed to both levels so that the base and the fore colour use the same
            // standard pattern.
            L_Init(withEmptyStns);
        }//CXStyledContent()

        /// <summary>
        /// As this framework is responsible for disposing only, this function
        /// is to replace the Dispose()-method.
        /// </summary>
        internal override void L_Dispose()
        {
            // Checked before base.L_Dispose clears the theme. Checking afterwards would always
            // skip this block.
            if (CXTheme != null)
            {
                base.L_Dispose();
                m_cxForeColor.L_Dispose();
                m_cxForeColor = null;
            }
        }// L_Dispose()

        /// <summary>
        /// Initializes the standards and resets the effective values.
        /// </summary>
        /// <param name="withEmptyStns"></param>
        private void L_Init(Boolean withEmptyStns)
        {
            // Create fore color object
            m_cxForeColor = new CXUIColor(CXTheme);

            if (withEmptyStns)
            {
                m_cxForeColor.ValueCyreza = Color.Empty;
            }// if use the empty-standard-pattern
            else
            {
                // Without the flag the standard fore colour is Black.
                m_cxForeColor.ValueCyreza = Color.Black;
            }

            // Now Reset also the visible value to standard
            InnerResetToStandards();

        }//L_Init()

        /// <summary>
        /// Invoked by the constructor or by the reset-method,
        /// resets all internal values to standard.
        /// </summary>
        private void InnerResetToStandards()
        {
            // Private and not virtual, so the base constructor's reset does not reach it. That is
            // why L_Init and ResetToStandards call it themselves.
            m_cxForeColor.CoreValue = Color.Empty;
        }//InnerResetToStandards()

        /// <summary>
        /// Resets all effective values to standard.
        /// </summary>
        internal override void ResetToStandards()
        {
            base.ResetToStandards();
            InnerResetToStandards();
        }//ResetToStandards()

        /// <summary>
        /// Invoked by the theme only
        /// </summary>
        internal override void LoadFrom(CXThemeStorageItem aStrgItem)
        {
            if (aStrgItem == null)
            {
                return;
            }
            // The base reads its keys first. Then this level reads only "forecolor" from the same
            // properties.
            base.LoadFrom(aStrgItem);
            foreach (KeyValuePair<string, string> tmpStoPair in aStrgItem.Properties)
            {
                String buf = tmpStoPair.Key;
                if (buf != null)
                {
                    switch (buf)
                    {
                        case "forecolor":
                            m_cxForeColor.CoreValue = CXColorUtil.GetCxColor(tmpStoPair.Value);
                            break;
                    }// tests per key
                }// if property key is not null
            }// for each kvp in theme storage

        }//LoadFrom()

        /// <summary>
        /// Invoked by the theme only
        /// </summary>
        internal override void SaveTo(CXThemeStorageItem aStrgItem)
        {
            base.SaveTo(aStrgItem);
            string colorVal = null;
            // An empty override is left out, so reloading falls back to the standard.
            if (!m_cxForeColor.CoreValue.IsEmpty)
            {
                colorVal = CXColorUtil.GetColorValueString(m_cxForeColor.CoreValue, true);
                aStrgItem.AddProperty("forecolor", colorVal);
            }
        }//SaveTo()

        /// <summary>
        /// Provides public access to member controlling access to 
        /// CoreValue and ValueStn of the fore color.
        /// </summary>
        public CXUIColor CoreForeColor
        {
            get { return m_cxForeColor; }
        }

        /// <summary>
        /// Provides public access to type <code> System.Drawing.Color</code>  value member,
        /// providing automatic standards control.
        /// </summary>
        public Color ForeColor
        {
            get { return m_cxForeColor.Value; }
            set { m_cxForeColor.Value = value; }
        }

        /// <summary>
        /// For the internal use only, provides a simple way to copy 
        /// the content of a CXStyledArea object to another CXStyledArea object.
        /// </summary>
        /// <param name="aSource"></param>
        public override void CopyFrom(CXStyledArea aSource)
        {
            base.CopyFrom(aSource);
            // Sources that are plain CXStyledArea objects copy only the base values and leave the
            // fore colour unchanged.
            CXStyledContent tmpContentSource = aSource as CXStyledContent;
            if (tmpContentSource != null)
            {
                m_cxForeColor.CopyFrom(tmpContentSource.m_cxForeColor);
            }
        }//CopyFrom()

    }//class CXStyledContent
}//ns Valrozo.STN.Theme
