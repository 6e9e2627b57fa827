/*
 * Builds theme-colored variants of small icons on first request and keeps each one in its own
 * field until Clear is called. Most getters read a foreground color from CXUITheme, fetch a base
 * icon from CXResMan.RM.GetCachedImage or CXSystemDesign.GetBarToolStripImage, and pass both to
 * CXImageUtil.GetSingleColoredImage. The two hierarchy getters store the resource image as it is.
 * Because results are cached, a theme color change only shows after Clear, which disposes the
 * recolored images and nulls their fields so the next getter call rebuilds them from the current
 * colors. The three check-mark getters fall back along a chain when a theme color is empty.
 */
using System.Drawing;
using Valrozo.CYREZA.Utils;

namespace Valrozo.CYREZA.Theme
{
    /// <summary>
    /// Provides all Images that are build by color setting and by that 
    /// can not be offered through the resource manager.
    /// </summary>
    public class CXImages
    {
        //--- attribute -------------------------------------------------------
        //
        private Image m_smallMenuCheckMark = null;
        /// <summary>
        /// Each image field starts null and is filled by its getter on first access; L_Dispose sets
        /// the recolored ones back to null.
        /// </summary>
        private Image m_smallMenuCheckMarkSelected = null;
        private Image m_smallMenuCheckMarkPressed = null;
        private Image m_smallArrowDownControlText = null;
        private Image m_smallArrowDownControlTextSel = null;
        private Image m_smallArrowDownXMLElementTypeHot = null;
        private Image m_smallArrowDownXMLElementTypeHotSelected = null;
        private Image m_smallArrowDownXMLElementTypeEdit = null;
        private Image m_smallDotsControlText = null;
        private Image m_smallDotsControlTextSel = null;
        private Image m_smallNavBackControlText = null;
        private Image m_smallNavBackControlTextDis = null;
        private Image m_smallNavBackControlTextSel = null;
        private Image m_smallNavForwControlText = null;
        private Image m_smallNavForwControlTextDis = null;
        private Image m_smallNavForwControlTextSel = null;
        private Image m_smallUpControlDark = null;
        private Image m_smallDownControlDark = null;
		/// <summary>
		/// The two tab close images share one base icon and differ only in the tab label style
		/// whose ForeColor is used.
		/// </summary>
		private Image m_tabLabelClose = null;
		private Image m_tabLabelCurrClose = null;
        /// <summary>
        /// These two fields hold the image returned by GetCachedImage directly, not a recolored
        /// one; L_Dispose does not touch them, so they keep their reference across Clear.
        /// </summary>
        private Image m_xmlElTypeHierPlus = null;
        private Image m_xmlElTypeHierMinus = null;

        //--- constructor -----------------------------------------------------
        //
        /// <summary>
        /// Constructor.
        /// </summary>
        public CXImages()
        {
            // L_Init has an empty body, so construction builds no image; every image is created
            // later by its own getter.
            L_Init();
        }//constr

        // *********************************************************************
        //              I n i t   +   D i s p o s e  
        // *********************************************************************

        /// <summary>
        /// Set default values
        /// </summary>
        private void L_Init()
        {
        }//L_Init [this]

