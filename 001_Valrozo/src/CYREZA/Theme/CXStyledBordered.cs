using System;
using System.Drawing;
using Valrozo.CYREZA.Utils;

namespace Valrozo.CYREZA.Theme
{
    /// <summary>
    /// Valrozo.STN.Theme.CXStyledBordered provides the color layout and background styling 
    /// features described by CXStyledArea and its content coloring by CXStyledContent
    /// and additional border coloring for otherwise formatting and grouping elements.
    /// </summary>
    public class CXStyledBordered : CXStyledContent
    {
        /// <summary>
        /// Provides the types for rounded contents
        /// </summary>
        public enum CXRoundedType
        {
            /// <summary>
            /// No rounded corner used
            /// </summary>
            None,
            /// <summary>
            /// Each corner rounded
            /// </summary>
            OnlyCornered,
            /// <summary>
            /// Top left and top right rounded
            /// </summary>
            Top,
            /// <summary>
            /// Bottom left and right rounded
            /// </summary>
            Bottom,
            /// <summary>
            /// Left top and left bottom rounded
            /// </summary>
            Left,
            /// <summary>
            /// Right top and right bottom rounded
            /// </summary>
            Right,
            /// <summary>
            /// All corners rounded
            /// </summary>
            All
        }//enum CXRoundedType

        /// <summary>
        /// Lists all types for rounded corners
        /// </summary>
        public enum CXRoundedIntens
        {
            /// <summary>
            /// None
            /// </summary>
            None,
            /// <summary>
            /// A very subtile corner branching
            /// </summary>
            Corner,
            /// <summary>
            /// Around 4 px
            /// </summary>
            Minimal,
            /// <summary>
            /// Around 8 px
            /// </summary>
            Weak,
            /// <summary>
            /// Around 12 px
            /// </summary>
            Light,
            /// <summary>
            /// Around 15 px
            /// </summary>
            Medium,
            /// <summary>
            /// Around 20 px
            /// </summary>
            Heavy,
            /// <summary>
            /// Overall rounded
            /// </summary>
            Full
        }// enum CXRoundedIntens

        /// <summary>
        /// Border colour and rounding each have a standard and an override. None or Empty marks the
        /// override as unset.
        /// </summary>
        private CXUIColor m_cxBorderColor;
        private CXRoundedType m_roundedTypeStn;
        private CXRoundedType m_roundedType;
        private CXRoundedIntens m_roundedIntensStn;
        private CXRoundedIntens m_roundedIntens;

        /**
         * Constructors and disposing this object. 
         * */
        /// <summary>
        /// The constructor sets the overall properties needed to run
        /// the styled border.
        /// </summary>
        public CXStyledBordered(CXUITheme aTheme)
            : base(aTheme)
        {
            L_Init(false);
        }
        /// <summary>
        /// The constructors sets the overall properties needed to run
        /// the styled border.
        /// Empty-properties will be set if the withEmptyStns flag is set.
        /// </summary>
        public CXStyledBordered(CXUITheme aTheme, Boolean withEmptyStns)
            : base(aTheme, withEmptyStns)
        {
            // The same flag reaches all three levels, so every standard follows one pattern.
            L_Init(withEmptyStns);
        }//CXStyledBordered()

        /// <summary>
        /// As this framework is responsible for disposing only, this function
        /// is to replace the Dispose()-method.
        /// </summary>
        internal override void L_Dispose()
        {
            // Must be checked before base.L_Dispose, which clears the theme through the base
            // class.
            if (CXTheme != null)
            {
                base.L_Dispose();
                m_cxBorderColor.L_Dispose();
                m_cxBorderColor = null;
            }
        }// L_Dispose()

