using System.Drawing;

namespace Valrozo.CYREZA.Theme
{
    /// <remarks>
    /// this class for access to brushes created from applied color scheme
    /// </remarks>
    public class CXBrushes
    {
        // following are lazy varibles for access to the brushes
        // initialized by access on the relevant property

        #region fields
        private Brush m_windowText;
        private Brush m_window;
        private Brush m_controlText;
        private Brush m_control;
        private Brush m_controlDark;
        private Brush m_highlightText;
        private Brush m_highlight;

        private Brush m_menuDropDown;
        private Brush m_menuDropDownText;
        private Brush m_menuSeparator;
        private Brush m_menuItemSelectedText;
        private Brush m_menuItemDisabledText;
        private Brush m_menuItemSelectedDisabledText;
        #region initialized by theme, not per core colors
        private Brush m_textEditGenText;
        #endregion
        #endregion fields

        // following are new brushes made with 
        // xxplore colors
        #region fields
        #region background control, full win, little control
        private Brush m_controlMinWin;
        private Brush m_controlLittleWin;
        #endregion
        #region background highlighted minwin
        private Brush m_highlightMinWin;
        #endregion
        #region used on foreground
        private Brush m_controlTextNormal;
        #endregion
        #region background: control minimum, min highlight / control minimum, minminhighlight
        private Brush m_winMinControlMinHighlight;
        private Brush m_winMinControlMinMinHighlight;
        private Brush m_winMinControl;
        #endregion
        #region foreground: win normal
        private Brush m_winTextNormal;
        #endregion
        #region foreground: win normal, disabled, min highlight
        private Brush m_winTextDisMinHighlight;
        #endregion
        #region foreground: filter on textbox selected filter strings
        private Brush m_suppWinMinText;
        #endregion
        #endregion
        #region constructor
        /// <summary>
        /// creates a new object of type determined for gatewaying access
        /// to brushes created for current ui theme
        /// </summary>
        public CXBrushes()
        {}
        #endregion

        /// <summary>
        /// Each field is nulled before its brush is disposed, so a getter never hands out a
        /// disposed brush; the next access rebuilds it from the current colors.
        /// </summary>
        private void L_Dispose()
        {
            // Every lazily created brush must also be released here, or it leaks its GDI handle
            // and keeps an old color after Clear.
            Brush disp = null;

            #region fields
            if (m_windowText != null)
            {
                disp = m_windowText;
                m_windowText = null;
                disp.Dispose();
            }

            if (m_window != null)
            {
                disp = m_window;
                m_window = null;
                disp.Dispose();
            }

            if (m_controlText != null)
            {
                disp = m_controlText;
                m_controlText = null;
                disp.Dispose();
            }

            if (m_control != null)
            {
                disp = m_control;
                m_control = null;
                disp.Dispose();
            }

            if (m_controlDark != null)
            {
                disp = m_controlDark;
                m_controlDark = null;
                disp.Dispose();
            }

            if (m_highlightText != null)
            {
                disp = m_highlightText;
                m_highlightText = null;
                disp.Dispose();
            }

            if (m_highlight != null)
            {
                disp = m_highlight;
                m_highlight = null;
                disp.Dispose();
            }

            if (m_menuDropDown != null)
            {
                disp = m_menuDropDown;
                m_menuDropDown = null;
                disp.Dispose();
            }

            if (m_menuDropDownText != null)
            {
                disp = m_menuDropDownText;
                m_menuDropDownText = null;
                disp.Dispose();
            }

            if (m_menuSeparator != null)
            {
                disp = m_menuSeparator;
                m_menuSeparator = null;
                disp.Dispose();
            }

            if (m_menuItemSelectedText != null)
            {
                disp = m_menuItemSelectedText;
                m_menuItemSelectedText = null;
                disp.Dispose();
            }

            if (m_menuItemDisabledText != null)
            {
                disp = m_menuItemDisabledText;
                m_menuItemDisabledText = null;
                disp.Dispose();
            }

            if (m_menuItemSelectedDisabledText != null)
            {
                disp = m_menuItemSelectedDisabledText;
                m_menuItemSelectedDisabledText = null;
                disp.Dispose();
            }

			if (m_textEditGenText != null)
			{
				disp = m_textEditGenText;
				m_textEditGenText = null;
				disp.Dispose();
			}
            #endregion fields

            #region xxplore fields
            if (m_controlMinWin != null)
            {
                disp = m_controlMinWin;
                m_controlMinWin = null;
                disp.Dispose();
            }

            if (m_controlLittleWin != null)
            {
                disp = m_controlLittleWin;
                m_controlLittleWin = null;
                disp.Dispose();
            }

            if (m_controlTextNormal != null)
            {
                disp = m_controlTextNormal;
                m_controlTextNormal = null;
                disp.Dispose();
            }

            if (m_highlightMinWin != null)
            {
                disp = m_highlightMinWin;
                m_highlightMinWin = null;
                disp.Dispose();
            }
            
            if (m_winMinControlMinHighlight != null)
            {
                disp = m_winMinControlMinHighlight;
                m_winMinControlMinHighlight = null;
                disp.Dispose();
            }

            if (m_winMinControlMinMinHighlight != null)
            {
                disp = m_winMinControlMinMinHighlight;
                m_winMinControlMinMinHighlight = null;
                disp.Dispose();
            }

            if (m_winMinControl != null)
            {
                disp = m_winMinControl;
                m_winMinControl = null;
                disp.Dispose();
            }

            if (m_winTextNormal != null)
            {
                disp = m_winTextNormal;
                m_winTextNormal = null;
                disp.Dispose();
            }

            if (m_winTextDisMinHighlight != null)
            {
                disp = m_winTextDisMinHighlight;
                m_winTextDisMinHighlight = null;
                disp.Dispose();
            }

            if (m_suppWinMinText != null)
            {
                disp = m_suppWinMinText;
                m_suppWinMinText = null;
                disp.Dispose();
            }
            #endregion xxplore fields
        }

