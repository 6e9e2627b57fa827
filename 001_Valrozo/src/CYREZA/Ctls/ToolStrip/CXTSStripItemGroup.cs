/*
 * Acts as the root of a tool-strip item tree and owns the Windows Forms ToolStrip it fills. The
 * strip kind is derived once from the control's type: drop-down, menu strip, or otherwise toolbar.
 * That kind decides how child items are built and how padding and end separators are handled. Item
 * groups remove strip entries and normalise separators through this object, while theme style
 * changes re-apply the renderer, padding and icon size and are re-raised as this object's own
 * events. BuildToolStrip fills the strip, and L_Dispose drops the theme subscriptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Theme.ToolStrip;

namespace Valrozo.CYREZA.Ctls.ToolStrip
{
    public class CXTSStripItemGroup : CXTSItemGroup
    {
        private CXTSType m_stType = CXTSType.Undef;
        private System.Windows.Forms.ToolStrip m_tsControl;
        private CXToolStripWinType m_tsWinType = CXToolStripWinType.None;
        private bool m_visibleState;

        public CXTSStripItemGroup(System.Windows.Forms.ToolStrip aToolStrip, CXTSItem aParentItem, CXCommandGroup aCmdGrp, CXToolStripWinType aTSWinType) 
            : base (aParentItem, aCmdGrp)
        {
            m_tsControl = aToolStrip;
            m_tsWinType = aTSWinType;
            this.L_Init();
        }

        /// <summary>
        /// The theme singleton holds references to these handlers, so unsubscribing stops it from
        /// calling into a disposed group.
        /// </summary>
        internal override void L_Dispose()
        {
            if (!this.L_Disposed)
            {
                CXUITheme.SInst.ToolStripStyleChanged -= new EventHandler(this.OnToolStripStyleChanged_Theme);
                CXUITheme.SInst.IconStyleChangedEvent -= new EventHandler(this.OnIconStyleChanged_Theme);

                base.L_Dispose();

                m_tsControl = null;
            }
        }

        /// <summary>
        /// Runs after the base constructor, so the strip type is still Undef while the base class
        /// initialises. Padding is set only when a control is given.
        /// </summary>
        private void L_Init()
        {
            if (m_tsControl != null)
            {
                if (m_tsControl is System.Windows.Forms.ToolStripDropDown)
                {
                    m_stType = CXTSType.DropDownMenu;
                }
                else if (m_tsControl is System.Windows.Forms.MenuStrip)
                {
                    m_stType = CXTSType.MainMenu;
                }
                else
                {
                    m_stType = CXTSType.Toolbar;
                }
                this.SetPadding();
            }
            m_visibleState = true;

            CXUITheme.SInst.ToolStripStyleChanged += new EventHandler(this.OnToolStripStyleChanged_Theme);
            CXUITheme.SInst.IconStyleChangedEvent += new EventHandler(this.OnIconStyleChanged_Theme);
        }

        internal override CXTSStripItemGroup TSStripItemGroup
        {
            get { return this; }
        }

        /// <summary>
        /// The stored flag keeps the requested value, whereas Control.Visible reads false while any
        /// parent is hidden.
        /// </summary>
        internal bool VisibleState
        {
            get { return m_visibleState; }
            set
            {
                m_visibleState = value;
                m_tsControl.Visible = m_visibleState;
            }
        }

        internal override System.Windows.Forms.ToolStrip TSControl
        {
            get { return m_tsControl; }
        }

        internal CXToolStripWinType TSWinType
        {
            get { return m_tsWinType; }
        }
        internal override CXTSType TSType
        {
            get { return m_stType; }
        }

        /// <summary>
        /// All items are appended first; the theme renderer is then applied and separators are
        /// normalised over the finished list.
        /// </summary>
        internal void BuildToolStrip(ArrayList anExceptedCmdElList)
        {
            base.BuildItems(anExceptedCmdElList, false);

            m_tsControl.Renderer =
                CXUITheme.ToolStrips.GetToolStripRenderer(m_tsWinType);

            this.CheckSeparators();
        }

        /// <summary>
        /// With doInsert, the item goes right after the strip entry of its predecessor in
        /// depth-first active-item order, or at index 0 when it is the first; e.g. a predecessor at
        /// strip index 2 puts it at 3. If the item is not in the tree, nothing is added. Without
        /// doInsert, it is appended.
        /// </summary>
        internal void AddWinTSItem(CXTSActiveItem aTSActItem, bool doInsert)
        {
            if (doInsert)
            {
                List<CXTSActiveItem> itemList = new List<CXTSActiveItem>();
                this.GetAllActiveItems(itemList);
                int index = itemList.IndexOf(aTSActItem);
                if (index > 0)
                {
                    CXTSActiveItem preItem = itemList[index - 1];
                    index = m_tsControl.Items.IndexOf (preItem.WinToolStripItem);
                    index++;
                }
                if (index >= 0)
                    m_tsControl.Items.Insert(index, aTSActItem.WinToolStripItem);
            }
            else
            {
                m_tsControl.Items.Add(aTSActItem.WinToolStripItem);
            }
        }

        internal void RemoveWinTSItem(CXTSActiveItem aTSActItem)
        {
            m_tsControl.Items.Remove(aTSActItem.WinToolStripItem);
        }

        /// <summary>
        /// After the separator pass, the trailing separator found by GetEndSeparator is removed, so
        /// a group's closing separator does not end the strip.
        /// </summary>
        internal void CheckSeparators()
        {
            this.InnerCheckSeparators(0);

            if (m_tsControl.Items.Count > 0)
            {
                ToolStripSeparator sep = this.GetEndSeparator();
                if (sep != null)
                {
                    m_tsControl.Items.Remove(sep);
                }
            }
        }

        /// <summary>
        /// On a toolbar, returns the last separator that no item outside the overflow follows; e.g.
        /// [A, separator, B] with B always in overflow returns the separator. In menus, only a
        /// separator in the last slot counts.
        /// </summary>
        private ToolStripSeparator GetEndSeparator()
        {
            ToolStripSeparator sep = null;
            if (m_stType == CXTSType.Toolbar)
            {
                foreach (ToolStripItem tsIt in m_tsControl.Items)
                {
                    ToolStripSeparator tmpSep = tsIt as ToolStripSeparator;
                    if (tmpSep != null)
                    {
                        sep = tmpSep;
                    }
                    else if (tsIt.Overflow != ToolStripItemOverflow.Always)
                    {
                        sep = null;
                    }
                }
            }
            else
            {
                sep = m_tsControl.Items[m_tsControl.Items.Count - 1]
                          as ToolStripSeparator;
            }
            return sep;
        }

        /// <summary>
        /// Returns true only when a separator was actually removed.
        /// </summary>
        internal bool RemoveSeparator(int anIndex)
        {
            if (anIndex >= 0 && anIndex < m_tsControl.Items.Count)
            {
                if (m_tsControl.Items[anIndex] is ToolStripSeparator)
                {
                    m_tsControl.Items.RemoveAt(anIndex);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true when a separator stands at anIndex afterwards, whether inserted or already
        /// there, so callers step past it. An index past the end appends the separator.
        /// </summary>
        internal bool AddSeparator(int anIndex)
        {
            if (this.CanAddSeparator(anIndex))
            {
                if (anIndex > m_tsControl.Items.Count - 1 ||
                    !(m_tsControl.Items[anIndex] is ToolStripSeparator))
                {
                    m_tsControl.Items.Insert(anIndex, new ToolStripSeparator());
                }

                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// A separator is allowed only after some item and not directly after another separator,
        /// which keeps separators out of index 0 and prevents doubled ones.
        /// </summary>
        private bool CanAddSeparator(int anIndex)
        {
            bool bRet = false;

            if (anIndex > 0)
            {
                if (m_tsControl.Items.Count > 0)
                {
                    bRet = (m_tsControl.Items[anIndex - 1] is ToolStripSeparator
                            == false);
                }
            }

            return bRet;
        }

        /// <summary>
        /// Only toolbars take padding from the theme toolbar that matches the window type.
        /// Horizontal strips use the horizontal pads and others the vertical ones, with the H value
        /// left and right and the V value top and bottom. Returns true when the padding changed and
        /// always for non-toolbars; an unmatched window type leaves padding alone and returns
        /// false.
        /// </summary>
        private bool SetPadding()
        {
            bool bRet = false;

            if (m_stType == CXTSType.Toolbar)
            {
				Padding padd = Padding.Empty;
                CXTSToolbar tsTb = null;
                switch (m_tsWinType)
                {
                    case CXToolStripWinType.Main:
						tsTb = CXUITheme.ToolStrips.MainToolbar;
						break;

					case CXToolStripWinType.SubWin:
						tsTb = CXUITheme.ToolStrips.SubWinToolbar;
						break;

					case CXToolStripWinType.Editor:
						tsTb = CXUITheme.ToolStrips.EditorToolbar;
						break;
					}

                if (tsTb !=  null)
                {
                    if (m_tsControl.Orientation == Orientation.Horizontal)
                    {
                        padd = new Padding(
                            tsTb.HorizontalHPad, tsTb.HorizontalVPad,
                            tsTb.HorizontalHPad, tsTb.HorizontalVPad);
                    }
                    else // Vertical
                    {
                        padd = new Padding(
                            tsTb.VerticalHPad, tsTb.VerticalVPad,
                            tsTb.VerticalHPad, tsTb.VerticalVPad);
                    }
                    if (!m_tsControl.Padding.Equals(padd))
                    {
                        m_tsControl.Padding = padd;
                        bRet = true;
                    }
                }
            }
            else
            {
                bRet = true;
            }
            
            return bRet;
        }

// event handling
// ------------------
        private void OnIconStyleChanged_Theme(object sender, EventArgs e)
        {
            // Layout is suspended while the icon size and every item image change, and resumed
            // once afterwards.
            this.TSControl.SuspendLayout();

            if (this.TSType == CXTSType.Toolbar)
            {
                this.TSControl.ImageScalingSize =
                    CXUITheme.ToolStrips.GetToolbarIconSize(m_tsWinType);
            }

            this.RefreshItemImages();

            this.TSControl.ResumeLayout();

            // Listeners are notified only after the strip has been updated.
            this.OnIconStyleChangedEvent(EventArgs.Empty);
        }

        private void OnToolStripStyleChanged_Theme(object sender, EventArgs e)
        {
            this.TSControl.SuspendLayout();

            this.TSControl.Renderer =
                CXUITheme.ToolStrips.GetToolStripRenderer(m_tsWinType);

            // When SetPadding reports no change, the strip and its children are invalidated so the
            // new renderer is painted. Non-toolbars count as changed and are not invalidated here.
            if (!this.SetPadding())
            {
                TSControl.Invalidate(true);
            }

            this.TSControl.ResumeLayout();

            // Listeners are notified only after the renderer and padding have been applied.
            this.OnToolStripStyleChangedEvent(EventArgs.Empty);
        }

//event management
//----------------
        public event EventHandler IconStyleChangedEvent;
        public event EventHandler ToolStripStyleChangedEvent;

        private void OnIconStyleChangedEvent(EventArgs e)
        {
            if (IconStyleChangedEvent != null)
            {
                IconStyleChangedEvent(this, e);
            }
        }

        private void OnToolStripStyleChangedEvent(EventArgs e)
        {
            if (ToolStripStyleChangedEvent != null)
            {
                ToolStripStyleChangedEvent(this, e);
            }
        }
    }
}