        /// <summary>
        /// Initialized the overall standards and also the effective values,
        /// resetting the colors to standards.
        /// </summary>
        /// <param name="withEmptyStns">Sets empty standards if true</param>
        private void L_Init(Boolean withEmptyStns)
        {
            // Create main color object
            m_cxBorderColor = new CXUIColor(CXTheme);

            if (withEmptyStns)
            {
                m_cxBorderColor.ValueCyreza = Color.Empty;
            }// if use the empty-standard-pattern
            else
            {
                m_cxBorderColor.ValueCyreza = Color.LightGray;
            }

            // Without empty standards the corners are rounded Medium by default.
            if (withEmptyStns)
            {
                m_roundedTypeStn = CXRoundedType.None;
            }// if use the empty-standard-pattern
            else
            {
                m_roundedTypeStn = CXRoundedType.OnlyCornered;
            }

            if (withEmptyStns)
            {
                m_roundedIntensStn = CXRoundedIntens.None;
            }// if use the empty-standard-pattern
            else
            {
                m_roundedIntensStn = CXRoundedIntens.Medium;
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
            m_cxBorderColor.CoreValue = Color.Empty;
            // None means "unset", so RoundedType and RoundedIntens fall back to their standards
            // after a reset.
            m_roundedType = CXRoundedType.None;
            m_roundedIntens = CXRoundedIntens.None;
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
            // The base classes read their keys first; this level reads only the border keys.
            base.LoadFrom(aStrgItem);
            foreach (System.Collections.Generic.KeyValuePair<string, string> tmpStoPair in aStrgItem.Properties)
            {
                String buf = tmpStoPair.Key;
                if (buf != null)
                {
                    switch (buf)
                    {
                        case "bordercolor":
                            m_cxBorderColor.CoreValue = CXColorUtil.GetCxColor(tmpStoPair.Value);
                            break;
                        case "rndtype":
                            // Names that cannot be parsed become None and therefore resolve to the
                            // standard.
                            m_roundedType = CXStringUtil.StringToEnum<CXRoundedType>(tmpStoPair.Value, CXRoundedType.None);
                            break;
                        case "rndintens":
                            m_roundedIntens = CXStringUtil.StringToEnum<CXRoundedIntens>(tmpStoPair.Value, CXRoundedIntens.None);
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
            if (!m_cxBorderColor.CoreValue.IsEmpty)
            {
                colorVal = CXColorUtil.GetColorValueString(m_cxBorderColor.CoreValue, true);
                aStrgItem.AddProperty("bordercolor", colorVal);
            }
            // Only overrides are written, so reloading keeps the standards for everything else.
            if (m_roundedType != CXRoundedType.None)
            {
                aStrgItem.AddProperty("rndtype", m_roundedType.ToString());
            }
            if (m_roundedIntens != CXRoundedIntens.None)
            {
                aStrgItem.AddProperty("rndintens", m_roundedIntens.ToString());
            }
        }//SaveTo()

        /**
         * Properties and event-handler to a CXStyledBordered.
         * */
        /// <summary>
        /// Provides public access to member controlling access to 
        /// CoreValue and ValueStn of the border color.
        /// </summary>
        public CXUIColor CoreBorderColor
        {
            get { return m_cxBorderColor; }
        }

        /// <summary>
        /// Provides public access to type <code> System.Drawing.Color</code>  value member,
        /// providing automatic standards control.
        /// </summary>
        public Color BorderColor
        {
            get { return m_cxBorderColor.Value; }
            set { m_cxBorderColor.Value = value; }
        }

        /// <summary>
        /// Provides public access to the RoundedType standards value,
        /// not interupting the theme events.
        /// </summary>
        public CXRoundedType RoundedTypeStn
        {
            get { return m_roundedTypeStn; }
            internal set { m_roundedTypeStn = value; }
        }

        /// <summary>
        /// Provides public access to the <code> CXRoundedType</code> value, providing automatic standards control.
        /// </summary>
        public CXRoundedType RoundedType
        {
            get
            {
                // An explicit None override cannot be stored here; it always resolves to the
                // standard.
                if (m_roundedType == CXRoundedType.None)
                {
                    return m_roundedTypeStn;
                }
                return m_roundedType;
            }
            set
            {
                if (m_roundedType != value)
                {
                    m_roundedType = value;
                    // Rounding changes notify the theme through its tool strip path, not through
                    // the colour event used by the base class.
                    CXTheme.OnToolStripStyleChanged();
                }

            }
        }//RoundedType

        /// <summary>
        /// Provides public access to the CXRoundedType value.
        /// </summary>
        public CXRoundedType CoreRoundedType
        {
            get { return m_roundedType; }
            internal set { m_roundedType = value; }
        }

        /// <summary>
        /// Provides public access to the RoundedIntens standards value,
        /// not interupting the theme events.
        /// </summary>
        public CXRoundedIntens RoundedIntensStn
        {
            get { return m_roundedIntensStn; }
            internal set { m_roundedIntensStn = value; }
        }

        /// <summary>
        /// Provides public access to the <code>CXRoundedIntens</code> value, providing automatic standards control.
        /// </summary>
        public CXRoundedIntens RoundedIntens
        {
            get
            {
                if (m_roundedIntens == CXRoundedIntens.None)
                {
                    return m_roundedIntensStn;
                }
                return m_roundedIntens;
            }
            set
            {
                if (m_roundedIntens != value)
                {
                    m_roundedIntens = value;
                    CXTheme.OnToolStripStyleChanged();
                }
            }
        }

        /// <summary>
        /// Provides public access to the CXRoundedIntens value.
        /// </summary>
        public CXRoundedIntens CoreRoundedIntens
        {
            get { return m_roundedIntens; }
            internal set { m_roundedIntens = value; }
        }

        /// <summary>
        /// For the internal use only, provides a simple way to copy 
        /// the content of a CXStyledArea object to another CXStyledArea object.
        /// Will be extened by inherited classes.
        /// </summary>
        /// <param name="aSource"></param>
        public override void CopyFrom(CXStyledArea aSource)
        {
            base.CopyFrom(aSource);
            // Border values are copied only when the source is also a bordered style.
            CXStyledBordered tmpBorderdSource = aSource as CXStyledBordered;
            if (tmpBorderdSource != null)
            {
                CopyBorderFrom(tmpBorderdSource);
            }
        }//CopyFrom()

        /// <summary>
        /// The CXStyledArea only used to copy the colors.
        /// Additional copy of the rounded-type is required
        /// for some editor and colordialog facilities.
        /// </summary>
        /// <param name="aSource"></param>
        public void CopyBorderFrom(CXStyledBordered aSource)
        {
            // Copies overrides and standards without raising theme events.
            m_cxBorderColor.CopyFrom(aSource.m_cxBorderColor);
            m_roundedType = aSource.m_roundedType;
            m_roundedTypeStn = aSource.m_roundedTypeStn;
            m_roundedIntens = aSource.m_roundedIntens;
            m_roundedIntensStn = aSource.m_roundedIntensStn;
        }//CopyBorderFrom()

    }//class CXStyledBordered
}//ns Valrozo.STN.Theme
