/*
 * Draws the header cell of an element row in an XML element table. It shows the value's plain
 * string form, without schema conversion. Font and colours come from the component's detail header
 * format while the row is expanded, and from its title format while collapsed. The hatched
 * read-only background is skipped when that format supplies a background colour. A double-click
 * expands or collapses the row, fully when Ctrl is held.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using Valrozo.Ctls.DesPage.Edit.XML;
using Valrozo.Main;
using Valrozo.Model;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.Ctls.Table.UI;
using Valrozo.CYREZA.Ctls.Table.UI.Renderer;
using Valrozo.CYREZA.Ctls.Table.UI.Editor;

using Valrozo.TypeLib.XML;
using Valrozo.TypeLib.XML.Format;

namespace Valrozo.TypeLib.XML.Renderer
{
	public class ElementHeaderRenderer : DefaultRenderer
	{
		#region c'tors and de'ctor

		public ElementHeaderRenderer(Type aReferredType):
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

		#endregion

		#region interface

		public override object Clone()
		{
            ElementHeaderRenderer lWin = new ElementHeaderRenderer(this.ReferredType);
			this.CloneContent(lWin);
			return lWin;
		}

		protected override void CloneContent(CXGenCellRenderer aGenCellRend)
		{
			base.CloneContent (aGenCellRend);

            ElementHeaderRenderer lWin = (ElementHeaderRenderer) aGenCellRend;
		}

		/// <summary>
		/// Uses ToString instead of the schema conversion, so this renderer needs no schema object
		/// before text is set. A null value shows as empty text.
		/// </summary>
		public override void L_SetText(object aValue)
		{
			string mText = "";
			if (aValue != null)
			{
				mText = aValue.ToString();
			}
			
			this.Text = mText;	
		}

		public override void L_Prepare(CXTableView aTableView, int aRowIndex, int aColumnIndex, bool isHotCell)
		{
			base.L_Prepare (aTableView, aRowIndex, aColumnIndex, isHotCell);
		}

		#endregion

		/// <summary>
		/// Replaces the base rules completely, so header cells get no "* " default marker and no
		/// disabled colours. A header format colour equal to Color.Empty leaves the colour already
		/// set on the renderer.
		/// </summary>
		protected override void SetColorsAndDefaults(int aRowIndex, int aColumnIndex)
		{
            Color lBackColor = System.Drawing.Color.Empty;
            Color lForeColor = System.Drawing.Color.Empty;

			if (this.CurrentComponent != null)
			{
				CompHeaderFormat lHf = this.GetCurrentHdrFmt(aRowIndex);
				if (lHf != null)
				{
					Font lFont = lHf.GetFont(this.CurrentComponent);
					if (lFont != null) {this.Font = lFont;}

					lBackColor = lHf.GetBackColor(this.CurrentComponent);
					lForeColor = lHf.GetForeColor(this.CurrentComponent);
				}
				
			}

			// Empty stands for no colour in the format, so only real colours are applied.
			if (lBackColor != System.Drawing.Color.Empty)
				BackColor = lBackColor;

			if (lForeColor != System.Drawing.Color.Empty)
				ForeColor = lForeColor;

		}

		/// <summary>
		/// The hatch would hide a header background colour, so it is painted only when no header
		/// format applies or the format's background is Empty.
		/// </summary>
		protected override void PaintUneditableBackground(System.Windows.Forms.PaintEventArgs pe)
		{
			bool doPaint = true;

			if (this.CurrentComponent != null)
			{
				CompHeaderFormat lHf = this.GetCurrentHdrFmt(this.CurrRow);
				// Uses CurrRow because no row index is passed to painting.
				doPaint = (lHf == null || lHf.GetBackColor(this.CurrentComponent) == System.Drawing.Color.Empty);
			}

			if (doPaint)
			{
				base.PaintUneditableBackground (pe);
			}
		}

		/// <summary>
		/// CurrentComponent must be non-null here, and both callers check it. A component without
		/// UIFormats gives null.
		/// </summary>
		private CompHeaderFormat GetCurrentHdrFmt(int aRowIndex)
		{
			CompHeaderFormat lHf = null;
			if (this.CurrentComponent.UIFormats == null) return null;
			if (this.IsExpanded(aRowIndex))
			{
				lHf = this.CurrentComponent.UIFormats.DetailFormat;
			}
			else
			{
				lHf = this.CurrentComponent.UIFormats.TitleFormat;
			}

			return lHf;
		}


		/// <summary>
		/// Counts as expanded only for an XMLElementTableModel and a component with a TypeDict.
		/// Every other row uses the title format.
		/// </summary>
		private bool IsExpanded(int aRowIndex)
		{
			bool result = false;
			
			if (TableView.TableModel != null)
			{
				XMLElementTableModel lXmlM = TableView.TableModel as XMLElementTableModel;
				if (lXmlM != null && this.CurrentComponent.TypeDict != null)
				{
					result = lXmlM.IsExpanded(aRowIndex);
				}
			}

			return result;
		}

		/// <summary>
		/// Only an XMLElementTableModel reacts. Ctrl means expanding or collapsing the whole
		/// subtree.
		/// </summary>
		protected override void OnDoubleClick(EventArgs e)
		{
			base.OnDoubleClick (e);
			if (this.TableView.TableModel != null)
			{
				XMLElementTableModel lDxmlM = this.TableView.TableModel as XMLElementTableModel;
				if (lDxmlM != null)
				{
					bool controlPressed = (System.Windows.Forms.Control.ModifierKeys == Keys.Control);
					if (lDxmlM.IsExpanded(this.CurrRow))
					{
						// When the root is shown, row 0 always collapses fully, even without Ctrl.
						if (controlPressed || (lDxmlM.ShowRoot && (this.CurrRow == 0)))
						{
							lDxmlM.FullCollapse(this.CurrRow);
						}
						else
						{
							lDxmlM.Collapse(this.CurrRow);
						}
					}
					else
					{
						if (controlPressed)
						{
							lDxmlM.FullExpand(this.CurrRow);
						}
						else
						{
							lDxmlM.Expand(this.CurrRow);
						}
					}
				}
			}
		}

	}
}
