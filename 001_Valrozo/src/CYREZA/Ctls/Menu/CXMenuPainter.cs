/*
 * Singleton painter that measures and draws owner-drawn menu entries from theme settings in
 * CXUITheme. The sizing methods (separator, sub item, category) and the drawing methods share one
 * geometry: an image column on the left as wide as the theme image width plus 11, a text gap from
 * StnTextDist, and, unless the menu is compressed, a square reserve on the right as wide as the
 * item height for the submenu glyph. DrawSubItem paints in layers: plain fill, image column,
 * selection or disabled highlight, check box and image, text with a right-aligned shortcut, then
 * the arrow glyph. TranslateShortCut turns a Shortcut value into a '+'-joined, resource-localized
 * display string.
 */
#region Using directives

using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Utils;

#endregion

namespace Valrozo.CYREZA.Ctls.Menu
{

    /// <summary>
    /// Painter for drawing the menu items. Drawing consists of
    /// drawing background, image area, image, menu text and
    /// shortcut or submenu glyph. Also menu height determination
    /// is done here.
    /// </summary>
    public class CXMenuPainter
    {
        #region Class data

        /// <summary>
        /// Gap in pixels between the image column and the text when an image margin color is
        /// themed; StnTextDist and DrawSeperator choose between this value and the classic value of
        /// 2 below.
        /// </summary>
        internal static int L_STNSTYLE_TEXTDIST = 8;
        internal static int L_CLASSICSTYLE_TEXTDIST = 2;

        /// <summary>
        /// Created lazily by Inst; the private constructor leaves Inst as the only way to obtain an
        /// instance.
        /// </summary>
        private static CXMenuPainter sInstance;

        #endregion

        #region Construction

        private CXMenuPainter()
        {
        }

        #endregion

        #region Instance

