/*
 * A table cell view controller that renders cells as colors: L_Init, run once from the
 * constructor, registers two renderers built for System.Drawing.Color as the auto-disposed normal
 * and hot renderers. The two renderer lookups ignore the row and column.
 */
using System;
using Valrozo.CYREZA.Ctls.Table;
using Valrozo.CYREZA.Ctls.Table.UI;
using Valrozo.CYREZA.Ctls.Table.UI.Renderer;

namespace Valrozo.CYREZA.Ctls.ColorEditor
{
   public class CXColorTblViewController:CXGenTableCellViewController
   {
      public CXColorTblViewController():base()
      {
         L_Init();
      }


      public override void L_Dispose()
      {
         // Base disposal runs only while L_IsDisposed is still false.
         if (!L_IsDisposed)
         {
            base.L_Dispose();
         }
      }

      private void L_Init()
      {
         SetAutoDisposedRenderer(new CXColorTblCellRenderer(typeof(System.Drawing.Color)));
         SetAutoDisposedHotRenderer(new CXColorTblCellRenderer(typeof(System.Drawing.Color)));
      }


      /// <summary>
      /// Every cell gets SpecialCellRenderer; the hot variant below likewise returns
      /// SpecialHotCellRenderer.
      /// </summary>
      public override ICXTableCellRenderer GetCellRenderer(Int32 rowIndex, Int32 columnIndex)
      {
         return SpecialCellRenderer;
      }
      public override ICXTableCellRenderer GetHotCellRenderer(Int32 rowIndex, Int32 columnIndex)
      {
         return SpecialHotCellRenderer;
      }

   }
}
