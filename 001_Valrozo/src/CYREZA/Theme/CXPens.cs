/*
 * Hands out shared GDI+ pens for the colors of the UI theme, each created on first access from
 * CXUITheme and then kept in its own field. Every property runs the same null check, so the theme
 * color is read only once per pen until Clear runs. Clear disposes every pen created so far and
 * sets its field back to null. The next property access then builds a fresh pen from the theme
 * colors current at that moment. Pens fetched before a Clear are disposed by it, so callers should
 * read the property each time they draw instead of keeping the pen.
 */
using System.Drawing;

namespace Valrozo.CYREZA.Theme
{
    /// <summary>
    /// Zwischengespeicherte Stifte zu den Farben des UI-Themes
    /// </summary>
    public class CXPens
    {
        /// <summary>
        /// There is one cache slot per property. Null means the pen has not been created yet or was
        /// released by L_Dispose, and only the matching getter assigns a new pen to it.
        /// </summary>
        private Pen m_control;
        private Pen m_controlDark;
        private Pen m_controlLightLight;
        private Pen m_highlightText;
        private Pen m_highlight;
        private Pen m_subWinFrame;
        private Pen m_menuSeparator;
        private Pen m_controlMinWin;
        private Pen m_controlLittleWin;
        private Pen m_controlLittleControlDark;
        private Pen m_winTextNormal;
        private Pen m_winTextDisabled;
        private Pen m_winMinWinText;
        private Pen m_toolWinMinText;
        private Pen m_suppWinDimmedText;
        private Pen m_highlightMinWin;
        private Pen m_newsTableHotCellBorder;
        private Pen m_xmlElementTypeHot;
        private Pen m_xmlElementTypeHotSelected;


        /// <summary>
        /// Allgemeiner Kontrollelementhintergrund
        /// </summary>
        public Pen Control
        {
            // Lazy getter: the first call reads the theme color and creates the pen, and later
            // calls return the same instance. A caller that disposes the returned pen leaves this
            // field holding a disposed pen, which the getter keeps returning until Clear.
            get
            {
                if (m_control == null)
                {
                    // The color is read when the property is first accessed, not when CXPens is
                    // constructed, so a theme change before the first access is still picked up.
                    m_control = new Pen(CXUITheme.Colors.Control.Value);
                }
                return m_control;
            }
        }
        /// <summary>
        /// Allgemeiner Kontrollelementschatten
        /// </summary>
        public Pen ControlDark
        {
            get
            {
                if (m_controlDark == null)
                {
                    m_controlDark = new Pen(CXUITheme.Colors.ControlDark.Value);
                }
                return m_controlDark;
            }
        }
        /// <summary>
        /// Allgemeines Kontrollelementlicht
        /// </summary>
        public Pen ControlLightLight
        {
            get
            {
                if (m_controlLightLight == null)
                {
                    m_controlLightLight = new Pen(CXUITheme.Colors.ControlLightLight.Value);
                }
                return m_controlLightLight;
            }
        }
        /// <summary>
        /// Für Text in markierter Auswahl
        /// </summary>
        public Pen HighlightText
        {
            get
            {
                if (m_highlightText == null)
                {
                    m_highlightText = new Pen(CXUITheme.Colors.HighlightText.Value);
                }
                return m_highlightText;
            }
        }
        /// <summary>
        /// Hintergrund für markierte Elemente wie z.B. selektierter Text
        /// </summary>
        public Pen Highlight
        {
            get
            {
                if (m_highlight == null)
                {
                    m_highlight = new Pen(CXUITheme.Colors.Highlight.Value);
                }
                return m_highlight;
            }
        }
        /// <summary>
        /// Rahmenlinien des Hauptarbeitsbereichs
        /// </summary>
        public Pen SubWinFrame
        {
            get
            {
                if (m_subWinFrame == null)
                {
                    // Same lazy pattern as Control. The Pen(Color) constructor gives a width of 1,
                    // so all pens here draw one-pixel lines unless a caller changes the shared
                    // instance.
                    m_subWinFrame = new Pen(CXUITheme.Colors.SubWinFrame.Value);
                }
                return m_subWinFrame;
            }
        }
        /// <summary>
        /// ToolStrip.TSMenu.SeparatorColor für Menü-Trennstrich
        /// </summary>
        public Pen MenuSeparator
        {
            get
            {
                if (m_menuSeparator == null)
                {
                    // Unlike the neighbouring pens, this one takes its color from the menu
                    // settings under CXUITheme.ToolStrips rather than from CXUITheme.Colors.
                    m_menuSeparator = new Pen(CXUITheme.ToolStrips.TSMenu.SeparatorColor.Value);
                }
                return m_menuSeparator;
            }
        }
        /// <summary>
        /// Hintergrundmuster minimisiertes Fenster
        /// </summary>
        public Pen ControlMinWin
        {
            get
            {
                if (m_controlMinWin == null)
                {
                    // From here on, most theme entries are passed to the Pen constructor directly,
                    // without .Value as used for the pens above.
                    m_controlMinWin = new Pen(CXUITheme.Colors.ControlMinWin);
                }
                return m_controlMinWin;
            }
        }
        /// <summary>
        /// Hintergrundmuster kleines Fenster
        /// </summary>
        public Pen ControlLittleWin
        {
            get
            {
                if (m_controlLittleWin == null)
                {
                    m_controlLittleWin = new Pen(CXUITheme.Colors.ControlLittleWin);
                }
                return m_controlLittleWin;
            }
        }
        /// <summary>
        /// Schattenfarbe kleiner Fenster
        /// </summary>
        public Pen ControlLittleControlDark
        {
            get
            {
                if (m_controlLittleControlDark == null)
                {
                    m_controlLittleControlDark = new Pen(CXUITheme.Colors.ControlLittleControlDark);
                }
                return m_controlLittleControlDark;
            }
        }
        /// <summary>
        /// Normale Textfarbe
        /// </summary>
        public Pen WinTextNormal
        {
            get
            {
                if (m_winTextNormal == null)
                {
                    m_winTextNormal = new Pen(CXUITheme.Colors.WinTextNormal);
                }
                return m_winTextNormal;
            }
        }

