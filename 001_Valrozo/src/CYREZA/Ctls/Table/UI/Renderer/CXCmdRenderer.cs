/*
 * Renders a table cell as a command entry: L_Prepare reads the cell value and resolves the text
 * and icon, L_PreferredSize reserves room for them, and L_PaintContent draws them. A
 * CXGenericCommand value supplies its own text and icon. Any other value is shown as plain text.
 * With centre alignment the icon sits above the text; with any other alignment it sits to the left
 * of the text. The hot cell is filled with the theme's selected style and drawn in its fore
 * colour. HideImage turns off icon drawing but still reserves an icon-height row.
 */
using System;
using System.Drawing.Text;
using System.Drawing;
using System.Windows.Forms;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.Theme;

namespace Valrozo.CYREZA.Ctls.Table.UI.Renderer {
    public class CXCmdRenderer : CXDefaultCellRenderer {
        /// <summary>
        /// Pixel gaps kept above and below (VSPACING) and left and right (HSPACING) of the icon.
        /// They are protected static so derived renderers size against the same values.
        /// </summary>
        protected static int L_ICON_VSPACING = 1;
        protected static int L_ICON_HSPACING = 4;

        /// <summary>
        /// Set on every L_Prepare call from the current cell value. Null when the cell does not
        /// hold a command.
        /// </summary>
        private CXGenericCommand m_cmdGen;
        private Image m_cmdImage;
        /// <summary>
        /// When true, only text is painted, and the preferred size still reserves a 16-pixel icon
        /// height plus m_textSpacingOnHideIm of extra width.
        /// </summary>
        private bool m_hideImage;
        private int m_textSpacingOnHideIm;

        public CXCmdRenderer(Type aReferredType)
            : base(aReferredType) {
            // Turning off the standard double-click style means a fast second click is not turned
            // into a DoubleClick on this control.
            SetStyle(ControlStyles.StandardDoubleClick, false);
            L_Init();
        }
        public override void L_Dispose() {
            // The disposed flag makes repeated calls do nothing, so base disposal runs at most
            // once.
            if (!L_IsDisposed) {
                m_cmdGen = null;
                m_cmdImage = null;
                base.L_Dispose();
            }
        }
        private void L_Init() {
            HorizAlign = StringAlignment.Center;
            VerticAlign = StringAlignment.Center;
            m_cmdGen = null;
            m_cmdImage = null;
            // With the hotkey prefix hidden, an ampersand in a command text is not drawn and no
            // character is underlined.
            StnTextFormat.HotkeyPrefix = HotkeyPrefix.Hide;
            StnTextFormat.LineAlignment = StringAlignment.Center;
            m_hideImage = false;
            m_textSpacingOnHideIm = 0;
        }

        public override object Clone() {
            CXCmdRenderer ret = new CXCmdRenderer(ReferredType);
            CloneContent(ret);
            return ret;
        }
        /// <summary>
        /// Only the settings are copied. The command and its image are not copied, because
        /// L_Prepare sets them again for each cell.
        /// </summary>
        protected override void CloneContent(CXGenCellRenderer aGenCellRend) {
            base.CloneContent(aGenCellRend);
            CXCmdRenderer typedRet = (CXCmdRenderer)aGenCellRend;
            typedRet.m_hideImage = m_hideImage;
            typedRet.m_textSpacingOnHideIm = m_textSpacingOnHideIm;
            typedRet.Cursor = Cursor;
        }

        public bool HideImage {
            get { return m_hideImage; }
            set { m_hideImage = value; }
        }
        public int TextSpacingOnHideImage {
            get { return m_textSpacingOnHideIm; }
            set { m_textSpacingOnHideIm = value; }
        }

