/*
 * Serves as the per-cell hook through which a table view gets renderers, editors, multi-line state
 * and colors. Every getter here returns a neutral value (null, Color.Empty or
 * CellIsMultiLine.inherit), so a subclass overrides only what it changes. A subclass may hand
 * renderer and editor instances to the SetAutoDisposed methods, and L_Dispose then disposes them
 * and drops the table view reference.
 */
using System.Drawing;

using Valrozo.CYREZA.Ctls.Table.UI.Renderer;
using Valrozo.CYREZA.Ctls.Table.UI.Editor;


namespace Valrozo.CYREZA.Ctls.Table.UI
{
	public class CXGenTableCellViewController
	{
		private CXTableView m_tableView;
		
		private bool m_disposed;

		private ICXTableCellRenderer m_cellRend;
		private ICXTableCellRenderer m_hotCellRend;
		private ICXCellEditor m_cellEditor;

		public CXGenTableCellViewController()
		{
			L_Init();
		}

		protected bool L_IsDisposed
		{
			get { return m_disposed; }
		}

		/// <summary>
		/// Guarded by m_disposed, so repeated calls do nothing; each held renderer or editor is
		/// disposed and nulled, and the flag is set last.
		/// </summary>
		public virtual void L_Dispose()
		{
			if (!L_IsDisposed)
			{
				if (m_cellRend != null)
				{
					m_cellRend.L_Dispose();
					m_cellRend = null;
				}
				if (m_hotCellRend != null)
				{
					m_hotCellRend.L_Dispose();
					m_hotCellRend = null;
				}
				if (m_cellEditor != null)
				{
					m_cellEditor.L_Dispose();
					m_cellEditor = null;
				}
				m_tableView = null;

				m_disposed = true;
			}
		}

		private void L_Init()
		{
			m_disposed = false;
		}

		/// <summary>
		/// Returns null here; a subclass overrides this to supply a renderer for the given row and
		/// column.
		/// </summary>
		public virtual ICXTableCellRenderer GetCellRenderer(int rowIndex, int columnIndex)
		{
			return null;
		}

		public virtual ICXTableCellRenderer GetHotCellRenderer(int rowIndex, int columnIndex)
		{
			return null;
		}

		public virtual ICXCellEditor GetCellEditor(int rowIndex, int columnIndex)
		{
			return null;
		}

		public virtual CellIsMultiLine GetCellMultiLineState(int rowIndex, int columnIndex)
		{
			return CellIsMultiLine.inherit;
		}

		public virtual Color GetCellBackColor(int rowIndex, int columnIndex, bool isPrintColor)
		{
			return Color.Empty;
		}

		public virtual Color GetCellForeColor(int rowIndex, int columnIndex, bool isPrintColor)
		{
			return Color.Empty;
		}


		protected CXTableView TableView
		{
			get { return m_tableView; }
		}

		internal void SetTableView(CXTableView tableView)
		{
			m_tableView = tableView;
		}

		protected ICXTableCellRenderer SpecialCellRenderer
		{
			get { return m_cellRend; }
		}

		protected ICXTableCellRenderer SpecialHotCellRenderer
		{
			get { return m_hotCellRend; }
		}

		protected ICXCellEditor SpecialCellEditor
		{
			get { return m_cellEditor; }
		}

		/// <summary>
		/// The stored renderer becomes owned by this controller: L_Dispose disposes it, so the
		/// caller must not dispose it a second time.
		/// </summary>
		protected void SetAutoDisposedRenderer(ICXTableCellRenderer cellRenderer)
		{
			m_cellRend = cellRenderer;
		}

		protected void SetAutoDisposedHotRenderer(ICXTableCellRenderer hotCellRenderer)
		{
			m_hotCellRend = hotCellRenderer;
		}

		protected void SetAutoDisposedEditor(ICXCellEditor cellEditor)
		{
			m_cellEditor = cellEditor;
		}
	}
}
