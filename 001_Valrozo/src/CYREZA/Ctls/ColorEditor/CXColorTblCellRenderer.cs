/*
 * Renders Color values in a table cell: it shows the color's name as text and draws a 20-pixel
 * swatch with a dark border in a 26-pixel strip it frees on the left of the text area. L_Prepare
 * sets the text and the selected or hot colors before painting. L_PaintContent lets the base draw
 * first and then places the swatch to the left of the content rectangle it receives.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using Valrozo.CYREZA.Ctls.Table.UI;
using Valrozo.CYREZA.Ctls.Table.UI.Renderer;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Utils;

namespace Valrozo.CYREZA.Ctls.ColorEditor {
	public class CXColorTblCellRenderer : CXDefaultCellRenderer {
		public CXColorTblCellRenderer(Type aReferredType) : base(aReferredType) {
			L_Init();
		}
		public override void L_Dispose() {
			if (!L_IsDisposed) {
				base.L_Dispose();
			}
		}
		private void L_Init() {
		}


		public override Object Clone()  {
			CXColorTblCellRenderer tc = new CXColorTblCellRenderer(ReferredType);
			CloneContent(tc);
			return tc;   
		}
		protected override void CloneContent(CXGenCellRenderer aGenCellRend) {
			base.CloneContent(aGenCellRend);
		}
		
		public override Size L_PreferredSize {
			get {
				Size prefSize = base.L_PreferredSize;
				// Adds 28 pixels (2 + 20 for the swatch + 4 + 2) so the preferred width leaves
				// room for the swatch beside the text.
				prefSize.Width = prefSize.Width + 2 + 20 + 4 + 2;
				return prefSize;
			}
		}
		protected override string GetToolTipText() {
			// CellValue is cast directly to Color; an empty color gives no tooltip, otherwise a
			// localized prefix is followed by the color's value string.
			Color col = (Color) this.CellValue;
			if(col.IsEmpty)
				return null;
			else
				return CXResMan.RTM.GetString("ctlColEdColVal") + CXColorUtil.GetColorValueString(col);
		}
		protected override Rectangle GetClientRectangle() {
			Rectangle rect = base.GetClientRectangle();
			// Shrinks the text area by 26 pixels and shifts it right by the same amount, leaving
			// the left strip for the swatch.
			int decoWidth = 26;
			rect.Width -= decoWidth;
			rect.Offset(decoWidth, 0);
			return rect; 
		}
		public override void L_Prepare(CXTableView aTableView, int aRowIndex, int aColumnIndex, bool isHotCell) {
			base.L_Prepare (aTableView, aRowIndex, aColumnIndex, isHotCell);
			Color aValue = (Color) this.CellValue;
			this.Text = aValue.Name;
			// A selected cell takes precedence over a hot cell. The text brush is recolored too,
			// so the text paints in the new fore color.
			if(this.IsSelected) {
				BackColor = CXUITheme.Colors.Highlight.Value;
				ForeColor = CXUITheme.Colors.HighlightText.Value;
				L_TextBrush.Color = this.ForeColor;
			}
			else if(this.IsHotCell) {
				BackColor = CXUITheme.Colors.WinMinControlMinHighlight;
				ForeColor = CXUITheme.Colors.WindowText.Value;
				L_TextBrush.Color = this.ForeColor;
			}
		}
		protected override void PaintMarkerOrFocusRect(Graphics aGrfx, Rectangle aRect) {
			Pen markPen = null;
			// Editable cells get a highlight border and read-only cells a dark one.
			if(IsEditable)
				markPen = CXUITheme.Pens.Highlight;
			else
				markPen = CXUITheme.Pens.ControlDark;
			PaintBorderRect(aGrfx, aRect, markPen);
		}
		protected override void L_PaintContent(Graphics aGrfx, Rectangle aRect) {
			base.L_PaintContent (aGrfx, aRect);

			if(this.CellValue != null) {
				Color paintCol = (Color) CellValue;
				if(!paintCol.IsEmpty) {
					// The swatch is 20 wide and ends 5 pixels (1 + 4) before aRect.Left, 1 pixel
					// below its top and 3 pixels shorter; e.g. aRect.Left 30 and height 18 give x
					// 5 and height 15.
					Rectangle colSelRect = new Rectangle(aRect.Left - 20 - 1 - 4, aRect.Top + 1, 20, aRect.Height - 2 - 1);

					using(SolidBrush brush = new SolidBrush(paintCol)) {
						aGrfx.FillRectangle(brush, colSelRect);
					}
					aGrfx.DrawRectangle(CXUITheme.Pens.ControlDark, colSelRect);
				}
			}
		}
	} 
}
