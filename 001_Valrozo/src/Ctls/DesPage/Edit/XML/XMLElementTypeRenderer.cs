/*
 * Renders and handles input for one cell of an XML element table: depth indentation, a plus/minus
 * expander, the element icon and name, and a drop-down arrow at the right edge of hot editable
 * cells. L_Prepare loads the per-cell state (node, depth, text colour, icon) that the layout and
 * paint members then read, so it must run for a cell before they do. Mouse handlers record which
 * area was hit (m_selRect for the arrow, m_hierSelRect for the expander) together with the input
 * source and button. OnClick and OnDoubleClick turn that record into a drop-down request or an
 * expand toggle on the owning XMLElementTable. GetEditingStartArgument then passes the drop-down
 * flag and the input source to the editor.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Ctls.Table.Model;
using Valrozo.CYREZA.Ctls.Table.UI;
using Valrozo.CYREZA.Ctls.Table.UI.Editor;
using Valrozo.CYREZA.Ctls.Table.UI.Renderer;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Utils;
using Valrozo.Main;
using Valrozo.Model;

namespace Valrozo.Ctls.DesPage.Edit.XML
{
	public class XMLElementTypeRenderer : CXDefaultCellRenderer, ICXEditStartArgProvider, ICXTableActionRenderer
	{
		#region C'tors & Initialization $$$$$$$$

#pragma warning disable CA2214
		public XMLElementTypeRenderer(Type aReferredType, XMLElementTable anXMLTable, bool aFlagVisualizeNodeDepth)
			: this(aReferredType, anXMLTable)
		{
			// Runs after L_Init, which has set depth visualisation to true, so this overrides that
			// default.
			m_visualizeNodeDepth = aFlagVisualizeNodeDepth;
		}
		public XMLElementTypeRenderer(Type aReferredType, XMLElementTable anXMLTable)
			: base(aReferredType)
		{
			m_xmlTable = anXMLTable;
			L_Init();
		}

		/// <summary>
		/// The L_IsDisposed guard makes repeated calls harmless; only the node and image references
		/// are dropped here.
		/// </summary>
		public override void L_Dispose()
		{
			if (!L_IsDisposed)
			{
				base.L_Dispose();
				m_node = null;
				m_image = null;
			}
		}

		private void L_Init()
		{
			m_image = null;
			m_shortenedName = "";
			m_execDropDown = false;
			m_startActor = CXStartActor.NotSpecified;
			m_leftMButtonClicked = false;
			m_selRect = Rectangle.Empty;
			m_hierSelRect = Rectangle.Empty;
			// Centres the drawn name vertically within the content rectangle.
			StnTextFormat.LineAlignment = StringAlignment.Center;
			m_visualizeNodeDepth = true;
			m_selectionEnabled = true;
			m_editEnabled = true;
		}
#pragma warning restore CA2214

		#endregion C'tors & Initialization $$$$$$$$

		public override object Clone()
		{
			// The two-argument constructor resets depth visualisation to true; CloneContent then
			// copies the real flag along with the node and depth.
			XMLElementTypeRenderer rend = new XMLElementTypeRenderer(ReferredType, m_xmlTable);
			CloneContent(rend);
			return rend;
		}

		protected override void CloneContent(CXGenCellRenderer aGenCellRend)
		{
			base.CloneContent(aGenCellRend);
			XMLElementTypeRenderer rend = (XMLElementTypeRenderer)aGenCellRend;
			rend.m_node = m_node;
			rend.m_visualizeNodeDepth = m_visualizeNodeDepth;
			rend.m_nodeDepth = m_nodeDepth;
		}

		/// <summary>
		/// m_execDropDown and m_startActor are set by the mouse and keyboard handlers before the
		/// click reaches the base class.
		/// </summary>
		public CXEditingStartArgument GetEditingStartArgument()
		{
			return new CXEditingStartArgument(m_execDropDown, m_startActor);
		}
		
		/// <summary>
		/// Pixels of horizontal indent per node depth level; for example, depth 3 shifts content
		/// right by 66 pixels.
		/// </summary>
		internal static int INDENT_WIDTH = 22;
		internal static int ICON_TEXT_SPACING = 2;
		private XMLElementTable m_xmlTable;
		private Component m_node;
		private bool m_visualizeNodeDepth;
		private int m_nodeDepth;
		/// <summary>
		/// True when the pending edit should open the drop-down; L_Prepare clears it, so a request
		/// lasts only until the next preparation.
		/// </summary>
		private bool m_execDropDown;
		private CXStartActor m_startActor;
		private bool m_leftMButtonClicked;
		private Image m_image;
		private String m_shortenedName;
		/// <summary>
		/// Drop-down arrow rectangle while the mouse is over it, otherwise empty; OnPaint outlines
		/// the arrow and OnClick opens the drop-down only when it is set.
		/// </summary>
		private Rectangle m_selRect;
		/// <summary>
		/// Expander rectangle while the mouse is over it, otherwise empty; nothing paints from it,
		/// it only decides whether a click toggles expansion.
		/// </summary>
		private Rectangle m_hierSelRect;
		private bool m_selectionEnabled;
		private bool m_editEnabled;

		public bool SelectionEnabled => m_selectionEnabled;
		public bool EditEnabled => m_editEnabled;

		/// <summary>
		/// Width adds the indent, the arrow image width, 6 for border, 2 for margin and, with an
		/// icon, its width plus 2; for example, at depth 2 with no icon the text width grows by 44
		/// + arrow width + 8. Height is the largest of text, arrow, plus image and icon.
		/// </summary>
		public override Size L_PreferredSize
		{
			get
			{
				// Measures the shortened name, even though L_PaintContent draws the full Text.
				Size prefSize = GetTextSize(m_shortenedName);
				int addSize = (m_nodeDepth * INDENT_WIDTH)
					+ CXUITheme.Images.SmallArrowDownControlText.Width
					+ 6 /*Border*/
					+ 2 /*TEXT_MARGIN*/
					;
				if (m_image != null)
					addSize += m_image.Width + ICON_TEXT_SPACING;

				prefSize.Width += addSize;
				prefSize.Height = Math.Max(prefSize.Height, CXUITheme.Images.SmallArrowDownControlText.Height);
				prefSize.Height = Math.Max(prefSize.Height, CXUITheme.Images.XmlElTypeHierarchyPlus.Height);
				if (m_image != null)
					prefSize.Height = Math.Max(prefSize.Height, m_image.Height);
				return prefSize;
			}
		}

		/// <summary>
		/// Returns the base preferred size, without the indent, arrow and icon additions made
		/// above.
		/// </summary>
		public override Size L_PreferredTextSize => base.L_PreferredSize;

		/// <summary>
		/// A null or non-Component value leaves both Text and the shortened name empty.
		/// </summary>
		public override void L_SetText(Object anObj)
		{
			m_shortenedName = "";
			if (anObj == null)
			{
				Text = "";
			}
			else
			{
				Component comp = anObj as Component;
				if (comp != null)
				{
					Text = comp.DisplayName;
					m_shortenedName = comp.ShortenedDisplayName;
				}
				else
				{
					Text = "";
				}
			}
		}

		/// <summary>
		/// Shifts the left edge past the indent; for a hot cell it also trims the arrow width from
		/// the right. For example, width 200 at depth 1 becomes X+22 and width 178 minus the arrow
		/// width.
		/// </summary>
		protected override Rectangle GetClientRectangle()
		{
			Rectangle rect = base.GetClientRectangle();
			int indentWidth = m_nodeDepth * INDENT_WIDTH;
			rect.Width -= indentWidth;
			rect.X += indentWidth;

			if (IsHotCell)
			{
				rect.Width = rect.Width - GetDownArrowRect(ClientRectangle).Width;
			}

			return rect;
		}

        /// <summary>
        /// Handles only Alt+Down and returns false for every other key. Control and Shift are
        /// passed on so the selection can be extended while selecting the cell first.
        /// </summary>
        public override bool HandleCellKeyDown(int aKeyValue, bool shiftPressed, bool controlPressed, bool altPressed)
		{
			bool processed = false;
			if (altPressed)
			{
				if (aKeyValue==(int)Keys.Down)
				{
					if (!IsSelected)
						TableView.ChangeSelection(CurrRow, CurrColumn, controlPressed, shiftPressed, CXSelectionActor.Keyboard);
					HandleDropDownAction();
					processed = true;
				}
			}
			return processed;
		}

		/// <summary>
		/// Marks the start as keyboard, so OnClick skips its mouse branch and leaves m_execDropDown
		/// true for GetEditingStartArgument.
		/// </summary>
		private void HandleDropDownAction()
		{
			m_selectionEnabled = true;
			m_editEnabled = true;
			m_execDropDown = true;
			m_startActor = CXStartActor.KeyBoard;
			OnClick(EventArgs.Empty);
		}

		public override void L_Prepare(CXTableView aTableView, int aRowIndex, int aColumnIndex, bool isHotCell)
		{
			base.L_Prepare(aTableView, aRowIndex, aColumnIndex, isHotCell);

			// The cell value is cast straight to Component; the icon lookup below reads its
			// StandardImageName.
			m_node = (Component)aTableView.L_GetValue(aRowIndex, aColumnIndex);
			m_nodeDepth = GetNodeDepth(aTableView,aRowIndex);
			// Text colour chosen in order: selected and hot, selected with focus, selected, hot,
			// print view, then the normal theme colours, which also set the background.
			if (IsSelected)
			{
				if (isHotCell)
				{
					L_TextBrush.Color = CXUITheme.StyledElements.XMLElementTypeHotSelected.ForeColor;
				}
				else
				{
					if (HasFocus)
					{
						L_TextBrush.Color = CXUITheme.StyledElements.XMLElementTypeSelectedFocused.ForeColor;
					}
					else 
					{
						L_TextBrush.Color = CXUITheme.StyledElements.XMLElementTypeSelected.ForeColor;
					}
				}
			}
			else if (IsHotCell)
			{
				L_TextBrush.Color = CXUITheme.StyledElements.XMLElementTypeHot.ForeColor;
			}
			else 
			{
				if (TableView.IsPrintTableView)
				{
					L_TextBrush.Color = CXUITheme.Colors.GetWinTextNormal(true);
				}
				else
				{
					L_TextBrush.Color = CXUITheme.Colors.XmlElementTypeText.Value;
					BackColor = CXUITheme.Colors.XmlElementType.Value;
				}
			}

			String relPath = ProjHandler.Inst.GetFullExternalImagePathString(m_node.StandardImageName, false);
			m_image = CXSystemDesign.GetStandardSizeImage(relPath);
			// Resets the drop-down request and re-enables selection for each prepared cell;
			// m_editEnabled is left as the last mouse or key action set it.
			m_execDropDown = false;
			m_selectionEnabled = true;
		}

		/// <summary>
		/// Returns 0 when depth visualisation is off or the model has no row at that index.
		/// </summary>
		private int GetNodeDepth(CXTableView aTableView,int aRowIndex)
		{
			if (!m_visualizeNodeDepth)
				return 0;
			else
			{
				XMLElementTableModel model = aTableView.TableModel as XMLElementTableModel;
				XMLElementTableRow row = model.GetRow(aRowIndex);
				if (row!=null)
					return row.GetNodeDepth();
				else
					return 0;
			}
		}

		/// <summary>
		/// Holding Control asks the table to expand or collapse completely instead of one level;
		/// without a table this does nothing.
		/// </summary>
		private void ToggleExpandState()
		{
			if (m_xmlTable!=null)
			{
				bool expandComplete = false;
				if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
					expandComplete = true;
				m_xmlTable.ToggleExpandState(CurrRow,expandComplete);
			}
		}

		protected override void L_PaintContent(Graphics aGrfx, Rectangle aRect)
		{
			int cellSpacingX = TableView.HCellSpacing;
			int cellSpacingY = TableView.VCellSpacing;

			Rectangle cellRect = Rectangle.Empty;

			// Paint a indent rect, if the selected row has a depth > 0
			if (IsSelected)
			{
				// Fills the indent left of aRect with the normal element background, widened by
				// the cell spacing, so the selection colour starts only after the indent.
				if (m_nodeDepth > 0)
				{
					using (SolidBrush indentRectBrush = new SolidBrush(CXUITheme.Colors.XmlElementType.Value))
					{
						cellRect = new Rectangle(
							aRect.Left - cellSpacingX - (m_nodeDepth * INDENT_WIDTH)
							, aRect.Top - cellSpacingY
							, INDENT_WIDTH * m_nodeDepth
							, aRect.Height + (cellSpacingY * 2)
							);
						aGrfx.FillRectangle(indentRectBrush, cellRect);
					}
				}
			}

			// Paint the hierarchy image
			XMLElementTableModel elementModel = TableView.TableModel as XMLElementTableModel;
			if (elementModel != null)
			{
				if (elementModel.CanExpand(CurrRow))
				{
					// Skips row 0 when the model shows its root, so the root gets no expander.
					if ((elementModel.ShowRoot == false && CurrRow >= 0) ||
						(elementModel.ShowRoot == true && CurrRow > 0))
					{
						cellRect = new Rectangle(
							aRect.Left - cellSpacingX - (m_nodeDepth * INDENT_WIDTH)
							, aRect.Top - cellSpacingY
							, m_nodeDepth * INDENT_WIDTH
							, aRect.Height + (cellSpacingY * 2)
							);
						// The expander sits in the last INDENT_WIDTH slot of the indent area, next
						// to the icon (see GetHierImageRect).
						Rectangle imageRect = GetHierImageRect(cellRect);
						Image expandImage = null;
						if (elementModel.IsExpanded(CurrRow))
						{
							// In print view an expanded node draws no minus image; collapsed nodes
							// always draw a plus.
							if (!TableView.IsPrintTableView)
							{
								expandImage = CXUITheme.Images.XmlElTypeHierarchyMinus;
							}
						}
						else
							expandImage = CXUITheme.Images.XmlElTypeHierarchyPlus;

						if (expandImage != null)
						{
							// Centres the image in its slot; for example, slot width 22 and image
							// width 9 give Math.Round(6.5), which is 6 under banker's rounding.
							int hierImageOffsetX = (int)Math.Round((imageRect.Width / 2.0f) - (expandImage.Width / 2.0f));
							int hierImageOffsetY = (int)Math.Round((imageRect.Height / 2.0f) - (expandImage.Height / 2.0f));

							CXImageUtil.DrawUnscaledImage(aGrfx, expandImage, hierImageOffsetX + imageRect.Left, hierImageOffsetY + imageRect.Top);
						}
					}
				}
			}

			cellRect = new Rectangle(aRect.Location, aRect.Size);
			// Moves the box up one pixel; the icon Y adds it back, so only the text moves up.
			cellRect.Y -= 1;

			if (m_image != null)
			{
				int iconX = cellRect.X;
				int iconY = cellRect.Y + ((int)Math.Round((cellRect.Height / 2.0f) - (m_image.Height / 2.0f))) + 1;

				// Hot cells show the icon at full strength; others draw it through
				// DrawUnscaledWeakImage.
				if (IsHotCell)
				{
					CXImageUtil.DrawUnscaledImage(aGrfx, m_image, iconX, iconY);
				}
				else
				{
					Rectangle imRect = new Rectangle(iconX, iconY, m_image.Width, m_image.Height);
					CXImageUtil.DrawUnscaledWeakImage(aGrfx, m_image, imRect);
				}
				// Text starts icon width + 2 pixels further right and loses the same width.
				int iconOffset = m_image.Width + ICON_TEXT_SPACING;
				cellRect.Offset(iconOffset, 0);
				cellRect.Width -= iconOffset;
			}
			aGrfx.DrawString(Text, Font, L_TextBrush, cellRect, StnTextFormat);
		}

		protected override void PaintMarkerOrFocusRect(Graphics aGrfx, Rectangle aRect)
		{
			// Skipped for a hot cell without focus; otherwise the marker is drawn right of the
			// indent.
			if (!IsHotCell || HasFocus)
			{
				int indent = m_nodeDepth * INDENT_WIDTH;
				Rectangle focusRect = new Rectangle(
					aRect.X + indent,
					aRect.Y,
					aRect.Width - indent,
					aRect.Height);

				base.PaintMarkerOrFocusRect(aGrfx, focusRect);
			}
		}

		/// <summary>
		/// Paints the cell background by state, then the separator and border lines on top of it.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs pe)
		{
			base.OnPaintBackground(pe);
			Graphics grfx = pe.Graphics;

			if (IsHotCell)
			{
				Rectangle paintRect = ClientRectangle;
				// Paint the area, so that the indent rect doesn't flow above the upper row boundary
				int indentWidth = m_nodeDepth * INDENT_WIDTH;
				paintRect.Width -= indentWidth;
				paintRect.X += indentWidth;

				if (IsSelected)
				{
					CXUITheme.StyledElements.XMLElementTypeHotSelected.Paint(
						pe.Graphics,
						paintRect
					);
				}
				else
				{
					CXUITheme.StyledElements.XMLElementTypeHot.Paint(
						pe.Graphics,
						paintRect
					);
				}
			}
			else 
			{
				// The anchor of a multi-row selection gets a diagonal hatch mixing the selection's
				// text and background colours (80 passed to MixColorByPerc). Painting from the
				// table origin keeps the hatch lines continuous between cells.
				if (IsAnchor && TableView.RowSelectionModel.GetSelectedCount() > 1)
				{
					Color bkCol = Color.Empty;
					Color txtCol = Color.Empty;
					if (HasFocus)
					{
						bkCol = CXUITheme.StyledElements.XMLElementTypeSelectedFocused.Color;
						txtCol = CXUITheme.StyledElements.XMLElementTypeSelectedFocused.ForeColor;
					}
					else
					{
						bkCol = CXUITheme.StyledElements.XMLElementTypeSelected.Color;
						txtCol = CXUITheme.StyledElements.XMLElementTypeSelected.ForeColor;
					}
					Color mixedCol = CXColorUtil.MixColorByPerc(bkCol,txtCol,80);
					using (HatchBrush hBr = new HatchBrush(HatchStyle.BackwardDiagonal,mixedCol, bkCol))
					{
						CXPaintUtil.PaintWithRendOrigin(grfx, TableView.L_Origin, hBr, pe.ClipRectangle);
					}
				}
				else
				{
					if (IsSelected)
					{
						if (HasFocus)
						{
							CXUITheme.StyledElements.XMLElementTypeSelectedFocused.Paint(
								pe.Graphics,
								pe.ClipRectangle
							);
						}
						else
						{
							CXUITheme.StyledElements.XMLElementTypeSelected.Paint(
								pe.Graphics,
								pe.ClipRectangle
							);
						}
					}
				}
			}
			// Paint the hierarchy lines: we draw the pen inversely,
			// so that it is over the styled-element drawing
			if (!IsHotCell)
			{
				// Row 0 gets no top separator; the line starts after the indent so it does not
				// cross the indentation.
				if (CurrRow > 0)
				{
					using (Pen penInv = new Pen(CXUITheme.Colors.GetControl(TableView.IsPrintTableView)))
					{
						pe.Graphics.DrawLine(
							penInv,
							pe.ClipRectangle.Left + m_nodeDepth * INDENT_WIDTH,
							pe.ClipRectangle.Top,
							pe.ClipRectangle.Right - 1,
							pe.ClipRectangle.Top
						);
					}
				}
			}
			// Every cell gets a right-hand border line, in the control colour for print view and
			// in the WinMinWinText pen otherwise.
			if (TableView.IsPrintTableView)
			{
				using (Pen pen = new Pen(CXUITheme.Colors.GetControl(true)))
				{
					pe.Graphics.DrawLine(
						pen,
						pe.ClipRectangle.Right - 1,
						pe.ClipRectangle.Top,
						pe.ClipRectangle.Right - 1,
						pe.ClipRectangle.Bottom
						);
				}
			}
			else
			{
				pe.Graphics.DrawLine(
					CXUITheme.Pens.WinMinWinText,
					pe.ClipRectangle.Right - 1,
					pe.ClipRectangle.Top,
					pe.ClipRectangle.Right - 1,
					pe.ClipRectangle.Bottom
					);
			}
		}	// OnPaintBackground

		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint(pe);

			// The arrow is drawn only for editable cells; the outline appears only while the mouse
			// is over it.
			if (IsEditable)
			{
				Graphics g = pe.Graphics;

				Rectangle downArrowRect = GetDownArrowRect(ClientRectangle);

				if (!m_selRect.IsEmpty)
				{
					if (IsSelected)
					{
						g.DrawRectangle(
							CXUITheme.Pens.XmlElementTypeHotSelected,
							downArrowRect
						);
					}
					else
					{
						g.DrawRectangle(
							CXUITheme.Pens.XmlElementTypeHot,
							downArrowRect
						);
					}
				}

				Image arrowDown = null;
				if (IsSelected) arrowDown = CXUITheme.Images.SmallArrowDownXMLElementTypeHotSelected;
				else			arrowDown = CXUITheme.Images.SmallArrowDownXMLElementTypeHot;

				// Centres the arrow image in its rectangle with an extra one-pixel shift right and
				// down.
				int iconOffX = (int)Math.Round((downArrowRect.Width / 2.0f) - (arrowDown.Width / 2.0f)) + 1;
				int iconOffY = (int)Math.Round((downArrowRect.Height / 2.0f) - (arrowDown.Height / 2.0f)) + 1;

				CXImageUtil.DrawUnscaledImage(g, arrowDown, iconOffX + downArrowRect.Left, iconOffY + downArrowRect.Top);
			}
		}

		protected override void OnClick(EventArgs e)
		{
			if (m_startActor == CXStartActor.Mouse)
			{
				// A mouse click opens the drop-down only for the left button with the pointer over
				// the arrow; a left click over the expander toggles expansion.
				m_execDropDown = (!m_selRect.IsEmpty && m_leftMButtonClicked);

				if (m_leftMButtonClicked && !m_hierSelRect.IsEmpty)
					ToggleExpandState();
			}

			base.OnClick(e);		// The baseclass is stopping the editing if isEditing
									// and acts like the often used "clicked elsewhere"
		}

		protected override void OnDoubleClick(EventArgs e)
		{
			// Double-clicking with the left button outside both the arrow and the expander toggles
			// expansion, so a double click on the name expands or collapses.
			if(	m_startActor == CXStartActor.Mouse
				&& m_leftMButtonClicked
				&& m_hierSelRect.IsEmpty
				&& m_selRect.IsEmpty)
			{
				ToggleExpandState();
			}
			base.OnDoubleClick(e);
		}

		/// <summary>
		/// Sets the flags exposed by SelectionEnabled and EditEnabled before base.OnMouseDown runs.
		/// The expander disables both; on the arrow, selection changes only for an unselected row
		/// and editing needs the left button; elsewhere editing is off.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs mea)
		{
			m_startActor = CXStartActor.Mouse;
			m_leftMButtonClicked = (mea.Button == MouseButtons.Left);
			Rectangle hierImageRect = GetHierImageRect(ClientRectangle);
			m_selectionEnabled = true;
			if (hierImageRect.Contains(mea.X,mea.Y))
			{
				m_selectionEnabled = false;
				m_editEnabled = false;
			}
			else
			{
				hierImageRect = GetDownArrowRect(ClientRectangle);
				if (hierImageRect.Contains(mea.X,mea.Y))
				{
					m_selectionEnabled = !IsSelected;
					m_editEnabled = m_leftMButtonClicked;
				}
				else
				{
					m_editEnabled = false;
				}
			}
			base.OnMouseDown(mea);
		}

		/// <summary>
		/// Hovering the arrow takes precedence and clears the expander hit area; otherwise the
		/// expander hit area is tracked.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs mea)
		{
			base.OnMouseMove(mea);
			// handle the dropdown highlighting
			Rectangle downArrowRect = GetDownArrowRect(ClientRectangle);
			if (downArrowRect.Contains(mea.X, mea.Y))
			{
				SetSelRect(downArrowRect);
				SetHierSelRect(Rectangle.Empty);
			}
			else
			{
				SetSelRect(Rectangle.Empty);
				// handle the current rect for tree-expanding
				downArrowRect = GetHierImageRect(ClientRectangle);
				if (downArrowRect.Contains(mea.X, mea.Y))
					SetHierSelRect(downArrowRect);
				else
					SetHierSelRect(Rectangle.Empty);
			}
		}

		/// <summary>
		/// Clears only the arrow highlight; m_hierSelRect keeps its last value.
		/// </summary>
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			SetSelRect(Rectangle.Empty);
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);
			// The arrow rectangle depends on the cell width, so the whole cell, children included,
			// is redrawn on resize.
			Invalidate(true);
		}

		/// <summary>
		/// Repaints only when the rectangle changes, so the arrow outline in OnPaint follows the
		/// mouse without redrawing on every move.
		/// </summary>
		private void SetSelRect(Rectangle aRect)
		{
			if (!m_selRect.Equals(aRect))
			{
				m_selRect = aRect;
				Refresh();
			}
		}

		/// <summary>
		/// Width is arrow image width + 6 and height 3 less than the bounds. X uses the bounds'
		/// Width, not Right, so the rectangle is placed relative to a zero left edge; for example,
		/// width 150 with a 7-pixel arrow gives a 13-wide rectangle at X 136.
		/// </summary>
		private Rectangle GetDownArrowRect(Rectangle aTotalBoundsRect)
		{
			Rectangle downArrowRect = new Rectangle(aTotalBoundsRect.Location, aTotalBoundsRect.Size);
			downArrowRect.Width =
				CXUITheme.Images.SmallArrowDownControlText.Width
				+ 6 /*border*/;
			downArrowRect.Height -= 3;
			downArrowRect.Location = new Point(aTotalBoundsRect.Width - downArrowRect.Width - 1, aTotalBoundsRect.Y + 1);
			return downArrowRect;
		}

		private void SetHierSelRect(Rectangle aRect)
		{
			if (!m_hierSelRect.Equals(aRect))
			{
				m_hierSelRect = aRect;
			}
		}

		/// <summary>
		/// Covers the depth-th indent slot, inset one pixel at top and bottom; for example, depth 3
		/// gives X = left + 44 and width 22.
		/// </summary>
		private Rectangle GetHierImageRect(Rectangle aTotalBoundsRect)
		{
			int indentWidth = INDENT_WIDTH * (m_nodeDepth - 1);
			Rectangle hierImageRect = new Rectangle(aTotalBoundsRect.Left + indentWidth, aTotalBoundsRect.Top + 1, INDENT_WIDTH, aTotalBoundsRect.Height - 2);
			return hierImageRect;
		}

	}
}
