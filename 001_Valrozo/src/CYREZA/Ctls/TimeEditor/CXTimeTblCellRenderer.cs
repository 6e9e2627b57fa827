/*
 * Draws the cells of a time table in which the first column, or the first two in 12-hour mode with
 * the AM/PM designator first, and the last column in 12-hour mode with the designator last, act as
 * label columns that cannot be selected or edited. Other cells get the selection and hot colours
 * and a themed hot fill, while label cells are tinted only when their row is selected. A separator
 * line is drawn right of the last label column. Standard double-click is turned off, and a
 * double-click is detected in OnMouseDown from the time since the previous press. It raises
 * L_DblClickEvent only on selectable cells.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.Ctls.Table;
using Valrozo.CYREZA.Ctls.Table.UI;
using Valrozo.CYREZA.Ctls.Table.UI.Renderer;

namespace Valrozo.CYREZA.Ctls.TimeEditor
{
	/// <summary>
	/// The view provides a cell view for displaying the member of the cell (which was 
	/// already interpreted by the data column) and providing some additional information 
	/// (focus, hot highlighting is done in the delegate).
	/// 
	/// In conclusion: The view need not know anything about the actual data value or the data 
	/// column. It must be able to draw its content and know the "home" (containing cell) delegate.
	/// </summary>
    public class CXTimeTblCellRenderer : CXDefaultCellRenderer, ICXTableActionRenderer, ICloneable
	{
		private DateTime m_lastClickTime;

		// ICXTableActionRenderer
		public event EventHandler L_DblClickEvent
		{
			add
			{ 
				lock (this) {
					m_dblClick += value; 
				}
			}
			remove
			{ 
				lock (this) {
					m_dblClick -= value; 
				}
			}
		}
		EventHandler m_dblClick;

		public CXTimeTblCellRenderer (Type aReferredType) : base(aReferredType)
		{
			// Lets OnMouseDown do its own double-click timing instead of relying on the control's
			// double-click messages.
			SetStyle(ControlStyles.StandardDoubleClick, false);
			L_Init();
		}

		public override void L_Dispose()
		{
			if (!L_IsDisposed) {
				base.L_Dispose();
			}
		}

		private void L_Init()
		{
			HorizAlign = StringAlignment.Center;
			VerticAlign = StringAlignment.Center;
			// Seeding the time a day back means the first press can never count as the second half
			// of a double-click.
			m_lastClickTime = DateTime.Now.AddDays(-1);
		}

		// ICloneable
		public override object Clone()
		{
			CXTimeTblCellRenderer adttcr = new CXTimeTblCellRenderer(ReferredType);
			CloneContent(adttcr);
			return adttcr;
		}
		protected override void CloneContent(CXGenCellRenderer aGenCellRend)
		{
			base.CloneContent(aGenCellRend);
			CXTimeTblCellRenderer adttcr = (CXTimeTblCellRenderer)aGenCellRend;
			// The clone gets a copy of the same subscriber list, so a double-click on it reaches
			// the same handlers.
			adttcr.m_dblClick = m_dblClick != null ? (EventHandler)m_dblClick.Clone() : null;
		}

		// ICXTableCellRenderer
		public bool SelectionEnabled
		{
			get
			{ 
				return IsSelectableCell();
			}
		}

		// ICXTableActionRenderer
		public bool EditEnabled
		{
			get
			{ 
				return IsSelectableCell();
			}
		}

		/// <summary>
		/// Example: in 24-hour mode only column 0 is excluded. With the designator first, columns 0
		/// and 1 are excluded. With the designator last in a 5-column table, columns 0 and 4 are
		/// excluded.
		/// </summary>
		private bool IsSelectableCell()
		{
			if (CXDateTime.IsIn12HourMode) {
				if (CXDateTime.AmPmDesignatorAtStart)
					return CurrColumn > 1;
				else
					return CurrColumn > 0
						&& CurrColumn < TableView.TableModel.ColumnCount-1;
			}
			else {
				return CurrColumn > 0;
			}
		}

		public override void L_Prepare(CXTableView aTableView, int aRowIndex, int aColumnIndex, bool isHotCell)
		{
			base.L_Prepare(aTableView, aRowIndex, aColumnIndex, isHotCell);

			int firstoffset = 0;
			int lastoffset = aTableView.TableModel.ColumnCount;
			if (CXDateTime.IsIn12HourMode) {
				if (CXDateTime.AmPmDesignatorAtStart)
					firstoffset++;
				else
					lastoffset--;
			}
			// Uses exclusive bounds matching IsSelectableCell. Example: designator first gives
			// firstoffset 1, so only columns 2 and above qualify.
			if (aColumnIndex > firstoffset && aColumnIndex < lastoffset) {
				if (IsSelected) {
					BackColor = TableView.CellSelectedBackground;
					ForeColor = TableView.CellSelectedForeground;
				}
				else if (IsHotCell) {
					BackColor = CXUITheme.Colors.WinMinControlMinHighlight;
					ForeColor = CXUITheme.Colors.WindowText.Value;
				}
			}
			else {
				if (aTableView.RowSelectionModel.IsSelected(aRowIndex)) {
					BackColor = CXUITheme.Colors.WinMinControlMinHighlight;
					ForeColor = CXUITheme.Colors.WindowText.Value;
				}
			}
			
			// The text brush takes the final foreground colour, including the one chosen by the
			// base class when no branch above applies.
			L_TextBrush.Color = ForeColor;
		}

		protected override void OnPaintBackground(PaintEventArgs pea)
		{
			base.OnPaintBackground(pea);
			
			int firstoffeset = 0;
			if (CXDateTime.IsIn12HourMode && CXDateTime.AmPmDesignatorAtStart)
				firstoffeset = 1;
			
			// The separator sits at the right edge of the last label column, column 1 when the
			// designator comes first and column 0 otherwise.
			if (CurrColumn == firstoffeset) {
				pea.Graphics.DrawLine(CXUITheme.Pens.ToolWinMinText, pea.ClipRectangle.Right-1, pea.ClipRectangle.Top, pea.ClipRectangle.Right-1, pea.ClipRectangle.Bottom-1);
			}
		}

		protected override void L_PaintContent(Graphics aGrfx, Rectangle aRect)
		{
			// Only hot, unselected editable cells get the themed fill, and its foreground colour
			// overrides the brush before the base class draws the text.
			if (!IsSelected && IsHotCell) {
				int firstoffset = 0;
				int lastoffset = TableView.TableModel.ColumnCount;
				if (CXDateTime.IsIn12HourMode) {
					if (CXDateTime.AmPmDesignatorAtStart)
						firstoffset++;
					else
						lastoffset--;
				}
				if (CurrColumn > firstoffset && CurrColumn < lastoffset) {

					CXStyledBordered stlSelected = CXUITheme.StyledElements.GenCtlSelected;
					CXPaintUtil.StyleFillRectangleBordered(
						aGrfx,
						stlSelected.VisualStyle,
						ClientRectangle,
						stlSelected.Color,
						stlSelected.Percentage,
						stlSelected.BorderColor,
						stlSelected.RoundedType,
						stlSelected.RoundedIntens,
						stlSelected.Angle
						);
					L_TextBrush.Color = stlSelected.ForeColor;
				}
			}
			base.L_PaintContent(aGrfx, aRect);
		}

		/// <summary>
		/// Left empty so that no marker or focus rectangle is drawn on these cells.
		/// </summary>
		protected override void PaintMarkerOrFocusRect(Graphics aGrfx, Rectangle aRect)
		{
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Any press within the system double-click interval of the previous one counts, so a
			// quick third press fires again. The timestamp is updated on every press.
			if ( (DateTime.Now - m_lastClickTime).TotalMilliseconds 
				<= SystemInformation.DoubleClickTime ) 
			{
				if (IsSelectableCell())
					OnL_DblClick(EventArgs.Empty);
			}
			m_lastClickTime = DateTime.Now;
			base.OnMouseDown (e);
		}

		private void OnL_DblClick(EventArgs e)
		{
			if (m_dblClick != null)
				m_dblClick(this, e);
		}
	}
}