        /// <summary>
        /// force clear of all yet initialized brushes, normally on change of color scheme
        /// </summary>
        public void Clear()
        {
            // Callers holding a brush from before Clear keep a disposed object and must fetch it
            // again.
            L_Dispose();
        }

        #region properties
        /// <summary>
        /// get window text color brush
        /// </summary>
        public Brush WindowText
        {
            get
            {
                if (m_windowText == null)
                {
                    // create a brush with the current color 
                    m_windowText = new SolidBrush(CXUITheme.Colors.WindowText.Value);
                }
                return m_windowText;
            }
        }

        /// <summary>
        /// get windows background color brush
        /// </summary>
        public Brush Window
        {
            get
            {
                if (m_window == null)
                {
                    // create a brush with the current color 
                    m_window = new SolidBrush(CXUITheme.Colors.Window.Value);
                }
                return m_window;
            }
        }

        /// <summary>
        /// get control text color brush
        /// </summary>
        public Brush ControlText
        {
            get
            {
                if (m_controlText == null)
                {
                    // create a brush with the current color 
                    m_controlText = new SolidBrush(CXUITheme.Colors.ControlText.Value);
                }
                return m_controlText;
            }
        }

        /// <summary>
        /// get control background color brush
        /// </summary>
        public Brush Control
        {
            get
            {
                if (m_control == null)
                {
                    // create a brush with the current color 
                    m_control = new SolidBrush(CXUITheme.Colors.Control.Value);
                }
                return m_control;
            }
        }

        /// <summary>
        /// get control dark (border) brush
        /// </summary>
        public Brush ControlDark
        {
            get
            {
                if (m_controlDark == null)
                {
                    // create a brush with the current color 
                    m_controlDark = new SolidBrush(CXUITheme.Colors.ControlDark.Value);
                }
                return m_controlDark;
            }
        }

        /// <summary>
        /// get hightlight text brush
        /// </summary>
        public Brush HighlightText
        {
            get
            {
                if (m_highlightText == null)
                {
                    // create a brush with the current color 
                    m_highlightText = new SolidBrush(CXUITheme.Colors.HighlightText.Value);
                }
                return m_highlightText;
            }
        }

        /// <summary>
        /// get highlight background brush
        /// </summary>
        public Brush Highlight
        {
            get
            {
                if (m_highlight == null)
                {
                    // create a brush with the current color 
                    m_highlight = new SolidBrush(CXUITheme.Colors.Highlight.Value);
                }
                return m_highlight;
            }
        }

        /// <summary>
        /// get theme dependent menu dropdown background brush
        /// </summary>
        public Brush MenuDropDown
        {
            get
            {
                if (m_menuDropDown == null)
                {
                    // create a brush with theme's color 
                    m_menuDropDown = new SolidBrush(CXUITheme.ToolStrips.TSMenu.DropDown.Color);
                }
                return m_menuDropDown;
            }
        }

        /// <summary>
        /// get theme dependent menu dropdown text brush
        /// </summary>
        public Brush MenuDropDownText
        {
            get
            {
                if (m_menuDropDownText == null)
                {
                    // create a brush with the correct color 
                    m_menuDropDownText = new SolidBrush(CXUITheme.ToolStrips.TSMenu.DropDown.ForeColor);
                }
                return m_menuDropDownText;
			
            }
        }

        /// <summary>
        /// get theme dependent menu separator line brush
        /// </summary>
        public Brush MenuSeparator
        {
            get
            {
                if (m_menuSeparator == null)
                {
                    // create a brush with the correct color 
                    m_menuSeparator = new SolidBrush(CXUITheme.ToolStrips.TSMenu.SeparatorColor.Value);
                }
                return m_menuSeparator;
            }
        }

        /// <summary>
        /// get theme dependent text brush with menu item selected
        /// </summary>
        public Brush MenuItemSelectedText
        {
            get
            {
                if (m_menuItemSelectedText == null)
                {
                    // create a brush with the correct color 
                    m_menuItemSelectedText = new SolidBrush(
                        CXUITheme.ToolStrips.TSMenu.ItemSelected.ForeColor);
                }
                return m_menuItemSelectedText;
            }
        }

