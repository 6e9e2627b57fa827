/*
 * Keeps one lazily created instance that owns a single ContextMenuStrip for text boxes, with Cut,
 * Copy, Paste, Select All and Accept Tab items and a cached array of custom items built from a
 * custom menu provider. When the strip opens, the controller finds the text box behind the source
 * control, adds or removes the custom items depending on the container, enables items from the
 * selection and clipboard, and caches the selected text for custom item clicks. saveState and
 * restoreState keep the provider's commands under a "txtCtxMnu" key, and restoreState rebuilds the
 * cached custom items. CustomMenuProvider must be set before saving, restoring, rebuilding or
 * customizing, because those paths dereference it without a null check. The strip's font follows
 * the theme's standard application font through an event subscription.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;
using System.Collections;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.PropStore;
using Valrozo.CYREZA.Ctls.ToolStrip;

namespace Valrozo.CYREZA.Ctls.CtxMenu
{
    /// <summary>
    /// This Singleton class manages needed information for showing STN-Editor TextContextMenu.
    /// </summary>
    public class CXTextContextMenuController : ICXStatePersistComp
    {
        #region Private variables
        /// <summary>
        /// Backing field for Inst; assigned only there, on first read, so every caller shares one
        /// strip and one set of cached items.
        /// </summary>
        private static CXTextContextMenuController sm_inst = null;
        #endregion Private variables

        #region Private variables
        // Context menu definition
        private ContextMenuStrip m_ctmStnText;

        // cut copy paste and more options
        private ToolStripMenuItem m_tsiCut;
        private ToolStripMenuItem m_tsiCopy;
        private ToolStripMenuItem m_tsiPaste;
        private ToolStripMenuItem m_tsiSelectAll;
        private ToolStripMenuItem m_tsiAcceptTab;
        private ToolStripMenuItem m_tsiCustomize;
        private ToolStripSeparator m_tssStnEdit;

        // item count after resource loading
        private int m_stnItemCount;

        // Cached, prepared separator and custom menu items for text
        private ToolStripItem[] m_customTsItems;

        // Custom context menu provider to use.
        private CXCustomCtxMenuProvider m_custMenuProvider;

        // Currently selected text, cached for usage in Click-eventhandlers.
        private string m_currSelectedText;
        #endregion Private variables

        #region interface ICXStatePersistComp
        /// <summary>
        /// Stores the state of the Text-Context-Menu.
        /// </summary>
        /// <param name="al">Keys of directories for non-default namespaces to store</param>
        /// <param name="propStore">The properties storage to store the state</param>
        public void saveState(ArrayList al, ICXPropStorage propStore)
        {
            // Copies the caller's key path so that appending "txtCtxMnu" does not change the list
            // the caller passed in.
            ArrayList l_al = new ArrayList(al);
            l_al.Add("txtCtxMnu");
            // Whatever string the provider produces is stored as the "cmds" value under the
            // extended key path.
            propStore.setPropertyValue(l_al, "cmds", m_custMenuProvider.GetPersistVal());
        }
        /// <summary>
        /// Restores the state of the Text-Context-Menu.
        /// </summary>
        /// <param name="al">Keys of directories for non-default namespaces to store</param>
        /// <param name="propStore">The properties storage to store the state</param>
        public void restoreState(ArrayList al, ICXPropStorage propStore)
        {
            ArrayList l_al = new ArrayList(al);
            l_al.Add("txtCtxMnu");
            // The third argument is the value returned when nothing has been stored, so
            // RestoreFrom always receives a string.
            string menuCmds = propStore.getPropertyValue(l_al, "cmds", "");
            m_custMenuProvider.RestoreFrom(menuCmds);
            // Rebuilds the cached custom items from the restored entries; the strip itself is not
            // changed here, and the new array is appended on a later Opening.
            BuildCustomItems();

            #region Adjust images to current TSType
            // Initialize the image
            m_tsiCut.Image = CXSystemDesign.GetToolStripImage("imIcoCut#it#", CXTSType.DropDownMenu, CXToolStripWinType.SubWin);

            // Initialize the image
            m_tsiCopy.Image = CXSystemDesign.GetToolStripImage("imIcoCopy#it#", CXTSType.DropDownMenu, CXToolStripWinType.SubWin);

            // Initialize the image
            m_tsiPaste.Image = CXSystemDesign.GetToolStripImage("imIcoPaste#it#", CXTSType.DropDownMenu, CXToolStripWinType.SubWin);
            #endregion Adjust images to current TSType
        }
        #endregion interface ICXStatePersistComp

        #region Construction
        /// <summary>
        /// Private constructor.
        /// </summary>
        private CXTextContextMenuController()
        {
            // The constructor is private, so the Inst getter is the only place an instance is
            // created.
            L_Init();
        }

        /// <summary>
        /// Builds the strip and its items, loads item texts from resources, records the base item
        /// count and subscribes to theme font changes. The Customize item is created here but not
        /// added to the strip; it only appears as the last element of the cached custom array.
        /// </summary>
        private void L_Init()
        {
            // Default set.
            m_customTsItems = new ToolStripItem[0];

            #region GENERATED CODE 'InitializeComponent'

            //===========
            // Following code has been generated (with fixes) by VS Designer (from here...)

            // 
            // ctmStnText
            // 
            m_ctmStnText = new System.Windows.Forms.ContextMenuStrip();
            m_tsiCut = new System.Windows.Forms.ToolStripMenuItem();
            m_tsiCopy = new System.Windows.Forms.ToolStripMenuItem();
            m_tsiPaste = new System.Windows.Forms.ToolStripMenuItem();
            m_tsiSelectAll = new System.Windows.Forms.ToolStripMenuItem();
            m_tsiAcceptTab = new System.Windows.Forms.ToolStripMenuItem();
            m_tsiCustomize = new System.Windows.Forms.ToolStripMenuItem();
            m_tssStnEdit = new System.Windows.Forms.ToolStripSeparator();
            // Layout stays suspended until ResumeLayout below, after the items are added and their
            // texts are assigned.
            m_ctmStnText.SuspendLayout();
            
            // 
            // ctmStnText
            // 
            this.m_ctmStnText.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            m_tsiCut,
            m_tsiCopy,
            m_tsiPaste,
            m_tssStnEdit,
            m_tsiSelectAll,
            m_tsiAcceptTab});
            this.m_ctmStnText.Name = "ctmStnText";
            this.m_ctmStnText.Size = new System.Drawing.Size(159, 98);
            // All enabling and custom-item handling happens in this handler, each time before the
            // strip is shown.
            this.m_ctmStnText.Opening += new System.ComponentModel.CancelEventHandler(this.OnOpening_ctmStnText);

            // 
            // tsiCut
            // 
            this.m_tsiCut.Name = "tsiCut";
            this.m_tsiCut.Size = new System.Drawing.Size(158, 22);
            this.m_tsiCut.Click += new System.EventHandler(this.OnClick_tsiCut);
            // 
            // tsiCopy
            // 
            this.m_tsiCopy.Name = "tsiCopy";
            this.m_tsiCopy.Size = new System.Drawing.Size(158, 22);
            this.m_tsiCopy.Click += new System.EventHandler(this.OnClick_tsiCopy);
            
            // 
            // tsiPaste
            // 
            this.m_tsiPaste.Name = "tsiPaste";
            this.m_tsiPaste.Size = new System.Drawing.Size(158, 22);
            this.m_tsiPaste.Click += new System.EventHandler(this.OnClick_tsiPaste);
            
            // 
            // tssStnEdit
            // 
            this.m_tssStnEdit.Name = "tssStnEdit";
            this.m_tssStnEdit.Size = new System.Drawing.Size(155, 6);

            // 
            // tsiSelectAll
            // 
            this.m_tsiSelectAll.Name = "tsiSelectAll";
            this.m_tsiSelectAll.Size = new System.Drawing.Size(158, 22);
            this.m_tsiSelectAll.Click += new System.EventHandler(this.OnClick_tsiSelectAll);

            // 
            // tsiAcceptTab
            // 
            this.m_tsiAcceptTab.Name = "tsiAcceptTab";
            this.m_tsiAcceptTab.Size = new System.Drawing.Size(158, 22);
            this.m_tsiAcceptTab.Click += new System.EventHandler(this.OnClick_tsiAcceptTab);
            // 
            // tsiCustomize
            // 
            this.m_tsiCustomize.Name = "tsiCustomize";
            this.m_tsiCustomize.Size = new System.Drawing.Size(158, 22);
            this.m_tsiCustomize.Click += new System.EventHandler(this.OnClick_tsiCustomize);

            // Code of InitializeComponent() ends here (... to here)
            //===========

            m_tsiCut.Text = CXResMan.RTM.GetString("ctlTxtCtxMnuCut");
            // Item texts come from the runtime resource manager, so they follow the loaded
            // resources rather than designer values.
            m_tsiCopy.Text = CXResMan.RTM.GetString("ctlTxtCtxMnuCopy");
            m_tsiPaste.Text = CXResMan.RTM.GetString("ctlTxtCtxMnuPaste");
            m_tsiSelectAll.Text = CXResMan.RTM.GetString("ctlTxtCtxMnuSelAll");
            m_tsiAcceptTab.Text = CXResMan.RTM.GetString("ctlTxtCtxMnuAccTab");
            m_tsiCustomize.Text = CXResMan.RTM.GetString("ctlTxtCtxMnuCust");

            m_ctmStnText.ResumeLayout();
                        
            #endregion GENERATED CODE 'InitializeComponent'

            // After InitializeComponent() has been called
            m_stnItemCount = m_ctmStnText.Items.Count;

            // Set font for menu
            SetMenuFont();

            // Register to UITheme
            CXUITheme.SInst.StandardAppFontChanged += new EventHandler(UITheme_StandardAppFontChanged);
        }
        #endregion Construction

        #region Private functions
        /// <summary>
        /// Called once during initialization and again on every theme font change; the null check
        /// covers a call made before the strip exists.
        /// </summary>
        private void SetMenuFont()
        {
            if (m_ctmStnText != null)
            {
                m_ctmStnText.Font = CXUITheme.Fonts.AppMenuFont;
            }
        }

        /// <summary>
        /// Prepare cachced custom menu items from custom menu provider.
        /// </summary>
        private void BuildCustomItems()
        {
            // remove event handlers first
            if (m_customTsItems != null)
            {
                // Detaches handlers from the previous array first, so an item that the provider
                // hands out again does not end up with two Click handlers.
                foreach (ToolStripItem tsItem in m_customTsItems)
                {
                    ToolStripMenuItem currMnuItem = tsItem as ToolStripMenuItem;
                    if (currMnuItem != null)
                    {
                        AddOrRemoveClickEventHandler(false, currMnuItem);
                    }
                }
                // Cleared before the rebuild; it is assigned again only at the end of this method.
                m_customTsItems = null;
            }

            // First compose all entries with event handlers
            List<CXGenCustCtxMenuEntry> entries = m_custMenuProvider.MenuEntries;
            // Array layout is separator, entries, separator, Customize. With 3 entries that is 3 +
            // 3 = 6 slots; with 0 entries it is 2 slots, one separator and Customize.
            int entryCnt = entries.Count + 3;
            // No entries, only one separator required.
            if (entries.Count == 0) { entryCnt = 2; }
            // Every slot gets filled: slot 0 and the last slot always, and the middle slots only
            // when entries exist.
            ToolStripItem[] items = new ToolStripItem[entryCnt];
            // First entry in all cases separator
            items[0] = new ToolStripSeparator();
            // In case of entries
            if (entries.Count > 0)
            {
                int i = 1;
                foreach (CXGenCustCtxMenuEntry entry in entries)
                {
                    // The provider entry creates the ToolStripItem; items that are not menu items,
                    // such as separators, get no Click handler.
                    ToolStripItem item = entry.GetToolStripItem();
                    ToolStripMenuItem currMnuItem = item as ToolStripMenuItem;
                    if (currMnuItem != null)
                    {
                        // Leaf items get OnClick_mnuItem, which reads the custom item from the Tag
                        // and runs it with the cached selected text.
                        AddOrRemoveClickEventHandler(true, currMnuItem);
                    }
                    items[i] = item;
                    i++;
                }
                // Second separator
                items[i] = new ToolStripSeparator();
            }
            // Last entry customize command
            items[items.Length - 1] = m_tsiCustomize;

            // Save for consistency with event handlers.
            m_customTsItems = items;
        }

        /// <summary>
        /// Add resp. remove Click event handler to menu item.
        /// </summary>
        /// <param name="doAdd"></param>
        /// <param name="aMnuItem"></param>
        private void AddOrRemoveClickEventHandler(bool doAdd, ToolStripMenuItem aMnuItem)
        {
            // Only items without a dropdown are wired. An item with children is never clicked as a
            // command, so the method recurses into its ToolStripMenuItem children and skips other
            // child types.
            if (aMnuItem.DropDownItems.Count == 0)
            {
                if (doAdd)
                {
                    aMnuItem.Click += new System.EventHandler(this.OnClick_mnuItem);
                }
                else
                {
                    // Removing a newly created delegate works because delegates compare equal by
                    // target and method.
                    aMnuItem.Click -= new System.EventHandler(this.OnClick_mnuItem);
                }
            }
            else
            {
                foreach (ToolStripItem childItem in aMnuItem.DropDownItems)
                {
                    ToolStripMenuItem childMnuItem = childItem as ToolStripMenuItem;
                    if (childMnuItem != null)
                    {
                        AddOrRemoveClickEventHandler(doAdd, childMnuItem);
                    }
                }
            }
        }
        #endregion Private functions

        #region Internal properties
        /// <summary>
        /// Must be assigned before restoreState, RebuildCustomMenu, saveState or a Customize click,
        /// since all of them use it directly.
        /// </summary>
        internal CXCustomCtxMenuProvider CustomMenuProvider
        {
            get { return m_custMenuProvider; }
            set { m_custMenuProvider = value; }
        }
        #endregion Internal properties

        #region Internal functions
        /// <summary>
        /// After rebuilding, the old custom items are taken out of the strip, which brings the item
        /// count back to the base count. The next Opening then appends the new array instead of
        /// keeping the old one.
        /// </summary>
        internal void RebuildCustomMenu()
        {
            BuildCustomItems();
            RemoveCustomMenu();
        }
        #endregion Internal functions

        #region Public properties
        /// <summary>
        /// Instance of the singleton
        /// </summary>
        public static CXTextContextMenuController Inst
        {
            get
            {
                // Lazy creation on first access. The strip, event wiring and theme subscription do
                // not exist until some code reads Inst.
                if (sm_inst == null)
                {
                    sm_inst = new CXTextContextMenuController();
                }
                return sm_inst;
            }
        }

        /// <summary>
        /// Context menu to be displayed for text.
        /// </summary>
        public ContextMenuStrip TextContextMenuStrip 
        {
            get { return m_ctmStnText; }
        }
        #endregion Public Properties

        #region Public functions

        /// <summary>
        /// Prepare custom items and return them.
        /// </summary>
        /// <returns></returns>
        internal ToolStripItem[] PrepareCustomMenuForText(string aText)
        {
            // Returns the cached array itself, not a copy. The stored text is replaced again by
            // OnOpening_ctmStnText whenever this strip opens.
            m_currSelectedText = aText;
            return m_customTsItems;
        }
        #endregion Public functions

        #region Private properties
        private Control GetCurrentControl()
        {
            // SourceControl is the control that caused the strip to open, or null when it was
            // opened some other way.
            Control currControl = m_ctmStnText.SourceControl;
            if (currControl != null && currControl.Parent != null)
            {
                // When the source's parent implements the container interface, the parent is used,
                // so a text box hosted inside such a container resolves to its container.
                ICXTextContextMenuContainer contextMenuContainer = currControl.Parent as ICXTextContextMenuContainer;
                if (contextMenuContainer != null)
                {
                    currControl = currControl.Parent;
                }
            }
            return currControl;
        }

        private TextBoxBase CurrentTextBox
        {
            get
            {
                TextBoxBase txtBox = null;

                // Either the control itself is a TextBoxBase, or it is a container whose
                // ContextMenuCaller supplies the text box; otherwise the result is null.
                Control currControl = GetCurrentControl();
                if (currControl != null)
                {
                    txtBox = currControl as TextBoxBase;
                    if (txtBox == null)
                    {
                        ICXTextContextMenuContainer contextMenuContainer = currControl as ICXTextContextMenuContainer;
                        if (contextMenuContainer != null)
                        {
                            txtBox = contextMenuContainer.ContextMenuCaller;
                        }
                    }
                }
                return txtBox;
            }
        }
        #endregion Private properties

        #region Private functions
        private void AdjustAdvancedMenu()
        {
            Control currCtrl = GetCurrentControl();
            ICXTextContextMenuContainer ctmContainer = currCtrl as ICXTextContextMenuContainer;
            // Only containers change the custom part. For a plain text box, or when no custom
            // items are cached, the strip is left exactly as it is.
            if (ctmContainer != null && m_customTsItems != null && m_customTsItems.Length > 0)
            {
                if (ctmContainer.HasAdvancedContextMenu)
                {
                    // only need to do this, if reset didn't happen
                    if (m_ctmStnText.Items.Count == m_stnItemCount)
                    {
                        // Adding the cached items to this strip's collection makes them part of
                        // it. The count check in the enclosing condition keeps them from being
                        // appended twice while they are still present.
                        m_ctmStnText.Items.AddRange(m_customTsItems);
                    }
                }
                else
                {
                    // A container without an advanced menu gets the custom items taken away again,
                    // leaving only the base items.
                    RemoveCustomMenu();
                }
            }
        }

        private void RemoveCustomMenu()
        {
            // remove custom entries if any
            int numCustMenuEntries = m_ctmStnText.Items.Count - m_stnItemCount;
            // Zero or a negative count means nothing was appended beyond the base items.
            if (numCustMenuEntries > 0)
            {
                for (int i = 0; i < numCustMenuEntries; i++)
                {
                    // Each removal at the fixed index shifts the following items down. For
                    // example, with 6 base items and 10 in total, 4 removals at index 6 leave
                    // exactly the base items.
                    m_ctmStnText.Items.RemoveAt(m_stnItemCount);
                }
            }
        }

        private void AdjustAcceptTabTsItem(TextBoxBase aTextBox)
        {
            RichTextBox rtxt = aTextBox as RichTextBox;
            // Accept Tab is shown only for RichTextBox; its check mark mirrors the box's current
            // AcceptsTab value.
            m_tsiAcceptTab.Visible = (rtxt != null);
            if (rtxt != null)
            {
                m_tsiAcceptTab.Checked = rtxt.AcceptsTab;
            }
        }
        #endregion Private functions

        #region Event handlers
        private void OnOpening_ctmStnText(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Runs first so that the enabling loop below sees the custom items that were just
            // appended or removed.
            AdjustAdvancedMenu();

            // Reset before each opening; it stays null when no text box is found, and custom items
            // then run with null.
            m_currSelectedText = null;
            bool disableAllItems = true;

            TextBoxBase txtBox = CurrentTextBox;
            if (txtBox != null)
            {
                disableAllItems = false;

                m_currSelectedText = txtBox.SelectedText;
                // SelectedText drives both Cut/Copy and the custom items. An empty selection
                // disables all three.
                bool aSelExists = (m_currSelectedText.Length > 0);
                m_tsiCut.Enabled = aSelExists;
                m_tsiCopy.Enabled = aSelExists;
                // Select All is disabled once the selection already covers the whole text, for
                // example length 12 selected in a 12-character text.
                m_tsiSelectAll.Enabled = (txtBox.SelectionLength < txtBox.Text.Length);

                string clipBoardText = GetClipBoardText();
                // Paste is enabled only when the clipboard offers non-empty text in the Text
                // format.
                m_tsiPaste.Enabled = (clipBoardText !=null && clipBoardText.Length > 0);

                AdjustAcceptTabTsItem(txtBox);
                // Accept Tab and Customize are enabled again here because a previous opening
                // without a text box may have disabled them.
                m_tsiAcceptTab.Enabled = true;
                m_tsiCustomize.Enabled = true;

                // Don't set enabled on seperator menu items after loading
                for (int i = m_stnItemCount; i < m_ctmStnText.Items.Count - 1; i++)
                {
                    // Make sure it is a menu item we set enabled
                    if (m_ctmStnText.Items[i] is ToolStripMenuItem)
                    {
                        // Custom menu items follow the selection. The loop ends before the last
                        // strip item, which is Customize when the custom array is appended, so
                        // Customize keeps the value set above.
                        m_ctmStnText.Items[i].Enabled = aSelExists;
                    }
                }

            }
            // Without a text box every menu item is disabled, including appended custom items and
            // Customize; separators are skipped.
            if (disableAllItems)
            {
                // Set all menu items to disabled
                foreach (ToolStripItem tsItem in m_ctmStnText.Items)
                {
                    // Make sure it is a menu item we set enabled
                    if (tsItem is ToolStripMenuItem)
                    {
                        tsItem.Enabled = false;
                    }
                }
            }
        }

        private void OnClick_tsiCut(object sender, EventArgs e)
        {
            TextBoxBase txtBox = CurrentTextBox;
            if (txtBox != null)
            {
                // Cut, Copy and Paste act on the text box resolved at click time, so they target
                // the same control the strip was opened for.
                txtBox.Cut();
            }
        }

        private void OnClick_tsiCopy(object sender, EventArgs e)
        {
            TextBoxBase txtBox = CurrentTextBox;
            if (txtBox != null)
            {
                txtBox.Copy();
            }
        }

        private void OnClick_tsiPaste(object sender, EventArgs e)
        {
            TextBoxBase txtBox = CurrentTextBox;
            if (txtBox != null)
            {
                txtBox.Paste();
            }
        }

        /// <summary>
        /// Returns null when the clipboard is empty or holds no data in the Text format.
        /// </summary>
        private string GetClipBoardText()
        {
            String txt = null;

            IDataObject dat = Clipboard.GetDataObject();
            //Check if the data is in text format
            if (dat != null && dat.GetDataPresent(DataFormats.Text))
            {
                //Collect the text
                txt = (String)dat.GetData(DataFormats.Text);
            }
            return txt;
        }
        private void SetClipBoardText(string aText)
        {
            TextBoxBase txtBox = CurrentTextBox;
            if (txtBox != null)
            {
                string selectedText = txtBox.SelectedText;
                if (selectedText != null && selectedText.Length > 0)
                {
                    Clipboard.SetDataObject(selectedText);
                }
            }
        }

        private void OnClick_tsiSelectAll(object sender, EventArgs e)
        {
            TextBoxBase txtBox = CurrentTextBox;
            if (txtBox != null)
            {
                txtBox.SelectAll();
            }
        }

        private void OnClick_tsiAcceptTab(object sender, EventArgs e)
        {
            TextBoxBase txtBox = CurrentTextBox;
            if (txtBox != null)
            {
                // Toggles the flag; the item's check mark is refreshed from AcceptsTab on the next
                // opening.
                txtBox.AcceptsTab = !txtBox.AcceptsTab;
            }
        }

        private void OnClick_tsiCustomize(object sender, EventArgs e)
        {
            // Hands the customize action to the provider. Rebuilding the strip's custom part
            // happens through RebuildCustomMenu.
            m_custMenuProvider.DoCustomizeCmd();
        }

        private void OnClick_mnuItem(object sender, EventArgs e)
        {
            ToolStripMenuItem tsItem = sender as ToolStripMenuItem;
            if (tsItem != null)
            {
                // Only items whose Tag holds a custom menu item do anything; any other click is
                // ignored.
                CXCustomCtxMenuItem customCtxMnuItem = tsItem.Tag as CXCustomCtxMenuItem;
                if (customCtxMnuItem != null)
                {
                    // Runs with the text cached at opening or by PrepareCustomMenuForText, not
                    // with the text box's current selection.
                    customCtxMnuItem.Execute(m_currSelectedText);
                }
            }
        }

        /// <summary>
        /// If standard app font for Theme changes, re-set font to menu.
        /// </summary>
        /// <param name="sender">Who sent the change?</param>
        /// <param name="e">Probably nothing</param>
        private void UITheme_StandardAppFontChanged(object sender, EventArgs e)
        {
            // Re-applies the theme's current menu font to the strip.
            SetMenuFont();
        }
        #endregion Event handlers
    }
}
