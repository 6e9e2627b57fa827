using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Text;

using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Ctls.Table;
using Valrozo.CYREZA.Ctls.Table.UI;
using Valrozo.CYREZA.Ctls.Table.UI.Renderer;
using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.Ctls;

namespace Valrozo.CYREZA.Ctls.ColorEditor {
	/// <summary>
	/// Table cell renderer that paints a color value.
	/// </summary>
	public class CXColorTableTblCellRenderer : CXDefaultCellRenderer {
		//	*********************************************
		//	CONSTRUCTION
		//	*********************************************

		/// <summary>
		/// Constructor for the <c>CXColorTableTblCellRenderer</c> class.
		/// </summary>
		/// <param name="aReferredType">The referred class in <see cref="CXTableView"/>.</param>
		public CXColorTableTblCellRenderer(Type aReferredType) : base(aReferredType){
			this.L_Init();
		}
		
		/// <summary>
		/// Do not use! It is recomended to leave the system dispose this object as 
		/// it is assigned to many objects.
		/// </summary>
		public override void L_Dispose() {
			// This guard makes repeated calls harmless.
			if(!this.L_IsDisposed){
				base.L_Dispose();
			}
		}
		#region	general COLOR STG	==========================================

		private void L_Init(){
		}
		#endregion

		#region	general OVERRIDES	==========================================
		/// <summary>
		/// Overrided method to allow deep cloning of this object.
		/// </summary>
		/// <returns>A deep clone of this object</returns>
		public override object Clone() {
			CXColorTableTblCellRenderer l_ret = new CXColorTableTblCellRenderer(this.ReferredType);
			this.CloneContent(l_ret);
			return l_ret;
		}
		
		/// <summary>
		/// Overrided method to allow deep cloning of this object.
		/// </summary>
		/// <param name="aGenCellRend">The source <c>CXGenCellRenderer</c> to be cloned.</param>
		protected override void CloneContent(CXGenCellRenderer aGenCellRend) {
			base.CloneContent(aGenCellRend);
		}

		/// <summary>
		/// Overrided method to provide a specific size of the cell table cell renderer.
		/// </summary>
		public override Size L_PreferredSize {
			get {
				// The preferred size is a fixed 14 × 14 swatch, whatever the font.
				return new Size(14, 14);
			}
		}

		/// <summary>
		/// Detailled tooltip for color as a foreground hex color value
		/// </summary>
		/// <returns></returns>
		protected override String GetToolTipText() {
			// CellValue must be a Color; a null or any other type throws on the unbox.
			Color l_cellCol = (Color)this.CellValue;
			StringBuilder v_strBldr = new StringBuilder(50);
			v_strBldr.Append(CXResMan.RTM.GetString("ctlColEdColVal"));
			if(l_cellCol.IsEmpty) {
				v_strBldr.Append("---");
			}else{
				if(l_cellCol.IsKnownColor) {
					v_strBldr.Append(l_cellCol.Name);
					v_strBldr.Append(" (");
					v_strBldr.Append(CXColorUtil.GetColorValueString(l_cellCol));
					v_strBldr.Append(')');
				}else {
					v_strBldr.Append(CXColorUtil.GetColorValueString(l_cellCol));
				}
			}
			return v_strBldr.ToString();
		}
		
		/// <summary>
		/// Overrided method (from interface) to prepare a new (reused)
		/// table cell renderer instance for rendering.
		/// </summary>
		/// <param name="aTableView">The <c>CXTableView</c> reference associated with this table cell renderer.</param>
		/// <param name="aRowIndex">The row index of the cell to be rendered.</param>
		/// <param name="aColumnIndex">The column index of the cell to be rendered.</param>
		/// <param name="isHotCell">The hotcell flag of the cell to be rendered (<c>true</c> if mouse is over this cell).</param>
		public override void L_Prepare(CXTableView aTableView, int aRowIndex, int aColumnIndex, bool isHotCell){
			base.L_Prepare (aTableView, aRowIndex, aColumnIndex, isHotCell);
			
			Color l_cellCol = (Color)this.CellValue;

			// If neither selected nor hot, the colours set by base.L_Prepare are kept.
			this.Text		= l_cellCol.Name;
			// set the foreground color
			if(this.IsSelected){
				this.BackColor		= CXUITheme.Colors.Highlight.Value;
				this.ForeColor		= CXUITheme.Colors.HighlightText.Value;
				this.L_TextBrush.Color	= ForeColor;
			}else if(this.IsHotCell){
				this.BackColor		= CXUITheme.Colors.WinMinControlMinHighlight;
				this.ForeColor		= CXUITheme.Colors.WindowText.Value;
				this.L_TextBrush.Color	= ForeColor;
			}
		}
		
		/// <summary>
		/// Overrided method (from interface) to paint a marker (in case of editable) or focus
		/// rectangle (in case of only selected) on a cell.
		/// </summary>
		/// <param name="aGrfx">The graphics context where the marker should be painted.</param>
		/// <param name="aRect">The rectangle of the cell.</param>
		protected override void PaintMarkerOrFocusRect(Graphics aGrfx, Rectangle aRect){
			Pen l_pen = null;
			if(this.IsEditable) l_pen = CXUITheme.Pens.Highlight;
			else l_pen = CXUITheme.Pens.ControlDark;
			
			PaintBorderRect(aGrfx, aRect, l_pen);
		}

		/// <summary>
		/// Overrides the method to paint the background and content.
		/// </summary>
		protected override void L_PaintContent(Graphics aGrfx, Rectangle aRect){
			Color l_paintColor = (Color)this.CellValue;
			// for better looking with borders the width and height are decreased by 1
			Rectangle l_new = new Rectangle(aRect.X, aRect.Y, aRect.Width - 1, aRect.Height - 1);
			if(!l_paintColor.IsEmpty) {
				using(SolidBrush v_brsh = new SolidBrush(l_paintColor)) {
						aGrfx.FillRectangle(v_brsh, l_new);
				}
				aGrfx.DrawRectangle(CXUITheme.Pens.ControlDark, l_new);
			}else {
				aGrfx.DrawRectangle(CXUITheme.Pens.ControlDark, l_new);
				// An empty colour is drawn as an outline with a diagonal from bottom-left to
				// top-right.
				aGrfx.DrawLine(CXUITheme.Pens.ControlDark, l_new.X, l_new.Bottom, l_new.Right, l_new.Y);
			}
		}
		#endregion
	}
}