        /// <summary>
        /// Do some application specific disposing work.
        /// </summary>
        private void L_Dispose()
        {
            // img keeps the reference while the field is cleared, so each field is already null
            // when its image is disposed and a later getter call builds a fresh one.
            Image img = null;
            // Each block follows the same pattern, and a null field is skipped, so a second call
            // to L_Dispose disposes nothing.
            if (m_smallMenuCheckMark != null)
            {
                img = m_smallMenuCheckMark;
                m_smallMenuCheckMark = null;
                img.Dispose();
            }
            if (m_smallMenuCheckMarkSelected != null)
            {
                img = m_smallMenuCheckMarkSelected;
                m_smallMenuCheckMarkSelected = null;
                img.Dispose();
            }
            if (m_smallMenuCheckMarkPressed != null)
            {
                img = m_smallMenuCheckMarkPressed;
                m_smallMenuCheckMarkPressed = null;
                img.Dispose();
            }
            if (m_smallArrowDownControlText != null)
            {
                img = m_smallArrowDownControlText;
                m_smallArrowDownControlText = null;
                img.Dispose();
            }
            if (m_smallArrowDownControlTextSel != null)
            {
                img = m_smallArrowDownControlTextSel;
                m_smallArrowDownControlTextSel = null;
                img.Dispose();
            }
            if (m_smallArrowDownXMLElementTypeHot != null)
            {
                img = m_smallArrowDownXMLElementTypeHot;
                m_smallArrowDownXMLElementTypeHot = null;
                img.Dispose();
            }
            if (m_smallArrowDownXMLElementTypeHotSelected != null)
            {
                img = m_smallArrowDownXMLElementTypeHotSelected;
                m_smallArrowDownXMLElementTypeHotSelected = null;
                img.Dispose();
            }
            if (m_smallArrowDownXMLElementTypeEdit != null)
            {
                img = m_smallArrowDownXMLElementTypeEdit;
                m_smallArrowDownXMLElementTypeEdit = null;
                img.Dispose();
            }
            if (m_smallDotsControlText != null)
            {
                img = m_smallDotsControlText;
                m_smallDotsControlText = null;
                img.Dispose();
            }
            if (m_smallDotsControlTextSel != null)
            {
                img = m_smallDotsControlTextSel;
                m_smallDotsControlTextSel = null;
                img.Dispose();
            }
            if (m_smallNavBackControlText != null)
            {
                img = m_smallNavBackControlText;
                m_smallNavBackControlText = null;
                img.Dispose();
            }
            if (m_smallNavBackControlTextDis != null)
            {
                img = m_smallNavBackControlTextDis;
                m_smallNavBackControlTextDis = null;
                img.Dispose();
            }
            if (m_smallNavBackControlTextSel != null)
            {
                img = m_smallNavBackControlTextSel;
                m_smallNavBackControlTextSel = null;
                img.Dispose();
            }
            if (m_smallNavForwControlText != null)
            {
                img = m_smallNavForwControlText;
                m_smallNavForwControlText = null;
                img.Dispose();
            }
            if (m_smallNavForwControlTextDis != null)
            {
                img = m_smallNavForwControlTextDis;
                m_smallNavForwControlTextDis = null;
                img.Dispose();
            }
            if (m_smallNavForwControlTextSel != null)
            {
                img = m_smallNavForwControlTextSel;
                m_smallNavForwControlTextSel = null;
                img.Dispose();
            }
            if (m_smallUpControlDark != null)
            {
                img = m_smallUpControlDark;
                m_smallUpControlDark = null;
                img.Dispose();
            }
            if (m_smallDownControlDark != null)
            {
                img = m_smallDownControlDark;
                m_smallDownControlDark = null;
                img.Dispose();
            }
			// A new recolored field needs its own block here, or Clear will leave it cached with
			// the old colors.
			if ( m_tabLabelClose != null )
			{
				img = m_tabLabelClose;
				m_tabLabelClose = null;
				img.Dispose();
			}
			if ( m_tabLabelCurrClose != null )
			{
				img = m_tabLabelCurrClose;
				m_tabLabelCurrClose = null;
				img.Dispose();
			}
		}//L_Dispose

		// *********************************************************************
        //                       P u b l i c
        // *********************************************************************


        public void Clear()
        {
            // Clear is the only public way to release the cached images; afterwards each getter
            // rebuilds its image from the theme colors in effect at that moment.
            L_Dispose();
        }//Clear

