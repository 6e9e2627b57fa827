/*
 * Declares a menu node that inserts or removes child items and exposes its WinForms MenuItems
 * collection.
 */
using System.Windows.Forms;

namespace Valrozo.CYREZA.Ctls.Menu
{
  public interface ICXGenMenuItem
  {
    void genAddLItem(int anIndex, CXGenMenuItem anL_Item);
    void genRemoveLItem(CXGenMenuItem anL_Item);

    System.Windows.Forms.Menu.MenuItemCollection MenuItems { get; }
  }
}
