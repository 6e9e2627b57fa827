/*
 * Draws table cells whose values are typed by an XML schema object. Values become display text
 * through that schema object. Colours and font come from the row component's display format, or
 * from default-value and read-only rules. When the cell is editable it also draws a drop-down
 * arrow or dots button at the right edge. Mouse moves track whether the pointer is over that
 * button. Mouse down, click and Alt+Down then record whether editing should open a drop-down and
 * whether mouse or keyboard started it, which GetEditingStartArgument passes on. SetSchemaObject
 * must run before L_SetText, which reads the schema object. L_Prepare runs for each cell and sets
 * the current row component before colours are chosen.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

using Valrozo.CYREZA.Ctls.Table.UI;
using Valrozo.CYREZA.Ctls.Table.UI.Renderer;
using Valrozo.CYREZA.Ctls.Table.UI.Editor;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Utils;
using Valrozo.Main;
using Valrozo.Ctls.DesPage.Edit.XML;
using Valrozo.Model;
using Valrozo.TypeLib.XML;
using Valrozo.TypeLib.XML.Format;
using Valrozo.TypeLib.XML.Facet;

namespace Valrozo.TypeLib.XML.Renderer
{
	public class DefaultRenderer : CXDefaultCellRenderer, ICXEditStartArgProvider, I_XMLViewElement
	{
		// fields
		private XMLSchemaObjectInfo m_schemaObjectInfo;

		/// <summary>
		/// Becomes true once ButtonType is assigned explicitly. The schema type then no longer
		/// picks the button, though an enumeration facet still forces a combo.
		/// </summary>
		private bool m_CustomButtonControl;
		/// <summary>
		/// Button kind drawn when the cell is editable. None means no button and no reserved width.
		/// </summary>
		private EditButtonType m_buttonType;

		// local fields
		private Component m_currentComponent = null;

		/// <summary>
		/// Tells the editor to open its drop-down at once. It is reset in each L_Prepare and set by
		/// Alt+Down or by a left click on the button.
		/// </summary>
		private bool m_execDropDown = false;
		private CXStartActor m_startActor = CXStartActor.NotSpecified;
		private bool m_leftMButtonClicked = false;
		/// <summary>
		/// Bounds of the button while the pointer is over it, otherwise empty. It drives the hover
		/// highlight and whether a mouse click opens the drop-down.
		/// </summary>
		private Rectangle m_selRect = Rectangle.Empty;

		public DefaultRenderer(Type aReferredType):
			base(aReferredType)
		{
			L_Init();
		}

		public override void L_Dispose()
		{
			if (!L_IsDisposed)
			{
				base.L_Dispose();

				m_currentComponent = null;
				m_schemaObjectInfo = null;
			}
		}

		private void L_Init()
		{
			m_execDropDown = false;
			m_startActor = CXStartActor.NotSpecified;
			m_buttonType = EditButtonType.None;
			m_CustomButtonControl = false;
			m_selRect = Rectangle.Empty;
		}

		public override object Clone()
		{
			DefaultRenderer lWin = new DefaultRenderer(this.ReferredType);
			this.CloneContent(lWin);
			return lWin;
		}

		protected override void CloneContent(CXGenCellRenderer aGenCellRend)
		{
			base.CloneContent (aGenCellRend);

			DefaultRenderer lWin = (DefaultRenderer) aGenCellRend;
			// The schema object is shared with the clone, not copied.
			lWin.m_schemaObjectInfo = this.m_schemaObjectInfo;
			lWin.m_CustomButtonControl = this.m_CustomButtonControl;
			lWin.m_buttonType = this.m_buttonType;
		}

		#region ICXEditStartArgProvider Members

		public CXEditingStartArgument GetEditingStartArgument()
		{
			return new CXEditingStartArgument(m_execDropDown, m_startActor);
		}

		#endregion

		#region I_XMLViewElement Members

		/// <summary>
		/// With onlyRendering set, the button type is left as it is, so a render-only cell keeps
		/// its current button.
		/// </summary>
		public void SetSchemaObject(XMLSchemaObjectInfo aSchemaObjectInfo, bool onlyRendering)
		{
			m_schemaObjectInfo = aSchemaObjectInfo;
			if (!onlyRendering) this.SetButtonForDispRend();
		}

		#endregion

		public EditButtonType ButtonType
		{
			get {return m_buttonType;}
			set
			{
				// Marks the button as chosen by the caller, which stops SetButtonForDispRend from
				// replacing it with the schema default.
				m_buttonType = value;
				m_CustomButtonControl = true;
			}
		}

		public bool CustomButtonControl
		{
			get {return m_CustomButtonControl;}
		}

		protected Component CurrentComponent
		{
			get { return m_currentComponent; }
		}

		#region Rendering

		public override Size L_PreferredSize
		{
			get
			{
				Size lPrefSize = base.L_PreferredSize;
				// Reserves the button width, the arrow image width plus 6 pixels, but only for
				// editable cells that show a button.
				if (this.IsEditable && m_buttonType != EditButtonType.None)
				{
					int lGap = CXUITheme.Images.SmallArrowDownControlText.Width + 6;
					lPrefSize.Width = lPrefSize.Width + lGap;
				}
				return lPrefSize;
			}
		}

		/// <summary>
		/// Width the text alone needs, without the button. CxPathRenderer compares it with the
		/// client width to detect shortened text.
		/// </summary>
		public override Size L_PreferredTextSize
		{
			get
			{
				return base.L_PreferredSize;
			}
		}

		/// <summary>
		/// Requires SetSchemaObject to have been called, since m_schemaObjectInfo is read without a
		/// null check.
		/// </summary>
		public override void L_SetText(Object aValue)
		{
			this.Text = m_schemaObjectInfo.GetUIStringForNetValue(aValue);
		}

		protected override Rectangle GetClientRectangle()
		{
			Rectangle lClient = base.GetClientRectangle ();
			// Only the hot cell shows the button, so only its text area loses the button width.
			if (this.IsHotCell && this.IsEditable && m_buttonType != EditButtonType.None)
				lClient.Width = lClient.Width - this.GetDownArrowRect(this.ClientRectangle).Width;
			return lClient;
		}

		#endregion Rendering

		/// <summary>
		/// Multi-line only when the row component's resolved setting is yes; both inherit and no
		/// give single-line.
		/// </summary>
		protected override bool GetMultiLineState()
		{
			bool lMLine = false;
			if (m_currentComponent != null && m_currentComponent.UIFormatSpecs != null)
			{
				lMLine = m_currentComponent.UIFormatSpecs.GetDisplayMultiLine(m_currentComponent) == CellIsMultiLine.yes;
			}
			return lMLine;
		}

		public override bool HandleCellKeyDown(int aKeyValue, bool shiftPressed, bool controlPressed, bool altPressed)
		{
			bool lhandled = false;

			// Alt+Down with neither Shift nor Ctrl opens the drop-down when the cell has a button.
			// Other keys are reported as not handled.
			if (this.ButtonType != EditButtonType.None && !shiftPressed && !controlPressed && altPressed)
			{
				if (aKeyValue == (int) Keys.Down)
				{
					m_execDropDown = true;
					m_startActor = CXStartActor.KeyBoard;

					// Goes through OnClick, where a keyboard start actor leaves m_execDropDown
					// unchanged.
					this.OnClick(EventArgs.Empty);
					lhandled = true;
				}
			}

			return lhandled;
		}

		public override void L_Prepare(CXTableView aTableView, int aRowIndex, int aColumnIndex, bool isHotCell)
		{
			// The row object is read first so that SetColorsAndDefaults sees this row's component.
			// Rows that hold other objects give null.
			m_currentComponent = aTableView.L_GetRowObject(aRowIndex) as Component;
			base.L_Prepare (aTableView, aRowIndex, aColumnIndex, isHotCell);
			this.SetColorsAndDefaults(aRowIndex, aColumnIndex);
			// The text brush follows whatever foreground colour was just chosen.
			L_TextBrush.Color = this.ForeColor;

			// Cleared so a drop-down request from an earlier key press does not carry over to this
			// cell.
			m_execDropDown = false;
		}

		/// <summary>
		/// Runs only when no cell formatter is set or the table is being printed. Read-only cells
		/// get the disabled text colour, or normal text when printing. Editable cells showing a
		/// schema default get a "* " prefix, and the component's display format then overrides font
		/// and colours.
		/// </summary>
		protected virtual void SetColorsAndDefaults(int aRowIndex, int aColumnIndex)
		{
			if (this.CellFormatter == null || TableView.IsPrintTableView)
			{
				if (!this.IsEditable)
				{
					if (TableView.IsPrintTableView)
					{
						this.ForeColor = CXUITheme.Colors.GetWinTextNormal(TableView.IsPrintTableView);
					}
					else
					{
						this.ForeColor = CXUITheme.Colors.WinTextDisabled;
					}

					if (m_currentComponent != null)
					{
						this.BackColor = CXUITheme.Colors.GetWinMinControl(TableView.IsPrintTableView);
					}
				}
				else
				{
					// The "* " prefix marks a value that comes from the schema default, so "5"
					// appears as "* 5".
					if (TableView.TableModel.containsDefaultValue(aRowIndex, aColumnIndex))
					{
						if (m_currentComponent != null)
						{
							this.BackColor = CXUITheme.Colors.GetWinMinControl(TableView.IsPrintTableView);
						}
						
						this.ForeColor = CXUITheme.Colors.GetWindowText(TableView.IsPrintTableView);
						
						this.Text = "* " + Text;
					}

					// Applied after the default-value colours, so the component's display format
					// wins over them while the prefix stays.
					if (m_currentComponent != null)
					{
						CompFormatSet lFs = m_currentComponent.UIFormats;
						if (lFs != null)
						{
							CompDisplayFormat lDf = lFs.DisplayFormat;
							if (lDf != null)
							{
								Font lFont = lDf.GetFont(m_currentComponent);
								if (lFont != null) {this.Font = lFont;}

								bool isPrint = TableView.IsPrintTableView;
								this.BackColor = lDf.GetBackColor(m_currentComponent, isPrint);
								this.ForeColor = lDf.GetForeColor(m_currentComponent, isPrint);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// An enumeration facet always gives a combo, even over a custom button. Otherwise the type
		/// default applies only when no button was set explicitly.
		/// </summary>
		private void SetButtonForDispRend()
		{
			FacetCollection lFcCol = m_schemaObjectInfo.Facets;
			if (lFcCol != null && lFcCol.hasEnumerationGroup())
			{
				m_buttonType = EditButtonType.Combo;
			}
			else if (!this.CustomButtonControl)
			{
				m_buttonType = this.GetButtonType();
			}
		}

		/// <summary>
		/// xs:boolean gets a combo, and every other built-in or non-built-in type gets no button.
		/// Subclasses override this, as CxPathRenderer does with Dialog.
		/// </summary>
		protected virtual EditButtonType GetButtonType()
		{
			EditButtonType lButton = EditButtonType.None;

			XmlQualifiedName lSchemaBaseTypeName = m_schemaObjectInfo.SchemaBaseTypeName;
			if (lSchemaBaseTypeName != null && lSchemaBaseTypeName.Namespace.Equals("http://www.w3.org/2001/XMLSchema"))
			{
				switch (lSchemaBaseTypeName.Name)
				{
					case "boolean":
						lButton = EditButtonType.Combo;
						break;

					default:
						break;
				}
			}

			return lButton;
		}

		protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs pe)
		{
			base.OnPaintBackground (pe);

			if (!this.IsEditable)
			{
				this.PaintUneditableBackground(pe);
			}
		}

		/// <summary>
		/// The hatch is built from the current background colour and aligned to the table origin,
		/// so the pattern lines up across cells. The brush is disposed on leaving the block.
		/// </summary>
		protected virtual void PaintUneditableBackground(System.Windows.Forms.PaintEventArgs pe)
		{
			using (HatchBrush lHb = CXPaintUtil.GetUnEditableBGHatchBrush(this.BackColor))
			{
				CXPaintUtil.PaintWithRendOrigin(pe.Graphics, this.TableView.L_Origin, lHb, pe.ClipRectangle);
			}
		}

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
		{
			base.OnPaint (pe);

			// The button is painted only for editable cells that have a button type.
			if (this.IsEditable)
			{
				if (m_buttonType != EditButtonType.None)
				{
					Graphics lGrfx = pe.Graphics;

					Rectangle lBoundsDownArrow = this.GetDownArrowRect(this.ClientRectangle);

					// paint arrows.
					Rectangle lClearRect = new Rectangle(lBoundsDownArrow.X + 1, lBoundsDownArrow.Y + 1, lBoundsDownArrow.Width - 1, lBoundsDownArrow.Height - 1);
					Image lButtonImage = null;
					// When hovered, the button is filled with the theme's selection style and uses
					// the selected icon variants. The highlight border is drawn after the icon so
					// it stays on top.
					if (!m_selRect.IsEmpty)
					{
						CXStyledBordered lSty = CXUITheme.StyledElements.GenCtlSelected;
						CXPaintUtil.StyleFillRectangleBordered(
							lGrfx,
							lSty.VisualStyle,
							m_selRect,
							lSty.Color,
							lSty.Percentage,
							Color.Empty,
							CXStyledBordered.CXRoundedType.None,
							CXStyledBordered.CXRoundedIntens.None,
							lSty.Angle);

						if (m_buttonType == EditButtonType.Combo)
						{
							lButtonImage = CXUITheme.Images.SmallArrowDownControlTextSelected;
						}
						else
						{
							lButtonImage = CXUITheme.Images.SmallDotsControlTextSelected;
						}
					}
					else
					{
						// When not hovered, the area inside the button's 1-pixel edge is cleared
						// with the control background.
						lGrfx.FillRectangle(CXUITheme.Brushes.ControlMinWin, lClearRect);

						if (m_buttonType == EditButtonType.Combo)
						{
							lButtonImage = CXUITheme.Images.SmallArrowDownControlText;
						}
						else
						{
							lButtonImage = CXUITheme.Images.SmallDotsControlText;
						}
					}

					// Centres the icon in the button box, shifted 1 pixel right. If the arrow
					// image were 7 pixels wide, the box would be 13 pixels wide and a 7-pixel icon
					// would start at box left + round(6.5 - 3.5) + 1 = 4.
					int lBIcLeft = (int) Math.Round((float)lBoundsDownArrow.Width  / 2 - (float)lButtonImage.Width / 2) + 1;
					int lBIcTop  =	(int) Math.Round((float)lBoundsDownArrow.Height / 2 - (float)lButtonImage.Height / 2);
					CXImageUtil.DrawUnscaledImage(lGrfx, lButtonImage, lBIcLeft + lBoundsDownArrow.Left, lBIcTop);

					if (!m_selRect.IsEmpty)
					{
						lGrfx.DrawRectangle(CXUITheme.Pens.Highlight, m_selRect);
					}
				}
			}
		}

		protected override void OnClick(EventArgs e)
		{
			// For a mouse start, the drop-down opens only on a left click made while the pointer
			// is over the button.
			if (m_startActor == CXStartActor.Mouse)
			{
				if (m_leftMButtonClicked)
					m_execDropDown = !this.m_selRect.IsEmpty;
				else
					m_execDropDown = false;
			}

			base.OnClick (e);
		}

		protected override void OnMouseDown(MouseEventArgs mea)
		{
			// Records the button and the actor before the click that follows, which OnClick then
			// reads.
			m_leftMButtonClicked = mea.Button == MouseButtons.Left;
			m_startActor = CXStartActor.Mouse;
			base.OnMouseDown (mea);
		}

		protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs mea)
		{
			base.OnMouseMove(mea);

			if (this.IsEditable)
			{
				if (m_buttonType != EditButtonType.None)
				{
					// Hovering inside the button sets the highlight, and leaving it clears it.
					Rectangle lComboRectBounds = this.GetDownArrowRect(this.ClientRectangle);
					if (lComboRectBounds.Contains(mea.X, mea.Y))
						this.SetSelRect(lComboRectBounds);
					else
						this.SetSelRect(Rectangle.Empty);
				}
			}
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// The button sits at the right edge, so a resize moves it. The highlight is recomputed
			// only while it is shown.
			if (!m_selRect.IsEmpty)
			{
				Rectangle lComboRectBounds = this.GetDownArrowRect(this.ClientRectangle);
				this.SetSelRect(lComboRectBounds);
			}
		}

		private void SetSelRect(Rectangle aRect)
		{
			// Repaints only when the rectangle changes, not on every mouse move.
			if (!m_selRect.Equals(aRect))
			{
				m_selRect = aRect;
				Refresh();
			}
		}

		/// <summary>
		/// Returns the button box at the right of the given bounds. With a 100-pixel width and a
		/// 7-pixel arrow, the box is 13 wide at x = 100 - 13 - 1 = 86. It is 1 pixel shorter than
		/// the bounds, and x is counted from 0 rather than from the bounds' X.
		/// </summary>
		private Rectangle GetDownArrowRect(Rectangle aTotalBoundsRect)
		{
			Rectangle lTotAr = new Rectangle(aTotalBoundsRect.Location, aTotalBoundsRect.Size);
			lTotAr.Width	= CXUITheme.Images.SmallArrowDownControlText.Width + 6;
			lTotAr.Height = lTotAr.Height - 1;
			lTotAr.Location = new Point(aTotalBoundsRect.Width - lTotAr.Width -1, aTotalBoundsRect.Y);
			return lTotAr;
		}
	}
}