        /// <summary>
        /// Returns the SmallMenuCheckMark icon.
        /// </summary>
        public Image SmallMenuCheckMark
        {
            get
            {
                // Null means not built yet; once created, the image is returned from the field on
                // every later call until Clear.
                if (m_smallMenuCheckMark == null)
                {
                    // The color is chosen in three steps: the checked item color, then the
                    // drop-down fore color, then the MenuText theme color. For example, if only
                    // MenuText is set, the check mark is drawn in MenuText.
                    Color colFore = CXUITheme.ToolStrips.TSMenu.ItemImageChecked.ForeColor;
                    if (colFore.IsEmpty)
                    {
                        colFore = CXUITheme.ToolStrips.TSMenu.DropDown.ForeColor;
                    }
                    if (colFore.IsEmpty)
                    {
                        colFore = CXUITheme.Colors.MenuText.Value;
                    }
                    // All three check-mark states use this same base icon; only the color passed
                    // in differs.
                    m_smallMenuCheckMark = CXImageUtil.GetSingleColoredImage(CXResMan.RM.GetCachedImage("imIcoSmallCheckMarkClassic8"), colFore);
                }//if
                return m_smallMenuCheckMark; ;
            }//get
        }//SmallMenuCheckMark

        /// <summary>
        /// Returns the SmallMenuCheckMarkSelected icon.
        /// </summary>
        public Image SmallMenuCheckMarkSelected
        {
            get
            {
                if (m_smallMenuCheckMarkSelected == null)
                {
                    Color colFore = CXUITheme.ToolStrips.TSMenu.ItemImageCheckedSelected.ForeColor;
                    // With no selected-state color the plain check mark is returned without being
                    // stored, so this field stays null and the theme is checked again on the next
                    // call.
                    if (colFore.IsEmpty)
                    {
                        // The returned image is the instance held in m_smallMenuCheckMark, so
                        // Clear disposes it once, through that field only.
                        return SmallMenuCheckMark;
                    }
                    m_smallMenuCheckMarkSelected = CXImageUtil.GetSingleColoredImage(CXResMan.RM.GetCachedImage("imIcoSmallCheckMarkClassic8"), colFore);
                }//if
                return m_smallMenuCheckMarkSelected; ;
            }//get
        }//SmallMenuCheckMarkSelected

        /// <summary>
        /// Returns the SmallMenuCheckMarkPressed icon.
        /// </summary>
        public Image SmallMenuCheckMarkPressed 
        {
            get 
            {
                if (m_smallMenuCheckMarkPressed == null)
                {                    
                    Color colFore = CXUITheme.ToolStrips.TSMenu.ItemImageCheckedPressed.ForeColor;
                    // Pressed falls back to the selected getter, which may fall back in turn, so
                    // with empty pressed and selected colors this returns the plain check-mark
                    // image.
                    if (colFore.IsEmpty)
                    {
                        return SmallMenuCheckMarkSelected;
                    }
                    m_smallMenuCheckMarkPressed = CXImageUtil.GetSingleColoredImage(CXResMan.RM.GetCachedImage("imIcoSmallCheckMarkClassic8"), colFore);
                }//if
                return m_smallMenuCheckMarkPressed; ;
            }//get
        }//SmallMenuCheckMarkPressed


		/// <summary>
		/// Returns the SmallArrowDownControlText icon.
		/// </summary>
		public Image SmallArrowDownControlText
		{
			get
			{
				if (m_smallArrowDownControlText == null)
				{
					// From here on each recolored getter takes a single theme color and has no
					// fallback when that color is empty.
					Color colFore = CXUITheme.Colors.ControlText.Value;
                    m_smallArrowDownControlText = CXImageUtil.GetSingleColoredImage(CXResMan.RM.GetCachedImage("imIcoSmallArrowDownClassic8"), colFore);
				}
				return m_smallArrowDownControlText; ;
			}//get
		}//SmallArrowDownControlText