        /// <summary>
        /// Textfarbe für deaktivierte Elemente
        /// </summary>
        public Pen WinTextDisabled
        {
            get
            {
                if (m_winTextDisabled == null)
                {
                    m_winTextDisabled = new Pen(CXUITheme.Colors.WinTextDisabled);
                }
                return m_winTextDisabled;
            }
        }
        /// <summary>
        /// Textflarbe für minimierte Fenster
        /// </summary>
        public Pen WinMinWinText
        {
            get
            {
                if (m_winMinWinText == null)
                {
                    m_winMinWinText = new Pen(CXUITheme.Colors.WinMinWinText);
                }
                return m_winMinWinText;
            }
        }
        /// <summary>
        /// Textfarbe TWin.ToolWin-Elemente
        /// </summary>
        public Pen ToolWinMinText
        {
            get
            {
                if (m_toolWinMinText == null)
                {
                    m_toolWinMinText = new Pen(CXUITheme.Colors.ToolWinMinText);
                }
                return m_toolWinMinText;
            }
        }
        /// <summary>
        /// Textfarbe von z.B. inaktivem ToolStripMenu eines Htm: Views
        /// </summary>
        public Pen SuppWinDimmedText
        {
            get
            {
                if (m_suppWinDimmedText == null)
                {
                    // Builds the pen from SuppWinTextNormal with its alpha replaced by 128, so
                    // lines are drawn at about half opacity while the RGB channels stay those of
                    // the normal text color.
                    m_suppWinDimmedText = new Pen(Color.FromArgb(128, CXUITheme.Colors.SuppWinTextNormal));
                }
                return m_suppWinDimmedText;
            }
        }
        /// <summary>
        /// Textfarbe für Elemente minimierter Fenster
        /// </summary>
        public Pen HighlightMinWin
        {
            get
            {
                if (m_highlightMinWin == null)
                {
                    m_highlightMinWin = new Pen(CXUITheme.Colors.HighlightMinWin);
                }
                return m_highlightMinWin;
            }
        }
        /// <summary>
        /// Newscard: Rahmenfarbe für hovernde Kartenzelle
        /// </summary>
        public Pen NewsTableHotCellBorder
        {
            get
            {
                if (m_newsTableHotCellBorder == null)
                {
                    // The hover border of a news table cell reuses the start page's services
                    // header fore color, the same color NewsItemSepRenderer uses for its caption
                    // text.
                    m_newsTableHotCellBorder = new Pen(CXUITheme.StyledElements.StartPageStyle.ServicesHeaderForeColor.Value);
                }
                return m_newsTableHotCellBorder;
            }
        }
        /// <summary>
        /// XML Element Typ-Box: Hot ohne Selektion
        /// </summary>
        public Pen XmlElementTypeHot
        {
            get
            {
                if (m_xmlElementTypeHot == null)
                {
                    // Uses the ForeColor of the styled element, so this pen matches that element's
                    // text color.
                    m_xmlElementTypeHot = new Pen(CXUITheme.StyledElements.XMLElementTypeHot.ForeColor);
                }
                return m_xmlElementTypeHot;
            }
        }
        /// <summary>
        /// XML Element Typ-Box: Hot und selektiert
        /// </summary>
        public Pen XmlElementTypeHotSelected
        {
            get
            {
                if (m_xmlElementTypeHotSelected == null)
                {
                    m_xmlElementTypeHotSelected = new Pen(CXUITheme.StyledElements.XMLElementTypeHotSelected.ForeColor);
                }
                return m_xmlElementTypeHotSelected;
            }
        }

