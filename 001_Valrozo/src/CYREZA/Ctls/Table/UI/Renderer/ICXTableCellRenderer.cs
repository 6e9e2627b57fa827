/*
 * Declares a cloneable cell renderer that is prepared for a table view, row, column and hot-cell
 * state, painted with or without background, and asked to handle cell key presses, returning a
 * bool.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Valrozo.CYREZA.Ctls.Table.UI.Renderer
{
  public interface ICXTableCellRenderer: ICloneable
	{
		//	Methods
		#region Methods
		void L_Dispose();
      void Invalidate();
      void L_Prepare(CXTableView aTableView, int aRowIndex, int aColumnIndex, bool isHotCell);
      void L_Paint(bool withBackground, PaintEventArgs pe);
      bool HandleCellKeyDown(int aKeyValue, bool shiftPressed, bool controlPressed, bool altPressed);
      //	Properties
      #endregion
      Rectangle Bounds{ get;set;}
      Type ReferredType { get;}
      bool L_Visible{ get;set;}    
      Size L_PreferredSize { get;}
      CXCellFormatter CellFormatter{ get; set;}
    }
}
