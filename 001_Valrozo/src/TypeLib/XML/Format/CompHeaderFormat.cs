/*
 * Supplies a component header's font, background color and foreground color, taking them lazily
 * from the component's title or detail format spec, depending on the header type given at
 * construction. Each value is looked up on its first request and cached in the base CompFormat, so
 * later calls return it even when a different component is passed. L_Reset clears the color flags
 * so the colors are looked up again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Valrozo.Model;

namespace Valrozo.TypeLib.XML.Format {
    /// <summary>
    /// Object that subsumes color and font settings of component header with respect
    /// to a formatset defined in the ico file.
    /// </summary>
    public class CompHeaderFormat : CompFormat {

        public CompHeaderFormat (CompFormatSet aUIFormats, HeaderType aHdrType) : base (aUIFormats) {
            m_hdrType = aHdrType;
            L_Init ();
        }


        public override void L_Dispose () {

            base.L_Dispose();
        }

        private void L_Init () {
            m_searchedBackColor = false;
            m_searchedForeColor = false;
        }
        internal override void L_Reset () {

            base.L_Reset();
            L_Init ();
            return;
        }


        #region header font, back- and forecolor



        /// <summary>
        /// Returns font object as configured for a component
        /// </summary>
        public Font GetFont (Component aComp) {
            
            // The font cache uses a null FormatFont as its marker; GetNewFont is called only on
            // that first miss.
            if (FormatFont == null) {
                Font xFont = GetHeaderFormatSpec (aComp).GetNewFont (aComp);
                SetFont (xFont, true);
            }
            return FormatFont;
        }

        /// <summary>
        /// Returns backcolor for aComp.
        /// </summary>
        public Color GetBackColor (Component aComp) {
            // Colors use a flag instead of a null check because Color is a value type, so any
            // looked-up color, including Color.Empty, counts as found.
            if (!m_searchedBackColor) {
                CompHeaderFormatSpec xSpec = GetHeaderFormatSpec (aComp);
                this.BackColor = xSpec.GetBackColor (aComp, aComp);
                m_searchedBackColor = true;
            }
            return BackColor;
        }

        /// <summary>
        /// Returns forecolor for aComp.
        /// </summary>
        public Color GetForeColor (Component aComp) {
            if (!m_searchedForeColor) {
                CompHeaderFormatSpec xSpec = GetHeaderFormatSpec (aComp);
                this.ForeColor = xSpec.GetForeColor (aComp, aComp);
                m_searchedForeColor = true;
            }
            return ForeColor;
        }

        private CompHeaderFormatSpec GetHeaderFormatSpec (Component aComp) {
            CompHeaderFormatSpec xSpec;
            // Title gets TitleFormatSpec; the only other type, Detail, gets DetailFormatSpec.
            if (m_hdrType == HeaderType.Title) {
                xSpec = aComp.UIFormatSpecs.TitleFormatSpec;
            } else {
                xSpec = aComp.UIFormatSpecs.DetailFormatSpec;
            }
            return xSpec;
        }

        #endregion

        #region props

        public enum HeaderType { Title, 
                                 Detail};

        #endregion

        #region fields

        HeaderType m_hdrType;

        bool m_searchedBackColor;
        bool m_searchedForeColor;
        #endregion
    }
}
