/*
 * A cell editor that reports ImmediateExec as true and, when prepared for any cell, stops editing
 * at once, so no editing session stays open.
 */
using System;
using Valrozo.CYREZA.Ctls.Table.UI.Editor;

namespace Valrozo.CYREZA.Ctls.Table.UI.Editor
{
   public class CXImmediateEditor:CXGenCellEditor
   {

      public CXImmediateEditor(Type aReferredType):base(aReferredType)
      {
      }


      public override Boolean ImmediateExec
      {
         get
         {
            return true;
         }
      }


      public override void L_Prepare(CXTableView aTableView, int aRowIndex, int aColumnIndex, CXEditingStartArgument aStartArg)
      {
         StopEditing();
      }
   }
}
