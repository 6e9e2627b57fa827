/*
 * Represents one node in a tree of tool strip items, holding a parent link and an optional
 * WinForms ToolStripItem. The internal group, control and type properties recurse up the parent
 * chain, so a subclass at the root that overrides them answers for every descendant. A base item
 * with no parent yields null or Undef. BuildItems and RefreshItemImages are empty here, for
 * subclasses to fill in.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace Valrozo.CYREZA.Ctls.ToolStrip
{
  public class CXTSItem
  {
    #region Members

    private CXTSItem m_parentItem;
    private ToolStripItem m_toolStripItem;

    private bool m_disposed = false;

    #endregion

    #region Constructor

    /// <summary>
    /// A null parent makes this item a root, where the upward walk of the internal properties ends.
    /// </summary>
    public CXTSItem(CXTSItem aParentItem)
    {
      m_parentItem = aParentItem;
    }

    #endregion

    #region Properties

    protected bool L_Disposed
    {
      get { return m_disposed; }
    }

    #endregion

    #region Disposing

    /// <summary>
    /// Only the parent link is cleared, so afterwards the chain-walking properties return null or
    /// Undef for this item.
    /// </summary>
    internal virtual void L_Dispose()
    {
      if (!m_disposed)
      {
        m_parentItem = null;
      }
    }

    #endregion

    #region Properties (public)

    public CXTSItem ParentItem
    {
      get { return m_parentItem; }
    }

    public ToolStripItem WinToolStripItem
    {
      get { return m_toolStripItem; }
      set { m_toolStripItem = value; }
    }

    #endregion

    #region Properties (internal)

    // vom root-Element aus wird die Item-Gruppe geholt
    internal virtual CXTSStripItemGroup TSStripItemGroup
    {
      get
      {
        CXTSItem aParentItem = ParentItem;
        // Recursion ends at the first item whose override stops it, or at an item with no parent.
        if (aParentItem != null) return aParentItem.TSStripItemGroup;

        return null;
      }
    }

    // vom root-Element aus wird die Control geholt
    internal virtual System.Windows.Forms.ToolStrip TSControl
    {
      get
      {
        CXTSItem aParentItem = ParentItem;
        if (aParentItem != null) return aParentItem.TSControl;

        return null;
      }
    }

    internal virtual CXTSType TSType
    {
      get
      {
        CXTSItem aParentItem = ParentItem;
        if (aParentItem != null) return aParentItem.TSType;

        return CXTSType.Undef;
      }
    }

    #endregion

    #region internal nonBase FileProcessing

    internal virtual void BuildItems(ArrayList anExceptedCmdElList, Boolean doInsert)
    {
    }

    internal virtual void RefreshItemImages()
    {
    }

    #endregion

  }

}