        /// <summary>
        /// Creates no pens; each one comes into being on the first read of its property.
        /// </summary>
        public CXPens()
        {
        }

        /// <summary>
        /// Releases the cached pens one field at a time and skips those never created. Calling it
        /// again, or before any property was read, does nothing for fields already null.
        /// </summary>
        private void L_Dispose()
        {
            Pen tempP = null;
            if (m_control != null)
            {
                // The field is cleared before Dispose is called, so a getter reached afterwards
                // builds a new pen instead of handing out the disposed one.
                tempP = m_control;
                m_control = null;
                tempP.Dispose();
            }
            if (m_controlDark != null)
            {
                tempP = m_controlDark;
                m_controlDark = null;
                tempP.Dispose();
            }
            if (m_controlLightLight != null)
            {
                tempP = m_controlLightLight;
                m_controlLightLight = null;
                tempP.Dispose();
            }
            if (m_highlightText != null)
            {
                tempP = m_highlightText;
                m_highlightText = null;
                tempP.Dispose();
            }
            if (m_highlight != null)
            {
                tempP = m_highlight;
                m_highlight = null;
                tempP.Dispose();
            }
            if (m_subWinFrame != null)
            {
                tempP = m_subWinFrame;
                m_subWinFrame = null;
                tempP.Dispose();
            }
            if (m_menuSeparator != null)
            {
                tempP = m_menuSeparator;
                m_menuSeparator = null;
                tempP.Dispose();
            }
            if (m_controlMinWin != null)
            {
                tempP = m_controlMinWin;
                m_controlMinWin = null;
                tempP.Dispose();
            }
            if (m_controlLittleWin != null)
            {
                tempP = m_controlLittleWin;
                m_controlLittleWin = null;
                tempP.Dispose();
            }
            if (m_controlLittleControlDark != null)
            {
                tempP = m_controlLittleControlDark;
                m_controlLittleControlDark = null;
                tempP.Dispose();
            }
            if (m_winTextNormal != null)
            {
                tempP = m_winTextNormal;
                m_winTextNormal = null;
                tempP.Dispose();
            }
            if (m_winTextDisabled != null)
            {
                tempP = m_winTextDisabled;
                m_winTextDisabled = null;
                tempP.Dispose();
            }
            if (m_winMinWinText != null)
            {
                tempP = m_winMinWinText;
                m_winMinWinText = null;
                tempP.Dispose();
            }
            if (m_toolWinMinText != null)
            {
                tempP = m_toolWinMinText;
                m_toolWinMinText = null;
                tempP.Dispose();
            }
            if (m_suppWinDimmedText != null)
            {
                tempP = m_suppWinDimmedText;
                m_suppWinDimmedText = null;
                tempP.Dispose();
            }
            if (m_highlightMinWin != null)
            {
                tempP = m_highlightMinWin;
                m_highlightMinWin = null;
                tempP.Dispose();
            }
            if (m_newsTableHotCellBorder != null)
            {
                tempP = m_newsTableHotCellBorder;
                m_newsTableHotCellBorder = null;
                tempP.Dispose();
            }
            if (m_xmlElementTypeHot != null)
            {
                tempP = m_xmlElementTypeHot;
                m_xmlElementTypeHot = null;
                tempP.Dispose();
            }
            if (m_xmlElementTypeHotSelected != null)
            {
                tempP = m_xmlElementTypeHotSelected;
                m_xmlElementTypeHotSelected = null;
                // This is the last pen handled. A pen field added to the class needs its own block
                // in this method, or it is never released.
                tempP.Dispose();
            }
        }

        /// <summary>
        /// Public entry that releases all cached pens, so pens created afterwards pick up the
        /// current theme colors.
        /// </summary>
        public void Clear()
        {
            L_Dispose();
        }
    }
}
