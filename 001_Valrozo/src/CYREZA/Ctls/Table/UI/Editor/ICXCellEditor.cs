/*
 * Declares a table cell editor that extends the text editor contract with lifecycle events for
 * stopped, cancelled and accepted editing, an L_Prepare step given the table view, row, column and
 * start argument, bounds, focus and visibility control, and the edited value through GetCellValue.
 */
using System;
using System.Drawing;
using Valrozo.CYREZA.Ctls.TextEdit;

namespace Valrozo.CYREZA.Ctls.Table.UI.Editor
{
  public interface ICXCellEditor: ICXTextEditor
	{
		#region Events
	
      event EventHandler EditingStoppedEvent;
      event EventHandler EditingCanceledEvent;
      event EventHandler EditingAcceptedEvent;
      event EventHandler PreferredSizeChangedEvent;
		#endregion
		#region Methods

      void L_Dispose();
      object GetCellValue();
      bool Focus();
      void Select();
      void SetCtlBounds(Rectangle rect);
      bool L_Focus();
      void L_Prepare(CXTableView aTableView, int aRowIndex, int aColumnIndex, CXEditingStartArgument aStartArg);
    #endregion
    #region Properties

    Rectangle Bounds { get; set;}
    Type ReferredType { get;}
    bool Visible { get; set;}
    /// <summary>
    /// A separate member from Visible above; both are settable.
    /// </summary>
    bool L_Visible { get; set;}
    bool Focused{ get;}
    bool ImmediateExec{ get;} //yes! do not wait until current event has finished
    bool PerformsRealEditing{ get;}
    Size L_PreferredSize { get;}
    CXCellFormatter CellFormatter { get; set;}

    #endregion
  }
}
