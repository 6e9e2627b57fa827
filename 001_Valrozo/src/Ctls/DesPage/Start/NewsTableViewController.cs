/*
 * Picks cell renderers for a news table so that separator rows are drawn differently from ordinary
 * rows. Construction hands two NewsItemSepRenderer instances to the base class as auto-disposed
 * normal and hot renderers. For each cell, GetCellRenderer and GetHotCellRenderer fetch the row
 * object from the table model. They return the base's special renderer when that object is a
 * separator OpenNewsItemLink, and the base choice otherwise. InitItemSepColors and
 * ResetItemSepFont reach those special renderers and, where they are NewsItemSepRenderer
 * instances, refresh their colors or clear their font.
 */
using System.Windows.Forms;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Ctls.Table.UI;
using Valrozo.CYREZA.Ctls.Table.UI.Renderer;

using Valrozo.Ctls.DesPage.Start.Cmd;

namespace Valrozo.Ctls.DesPage.Start
{
	/// <summary>
	/// Summary description for NewsTableViewController.	
	/// </summary>
	public class NewsTableViewController : CXGenTableCellViewController
	{
	// #################################################################################################
	#region construction / destruction

		// -------------------------------------------------------------------------
		// Constructor
		// -------------------------------------------------------------------------
		public NewsTableViewController()
		{
			// Renderers are registered during construction, so they are in place before the table
			// first asks for one.
			L_Init();
		}
		// -------------------------------------------------------------------------
		// Destructor
		// -------------------------------------------------------------------------
		public override void L_Dispose()
		{
			// Skips the base clean-up when the disposed flag is already set, so a repeated call
			// does nothing more.
			if (!L_IsDisposed)
			{
				base.L_Dispose();
			}
		}
		// -------------------------------------------------------------------------
		// L_Init
		// -------------------------------------------------------------------------
		private void L_Init()
		{
			// ----------------
			// CELLS
			SetAutoDisposedRenderer(new NewsItemSepRenderer(typeof(CXGenericCommand)));
			// A second, separate instance serves the hot state; both renderers are given the
			// CXGenericCommand type.
			SetAutoDisposedHotRenderer(new NewsItemSepRenderer(typeof(CXGenericCommand)));
		}

	#endregion construction / destruction
	// #################################################################################################
	#region control customization

		// -------------------------------------------------------------------------
		// GetCellRenderer
		// -------------------------------------------------------------------------
		public override ICXTableCellRenderer GetCellRenderer(int rowIndex, int columnIndex)
		{
			// Without a view or a model there is no row object to inspect, so the cell falls
			// through to the base renderer.
			if ( (TableView != null) &&
			     (TableView.TableModel != null)
			   )
			{
				// The as-cast yields null for rows holding any other type, and those rows then
				// also use the base renderer.
				OpenNewsItemLink theNIL = TableView.TableModel.l_getRowObject(rowIndex) as OpenNewsItemLink;
				if ( (theNIL != null) &&
				     (theNIL.ItemType == OpenNewsItemLink.NewsType.Separator)
				   )
				{
					// The column index plays no part here: if row 3 holds a Separator item, every
					// cell of row 3 gets this renderer.
					return SpecialCellRenderer;
				}
			}
			return base.GetCellRenderer(rowIndex, columnIndex);
		}
		// -------------------------------------------------------------------------
		// GetHotCellRenderer
		// -------------------------------------------------------------------------
		public override ICXTableCellRenderer GetHotCellRenderer(int rowIndex, int columnIndex)
		{
			if ( (TableView != null) &&
			     (TableView.TableModel != null)
			   )
			{
				// Uses the same row test as GetCellRenderer, so a separator row keeps its own look
				// while hot.
				OpenNewsItemLink theNIL = TableView.TableModel.l_getRowObject(rowIndex) as OpenNewsItemLink;
				if ( (theNIL != null) &&
				     (theNIL.ItemType == OpenNewsItemLink.NewsType.Separator)
				   )
				{
					return SpecialHotCellRenderer;
				}
			}
			return base.GetHotCellRenderer(rowIndex, columnIndex);
		}
		// -------------------------------------------------------------------------
		// InitItemSepColors
		// -------------------------------------------------------------------------
		internal void InitItemSepColors()
		{
			// Each renderer is checked on its own; one that is missing or of another type is
			// skipped without error.
			NewsItemSepRenderer theIS = this.SpecialCellRenderer as NewsItemSepRenderer;
			if (theIS != null)
			{
				theIS.InitCellColors();
			}
			theIS = this.SpecialHotCellRenderer as NewsItemSepRenderer;
			if (theIS != null)
			{
				theIS.InitCellColors();
			}
		}
		// -------------------------------------------------------------------------
		// ResetItemSepFont
		// -------------------------------------------------------------------------
		internal void ResetItemSepFont()
		{
			// Clears L_Font on both separator renderers; which font they use next is decided
			// inside NewsItemSepRenderer.
			NewsItemSepRenderer theIS = this.SpecialCellRenderer as NewsItemSepRenderer;
			if (theIS != null)
			{
				theIS.L_Font = null;
			}
			theIS = this.SpecialHotCellRenderer as NewsItemSepRenderer;
			if (theIS != null)
			{
				theIS.L_Font = null;
			}
		}
	#endregion control customization
	// #################################################################################################
	} // end class NewsTableViewController
} // end namespace Valrozo.Ctls.DesPage.Start
