/*
 * Draws a table cell for an image path. A 16-pixel icon is shown to the left of the path text.
 * GetClientRectangle moves the text area right by the icon width plus border and gap, and
 * L_PaintContent draws the image into the freed strip. A dashed box is drawn instead when the
 * image cannot be loaded. Preferred size grows by the same amount so the icon fits.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using Valrozo.Exc;
using Valrozo.Main;
using Valrozo.Model;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Ctls.Table.UI.Renderer;
using Valrozo.CYREZA.Ctls.Table.UI.Editor;
using Valrozo.CYREZA.Ctls.Table.UI;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Utils;
using Valrozo.TypeLib.XML;
using Valrozo.TypeLib.XML.Format;

namespace Valrozo.TypeLib.XML.Renderer
{
	public class CxImageRefRenderer : CxPathRenderer
	{
		/// <summary>
		/// The icon box is 16 pixels, framed by 1 pixel on each side, with a 4-pixel gap before the
		/// text. That makes 22 pixels of horizontal space in total.
		/// </summary>
		public const int	CYREZA_IMAGE_WIDTH			= 16;
		public const int	CYREZA_IMAGE_BORDER_WIDTH	= 1;
		public const int	CYREZA_IMAGETEXT_GAP		= 4;

		public CxImageRefRenderer(Type aReferredType):
			base(aReferredType)
		{
			L_Init();
		}

		public override void L_Dispose()
		{
			if (!L_IsDisposed)
			{
				base.L_Dispose();
			}
		}

		private void L_Init()
		{
		}

		public override object Clone()
		{
            CxImageRefRenderer lWin = new CxImageRefRenderer(this.ReferredType);
			this.CloneContent(lWin);
			return lWin;
		}

		protected override void CloneContent(CXGenCellRenderer aGenCellRend)
		{
			base.CloneContent (aGenCellRend);
		}

		/// <summary>
		/// Adds 2 + 16 + 4 = 22 pixels to the base width. The height is raised to at least 18
		/// pixels, so a 14-pixel text row becomes 18.
		/// </summary>
		public override Size L_PreferredSize
		{
			get
			{
				Size lPrefSiz = base.L_PreferredSize;
				lPrefSiz.Width = lPrefSiz.Width + CYREZA_IMAGE_BORDER_WIDTH * 2 + CYREZA_IMAGE_WIDTH + CYREZA_IMAGETEXT_GAP;
				int iconHeight = CYREZA_IMAGE_WIDTH + (CYREZA_IMAGE_BORDER_WIDTH * 2);
				if (iconHeight > lPrefSiz.Height)
					lPrefSiz.Height = iconHeight;

				return lPrefSiz;
			}
		}
		
		/// <summary>
		/// Removes the same 22 pixels from the left that L_PreferredSize adds. For example, a
		/// 100-pixel client area becomes 78 pixels wide starting at x = 22.
		/// </summary>
		protected override Rectangle GetClientRectangle()
		{
			Rectangle lClient = base.GetClientRectangle();
			int lShiftWd = CYREZA_IMAGE_WIDTH + CYREZA_IMAGETEXT_GAP + CYREZA_IMAGE_BORDER_WIDTH * 2;
			lClient.Width -= lShiftWd;
			lClient.Offset(lShiftWd, 0);
			return lClient;
		}

		/// <summary>
		/// The base draws the text first. The icon is then drawn outside aRect in the strip to its
		/// left.
		/// </summary>
		protected override void L_PaintContent(Graphics aGrfx, Rectangle aRect)
		{
			base.L_PaintContent (aGrfx, aRect);
			if (this.CellValue != null)
			{
				// CellValue is cast directly, so it must be a string here; any other type throws
				// InvalidCastException.
				string mImagePath = (string) this.CellValue;
				if (mImagePath != null && mImagePath.Length > 0)
				{
					Size imSize = new Size(CYREZA_IMAGE_WIDTH, CYREZA_IMAGE_WIDTH);
					mImagePath = ProjHandler.Inst.GetFullExternalImagePathString(mImagePath, false);
					Image mImage = CXSystemDesign.GetStandardSizeImageNoNullEntries(mImagePath);
                    // An image is drawn at its own size only if it fits within 16x16. A 12x12
                    // image stays 12x12, while a 32x32 image is scaled into the 16x16 box.
                    if (mImage != null && (mImage.Width <= imSize.Width && mImage.Height <= imSize.Height))
						imSize = mImage.Size;

					// Centres the icon vertically. For example, a 20-pixel row and a 16-pixel
					// image give a top of aRect.Top + 2.
					int iconTop = aRect.Top + (int)Math.Ceiling((double)((aRect.Height - imSize.Height) / 2));

					// Left edge is aRect.Left - 16 - 1 - 4, which places the icon in the strip
					// left of the shifted text area.
					Rectangle lImageRect = new Rectangle(aRect.Left - CYREZA_IMAGE_WIDTH - CYREZA_IMAGE_BORDER_WIDTH - CYREZA_IMAGETEXT_GAP, iconTop, imSize.Width, imSize.Height);
					if (mImage != null)
					{
						aGrfx.DrawImage(mImage, lImageRect);
					}
					else
					{
						// A path with no loadable image gets a dashed placeholder in the theme's
						// dark control colour. The pen is disposed on leaving the block.
						using (Pen lImagePen = new Pen(CXUITheme.Colors.ControlDark.Value))
						{
							lImagePen.DashStyle = DashStyle.Dash;
							aGrfx.DrawRectangle(lImagePen, lImageRect);
						}
					}
				}
			}
		}
	}
}