		/// <summary>
		/// Returns the SmallArrowDownControlTextSelected icon.
		/// </summary>
		public Image SmallArrowDownControlTextSelected
		{
			get
			{
				if (m_smallArrowDownControlTextSel == null)
				{
					// GenCtlSelected.ForeColor is the color used for every selected variant of the
					// arrow, dots and navigation icons.
					Color colFore = CXUITheme.StyledElements.GenCtlSelected.ForeColor;
                    m_smallArrowDownControlTextSel = CXImageUtil.GetSingleColoredImage(CXResMan.RM.GetCachedImage("imIcoSmallArrowDownClassic8"), colFore);
				}
				return m_smallArrowDownControlTextSel; ;
			}//get
		}//SmallArrowDownControlTextSelected

        /// <summary>
        /// Returns the SmallArrowDownXMLElementTypeHot icon.
        /// </summary>
        public Image SmallArrowDownXMLElementTypeHot
        {
            get
            {
                if (m_smallArrowDownXMLElementTypeHot == null)
                {
                    // The three XML element type arrows share the down-arrow base icon and differ
                    // only in the styled element whose ForeColor is taken.
                    Color colFore = CXUITheme.StyledElements.XMLElementTypeHot.ForeColor;
                    m_smallArrowDownXMLElementTypeHot = CXImageUtil.GetSingleColoredImage(CXResMan.RM.GetCachedImage("imIcoSmallArrowDownClassic8"), colFore);
                }
                return m_smallArrowDownXMLElementTypeHot; 
            }//get
        }//SmallArrowDownXMLElementTypeHot

        /// <summary>
        /// Returns the SmallArrowDownXMLElementTypeHotSelected icon.
        /// </summary>
        public Image SmallArrowDownXMLElementTypeHotSelected
        {
            get
            {
                if (m_smallArrowDownXMLElementTypeHotSelected == null)
                {
                    Color colFore = CXUITheme.StyledElements.XMLElementTypeHotSelected.ForeColor;
                    m_smallArrowDownXMLElementTypeHotSelected = CXImageUtil.GetSingleColoredImage(CXResMan.RM.GetCachedImage("imIcoSmallArrowDownClassic8"), colFore);
                }
                return m_smallArrowDownXMLElementTypeHotSelected; ;
            }//get
        }//SmallArrowDownXMLElementTypeHotSelected

        /// <summary>
        /// Returns the SmallArrowDownXMLElementTypeEdit icon.
        /// </summary>
        public Image SmallArrowDownXMLElementTypeEdit
        {
            get
            {
                if (m_smallArrowDownXMLElementTypeEdit == null)
                {
                    Color colFore = CXUITheme.StyledElements.XMLElementTypeEdit.ForeColor;
                    m_smallArrowDownXMLElementTypeEdit = CXImageUtil.GetSingleColoredImage(CXResMan.RM.GetCachedImage("imIcoSmallArrowDownClassic8"), colFore);
                }
                return m_smallArrowDownXMLElementTypeEdit; ;
            }//get
        }//SmallArrowDownXMLElementTypeEdit

		/// <summary>
		/// Returns the SmallDotsControlText icon.
		/// </summary>
		public Image SmallDotsControlText
		{
			get
			{
				if (m_smallDotsControlText == null)
				{
					// The dots icon follows the same two-state pattern as the down arrow:
					// ControlText normally and GenCtlSelected when selected.
					Color colFore = CXUITheme.Colors.ControlText.Value;
					m_smallDotsControlText = CXImageUtil.GetSingleColoredImage(CXResMan.RM.GetCachedImage("imIcoSmallDotsClassic8"), colFore);
				}
				return m_smallDotsControlText; ;
			}//get
		}//SmallDotsControlText

		/// <summary>
		/// Returns the SmallDotsControlTextSelected icon.
		/// </summary>
		public Image SmallDotsControlTextSelected
		{
			get
			{
				if (m_smallDotsControlTextSel == null)
				{
					Color colFore = CXUITheme.StyledElements.GenCtlSelected.ForeColor;
					m_smallDotsControlTextSel = CXImageUtil.GetSingleColoredImage(CXResMan.RM.GetCachedImage("imIcoSmallDotsClassic8"), colFore);
				}
				return m_smallDotsControlTextSel; ;
			}//get
		}//SmallDotsControlTextSelected

