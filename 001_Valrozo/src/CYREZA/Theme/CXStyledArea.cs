using System;
using System.Collections.Generic;
using Valrozo.CYREZA.Utils;
using System.Drawing;
using System.Windows.Forms;

namespace Valrozo.CYREZA.Theme
{
    /// <summary>
    /// Valrozo.STN.Theme.CXStyledArea provides the color layout and some additional 
    /// coloring features like background color or/and foreground color. 
    /// </summary>
    public class CXStyledArea
    {
        /// <summary>
        /// Entry point reference to theme instance.
        /// </summary>
        private CXUITheme m_theme;
        /// <summary>
        /// Each value exists twice: the *Stn field is the standard, and the plain field is the
        /// override. "No override" is marked by None, Empty or a negative number.
        /// </summary>
        private CXUIColor m_color;
        private CXVisualControlStyle m_visualStyleStn;
        private CXVisualControlStyle m_visualStyle;
        /// <summary>
        /// A negative m_percentage means not set; the Percentage getter then falls back to
        /// m_percentageStn.
        /// </summary>
        private int m_percentageStn;
        private int m_percentage;
        /// <summary>
        /// A negative m_angle means not set, so 0 is a valid override, while -1 falls back to the
        /// standard 90.
        /// </summary>
        private float m_angleStn;
        private float m_angle;
        /// <summary>
        /// Unlike the other values, the twist is copied from its standard on reset and has no
        /// "unset" marker.
        /// </summary>
        private Boolean m_twistOnVertical;
        private Boolean m_twistOnVerticalStn;

        /**
         * Constructors and disposing this object. 
         * */
        /// <summary>
        /// The constructor sets the overall properties needed to run
        /// the styled area.
        /// </summary>
        public CXStyledArea(CXUITheme aTheme)
        {
            // Without the flag the standards are Gray and Flat.
            L_Init(aTheme, false);
        }
        /// <summary>
        /// The constructors sets the overall properties needed to run
        /// the styled area.
        /// Empty-properties will be set if the withEmptyStns flag is set.
        /// </summary>
        public CXStyledArea(CXUITheme aTheme, Boolean withEmptyStns)
        {
            L_Init(aTheme, withEmptyStns);
        }
        /// <summary>
        /// As this framework is responsible for disposing only, this function
        /// is to replace the Dispose()-method.
        /// </summary>
        internal virtual void L_Dispose()
        {
            // m_theme serves as the "not yet disposed" flag, so a second call does nothing.
            if (m_theme != null)
            {
                m_theme = null;
                m_color.L_Dispose();
                m_color = null;
            }
        }// L_Dispose()

        /// <summary>
        /// Sets the theme reference, the standard values and resets the effective values.
        /// </summary>
        /// <param name="aTheme"></param>
        /// <param name="withEmptyStns"></param>
        private void L_Init(CXUITheme aTheme, Boolean withEmptyStns)
        {
            // Set the referenced theme
            m_theme = aTheme;

            // Create main color object
            m_color = new CXUIColor(m_theme);

            // Now Set the overall standard values
            if (withEmptyStns)
            {
                // With empty standards, a colour that has no override resolves to Color.Empty
                // instead of a default.
                m_color.ValueCyreza = Color.Empty;
            }// if use the empty-standard-pattern
            else
            {
                m_color.ValueCyreza = Color.Gray;
            }

            if (withEmptyStns)
            {
                m_visualStyleStn = CXVisualControlStyle.None;
            }// if use the empty-standard-pattern
            else
            {
                m_visualStyleStn = CXVisualControlStyle.Flat;
            }

            m_percentageStn = 0;
            // The standard gradient angle is 90 degrees.
            m_angleStn = 90;
            m_twistOnVerticalStn = false;

            // Now Reset also the visible value to standard
            InnerResetToStandards();

        }// L_Init()

        /// <summary>
        /// Invoked by the constructor or by the reset-function, resets all internal
        /// values to standard.
        /// </summary>
        private void InnerResetToStandards()
        {
            // Clears only the overrides. The standards set in L_Init stay, so the getters fall
            // back to them.
            m_color.CoreValue = Color.Empty;
            m_visualStyle = CXVisualControlStyle.None;
            // -1 marks "not set"; see the Percentage and Angle getters.
            m_percentage = -1;
            m_angle = -1;
            m_twistOnVertical = m_twistOnVerticalStn;
        }//InnerResetToStandards()

        /// <summary>
        /// Resets all effective values to standard.
        /// </summary>
        internal virtual void ResetToStandards()
        {
            InnerResetToStandards();
        }//ResetToStandards()

