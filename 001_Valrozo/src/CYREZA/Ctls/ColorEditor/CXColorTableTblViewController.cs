/*
 * Sets up a table cell controller for Color values that hands the same renderer, hot renderer and
 * immediate editor to every cell, whatever its row or column. The three objects are created once
 * in L_Init and registered through the SetAutoDisposed setters. The Get methods then return them
 * through the Special properties.
 */
using System;
using System.Drawing;
using Valrozo.CYREZA.Ctls.Table.Model;
using System.Windows.Forms;
using Valrozo.CYREZA.Ctls.Table.UI.Renderer;
using Valrozo.CYREZA.Ctls.Table.UI.Editor;
using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Ctls.Table.UI;

namespace Valrozo.CYREZA.Ctls.ColorEditor
{
	public class CXColorTableTblViewController : CXGenTableCellViewController
	{
		public CXColorTableTblViewController()
		{
			L_Init();
		}
		
		#region L_Dispose

		/** Delegate disposal to the cellEditor and cellRenderer. */
		public override void L_Dispose()
		{
			// The disposed flag makes a second call do nothing.
			if (!L_IsDisposed)
			{
				base.L_Dispose();
			}
		}

		#endregion

		#region init

		/** Init the data variables. */
		private void L_Init()
		{
			SetAutoDisposedRenderer(new CXColorTableTblCellRenderer(typeof(Color)));
			SetAutoDisposedHotRenderer(new CXColorTableTblCellRenderer(typeof(Color)));
			SetAutoDisposedEditor(new CXImmediateEditor(typeof(Color)));
		}

		#endregion

		/// <summary>
		/// The row and column are ignored. Each cell shares the object registered in L_Init.
		/// </summary>
		public override ICXTableCellRenderer GetCellRenderer(int rowIndex, int columnIndex)
		{
			return SpecialCellRenderer;
		}

		public override ICXTableCellRenderer GetHotCellRenderer(int rowIndex, int columnIndex)
		{
			return SpecialHotCellRenderer;
		}

		public override ICXCellEditor GetCellEditor(int rowIndex, int columnIndex)
		{
			return SpecialCellEditor;
		}
	}
}