        /// <summary>
        /// get theme dependent text brush with menu item disabled
        /// </summary>
        public Brush MenuItemDisabledText
        {
            get
            {
                if (m_menuItemDisabledText == null)
                {
                    // create a brush with the correct color 
                    m_menuItemDisabledText = new SolidBrush(
                        CXUITheme.ToolStrips.TSMenu.ItemDisabled.ForeColor);
                }
                return m_menuItemDisabledText;
            }
        }

        /// <summary>
        /// get theme dependent text brush with disabled menu item selected
        /// </summary>
        public Brush MenuItemSelectedDisabledText
        {
            get
            {
                if (m_menuItemSelectedDisabledText == null)
                {
                    // create a brush with the correct color 
                    m_menuItemSelectedDisabledText = new SolidBrush(
                        CXUITheme.ToolStrips.TSMenu.ItemSelectedDisabled.ForeColor);
                }
                return m_menuItemSelectedDisabledText;
            }
        }
		
		/// <summary>
		/// get theme dependent text brush for generic text editor
		/// </summary>
		public Brush TextEditGenText
		{
			get
			{
				if (m_textEditGenText == null)
				{
					// get a brush considering the correct color from core color scheme
					m_textEditGenText = new SolidBrush(
						CXUITheme.Colors.TextEditGenText.Value);
				}
				return m_textEditGenText;
			}
		}
        #endregion properties

        #region XXPlorer UI colors
        #region background property

        #region background control, full win, little control
        public Brush ControlMinWin
        {
            get
            {
                if (m_controlMinWin == null)
                {
                    // create a solid brush with the correct color 
                    m_controlMinWin = new SolidBrush(CXUITheme.Colors.ControlMinWin);
                }
                return m_controlMinWin;
            }
        }

        public Brush ControlLittleWin
        {
            get
            {
                if (m_controlLittleWin == null)
                {
                    // create a solid brush with the correct color 
                    m_controlLittleWin = new SolidBrush(CXUITheme.Colors.ControlLittleWin);
                }
                return m_controlLittleWin;
            }
        }
        #endregion

        #region text colors
        /// <summary>
        /// xxplore ui normal control foreground
        /// </summary>
        public Brush ControlTextNormal
        {
            get
            {
                if (m_controlTextNormal == null)
                {
                    // create a solid brush with the correct color 
                    m_controlTextNormal = new SolidBrush(CXUITheme.Colors.ControlTextNormal);
                }
                return m_controlTextNormal;
            }
        }
        #endregion

        #region background win/con-filter minwin highlight
        /// <summary>
        /// für unterstützung in filterkontrollen von dateiinfo-textboxen
        /// und (andere kontrollen als textbox) im rechten infobereich
        /// </summary>
        public Brush HighlightMinWin
        {
            get
            {
                if (m_highlightMinWin == null)
                {
                    m_highlightMinWin = new SolidBrush(CXUITheme.Colors.HighlightMinWin);
                }
                return m_highlightMinWin;
            }
        }
        #endregion

        #region backgrounds: win/con-normal
        public Brush WinMinControlMinHighlight
        {
            get
            {
                if (m_winMinControlMinHighlight == null)
                {
                    m_winMinControlMinHighlight = new SolidBrush(CXUITheme.Colors.WinMinControlMinHighlight);
                }
                return m_winMinControlMinHighlight;
            }
        }

        public Brush WinMinControlMinMinHighlight
        {
            get
            {
                if (m_winMinControlMinMinHighlight == null)
                {
                    m_winMinControlMinMinHighlight = new SolidBrush(CXUITheme.Colors.WinMinControlMinMinHighlight);
                }
                return m_winMinControlMinMinHighlight;
            }
        }

        public Brush WinMinControl
        {
            get
            {
                if (m_winMinControl == null)
                {
                    m_winMinControl = new SolidBrush(CXUITheme.Colors.WinMinControl);
                }
                return m_winMinControl;
            }
        }
        #endregion

        #region foreground win/con-normal
        public Brush WinTextNormal
        {
            get
            {
                if (m_winTextNormal == null)
                {
                    // create a solid brush with the correct color 
                    m_winTextNormal = new SolidBrush(CXUITheme.Colors.WinTextNormal);
                }
                return m_winTextNormal;
            }
        }
        #endregion

        #region foreground win/con-normal dis-minhighlight
        public Brush WinTextDisabledMinHighlight
        {
            get
            {
                if (m_winTextDisMinHighlight == null)
                {
                    // create a solid brush with the correct color 
                    m_winTextDisMinHighlight = new SolidBrush(CXUITheme.Colors.WinTextDisabledMinHighlight);
                }
                return m_winTextDisMinHighlight;
            }
        }
        #endregion

        #region text in filter supported win-text
        public Brush SuppWinMinText
        {
            get
            {
                if (m_suppWinMinText == null)
                {
                    // create a solid brush with the correct color 
                    m_suppWinMinText = new SolidBrush(CXUITheme.Colors.SuppWinMinText);
                }
                return m_suppWinMinText;
            }
        }
        #endregion

        #endregion properties
        #endregion XXPlorer UI colors
    }
}
