/*
 * Edits column 0 of the XML element table. It paints the node's icon and display name indented by
 * tree depth, a plus or minus sign when the row can expand, and a drop-down arrow, and it opens a
 * command menu form as a sub-form. L_Prepare loads the edited component, its image and its depth.
 * Setting L_Visible to true opens the menu through the enclosing form, and hiding the menu ends
 * editing through the VisibleChanged handler. Layout helpers shift everything right by depth times
 * INDENT_WIDTH so that the border, client area and painting line up.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Valrozo.Main;
using Valrozo.Model;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Ctls.Menu;
using Valrozo.CYREZA.Ctls.Table.UI;
using Valrozo.CYREZA.Ctls.Table.UI.Editor;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Form;
using Valrozo.CYREZA.Utils;

namespace Valrozo.Ctls.DesPage.Edit.XML {
	
	/// <summary>
	/// Summary description for XMLElementTypeEditor.
	/// </summary>
	public class XMLElementTypeEditor : CXGenCellEditor, ICXSubFormCallControl {
		
		/// <summary>
		/// The menu form is only hidden, never closed, on dismissal, so its VisibleChanged event is
		/// the signal that ends editing.
		/// </summary>
		private CXMenuForm	m_dropDownWin;
		private Component	m_node;
		private bool		m_visualizeNodeDepth;
		/// <summary>
		/// Set to 0 when depth visualization is off, which removes every indent.
		/// </summary>
		private int			m_nodeDepth;
		private SolidBrush	m_txtBrush;
		private StringFormat m_stnTxtFormat;
		private Image		m_image;
		private Rectangle	m_selRect;
		private Rectangle	m_hierSelRect;
		private bool		m_subFormCallEnabled;
		
		/// <summary>
		/// The chained constructor runs L_Init first, which sets m_visualizeNodeDepth to true, so
		/// the value assigned here must come afterwards to take effect.
		/// </summary>
		public XMLElementTypeEditor(System.Type aReferredType, bool aFlagVisualizeNodeDepth) : this(aReferredType) {
			m_visualizeNodeDepth = aFlagVisualizeNodeDepth;
		}
		
		#region Eigene CX - Code (static & getter & setter)
		private System.ComponentModel.IContainer components = null;
			
		public XMLElementTypeEditor(System.Type aReferredType) : base (aReferredType) {
			L_Init();
		}
	
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		/// <summary>
		/// The VisibleChanged handler is detached before the menu form is disposed, so hiding the
		/// form during disposal cannot call StopEditing.
		/// </summary>
		public override void L_Dispose() {
			if (!L_IsDisposed) {
				base.L_Dispose();
				this.m_node = null;
				this.m_image = null;
				if (this.m_txtBrush != null) {
					this.m_txtBrush.Dispose();
					this.m_txtBrush = null;
				}
				if (this.m_stnTxtFormat != null) {
					this.m_stnTxtFormat.Dispose();
					this.m_stnTxtFormat = null;
				}
				if (this.m_dropDownWin != null) {
					this.m_dropDownWin.VisibleChanged -= new System.EventHandler(this.OnVisibleCha_dropDownWin);
					this.m_dropDownWin.L_Dispose();
					this.m_dropDownWin = null;
				}
			}
		}
		
		private void L_Init() {
			this.SetStyle(ControlStyles.Selectable,
							true);
			
			this.components	= new System.ComponentModel.Container();
			this.m_image	= null;
			this.m_selRect	= Rectangle.Empty;
			this.m_hierSelRect = Rectangle.Empty;
			
			this.m_dropDownWin = new CXMenuForm();
			this.m_dropDownWin.CmdGroup			= GetCmdGrp("elEdit");
			this.m_dropDownWin.OnlyHideForm		= true;
			this.m_dropDownWin.VisibleChanged += new System.EventHandler(this.OnVisibleCha_dropDownWin);

			// Formats the name as a single line, vertically centred and trimmed with an ellipsis,
			// without treating '&' as a hotkey marker.
			this.m_stnTxtFormat = new StringFormat(StringFormat.GenericTypographic);
			this.m_stnTxtFormat.Alignment		= StringAlignment.Near;
			this.m_stnTxtFormat.LineAlignment	= StringAlignment.Center;
			this.m_stnTxtFormat.Trimming		= StringTrimming.EllipsisCharacter;
			this.m_stnTxtFormat.FormatFlags		= StringFormatFlags.NoWrap;
			this.m_stnTxtFormat.HotkeyPrefix	= System.Drawing.Text.HotkeyPrefix.None;

			this.m_txtBrush			= new SolidBrush(this.ForeColor);
			
			this.m_visualizeNodeDepth = true;
			this.m_subFormCallEnabled = true;
		}
		
		public bool SubFormCallEnabled {
			get {
				return this.m_subFormCallEnabled;
			}
			set {
				this.m_subFormCallEnabled = value; 
				this.Invalidate();
			}
		}
		
		public void PerformValueAccepted() {
			
		}
			
		/// <summary>
		/// The menu opens only when the control becomes visible. initByMouse is true only for an
		/// exec action started by the mouse, and it is passed through to ShowSubForm.
		/// </summary>
		public override bool L_Visible {
			get {
				return base.L_Visible;
			}
			set {
				this.Visible = value;
				if (this.Visible) {
					bool initByMouse = StartArgument != null
											&& StartArgument.IsExecAtion
											&& StartArgument.StartActor == CXStartActor.Mouse;
					this.ShowEditorWindow(initByMouse);
				}
			}
		}
		
		/// <summary>Zugriff auf Gesamtgröße inkl. hierachischem Blatt (Plus) und Pfeildown - Choice,
		/// nur hier soll der CellEditor paint-Methoden aber nicht zugreifen</summary>
		private Rectangle GetActiveEditRectangle() {
			Rectangle r = this.ClientRectangle;
			int indent	= m_nodeDepth * XMLElementTypeRenderer.INDENT_WIDTH;
			r.Width		-= indent;
			r.X			+= indent;
			return r;
		}
		
		/// <summary>
		/// Beyond the indent, the arrow width is also subtracted; it is measured from the full
		/// ClientRectangle.
		/// </summary>
		protected override Rectangle GetClientRectangle() {
			Rectangle r = base.GetClientRectangle();
			int indent	= m_nodeDepth * XMLElementTypeRenderer.INDENT_WIDTH;	// hierRect
			r.Width		-= indent;
			r.X			+= indent;
			r.Width		= r.Width - this.GetDownArrowRect(ClientRectangle).Width;
			return r;
		}
		
		/// <summary>
		/// One pixel comes off the width and height because DrawRectangle outlines one pixel past
		/// the given size. The border colour changes while the menu form is visible.
		/// </summary>
		protected override void PaintBorder(System.Windows.Forms.PaintEventArgs pe) {
			Rectangle rect = GetActiveEditRectangle();
			rect.Width -= 1;
			rect.Height -=1;
			if (m_dropDownWin != null && m_dropDownWin.Visible) {
				using (Pen p = new Pen(CXUITheme.ToolStrips.TSMenu.DropDownBorderColor.Value)) {
					pe.Graphics.DrawRectangle(p, rect);
				}
			} else {
				pe.Graphics.DrawRectangle(CXUITheme.Pens.Highlight, rect);
			}
		}
		
		/// <summary>
		/// The column value is cast to Component, which matches XMLElementTableModel returning the
		/// component for column 0. SubFormCallEnabled is reset to true for every edit.
		/// </summary>
		public override void L_Prepare(CXTableView aTableView, int aRowIndex, int aColumnIndex, CXEditingStartArgument aStartArg) {
			base.L_Prepare(aTableView, aRowIndex, aColumnIndex, aStartArg);

			this.m_txtBrush.Color = CXUITheme.StyledElements.XMLElementTypeEdit.ForeColor;
			this.m_node		= (Component) aTableView.L_GetValue(aRowIndex, aColumnIndex);
			this.Text		= m_node.DisplayName; // Text von Basisklasse = Text im Eingabefeld
		    this.m_nodeDepth = GetNodeDepth(aTableView,aRowIndex);
			string path		= ProjHandler.Inst.GetFullExternalImagePathString(m_node.StandardImageName,false);
			this.m_image	= CXSystemDesign.GetStandardSizeImage(path);
			m_subFormCallEnabled = true;
		}
		
		/// <summary>
		/// Depends on the table model being an XMLElementTableModel and on GetRow accepting
		/// aRowIndex. When visualization is off or no row is found, the depth is 0.
		/// </summary>
		private int GetNodeDepth(CXTableView aTableView, int aRowIndex) {
			if (!this.m_visualizeNodeDepth)
				return 0;
			XMLElementTableModel tTablemodel = aTableView.TableModel as XMLElementTableModel;
			XMLElementTableRow tElRow		= tTablemodel.GetRow(aRowIndex);
			if (tElRow != null)
				return tElRow.GetNodeDepth();
			else
				return 0;
		}
		
		/// <summary>
		/// Assumes the hosting form implements ICXSubFormEnabled. ManualStopping is true only for
		/// the duration of ShowSubForm.
		/// </summary>
		private void ShowEditorWindow(bool initByMouse) {
			ICXSubFormEnabled form = this.FindForm() as ICXSubFormEnabled;
		
			this.SubFormActivated = true;
			this.ManualStopping = true;
			Rectangle rect = GetActiveEditRectangle();
			form.ShowSubForm(this.m_dropDownWin, this, rect, initByMouse);
			this.ManualStopping = false;
		}
		
		/// <summary>
		/// Each call builds a new command group named aName and filled with the project's edit
		/// commands. Subclasses can override it to supply a different group.
		/// </summary>
		protected virtual CXCommandGroup GetCmdGrp(string aName) {
			CXCommandGroup cmdGrp = new CXCommandGroup(aName, false, false);
			ProjHandler.Inst.AddSTNEditCommands(cmdGrp);
			return cmdGrp;
		}
		
		protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs pe) {
			base.OnPaintBackground (pe);
			Rectangle r = this.ClientRectangle;
			int indent	= m_nodeDepth * XMLElementTypeRenderer.INDENT_WIDTH;	// hierRect
			r.Width		-= indent;
			r.X			+= indent;
			CXUITheme.StyledElements.XMLElementTypeEdit.Paint(pe.Graphics, r);
		}
		
		/// <summary>
		/// The plus or minus sign is centred in the indent slot just left of the text. The icon and
		/// text start after the indent plus HCellSpacing and end before the arrow. Example of the
		/// centring: a slot 16 wide and an image 9 wide give Math.Round(3.5), which is 4.
		/// </summary>
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe) {
			base.OnPaint(pe);
			Graphics g			= pe.Graphics;
			
			int spacing			= this.TableView.VCellSpacing;
			Rectangle r			= Rectangle.Empty;
			
			XMLElementTableModel tm = this.TableView.TableModel as XMLElementTableModel;
			if (tm != null && tm.CanExpand(this.CurrRow)) {
				r				= this.GetHierImageRect(this.ClientRectangle);
				Image image		= null;
				if (tm.IsExpanded(this.CurrRow)) {
					image		= CXUITheme.Images.XmlElTypeHierarchyMinus;
				} else {
					image		= CXUITheme.Images.XmlElTypeHierarchyPlus;
				}
				
				int ix			= (int) Math.Round(r.Width/2d - image.Width/2d);
				int iy			= (int) Math.Round(r.Height/2d - image.Height/2d);
				CXImageUtil.DrawUnscaledImage(g, image, ix + r.Left, iy +r.Top);
			}
			
			Rectangle downRect	= this.GetDownArrowRect(this.ClientRectangle);
			int levelIndent		= m_nodeDepth * XMLElementTypeRenderer.INDENT_WIDTH;
			r					= new Rectangle(this.ClientRectangle.Location,
													this.ClientRectangle.Size);
			r.X					= r.X + levelIndent + this.TableView.HCellSpacing;
			r.Y					= r.Y + spacing - 1;
			r.Height			-= spacing * 2;	
			r.Width				= r.Width - levelIndent - downRect.Width - this.TableView.HCellSpacing;
			if (m_image != null) {
				int ix			= r.X;
				int iy			= r.Y + (int) Math.Round(r.Height/2d - m_image.Height/2d) + 1; // +1 leicht seitlich von Rect verschoben, wirkt Vertikal-mittig besser
				CXImageUtil.DrawUnscaledImage(g, m_image, ix, iy);
				int iconTextOffset = this.m_image.Width + XMLElementTypeRenderer.ICON_TEXT_SPACING;
				r.Offset( iconTextOffset, 0);
				r.Width -= iconTextOffset;
			}
			g.DrawString(Text, this.Font, this.m_txtBrush, r, this.m_stnTxtFormat);

			// Choice - Down : Read Only pur da oben bereits aktive Bereiche festgelegt
			Image downTexEditImage	= CXUITheme.Images.SmallArrowDownXMLElementTypeEdit;
			int arrowX				= (int) Math.Round(downRect.Width/2d - downTexEditImage.Width/2d) + 1;
			int arrowY				= (int) Math.Round(downRect.Height/2d - downTexEditImage.Height/2d) + 1;
			CXImageUtil.DrawUnscaledImage(g, downTexEditImage, arrowX + downRect.Left, arrowY +downRect.Top);
		}
		
		/// <summary>
		/// The rectangle is as wide as the arrow image plus 6. Its X is taken from the bounds'
		/// width rather than Left, which places it 1 pixel inside the right edge.
		/// </summary>
		private Rectangle GetDownArrowRect(Rectangle aTotalBoundsRect) {
			Rectangle r		= new Rectangle(
									aTotalBoundsRect.Location,
									aTotalBoundsRect.Size);
			r.Width			= CXUITheme.Images.SmallArrowDownControlText.Width + 6;
			r.Height		-= 3;
			r.Location		= new Point(aTotalBoundsRect.Width - r.Width - 1, aTotalBoundsRect.Y + 1); // +1 Border
			return r;
		}
		
		/// <summary>
		/// The slot is one INDENT_WIDTH wide and starts one level before the text indent. Example:
		/// depth 3 starts it at 2 × INDENT_WIDTH.
		/// </summary>
		private Rectangle GetHierImageRect(Rectangle aTotalBoundsRect) {
			int indent	= XMLElementTypeRenderer.INDENT_WIDTH * (m_nodeDepth-1);
			int width	= XMLElementTypeRenderer.INDENT_WIDTH;
			Rectangle r = new Rectangle(
								aTotalBoundsRect.Left + indent,
								aTotalBoundsRect.Top + 1,
								width,
								aTotalBoundsRect.Height - 2);
			return r;
		}
		
		private void OnVisibleCha_dropDownWin(object sender, System.EventArgs e) {
			if (!m_dropDownWin.Visible)
				this.StopEditing();
		}
		
		#endregion

		/// <summary>
		/// Explicit interface members that forward to the Control implementations.
		/// </summary>
		Rectangle ICXSubFormCallControl.ClientRectangle { get { return this.ClientRectangle; } }

		Rectangle ICXSubFormCallControl.RectangleToScreen(Rectangle rect) { return this.RectangleToScreen(rect); }
	}
}