        /// <summary>
        /// Singleton instance.
        /// The singleton instance is only created on demand.
        /// </summary>
        public static CXMenuPainter Inst
        {
            get
            {
                if( sInstance == null )
                {
                    sInstance = new CXMenuPainter();
                }

                return sInstance;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Splits the enum name of the shortcut into modifiers and a main key. Example:
        /// Shortcut.CtrlShiftS gives "CtrlShiftS"; Ctrl is found and removed, leaving "ShiftS",
        /// then Shift, leaving "S"; Alt is absent, and the result is "Ctrl+Shift+S", with each
        /// token replaced by its "key"-prefixed resource string when one exists. Shortcut.None
        /// returns an empty string.
        /// </summary>
        public string TranslateShortCut( Shortcut aShortCut )
        {
            StringBuilder sb = new StringBuilder();

            if( aShortCut != Shortcut.None )
            {
                string keys = aShortCut.ToString();

                string toReplace;
                string[] modifiers = { "Ctrl", "Shift", "Alt" };

                // Modifiers always appear in the output in the fixed order Ctrl, Shift, Alt,
                // wherever they sit in the enum name.
                foreach( string modifier in modifiers )
                {
                    int index = keys.IndexOf( modifier );
                    
                    if( index >= 0 )
                    {
                        if( sb.Length > 0 )
                        {
                            sb.Append( '+' );
                        }
                        
                        toReplace = CXResMan.RTM.GetString( "key" + modifier, 
                            /* noRes=true */ false );

                        // When the resource lookup returns null, the English token is used
                        // instead.
                        if( toReplace != null )
                        {
                            sb.Append( toReplace );
                        }
                        else
                        {
                            sb.Append( modifier );
                        }

                        // Removing each matched token leaves only the main key in keys once the
                        // loop ends.
                        keys = keys.Remove( index, modifier.Length );
                    }
                }

                // Eventually add the main key to the resultant string.
                {
                    // The '+' is added only when a modifier was written, so a plain key such as F5
                    // has no leading '+'.
                    if( sb.Length > 0 )
                    {
                        sb.Append( '+' );
                    }

                    string toReplace2 = CXResMan.RTM.GetString( "key" + keys, 
                        /* noRes=true */ false );

                    if( toReplace2 != null )
                    {
                        sb.Append( toReplace2 );
                    }
                    else
                    {
                        sb.Append( keys );
                    }
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Returns the graphical metric for drawing the separator menu
        /// item. The height for the separator menu item is set to a given
        /// fix value because it makes no sense to calculate any preferred
        /// height.
        /// </summary>
        /// <returns> Graphical height for drawing a separator.</returns>
        public Size GetSeparatorPrefSize()
        {
            // The height is fixed at 5 pixels, or 6 in classic style, and the width is a fixed 20.
            int height = 5;

            if( IsClassicStyle )
            {
                height = 6;                
            }
            
            return new Size( 20, height );
        }

        /// <summary>
        /// Height is the measured text height plus 4, raised to at least the theme image height
        /// plus 5. Width adds the image column, the text gap, the text width, the shortcut width
        /// and a trailing space. Example with 16x16 images, text of 60x13, no shortcut, gap 8 and
        /// not compressed: h = max(17, 21) = 21 and w = 27 + 8 + 60 + 0 + 21 = 116; in compressed
        /// mode the trailing space drops to the gap, giving 103.
        /// </summary>
        public Size GetSubItemPrefSize( Graphics grfx, string aText,
            string aShortCutStr, bool isCompressed )
        {
            int h = 0;
            int w = 0;

            Font aFont = CXUITheme.Fonts.AppMenuFont;

            // Height computation.
            using( StringFormat aFormat = 
                new StringFormat( StringFormat.GenericTypographic ) )
            {
                aFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
                // The text is measured with the same GenericTypographic format and hotkey setting
                // that DrawItemText uses, within a layout width of 1000.
                SizeF tSize = grfx.MeasureString( aText, aFont, 1000, aFormat );
                tSize.Height += 4;
                h = (int)Math.Ceiling( tSize.Height );
            
                // Let's add some alignment to the height considering the image
                // height of this item.
                int imgHeight = CXUITheme.ToolStrips.MenuImageSize.Height + 5;

                if( h < imgHeight )
                {
                    h = imgHeight;
                }                

                // We start with width = image part + distance to image +
                // space after image + width of shortcut string.
                int shortCutTextWidth = 0;
                            
                if( aShortCutStr != null && aShortCutStr.Length > 0 )
                {
                    SizeF scSize = grfx.MeasureString( aShortCutStr, aFont, 1000, aFormat );
                    shortCutTextWidth = (int)Math.Ceiling( scSize.Width );
                }                
                              
                // The distance after text is dependend on the width of the
                // shortcut string.        
                int distAfterText = StnTextDist;

                // If we are in compressed mode, there is no place for the submenu
                // glpyh. So we must add some space.
                int afterTextSpace = distAfterText;

                if( !isCompressed )
                {
                    // When not compressed, a square as wide as the row height is kept for the
                    // submenu glyph, the same reserve DrawItemText leaves on the right.
                    afterTextSpace = h;
                }

                w = GetImageAreaWidth() + distAfterText +
                    (int)Math.Ceiling( tSize.Width ) + shortCutTextWidth + 
                    afterTextSpace;                       
            }

            return new Size( w, h ); 
        }

        /// <summary>
        /// Height is the bold text height plus 6, at least the image height plus 7; width is the
        /// image column, the text gap on both sides and the text width, with no glyph reserve.
        /// </summary>
        public Size GetCategoryItemPrefSize( Graphics grfx, string aText, bool isCompressed )
        {
            int h = 0;
            int w = 0;
           
            // The bold font is created for measuring and disposed by the using block when the
            // method returns.
            using( Font aFont = CXFonts.GetFont( CXUITheme.Fonts.AppMenuFont, FontStyle.Bold ) )
            {
                // Height computation.
                using( StringFormat aFormat = 
                    new StringFormat( StringFormat.GenericTypographic ) )
                {
                    aFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
                    SizeF tSize = grfx.MeasureString( aText, aFont, 1000, aFormat );
                    tSize.Height += 6;
                    h = (int)Math.Ceiling( tSize.Height );

                    // Let's add some alignment to the height considering the image
                    // height of this item.
                    int imgHeight = CXUITheme.ToolStrips.MenuImageSize.Height + 7;

                    if( h < imgHeight )
                        h = imgHeight;
            
                    int dist = StnTextDist;
                    w = GetImageAreaWidth() + 2 * dist + (int)Math.Ceiling( tSize.Width ); 

                    return new Size( w, h );           
                }
            }
        }

        public int GetSubMenuAreaPrefWidth()
        {
            return 15;
        }

        /// <summary>
        /// Returns 2 instead of 8 when the image margin has neither a core nor a Cyreza color,
        /// which is exactly when DrawImageAreaBackground paints nothing, so the text then sits
        /// closer to the unpainted image column.
        /// </summary>
        public int StnTextDist
        {
            get
            {
                int val = CXMenuPainter.L_STNSTYLE_TEXTDIST;

                CXStyledContent content = CXUITheme.ToolStrips.TSMenu.ImageMargin;

                if( content.CoreColor.CoreValue.IsEmpty && 
                    content.CoreColor.ValueCyreza.IsEmpty )
                {
                    val = CXMenuPainter.L_CLASSICSTYLE_TEXTDIST;
                }

                return val;
            }
        }

        /// <summary>
        /// Paints a cleared background and the image column, then the separator line two pixels
        /// below the top, from past the image column and gap to the right edge; the gap here
        /// follows IsClassicStyle, not StnTextDist.
        /// </summary>
        public void DrawSeperator( Graphics grfx, Rectangle aRect )
        {
            DrawItemBackground( grfx, aRect, false, 
                /* enabled */ true, /* clearBackground */ true );

            DrawImageAreaBackground( grfx, aRect );

            // Draw the line.
            int horD = CXMenuPainter.L_STNSTYLE_TEXTDIST;

            if( IsClassicStyle )
            {
                horD = CXMenuPainter.L_CLASSICSTYLE_TEXTDIST;
            }

            grfx.DrawLine( CXUITheme.Pens.MenuSeparator, 
                aRect.Left + GetImageAreaWidth() + horD, 
                aRect.Top + 2,
                aRect.Right, 
                aRect.Top + 2 );
        }

        public void DrawCategory( Graphics grfx, Rectangle aRect, string aText, bool isCompressed )
        {
            DrawItemBackground( grfx, aRect, false, /* enabled */ true, /* clearBackground */ true );

            DrawImageAreaBackground( grfx, aRect );
                        
            int horD = StnTextDist;

            // Get the text of the item and measure it in order to get the
            // rectangle where to draw it.
            Font aFont = CXUITheme.Fonts.AppMenuFontBold;

            using( StringFormat aFormat = 
                new StringFormat( StringFormat.GenericTypographic ) )
            {
                aFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
                SizeF tSize = grfx.MeasureString( aText, aFont, 1000, aFormat );
            
                // Centers vertically using integer halves. Example: row height 22 and text height
                // 13.2 give y = Top + 11 - 14 / 2 = Top + 4.
                int y = aRect.Top + aRect.Height / 2 - (int)Math.Ceiling( tSize.Height ) / 2;

                int special = 0;

                // When not compressed, the right reserve equals the row height, as in the sub item
                // layout, so category text ends where sub item text ends.
                if( !isCompressed )
                {
                    special = aRect.Height;
                }

                Rectangle tRect = new Rectangle(
                    this.GetImageAreaWidth() + horD, y, 
                    aRect.Width - ( this.GetImageAreaWidth() + horD + special ), 
                    (int)Math.Ceiling( tSize.Height ) );

                aFormat.Alignment = StringAlignment.Near;

                grfx.DrawString( aText, aFont, CXUITheme.Brushes.MenuDropDownText,
                    tRect, aFormat );            
            }

            // Draw the separator.
            grfx.DrawLine( CXUITheme.Pens.MenuSeparator, aRect.Left + 
                this.GetImageAreaWidth() + horD, aRect.Bottom - 2,
                aRect.Right - horD, aRect.Bottom - 2 );
        }

        public void DrawSubItem( Graphics grfx, Rectangle aRect,
            bool isSelected, bool isEnabled, bool isChecked, string anImageName, 
            string aText, string aShortCutStr, bool withSubMenuGlyph, 
            bool isCompressed )
        {                        
            // The plain fill is done here, so DrawItemBackground is later told not to clear again.
            grfx.FillRectangle( CXUITheme.Brushes.MenuDropDown, aRect );

            // For a selected item the image column goes under the selection highlight, which then
            // covers it; for an unselected item it is drawn after the background so it stays
            // visible.
            if( isSelected )
            {
                this.DrawImageAreaBackground( grfx, aRect );
            }

            DrawItemBackground( grfx, aRect, isSelected, isEnabled, 
                /* clearBackground */ false );

            if( !isSelected )
            {
                this.DrawImageAreaBackground( grfx, aRect );
            }

            // Image, check mark and text come after the backgrounds so they sit on top of the
            // highlight.
            DrawImageArea( grfx, aRect, isSelected, isEnabled, isChecked, anImageName );
            DrawItemText( grfx, aRect, isSelected, isEnabled, aText, aShortCutStr, isCompressed );

            if( withSubMenuGlyph )
            {
                DrawSubMenuGlyph( grfx, aRect, isSelected, isEnabled );
            }
        }

        /// <summary>
        /// Example: a theme image width of 16 gives a 27-pixel image column.
        /// </summary>
        private int GetImageAreaWidth()
        {
            return CXUITheme.ToolStrips.MenuImageSize.Width + 11;
        }

        private bool IsClassicStyle
        {
            get
            {
                return CXUITheme.ToolStrips.IsSystemOrBaseStyleActive;
            }
        }

        /// <summary>
        /// Each of the four enabled and selected combinations assigns its own theme brush, so the
        /// ControlText default is always replaced.
        /// </summary>
        internal Brush GetStnTextBrush( bool isSelected, bool isEnabled )
        {
            Brush tBrush = CXUITheme.Brushes.ControlText;

            // Determine the color for drawing the item text according
            // to the selection and the enablement of the menu entry.
            if( isEnabled )
            {
                if( isSelected )
                {
                    tBrush = CXUITheme.Brushes.MenuItemSelectedText;
                }
                else
                {
                    tBrush = CXUITheme.Brushes.MenuDropDownText;
                }
            }
            else
            {
                if( isSelected )
                {
                    tBrush = CXUITheme.Brushes.MenuItemSelectedDisabledText;
                }
                else
                {
                    tBrush = CXUITheme.Brushes.MenuItemDisabledText;
                }
            }

            return tBrush;
        }

        /// <summary>
        /// Only enabled, unselected items get no styled fill and keep whatever fill is already
        /// there; disabled items get a style whether they are selected or not.
        /// </summary>
        private void DrawItemBackground( Graphics grfx, Rectangle aRect, 
            bool isSelected, bool isEnabled, bool clearBackground )
        {
            // Get the color for the item background.            
            CXStyledBordered sb = null;

            // Determine background color according to the selection and the
            // enablement of the menu entry.
            if( isEnabled )
            {
                if( isSelected )
                {
                    sb = CXUITheme.ToolStrips.TSMenu.ItemSelected;
                }
            }
            else
            {
                if( isSelected )
                {
                    sb = CXUITheme.ToolStrips.TSMenu.ItemSelectedDisabled;
                }
                else
                {
                    sb = CXUITheme.ToolStrips.TSMenu.ItemDisabled;
                }
            }

            // If requested, clean up the background of the item. Otherwise, there
            // are some artefacts when drawing CLASSIC style area when the menu is
            // rendered in compressed mode
            if( clearBackground )
            {                    
                grfx.FillRectangle( CXUITheme.Brushes.MenuDropDown, aRect );
            }

            // If there is a background color (for selected items ALWAYS, for
            // not selected items OPTIONALLY), show it.
            if( sb != null )
            {                
                CXPaintUtil.StyleFillRectangleBordered( grfx, sb.VisualStyle, aRect, 
                    sb.Color, sb.Percentage, 
                    sb.BorderColor, sb.RoundedType, sb.RoundedIntens, sb.Angle );
            }
        }

        /// <summary>
        /// Paints nothing unless the image margin has a core or a Cyreza color.
        /// </summary>
        private void DrawImageAreaBackground( Graphics grfx, Rectangle aRect )
        {
            CXStyledContent sc = CXUITheme.ToolStrips.TSMenu.ImageMargin;

            if( !sc.CoreColor.CoreValue.IsEmpty || !sc.CoreColor.ValueCyreza.IsEmpty )
            {
                Color topColor = sc.Color;

                // A margin without its own color takes the drop-down color as its base.
                if( topColor.IsEmpty )
                    topColor = CXUITheme.ToolStrips.TSMenu.DropDown.Color;

                CXVisualControlStyle vcStyle = sc.CoreVisualStyle;
                int perc = sc.CorePercentage;

                // When only the Cyreza value is set and no visual style is chosen, a LinearDarker
                // fill is used, with 5 percent replacing a negative percentage.
                if( sc.CoreColor.CoreValue.IsEmpty && 
                    vcStyle == CXVisualControlStyle.None )
                {
                    vcStyle = CXVisualControlStyle.LinearDarker;

                    if( perc < 0 )
                    {
                        perc = 5;
                    }
                }
                
                int width = GetImageAreaWidth();

                // The fill covers the image column width and the full row height, starting at the
                // item's left edge.
                Rectangle rect = new Rectangle( aRect.Left, aRect.Top, 
                    width, aRect.Height );

                CXPaintUtil.StyledFillRectangle( grfx, vcStyle, 
                    rect, topColor, perc, 
                    0f ); 
            }
        }

        private void DrawImageArea( Graphics grfx, Rectangle aRect, bool isSelected, 
            bool isEnabled, bool isChecked, string anImageName )
        {            
            // Compute the location and shape of the image area.
            Image img = CXSystemDesign.GetStandardSizeImage( anImageName );

            int w = CXUITheme.ToolStrips.MenuImageSize.Width;
            int h = CXUITheme.ToolStrips.MenuImageSize.Height;

            if( img != null )
            {
                w = img.Width;
                h = img.Height;
            }

            int x = 4;
            // Centers the image vertically. Example: row height 22 and image height 16 give y =
            // Top + 11 - 8 = Top + 3; the left edge is always 4.
            int y = aRect.Top + ( aRect.Height / 2 - h / 2 );
            // One pixel larger in each direction than the image, so the checked box frames it.
            Rectangle iaRect = new Rectangle( x, y, w + 1, h + 1 );            

            // Check whether this menu item is checked -> draw the checked
            // render area.
            if( isEnabled && isChecked )
            {
                // The checked highlight is drawn only for enabled items; a disabled checked item
                // without an image still gets the check mark below.
                CXStyledBordered sb = null;

                if( isSelected )
                {
                    sb = CXUITheme.ToolStrips.TSMenu.ItemImageCheckedSelected;
                }
                else
                {
                    sb = CXUITheme.ToolStrips.TSMenu.ItemImageChecked;
                }

                CXPaintUtil.StyleFillRectangleBordered( grfx, sb.VisualStyle, iaRect, 
                    sb.Color, sb.Percentage, sb.BorderColor, sb.RoundedType, 
                    sb.RoundedIntens, sb.Angle );                    
            }

            // Check whether there is an image for displaying in the image area.
            if( img != null )
            {
                if( isEnabled )
                {
                    CXImageUtil.DrawUnscaledImage( grfx, img, x, y );
                }
                else
                {
                    // Disabled images are greyed by ControlPaint against the disabled menu text
                    // color.
                    ControlPaint.DrawImageDisabled( grfx, img, x, y, 
                        CXUITheme.Colors.MenuModernTextDisabled );
                }
            }
            else
            {
                if( isChecked )
                {
                    Image chkmdImg = null;

                    if( isSelected )
                    {
                        chkmdImg = CXUITheme.Images.SmallMenuCheckMarkSelected;
                    }
                    else
                    {
                        chkmdImg = CXUITheme.Images.SmallMenuCheckMark;
                    }

                    // The check mark stands in for a missing image, offset 5 pixels inside the
                    // image box.
                    CXImageUtil.DrawUnscaledImage( grfx, chkmdImg, x + 5, y + 5 );
                }
            }
        }

        /// <summary>
        /// Uses the same left offset and right reserve as GetSubItemPrefSize, so a measured width
        /// fits the drawn text.
        /// </summary>
        private void DrawItemText( Graphics grfx, Rectangle aRect,
            bool isSelected, bool isEnabled, string aText, string aShortCutStr,
            bool isCompressed )
        {
            Font aFont = CXUITheme.Fonts.AppMenuFont;

            // Get the text of the item and measure it in order to get the
            // rectangle where to draw it.
            using( StringFormat aFormat = new StringFormat( StringFormat.GenericTypographic ) )
            {                
                aFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
                SizeF tSize = grfx.MeasureString( aText, aFont, 1000, aFormat );
            
                // Example: row height 21 and text height 13.2 give 10 - 14 / 2 = 3, so the text
                // starts at Top + 3.
                int y = aRect.Top + (int)( aRect.Height / 2 - Math.Ceiling( tSize.Height ) / 2 );

                int dist = StnTextDist;

                // Check whether the submenu is compressed - bot not at the
                // time the compression happens.
                int special = dist;

                if( !isCompressed )
                {
                    special = aRect.Height;
                }

                Rectangle tRect = new Rectangle(
                    GetImageAreaWidth() + dist, y, 
                    aRect.Width - ( GetImageAreaWidth() + dist + special ), 
                    (int)Math.Ceiling( tSize.Height ) );

                aFormat.Alignment = StringAlignment.Near;                
                // Text longer than the rectangle ends in an ellipsis instead of running into the
                // glyph reserve.
                aFormat.Trimming = StringTrimming.EllipsisCharacter;

                // Get the brush for drawing the item text
                Brush tBrush = GetStnTextBrush( isSelected, isEnabled );

                // Now draw the text.
                grfx.DrawString( aText, aFont, tBrush, tRect, aFormat );

                // Draw the shortcut if given.
                if( aShortCutStr != null && aShortCutStr.Length > 0 )
                {
                    // The shortcut reuses the text rectangle and brush, right-aligned, so it ends
                    // at the same right edge as the text area.
                    aFormat.Alignment = StringAlignment.Far;
                    grfx.DrawString( aShortCutStr, aFont, tBrush, tRect, aFormat );
                }
            }
        }

        /// <summary>
        /// Draws a right-pointing triangle 8 pixels tall and 4 wide, centered vertically, with its
        /// tip 6 pixels left of the rectangle width.
        /// </summary>
        private void DrawSubMenuGlyph( Graphics grfx, Rectangle rect, bool isSelected, bool isEnabled )
        {            
            Point[] pts = new Point[3];

            pts[0] = new Point( rect.Width - 10, rect.Top + rect.Height / 2 - 4 );
            pts[1] = new Point( rect.Width - 10, rect.Top + rect.Height / 2 + 4 );
            pts[2] = new Point( rect.Width - 6, rect.Top + rect.Height / 2 );
            
            Color glyphColor = Color.Empty;
            
            // Disabled takes precedence over selected, so a selected disabled item uses the
            // disabled color.
            if( !isEnabled )
            {                
                glyphColor = CXUITheme.ToolStrips.TSMenu.ItemDisabled.ForeColor;
            }                            
            else if( isSelected ) 
            {
                glyphColor = CXUITheme.ToolStrips.TSMenu.ItemSelected.ForeColor;
            }
            else
            {
                glyphColor = CXUITheme.ToolStrips.TSMenu.DropDown.ForeColor;
            }

            // The brush is created on each call and disposed right after filling.
            using( Brush aBrush = new SolidBrush( glyphColor ) )
            {
                grfx.FillPolygon( aBrush, pts );
            }
        }

        #endregion
    }
}