        /// <summary>
        /// Example with a 16x16 icon. Centred: width becomes at least 16+2*4=24 and height grows by
        /// 16+2*1=18. Other alignments: height becomes at least 18 and width grows by 24. If there
        /// is no icon and it is not hidden, the base size is returned unchanged.
        /// </summary>
        public override Size L_PreferredSize {
            get {
                Size preferred = base.L_PreferredSize;
                if (m_hideImage || m_cmdImage == null) {
                    if (m_hideImage) {
                        int heightBy16Icon = 16 + (L_ICON_VSPACING * 2);
                        if (preferred.Height < heightBy16Icon) preferred.Height = heightBy16Icon;
                        preferred.Width += m_textSpacingOnHideIm;
                    }
                } else {
                    if (HorizAlign == StringAlignment.Center) {
                        int widthByImage = m_cmdImage.Width + (L_ICON_HSPACING * 2);
                        if (preferred.Width < widthByImage) preferred.Width = widthByImage;
                        int heightByImageWithText = m_cmdImage.Height + (L_ICON_VSPACING * 2);
                        preferred.Height += heightByImageWithText;
                    } else {
                        int heightByImage = m_cmdImage.Height + (L_ICON_VSPACING * 2);
                        if (preferred.Height < heightByImage) preferred.Height = heightByImage;
                        int widthByImage = m_cmdImage.Width + (L_ICON_HSPACING * 2);
                        preferred.Width += widthByImage;
                    }
                }
                return preferred;
            }
        }
        public override void L_Prepare(CXTableView aTableView, int aRowIndex, int aColumnIndex, bool isHotCell) {
            base.L_Prepare(aTableView, aRowIndex, aColumnIndex, isHotCell);
            BackColor = aTableView.GetCellBackColor(aRowIndex, aColumnIndex);
            ForeColor = aTableView.GetCellForeColor(aRowIndex, aColumnIndex);
            m_cmdGen = CellValue as CXGenericCommand;
            if (m_cmdGen != null) {
                m_cmdImage = m_cmdGen.SmallIcon;
                // A command without a small icon falls back to the standard-size image looked up
                // by its ImageName. That lookup may also give null, and then text-only painting is
                // used.
                if (m_cmdImage == null) m_cmdImage = CXSystemDesign.GetStandardSizeImage(m_cmdGen.ImageName);
                L_SetText(m_cmdGen.Text);
            } else {
                m_cmdImage = null;
                // Non-command values are shown as plain text; a null CellValue shows as empty text.
                L_SetText(CellValue != null ? CellValue.ToString() : string.Empty);
            }
        }
        protected override void L_PaintContent(Graphics aGrfx, Rectangle aRect) {
            // The hot cell gets the themed selected background over the whole client rectangle,
            // not only aRect, and its text takes the selected style's fore colour.
            if (IsHotCell) {
                CXStyledBordered hotCellCtl = CXUITheme.StyledElements.GenCtlSelected;
                CXPaintUtil.StyleFillRectangleBordered(aGrfx, hotCellCtl.VisualStyle, ClientRectangle, hotCellCtl.Color,
                    hotCellCtl.Percentage, hotCellCtl.BorderColor, hotCellCtl.RoundedType, hotCellCtl.RoundedIntens, hotCellCtl.Angle);
            }
            Color fgCol = ForeColor;
            if (IsHotCell) {
                fgCol = CXUITheme.StyledElements.GenCtlSelected.ForeColor;
            }
            // This is the text-only path, used when the icon is hidden or when no image was
            // resolved in L_Prepare.
            if (m_hideImage || m_cmdImage == null) {
                using (Brush drawBrush = new SolidBrush(fgCol)) {
                    aGrfx.DrawString(Text, this.Font, drawBrush, aRect, StnTextFormat);
                }
            } else {
                Image paintImg = m_cmdImage;
                Rectangle imgRect = Rectangle.Empty;
                Rectangle textRect = Rectangle.Empty;
                int imgTop = aRect.Top + L_ICON_VSPACING;
                int imgX = 0;
                if (HorizAlign == StringAlignment.Center) {
                    // Centres the icon on the width of aRect. For example, a width of 60 and a
                    // 16-pixel icon give round(30 - 8) = 22.
                    imgX = (int)Math.Round(((double)(aRect.Width)) / 2 - ((double)paintImg.Width) / 2);
                    // The text takes the area below the icon and its lower gap, across the full
                    // width of aRect.
                    textRect = Rectangle.FromLTRB(aRect.Left, imgTop + paintImg.Height + L_ICON_VSPACING, aRect.Right, aRect.Bottom);
                } else {
                    // The icon starts HSPACING in from the left, and the text rectangle starts
                    // HSPACING after the icon's right edge.
                    imgX = aRect.Left + L_ICON_HSPACING;
                    textRect = new Rectangle(new Point(imgX + paintImg.Width + L_ICON_HSPACING, aRect.Location.Y), aRect.Size);
                }
                if (!m_hideImage) {
                    // For non-centred alignment the icon is centred vertically. For example, a
                    // height of 24 and a 16-pixel icon give top + 12 - 8 = top + 4.
                    if (HorizAlign != StringAlignment.Center) imgTop = aRect.Top + (int)Math.Ceiling((double)(aRect.Height / 2)) - (int)Math.Ceiling((double)(paintImg.Height / 2));
                    imgRect = new Rectangle(imgX, imgTop, paintImg.Width, paintImg.Height);
                    CXIconStyle curToolStripStyle = CXUITheme.ToolStrips.GetToolStripIconStyle(CXToolStripWinType.Main);
                    // The image is drawn normally for a hot cell or when the main toolstrip does
                    // not use the Classic16 icon style. Otherwise it goes through
                    // DrawUnscaledWeakImage.
                    if (IsHotCell || curToolStripStyle != CXIconStyle.Classic16) {
                        aGrfx.DrawImage(paintImg, imgRect);
                    } else {
                        CXImageUtil.DrawUnscaledWeakImage(aGrfx, paintImg, imgRect);
                    }
                }
                using (Brush drawBrush = new SolidBrush(fgCol)) {
                    aGrfx.DrawString(Text, this.Font, drawBrush, textRect, StnTextFormat);
                }
            }
        }
        /// <summary>
        /// The empty override means this renderer paints nothing through the marker or
        /// focus-rectangle hook.
        /// </summary>
        protected override void PaintMarkerOrFocusRect(Graphics aGrfx, Rectangle aRect) {
        }
    }
}