		/// <summary>
		/// Returns the Navigation Backwards icon.
		/// </summary>
		public Image SmallNavBackControlText
		{
			get
			{
				if (m_smallNavBackControlText == null)
				{
					Color colFore = CXUITheme.Colors.ControlText.Value;
					// The navigation icons come from CXSystemDesign.GetBarToolStripImage instead
					// of the resource manager; the name string is passed through as it stands.
					m_smallNavBackControlText = CXImageUtil.GetSingleColoredImage(CXSystemDesign.GetBarToolStripImage("imIcoNavBackward#it#"), colFore);
				}
				return m_smallNavBackControlText; ;
			}//get
		}//SmallNavBackControlText

		/// <summary>
		/// Returns the disabled Navigation Backwards icon.
		/// </summary>
		public Image SmallNavBackControlTextDisabled
		{
			get
			{
				if (m_smallNavBackControlTextDis == null)
				{
					// Disabled variants use ControlDark in place of ControlText; the base icon is
					// the same as in the normal state.
					Color colFore = CXUITheme.Colors.ControlDark.Value;
					m_smallNavBackControlTextDis = CXImageUtil.GetSingleColoredImage(CXSystemDesign.GetBarToolStripImage("imIcoNavBackward#it#"), colFore);
				}
				return m_smallNavBackControlTextDis; ;
			}//get
		}//SmallNavBackControlTextDisabled

		/// <summary>
		/// Returns the selected Navigation Backwards icon.
		/// </summary>
		public Image SmallNavBackControlTextSelected
		{
			get
			{
				if (m_smallNavBackControlTextSel == null)
				{
					Color colFore = CXUITheme.StyledElements.GenCtlSelected.ForeColor;
					m_smallNavBackControlTextSel = CXImageUtil.GetSingleColoredImage(CXSystemDesign.GetBarToolStripImage("imIcoNavBackward#it#"), colFore);
				}
				return m_smallNavBackControlTextSel; ;
			}//get
		}//SmallNavBackControlTextSelected

		/// <summary>
		/// Returns the Navigation Forward icon.
		/// </summary>
		public Image SmallNavForwControlText
		{
			get
			{
				if (m_smallNavForwControlText == null)
				{
					Color colFore = CXUITheme.Colors.ControlText.Value;
					m_smallNavForwControlText = CXImageUtil.GetSingleColoredImage(CXSystemDesign.GetBarToolStripImage("imIcoNavForward#it#"), colFore);
				}
				return m_smallNavForwControlText; ;
			}//get
		}//SmallNavForwControlText

		/// <summary>
		/// Returns the disabled Navigation Forward icon.
		/// </summary>
		public Image SmallNavForwControlTextDisabled
		{
			get
			{
				if (m_smallNavForwControlTextDis == null)
				{
					Color colFore = CXUITheme.Colors.ControlDark.Value;
					m_smallNavForwControlTextDis = CXImageUtil.GetSingleColoredImage(CXSystemDesign.GetBarToolStripImage("imIcoNavForward#it#"), colFore);
				}
				return m_smallNavForwControlTextDis; ;
			}//get
		}//SmallNavForwControlTextDisabled

		/// <summary>
		/// Returns the selected Navigation Forward icon.
		/// </summary>
		public Image SmallNavForwControlTextSelected
		{
			get
			{
				if (m_smallNavForwControlTextSel == null)
				{
					Color colFore = CXUITheme.StyledElements.GenCtlSelected.ForeColor;
					m_smallNavForwControlTextSel = CXImageUtil.GetSingleColoredImage(CXSystemDesign.GetBarToolStripImage("imIcoNavForward#it#"), colFore);
				}
				return m_smallNavForwControlTextSel; ;
			}//get
		}//SmallNavForwControlTextSelected