        /// <summary>
        /// Invoked by the theme only, it allows the configuration of a CXStyledArea,
        /// or an inherited object.
        /// </summary>
        /// <param name="aStrgItem">The items that has been loaded from file</param>
        internal virtual void LoadFrom(CXThemeStorageItem aStrgItem)
        {
            // A missing item leaves all current values unchanged.
            if (aStrgItem == null)
            {
                return;
            }

            // Keys not listed are ignored, so subclasses can read their own keys from the same
            // item. A value that appears again for the same key overwrites the earlier one.
            foreach (KeyValuePair<string, string> tmpStoPair in aStrgItem.Properties)
            {
                String buf = tmpStoPair.Key;
                if (buf != null)
                {
                    switch (buf)
                    {
                        case "color":
                            m_color.CoreValue = CXColorUtil.GetCxColor(tmpStoPair.Value);
                            break;
                        case "vstyle":
                            // A style name that cannot be parsed becomes None and therefore falls
                            // back to the standard.
                            m_visualStyle = CXStringUtil.StringToEnum<CXVisualControlStyle>(tmpStoPair.Value, CXVisualControlStyle.None);
                            break;
                        case "perc":
                            m_percentage = CXThemeStorageItem.ConvertToInt(tmpStoPair.Value);
                            break;
                        case "angle":
                            m_angle = CXThemeStorageItem.ConvertToFloat(tmpStoPair.Value);
                            break;
                        case "vtwist":
                            m_twistOnVertical = CXThemeStorageItem.ConvertToBool(tmpStoPair.Value);
                            break;
                    }// tests per key
                }// if property key is not null
            }// for each kvp in theme storage

        }//LoadFrom()


        /// <summary>
        /// Invoked by the theme only, it allows the storage of a CXStyledArea into a CXThemeStorageItem object.
        /// The inherited classes are in charge to store related and additional properties.
        /// </summary>
        /// <param name="aStrgItem">The item the properties are stored to</param>
        internal virtual void SaveTo(CXThemeStorageItem aStrgItem)
        {
            string colorVal = null;
            // Only overrides are written. Values that equal the "unset" marker are left out, so
            // reloading falls back to the standards.
            if (!m_color.CoreValue.IsEmpty)
            {
                colorVal = CXColorUtil.GetColorValueString(m_color.CoreValue, true);
                aStrgItem.AddProperty("color", colorVal);
            }

            if (m_visualStyle != CXVisualControlStyle.None)
            {
                aStrgItem.AddProperty("vstyle",
                                      m_visualStyle.ToString());
            }

            if (m_percentage >= 0)
            {
                aStrgItem.AddProperty("perc",
                                      CXThemeStorageItem.ConvertInt(m_percentage));
            }

            // An angle of 0 is still written, since only negative values count as unset.
            if (m_angle >= 0)
            {
                aStrgItem.AddProperty("angle",
                                      CXThemeStorageItem.ConverFloat(m_angle));
            }

            // The twist is written only when it differs from its standard, because it has no
            // "unset" state.
            if (m_twistOnVertical != m_twistOnVerticalStn)
            {
                aStrgItem.AddProperty("vtwist",
                                      CXThemeStorageItem.ConvertBool(m_twistOnVertical));
            }

        }//SaveTo()

        /**
         * Properties and event-handler to a CXStyledArea.
         * */

        /// <summary>
        /// Internal reference to the theme
        /// </summary>
        internal CXUITheme CXTheme
        {
            get { return m_theme; }
        }

        /// <summary>
        /// Provides public access to member controlling access to the value, ValueStn,
        /// and VisualStyle.
        /// </summary>
        public CXUIColor CoreColor
        {
            get { return m_color; }
        }

        /// <summary>
        /// Provides public access to type <code>System.Drawing.Color</code>  value member,
        /// providing automatic standards control.
        /// </summary>
        public Color Color
        {
            get { return m_color.Value; }
            set { m_color.Value = value; }
        }

        /// <summary>
        /// Provides public access to the VisualStylestandards value, not interupting 
        /// the theme events.
        /// </summary>
        public CXVisualControlStyle VisualStyleStn
        {
            get { return m_visualStyleStn; }
            internal set { m_visualStyleStn = value; }
        }

        /// <summary>
        /// Provides public access to the <code> CXVisualControlStyle</code> value, providing automatic standards control.
        /// </summary>
        public CXVisualControlStyle VisualStyle
        {
            get
            {
                // None means no override, so the standard style is returned. This also means an
                // explicit None cannot be stored as an override.
                if (m_visualStyle == CXVisualControlStyle.None)
                {
                    return m_visualStyleStn;
                }
                return m_visualStyle;
            }
            set
            {
                if (m_visualStyle != value)
                {
                    m_visualStyle = value;
                    // Any visible style change notifies the theme. Setting the same value does not
                    // raise an event.
                    m_theme.FireColorsChangedEvent();
                }

            }
        }//VisualStyle

        /// <summary>
        /// Raw override value, None when not set. The internal setter does not raise theme events.
        /// </summary>
        public CXVisualControlStyle CoreVisualStyle
        {
            get { return m_visualStyle; }
            internal set { m_visualStyle = value; }
        }// VisualStyle


