/*
 * Extends the generic menu item into an item group with a parent, start and end separators, and
 * flags saying whether each separator is wanted.
 */
using System.Collections;

namespace Valrozo.CYREZA.Ctls.Menu
{
  public interface ICXMenuItemGroup : ICXGenMenuItem
  {
    ArrayList L_Items { get;}

    ICXGenMenuItem ParentItem{ get;}
    ICXMenuItemGroup getFullMenu();

    void checkSeparators();
    void setWantedSeparators();

    CXMenuItem StartSeparator { get;}
    CXMenuItem EndSeparator { get;}
    bool StartSeparatorWanted { get;}
    bool EndSeparatorWanted { get;}
  }
}