		/// <summary>
		/// Returns the SmallUpControlDark icon.
		/// </summary>
		public Image SmallUpControlDark
		{
			get
			{
				if (m_smallUpControlDark == null)
				{
					Color colFore = CXUITheme.Colors.ControlDark.Value;
                    // The up and down icons use ControlDark but a different base icon from the
                    // navigation ones, and each has its own field.
                    m_smallUpControlDark = CXImageUtil.GetSingleColoredImage(CXResMan.RM.GetCachedImage("imIcoSmallUpClassic9"), colFore);
				}
				return m_smallUpControlDark; ;
			}//get
		}//SmallUpControlDark

		/// <summary>
		/// Returns the SmallDownControlDark icon.
		/// </summary>
		public Image SmallDownControlDark
		{
			get
			{
				if (m_smallDownControlDark == null)
				{
					Color colFore = CXUITheme.Colors.ControlDark.Value;
                    m_smallDownControlDark = CXImageUtil.GetSingleColoredImage(CXResMan.RM.GetCachedImage("imIcoSmallDownClassic9"), colFore);
				}
				return m_smallDownControlDark; ;
			}//get
		}//SmallDownControlDark

		/// <summary>
		/// Returns the TabLabelClose size.
		/// </summary>
		public Size TabLabelCloseSize
		{
			get
			{
                // Not cached: the size is read from the base close icon on each call without
                // building a recolored image, so it is available before TabLabelClose is first
                // used.
                return CXResMan.RM.GetCachedImage("imIcoSmallCloseClassic8").Size;
			}//get
		}//TabLabelCloseSize
			
		/// <summary>
		/// Returns the TabLabelClose icon.
		/// </summary>
		public Image TabLabelClose
		{
			get
			{
				if (m_tabLabelClose == null)
				{
					// The close icon for a tab that is not current uses TabLabelStyle;
					// TabLabelCurrClose uses TabLabelStyleCurr.
					Color colFore = CXUITheme.StyledElements.StnTabControlStyle.TabLabelStyle.ForeColor;
                    m_tabLabelClose = CXImageUtil.GetSingleColoredImage(CXResMan.RM.GetCachedImage("imIcoSmallCloseClassic8"), colFore);
				}
				return m_tabLabelClose; ;
			}//get
		}//TabLabelClose

		/// <summary>
		/// Returns the TabLabelCurrClose icon.
		/// </summary>
		public Image TabLabelCurrClose
		{
			get
			{
				if (m_tabLabelCurrClose == null)
				{
					Color colFore = CXUITheme.StyledElements.StnTabControlStyle.TabLabelStyleCurr.ForeColor;
                    m_tabLabelCurrClose = CXImageUtil.GetSingleColoredImage(CXResMan.RM.GetCachedImage("imIcoSmallCloseClassic8"), colFore);
				}
				return m_tabLabelCurrClose; ;
			}//get
		}//TabLabelCurrClose

        /// <summary>
        /// Returns the XmlElTypeHierarchyPlus icon.
        /// </summary>
        public Image XmlElTypeHierarchyPlus
        {
            get
            {
                if (m_xmlElTypeHierPlus == null)
                {
                    // No recoloring here: the field stores the image from GetCachedImage itself,
                    // which is why L_Dispose leaves it alone.
                    m_xmlElTypeHierPlus = CXResMan.RM.GetCachedImage("imIcoHierPlusClassic16");
                }
                return m_xmlElTypeHierPlus; ;
            }//get
        }//XmlElTypeHierarchyPlus

        /// <summary>
        /// Returns the XmlElTypeHierarchyMinus icon.
        /// </summary>
        public Image XmlElTypeHierarchyMinus
        {
            get
            {
                if (m_xmlElTypeHierMinus == null)
                {
                    m_xmlElTypeHierMinus = CXResMan.RM.GetCachedImage("imIcoHierMinusClassic16");
                }
                return m_xmlElTypeHierMinus; ;
            }//get
        }//XmlElTypeHierarchyMinus

    }//CXImages
}//ns