        /// <summary>
        /// Provides public access to the Percentage standards value,
        /// not interupting the theme events.
        /// </summary>
        public int PercentageStn
        {
            get { return m_percentageStn; }
            internal set { m_percentageStn = value; }
        }

        /// <summary>
        /// Provides public access to the <code> Percentage</code> value, providing automatic standards control.
        /// </summary>
        public int Percentage
        {
            get
            {
                // Any negative value counts as unset, not only -1.
                if (m_percentage < 0)
                {
                    return m_percentageStn;
                }
                else
                {
                    return m_percentage;
                }
            }
            set
            {
                if (m_percentage != value)
                {
                    m_percentage = value;
                    m_theme.FireColorsChangedEvent();
                }
            }
        }

        /// <summary>
        /// Raw override, negative when not set. It raises no event, unlike Percentage.
        /// </summary>
        public int CorePercentage
        {
            get { return m_percentage; }
            internal set { m_percentage = value; }
        }

        /// <summary>
        /// Provides public access to the Angle standards value,
        /// not interupting the theme events.
        /// </summary>
        public float AngleStn
        {
            get { return m_angleStn; }
            internal set { m_angleStn = value; }
        }

        /// <summary>
        /// Provides public access to the <code>Angle</code> value, providing automatic standards control.
        /// </summary>
        public float Angle
        {
            get
            {
                if (m_angle < 0)
                {
                    return m_angleStn;
                }
                else
                {
                    return m_angle;
                }
            }
            set
            {
                if (m_angle != value)
                {
                    m_angle = value;
                    m_theme.FireColorsChangedEvent();
                }
            }
        }

        /// <summary>
        /// Raw override, negative when not set. It raises no event, unlike Angle.
        /// </summary>
        public float CoreAngle
        {
            get { return m_angle; }
            internal set { m_angle = value; }
        }

        /// <summary>
        /// For vertical layouts with twist enabled, the gradient is turned back by 90 degrees and
        /// kept in 0..360. Example: 30 becomes -60 and then 300.
        /// </summary>
        public float GetAngle(Orientation anOrientation)
        {
            if (m_twistOnVertical &&
                anOrientation == Orientation.Vertical)
            {
                float angle = Angle - 90;
                if (angle < 0)
                {
                    angle += 360;
                }
                return angle;
            }
            return Angle;
        }//GetAngle()

        /// <summary>
        /// Controls whether GetAngle rotates the angle for vertical orientation.
        /// </summary>
        public Boolean TwistOnOrientation
        {
            get { return m_twistOnVertical; }
            set
            {
                if (m_twistOnVertical != value)
                {
                    m_twistOnVertical = value;
                    m_theme.FireColorsChangedEvent();
                }
            }
        }

        /// <summary>
        /// Provides access to the twist standards value,
        /// not interupting the theme events.
        /// </summary>
        internal Boolean TwistOnOrientationStn
        {
            get { return m_twistOnVerticalStn; }
            set { m_twistOnVerticalStn = value; }
        }

        /// <summary>
        /// Provides a simple method applying the color and its properties and flags
        /// to a given graphics canvas and its dimension.
        /// </summary>
        /// <param name="aGrfx"></param>
        /// <param name="aRect"></param>
        public void Paint(Graphics aGrfx, Rectangle aRect)
        {
            // Uses the resolved values, so any value without an override is painted with its
            // standard.
            CXPaintUtil.StyledFillRectangle(aGrfx, this.VisualStyle,
                                                   aRect, this.Color,
                                                  this.Percentage,
                                                  this.Angle);
        }//Paint()

        /// <summary>
        /// For the internal use only, provides a simple way to copy 
        /// the content of a CXStyledArea object to another CXStyledArea object.
        /// Will be extened by inherited classes.
        /// </summary>
        /// <param name="aSource"></param>
        public virtual void CopyFrom(CXStyledArea aSource)
        {
            // Copies overrides and standards alike, including the "unset" markers, so the target
            // resolves exactly like the source. No theme event is raised.
            m_color.CopyFrom(aSource.m_color);
            m_visualStyle = aSource.m_visualStyle;
            m_visualStyleStn = aSource.m_visualStyleStn;
            m_percentage = aSource.m_percentage;
            m_percentageStn = aSource.m_percentageStn;
            m_angle = aSource.m_angle;
            m_angleStn = aSource.m_angleStn;
            m_twistOnVertical = aSource.m_twistOnVertical;
            m_twistOnVerticalStn = aSource.m_twistOnVerticalStn;
        }//CopyFrom()

        /// <summary>
        /// Sets the visual style member value directly, without firing theme events.
        /// Invoked by the theme during caching sessions.
        /// </summary>
        /// <param name="aStyle"></param>
        internal void SetVisualStyle(CXVisualControlStyle aStyle)
        {
            // Bypasses the change check and the event in VisualStyle, so the theme must refresh on
            // its own.
            m_visualStyle = aStyle;
        }

    }//class CXStyledArea
}//ns Valrozo.STN.Theme
