/*
 * A drop-down panel that shows the toolbar items not currently placed on a main toolbar strip,
 * with a configure mode where each item gets a checkable proxy button that moves it on or off that
 * strip. InitWith registers the main strip's items in a CXConfigureTSItemList. Moves go through
 * that list, whose visibility-changed event is handled by ItemList_OnTSItemVisibleChanged; it
 * restyles the item and inserts it into or removes it from the main strip at StartIndex plus the
 * list's insert index. Every opening rebuilds the usage layout, and the split button's button part
 * switches between the usage and configure table layouts. Labels and separators come from two
 * reuse caches, and a set of flags decides when OnClosing cancels a close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Valrozo.CYREZA.Cmd;

namespace Valrozo.CYREZA.Ctls.ToolStrip
  {
    //--

    public class CXSubToolBar : ToolStripDropDown
    {
        // Implementation
        public CXSubToolBar()
        {
            // All setup is in L_Init, so the constructor leaves the panel with only m_tsLblFirst
            // in Items.
            L_Init();
        }

        //--

        private void L_Init()
        {
            // -1 means no position on the main strip yet; InitWith or AddAllMainToolBarItems sets
            // the real one.
            m_startIndex = -1;
            m_mainItemDisplayStyle = TSItemDisplayStyle.Image;
            // Starts true so OnClosing may cancel closes; TsSBtnConf_OnDropDownItemClicked clears
            // it for exactly one close.
            m_allowPreventClosing = true;
            // Stays empty unless InitWith gets a non-null standard list, so "set to standard" then
            // passes an empty string.
            m_stnVisibleElements = "";
            
            Padding = new Padding( 4, 2, 4, 2 );
            Margin = Padding.Empty;
            // Must precede every TableConf use: LayoutSettings is a TableLayoutSettings only under
            // Table layout style, so with another style TableConf is null and the next lines would
            // throw.
            LayoutStyle = ToolStripLayoutStyle.Table;
            m_tsSepCache = new List< ToolStripSeparator >();
            m_tsLblCache = new List< ToolStripLabel >();
            m_itemList = new CXConfigureTSItemList();
            // Every item move, whether from a proxy button, a menu command or SetVisibleElements,
            // ends in ItemList_OnTSItemVisibleChanged through this subscription.
            m_itemList.TSItemVisibleChangedEvent
                    += new CXTSItemVisibleChangedEventHandler( ItemList_OnTSItemVisibleChanged );
            // Only the column count is changed by later rebuilds; the two rows hold the
            // group-label row and the item row in usage mode.
            TableConf.RowCount = 2;
            TableConf.ColumnCount = 1;
            InitFixedItems();
            // m_tsLblFirst stays at index 0 for the panel's lifetime, because both release methods
            // stop their backward loop at index 1.
            Items.Add( m_tsLblFirst );
        }
        private void InitFixedItems()
        {
            // Text stays empty while there are items and is swapped for a "no buttons" message
            // when there are none.
            m_tsLblFirst = new ToolStripLabel("");
            m_tsLblFirst.TextAlign = ContentAlignment.MiddleCenter;
            m_tsLblFirst.Dock = DockStyle.Fill;
            // Sets m_preventClosing, so a click on the label cancels the close that follows it.
            m_tsLblFirst.MouseDown += new MouseEventHandler( Item_OnMouseDown );
            InitConfigureButton();
        }

        /// <summary>
        /// The split button's button part toggles usage and configure modes, and its arrow opens
        /// the add-all/remove-all/standard menu built in InitConfMenu.
        /// </summary>
        private void InitConfigureButton()
        {
            m_tsSBtnConf = new ToolStripSplitButton();
				m_tsSBtnConf.Dock = DockStyle.Left;
				m_tsSBtnConf.DropDownDirection = ToolStripDropDownDirection.BelowRight;

            // Cast with as because DropDown need not be a ToolStripDropDownMenu; the margin and
            // tooltip settings apply only when it is.
            ToolStripDropDownMenu dropDown = m_tsSBtnConf.DropDown as ToolStripDropDownMenu;
            if( dropDown != null )
            {
                dropDown.ShowImageMargin = false;
                dropDown.ShowItemToolTips = false;
            }
				InitConfMenu();

            // add handler to prevent forms from closing
            m_tsSBtnConf.MouseDown += new MouseEventHandler( ConfBtn_OnMouseDown );
            // add handler to open configure menu
            m_tsSBtnConf.ButtonClick += new EventHandler( ConfBtn_OnButtonClick );
        }


        /// <summary>
        /// The three menu items are told apart by Name in TsSBtnConf_OnDropDownItemClicked, so each
        /// Name here must match a case there.
        /// </summary>
        private void InitConfMenu()
        {
            ToolStripSeparator sep = new ToolStripSeparator();
            sep.Visible = false;
            m_tsSBtnConf.DropDownItems.Add( sep );

            ToolStripMenuItem tsMIAddAll = new ToolStripMenuItem();
            tsMIAddAll.Text	= CXResMan.RM.GetString( "cmdMainTBAddAllEls" );
            tsMIAddAll.Name	= "cmdAddAll";
            m_tsSBtnConf.DropDownItems.Add( tsMIAddAll );

            ToolStripMenuItem tsMIRemAll = new ToolStripMenuItem();
            tsMIRemAll.Text = CXResMan.RM.GetString( "cmdMainTBRemoveAllEls" );
            tsMIRemAll.Name	= "cmdRemoveAll";
            m_tsSBtnConf.DropDownItems.Add( tsMIRemAll );

            ToolStripMenuItem tsMISetToStn = new ToolStripMenuItem();
            tsMISetToStn.Text = CXResMan.RM.GetString( "cmdMainTBSetToStnEls" );
            tsMISetToStn.Name = "cmdSetToStn";
            m_tsSBtnConf.DropDownItems.Add( tsMISetToStn );

				// One handler serves all items of this menu, switching on the clicked item's Name.
				m_tsSBtnConf.DropDownItemClicked +=new ToolStripItemClickedEventHandler(TsSBtnConf_OnDropDownItemClicked);
			}

		//-------------------------------------------------------------------------

        internal void InitWith( CXTSStripItemGroup aMainToolStrip,
                                List< ToolStripItem > aTSItemList,
                                string aStnVisElements,
                                int aStartIndex,
                                TSItemDisplayStyle anItemDisplayStyle )
        {
            // InitWith must run before the panel opens, since SetConfButtonImage and the item
            // moves read m_mainTSItemGroup.
            m_mainTSItemGroup = aMainToolStrip;
            m_startIndex = aStartIndex;
            // A null standard list keeps the previous value instead of overwriting it.
            if( aStnVisElements != null )
            {
                m_stnVisibleElements = aStnVisElements;
            }
            m_mainItemDisplayStyle = anItemDisplayStyle;
            // Copies the main strip's image scaling so icons moved between the two bars keep one
            // size.
            ImageScalingSize = aMainToolStrip.TSControl.ImageScalingSize;

            // Counts only separators without a name, so the first unnamed one becomes "sep_0" and
            // the next "sep_1", regardless of named separators between them.
            int unnamedSepCnt = 0;
            foreach( ToolStripItem tsItem in aTSItemList )
            {
                // Items that carry neither a CXCommandElement tag nor are separators are skipped
                // entirely and never appear on this panel.
                CXCommandElement cmd = tsItem.Tag as CXCommandElement;
                if( cmd != null )
                {
                    if( cmd.VisibleOnTBChangeable )
                    {
                        // The second argument is whether the item already has an owning strip at
                        // this moment.
                        m_itemList.AddItem( tsItem, ( tsItem.Owner != null ) ? true : false );

                        if( tsItem.Owner == null )
                        {
                            // Items not on any strip get sub-toolbar styling now, before they are
                            // first shown here.
                            PrepareItemForSubToolBar( tsItem );
                        }
                    }
                    else
                    {
                        // Commands whose toolbar visibility can't change are not added as items;
                        // only their first index in aTSItemList is recorded with the list.
                        m_itemList.AddReservedIndex( aTSItemList.IndexOf( tsItem ) );
                    }
                }
                else if( tsItem as ToolStripSeparator != null )
                {
                    // generate unique name for separator
                    if( string.IsNullOrEmpty( tsItem.Name ) )
                    {
                        tsItem.Name = "sep_" + unnamedSepCnt.ToString();
                        unnamedSepCnt++;
                    }
                    // Separators are added like commands, with the same owner test deciding the
                    // second argument.
                    m_itemList.AddItem( tsItem, ( tsItem.Owner != null ) ? true : false );
                }
            }
            // Placed after m_mainTSItemGroup is assigned, since the image lookup reads its strip
            // type and window type.
            SetConfButtonImage();
            m_mainTSItemGroup.IconStyleChangedEvent +=new EventHandler(MainTSItemGroup_OnIconStyleChanged);
        }

        /// <summary>
        /// Configure mode shows a back image with text before it; usage mode shows only the
        /// plus/minus image. Both images come from the main group's strip and window types.
        /// </summary>
        private void SetConfButtonImage()
        {
            if( m_isInConfigureMode )
            {
                m_tsSBtnConf.Text = CXResMan.RM.GetString( "ctlSubTBConfBtnBack" );
                m_tsSBtnConf.Image = CXSystemDesign.GetToolStripImage( "imIcoBackBtn#it#",
                                                                       m_mainTSItemGroup.TSType,
                                                                       m_mainTSItemGroup.TSWinType );
                m_tsSBtnConf.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                m_tsSBtnConf.TextImageRelation = TextImageRelation.ImageBeforeText;
            }
            else
            {
                m_tsSBtnConf.Text = CXResMan.RM.GetString( "ctlSubTBBtnCustomize" );
                m_tsSBtnConf.Image = CXSystemDesign.GetToolStripImage( "imIcoButtonPlusMinus#it#",
                                                                       m_mainTSItemGroup.TSType,
                                                                       m_mainTSItemGroup.TSWinType );
                m_tsSBtnConf.DisplayStyle = ToolStripItemDisplayStyle.Image;
            }
        }

        //-------------------------------------------------------------------------

        public int StartIndex
        {
            get
            {
                return m_startIndex;
            }
            set
            {
                m_startIndex = value;
            }
        }

        /// <summary>
        /// Splits on commas without trimming: "A,B" gives {"A","B"}, "" gives one empty name, and
        /// null passes a null array on to the item list.
        /// </summary>
        public void SetVisibleElements( string aCommaSepElList )
        {
            // Layout is suspended across the item list changes; ResumeLayout(false) followed by
            // PerformLayout then lays the panel out a single time.
            SuspendLayout();

            string[] commaSepStringList = null;
            if( aCommaSepElList != null )
            {
                commaSepStringList = aCommaSepElList.Split(',');
            }
            // The list decides which items move; each move reaches the main strip through
            // ItemList_OnTSItemVisibleChanged unless m_preventOnMainBarEventHdl is set.
            m_itemList.SetOnMainToolBar( commaSepStringList );

            ResumeLayout( false );
            PerformLayout();
        }

        /**
         * @return comma separated names of commands on main toolbar
         */
        public string GetVisibleElementNames()
        {
            // Joins names with commas and no spaces, in the item list's order; for items A and B
            // it gives "A,B", and with none it gives "". The result can be fed back to
            // SetVisibleElements.
            StringBuilder builder = new StringBuilder();
            List< ToolStripItem > tsList = m_itemList.GetAllItemsOnMainToolBar();
            foreach( ToolStripItem tsItem in tsList )
            {
                if( builder.Length > 0 )
                {
                    builder.Append(',');
                }
                builder.Append( tsItem.Name );
            }
            return builder.ToString();
        }

        public void RemoveAllMainToolBarItems()
        {
            // Only the main strip's Items change here; m_itemList keeps the items marked as on the
            // main toolbar, so AddAllMainToolBarItems can put them back.
            List< ToolStripItem > tsItemList = m_itemList.GetAllItemsOnMainToolBar();
            foreach( ToolStripItem tsItem in tsItemList )
            {
                m_mainTSItemGroup.TSControl.Items.Remove( tsItem );
            }
        }

        /// <summary>
        /// Each item goes to m_startIndex plus its insert index; with start 3 and insert index 2 it
        /// lands at position 5. Items go in the list's order, so each insert sees the earlier ones
        /// already placed.
        /// </summary>
        public void AddAllMainToolBarItems( int aStartIndex )
        {
            m_startIndex = aStartIndex;
            List< ToolStripItem > tsItemList = m_itemList.GetAllItemsOnMainToolBar();
            foreach( ToolStripItem tsItem in tsItemList )
            {
                int index = m_itemList.GetInsertIndex( tsItem );
                m_mainTSItemGroup.TSControl.Items.Insert( m_startIndex + index, tsItem );
            }
        }

        internal TSItemDisplayStyle MainItemDisplayStyle
        {
            get
            {
                return m_mainItemDisplayStyle;
            }
        }
        internal void SetMainItemDisplayStyle( TSItemDisplayStyle aDisplayStyle, bool withItems )
        {
            // Does nothing when the style is unchanged; otherwise restyles only the items
            // currently on the main toolbar, while items on this panel keep image-only style.
            if( m_mainItemDisplayStyle != aDisplayStyle )
            {
                m_mainItemDisplayStyle = aDisplayStyle;

                List< ToolStripItem > tsItemList = m_itemList.GetAllItemsOnMainToolBar();
                foreach( ToolStripItem tsItem in tsItemList )
                {
                    CXTSUtil.SetItemDisplayStyle( tsItem, m_mainItemDisplayStyle );
                }
            }
        }

        //-------------------------------------------------------------------------

        internal void SetVisibleElementsNoEventHndling( string aCommaSeparatedList )
        {
            // The flag makes the visibility handler only restyle items, without inserting or
            // removing them on the main strip; finally clears it even when SetVisibleElements
            // throws.
            try
            {
                m_preventOnMainBarEventHdl = true;
                SetVisibleElements( aCommaSeparatedList );
            }
            finally
            {
                m_preventOnMainBarEventHdl = false;
            }
        }

        //-------------------------------------------------------------------------

        private TableLayoutSettings TableConf
        {
            get
            {
                // Null unless LayoutStyle is Table, which L_Init sets before any use.
                return LayoutSettings as TableLayoutSettings;
            }
        }

        private void InitForUsage()
        {
            // Releases whichever layout is current, judged by m_isInConfigureMode, so that flag
            // must still hold the old mode here.
            SuspendLayout();

            if( m_isInConfigureMode )
            {
                ReleaseConfItems();
            }
            else
            {
                ReleaseUsageItems();
            }

            if( m_itemList.SubToolBarItemCount > 0 )
            {
                m_tsLblFirst.Text = "";
                // One column per item, one per group for the separator or leading gap, and one for
                // the configure button. Two groups of 3 and 2 items give 3+2+2+1 = 8: row one is
                // m_tsLblFirst, a gap, a label spanning 3, a gap, a label spanning 2; row two is
                // the button, a separator, 3 items, a separator and 2 items.
                TableConf.ColumnCount = m_itemList.SubToolBarItemCount
                                       + m_itemList.SubToolBarItemGroupNames.Count + 1;
                AddUsageGrpLabels();

                Items.Add( m_tsSBtnConf );
                Items.Add( GetSeparator() );

                AddUsageItems();
            }
            else
            {
                // With no items, only the message label, the button and a separator are shown in
                // one column.
                m_tsLblFirst.Text = CXResMan.RM.GetString( "ctlSubTBLblNoButtons" );
                TableConf.ColumnCount = 1;
                Items.Add( m_tsSBtnConf );
                Items.Add( GetSeparator() );
            }
            SetItemPadding();

            ResumeLayout( false );
            PerformLayout();

            // Set only after the build, and before SetConfButtonImage, which reads it to pick the
            // usage image.
            m_isInConfigureMode = false;
            SetConfButtonImage();
        }

        private void AddUsageGrpLabels()
        {
            foreach( string grpName in m_itemList.SubToolBarItemGroupNames )
            {
                // The empty label sits above the separator that AddUsageItems places before each
                // group.
                Items.Add( GetTsLabel( null ) );

                ToolStripLabel grpLbl = GetTsLabel( grpName );
                Items.Add( grpLbl );
                int itemCnt = m_itemList.GetSubGroupItemCount( grpName );
                // The group label spans as many columns as the group has items, so it lines up
                // with those items in the second row.
                TableConf.SetColumnSpan( grpLbl, itemCnt );
            }
        }

        /// <summary>
        /// Takes items from SubToolBarItems in order with a running index, so that list must be
        /// ordered group by group in the order of SubToolBarItemGroupNames, with counts matching
        /// GetSubGroupItemCount.
        /// </summary>
        private void AddUsageItems()
        {
            bool fstGrp = true;
            int index = 0;
            List< ToolStripItem > itemList = m_itemList.SubToolBarItems;
            foreach( string grpName in m_itemList.SubToolBarItemGroupNames )
            {
                if( !fstGrp )
                {
                    // No separator before the first group, because InitForUsage already added one
                    // after the configure button.
                    Items.Add( GetSeparator() );
                }
                fstGrp = false;
                int itemCnt = m_itemList.GetSubGroupItemCount( grpName );
                for( int i = 0; i < itemCnt; i++ )
                {
                    Items.Add( itemList[ index ] );
                    index++;
                }
            }
        }

        private void ReleaseUsageItems()
        {
            // Walks backwards so RemoveAt never shifts a slot not yet visited, and stops at 1 to
            // keep m_tsLblFirst.
            for( int i = Items.Count - 1; i >= 1; i-- )
            {
                ToolStripItem tsItem = Items[ i ];

                ToolStripSeparator tsSep = tsItem as ToolStripSeparator;
                if( tsSep != null )
                {
                    // Every separator returns to the cache, whether it came from GetSeparator or
                    // not.
                    ReleaseSeparator( tsSep );
                }
                else
                {
                    ToolStripLabel tsLbl = tsItem as ToolStripLabel;
                    // Only labels named STN_LABEL_NAME, those made by GetTsLabel, go back to the
                    // label cache; command items and the configure button are just removed, not
                    // disposed.
                    if( ( tsLbl != null ) && ( tsLbl.Name == STN_LABEL_NAME ) )
                    {
                        ReleaseLabel( tsLbl );
                    }
                }
                Items.RemoveAt( i );
            }
        }

        //--

        private void InitForConfiguration()
        {
            SuspendLayout();

            if( !m_isInConfigureMode )
            {
                ReleaseUsageItems();
            }

            // ItemCount covers all items, including those on the main toolbar, because configure
            // mode lists every item with a check state.
            if( m_itemList.ItemCount > 0 )
            {
                int maxGrpItemCnt = m_itemList.GetMaxGroupItemCount();
                // One column for group labels plus room for the largest group; shorter groups are
                // padded in AddConfItems.
                TableConf.ColumnCount = maxGrpItemCnt + 1;
                m_tsLblFirst.Text = "";

                //-- add heading
                ToolStripLabel tsLbl = GetTsLabel( "ctlSubTBLblElSelect" );
                string confHint = CXResMan.RM.GetString( "ctlSubTBGrpLblConfTxt" );
                confHint += "\n\n" + CXResMan.RM.GetString( "ctlSubTBGrpLblConfHnt" );
                tsLbl.ToolTipText = confHint;
                // Spanning maxGrpItemCnt columns lets the heading fill the rest of the row next to
                // m_tsLblFirst.
                TableConf.SetColumnSpan( tsLbl, maxGrpItemCnt );
                Items.Add( tsLbl );

                Items.Add( m_tsSBtnConf );

                tsLbl = GetTsLabel( null );
                TableConf.SetColumnSpan( tsLbl, maxGrpItemCnt + 1 );
                Items.Add( tsLbl );

                AddConfItems( maxGrpItemCnt );
            }
            else
            {
                m_tsLblFirst.Text = CXResMan.RM.GetString( "ctlSubTBLblNoButtons" );
                TableConf.ColumnCount = 1;
                Items.Add( m_tsSBtnConf );
                Items.Add( GetSeparator() );
            }
            SetItemPadding();

            ResumeLayout( false );
            PerformLayout();

            m_isInConfigureMode = true;
            SetConfButtonImage();
        }

        /// <summary>
        /// Builds one row per group: a group label, one proxy button per item, and an empty label
        /// padding the row to aMaxGrpItemCnt. With a maximum of 4 and a group of 2, the row is
        /// label, 2 buttons and a filler spanning 2. Proxy buttons are created for every item,
        /// while the real items stay where they are.
        /// </summary>
        private void AddConfItems( int aMaxGrpItemCnt )
        {
            List< ToolStripItem > itemList = m_itemList.GetItems();
            string grpName = null;
            int currItemCnt = 0;
            bool isSingle = false;
            for( int i = 0; i < itemList.Count; i++ )
            {
                ToolStripItem toolStripItem = itemList[i];

                ToolStripButton tsBtn = new ToolStripButton();
                tsBtn.Dock = DockStyle.Left;

                ToolStripLabel tsLbl;

                // A separator closes the open group and gets a row of its own: an empty label,
                // then a proxy button spanning all item columns.
                if( toolStripItem as ToolStripSeparator != null )
                {
                    // complete current group
                    if( grpName != null )
                    {
                        if( currItemCnt < aMaxGrpItemCnt )
                        {
                            tsLbl = GetTsLabel( null );
                            TableConf.SetColumnSpan( tsLbl, aMaxGrpItemCnt - currItemCnt );
                            Items.Add( tsLbl );
                        }
                        currItemCnt = 0;
                        // Clearing grpName makes the next command start a new group label even if
                        // its group name equals the one before the separator.
                        grpName = null;
                    }

                    Items.Add( GetTsLabel( null ) );

                    // add separator
                    tsBtn.Text = CXResMan.RM.GetString( "ctlSubTBSepTxt" );
                    TableConf.SetColumnSpan( tsBtn, aMaxGrpItemCnt );
                    isSingle = false;
                }
                else
                {
                    CXGenericCommand cmd = toolStripItem.Tag as CXGenericCommand;
                    if( cmd != null )
                    {
                        string thisGrpName = cmd.ToolbarGroupName;

                        // A change of group name pads out the old group's row and starts a new row
                        // with the new group label.
                        if( thisGrpName != grpName )
                        {
                            // complete current group
                            if( grpName != null )
                            {
                                if( currItemCnt < aMaxGrpItemCnt )
                                {
                                    tsLbl = GetTsLabel( null );
                                    TableConf.SetColumnSpan( tsLbl, aMaxGrpItemCnt - currItemCnt );
                                    Items.Add( tsLbl );
                                }
                                currItemCnt = 0;
                            }

                            // add new group
                            Items.Add( GetTsLabel( thisGrpName ) );
                            grpName = thisGrpName;
                        }
                        else if( isSingle )
                        {
                            Items.Add( GetTsLabel( null ) );
                            currItemCnt = 0;
                        }

                        if( toolStripItem.Image != null )
                        {
                            tsBtn.Image = toolStripItem.Image;
                            tsBtn.DisplayStyle = ToolStripItemDisplayStyle.Image;
                        }
                        else
                        {
                            tsBtn.DisplayStyle = ToolStripItemDisplayStyle.Text;
                        }
                        tsBtn.Text = toolStripItem.Text;
                        tsBtn.ToolTipText = toolStripItem.ToolTipText;

                        currItemCnt++;
                        isSingle = false;
                        // Items that are neither buttons nor drop-down items take their tooltip as
                        // text and span the rest of the row. With a maximum of 4 and this as the
                        // group's first item, the span is 4-1+1 = 4, and currItemCnt becomes 4 so
                        // no filler follows.
                        if( ( toolStripItem as ToolStripButton == null )
                            && ( toolStripItem as ToolStripDropDownItem == null ) )
                        {
                            if( !string.IsNullOrEmpty( tsBtn.ToolTipText ) )
                            {
                                tsBtn.Text = tsBtn.ToolTipText;
                            }
                            if( currItemCnt < aMaxGrpItemCnt )
                            {
                                TableConf.SetColumnSpan( tsBtn, aMaxGrpItemCnt - currItemCnt + 1 );
                                isSingle = true;
                                currItemCnt = aMaxGrpItemCnt;
                            }
                        }
                    }
                }

                // The check shows whether the real item is on the main toolbar; the Tag links the
                // proxy to that item for ConfItemBtn_OnClick and SetConfItemButton.
                tsBtn.Checked = m_itemList.IsOnMainToolBar( toolStripItem );
                tsBtn.Tag = toolStripItem;
                tsBtn.Click += new EventHandler( ConfItemBtn_OnClick );
                Items.Add( tsBtn );
            }
        }

        private void ReleaseConfItems()
        {
            // Same backward walk as ReleaseUsageItems, keeping index 0, but proxy buttons are also
            // unhooked and disposed.
            for( int i = Items.Count - 1; i >= 1; i-- )
            {
                ToolStripItem tsItem = Items[ i ];

                //--

                ToolStripSeparator tsSep = tsItem as ToolStripSeparator;
                if( tsSep != null )
                {
                    ReleaseSeparator( tsSep );
                }
                else
                {
                    ToolStripLabel tsLbl = tsItem as ToolStripLabel;
                    if( ( tsLbl != null ) && ( tsLbl.Name == STN_LABEL_NAME ) )
                    {
                        ReleaseLabel( tsLbl );
                    }
                }

                //--

                ToolStripButton tsBtn = tsItem as ToolStripButton;
                // The button is removed before Dispose; m_tsSBtnConf is a split button, not a
                // ToolStripButton, so it is never disposed here.
                Items.RemoveAt( i );
                if( tsBtn != null )
                {
                    tsBtn.Click -= new EventHandler( ConfItemBtn_OnClick );
                    tsBtn.Tag = null;
                    tsBtn.Dispose();
                }
            }
        }

        private void SetConfItemButton( ToolStripItem aTSItem, bool setChecked )
        {
            // Stops at the first proxy whose Tag is the item; in usage mode no proxies exist,
            // which is why callers check m_isInConfigureMode.
            foreach( ToolStripItem tsItem in Items )
            {
                ToolStripButton tsButton = tsItem as ToolStripButton;
                if( tsButton != null && tsButton.Tag == aTSItem )
                {
                    tsButton.Checked = setChecked;
                    break;
                }
            }
        }

        /// <summary>
        /// Reuses the most recently released separator when one is cached; the MouseDown hook is
        /// attached only at creation, so reused separators are not hooked twice.
        /// </summary>
        private ToolStripSeparator GetSeparator()
        {
            ToolStripSeparator tsSep = null;
            if( m_tsSepCache.Count > 0 )
            {
                tsSep = m_tsSepCache[ m_tsSepCache.Count-1 ];
                m_tsSepCache.RemoveAt( m_tsSepCache.Count - 1 );
            }
            else
            {
                tsSep = new ToolStripSeparator();
                tsSep.Dock = DockStyle.Fill;
                tsSep.MouseDown += new MouseEventHandler( Item_OnMouseDown );
            }
            return tsSep;
        }

        private void ReleaseSeparator( ToolStripSeparator aTSSep )
        {
            m_tsSepCache.Add( aTSSep );
        }

        /// <summary>
        /// Shortcut for a label without a hint line.
        /// </summary>
        private ToolStripLabel GetTsLabel( string aTextID )
        {
            return GetTsLabel( aTextID, null );
        }

        private ToolStripLabel GetTsLabel( string aTextID, string aHintID )
        {
            // Cached labels keep their previous text, tooltip, alignment and spans, so all of them
            // are reset below before reuse.
            ToolStripLabel tsLbl = null;
            if( m_tsLblCache.Count > 0 )
            {
                tsLbl = m_tsLblCache[ m_tsLblCache.Count-1 ];
                m_tsLblCache.RemoveAt( m_tsLblCache.Count - 1 );
            }
            else
            {
                tsLbl = new ToolStripLabel();
                tsLbl.Name = STN_LABEL_NAME;
                tsLbl.Dock = DockStyle.Fill;
                tsLbl.MouseDown += new MouseEventHandler( Item_OnMouseDown );
            }
            tsLbl.TextAlign = ContentAlignment.MiddleLeft;
            tsLbl.ToolTipText = null;

            TableConf.SetColumnSpan( tsLbl, 1 );
            TableConf.SetRowSpan( tsLbl, 1 );
            if( !string.IsNullOrEmpty( aTextID ) )
            {
                // The ID gets the "Txt" suffix, so a group named "Edit" reads resource "EditTxt";
                // a null or empty ID gives an empty label.
                string label = CXResMan.RM.GetString( aTextID + "Txt" );
                if( !string.IsNullOrEmpty( aHintID ) )
                {
                    label = label + "\n" + ( CXResMan.RM.GetString( aHintID ) );
                }
                tsLbl.Text = label;
            }
            else
            {
                tsLbl.Text = "";
            }
            return tsLbl;
        }

        private void ReleaseLabel( ToolStripLabel aTSLabel )
        {
            m_tsLblCache.Add( aTSLabel );
        }
			
		private void SetItemPadding()
		{
			CXTSUtil.SetItemPadding( this, m_tsSBtnConf );
		}

	    /// <summary>
	    /// Counterpart of PrepareItemForSubToolBar: drop-downs open in the default direction, other
	    /// split buttons lose their left docking, and the main display style is applied. The two
	    /// must stay in step as items move between bars.
	    /// </summary>
	    private void PrepareItemForMainToolBar( ToolStripItem aTSItem )
        {
            ToolStripDropDownItem tsDItem = aTSItem as ToolStripDropDownItem;
            if( tsDItem != null )
            {
                tsDItem.DropDownDirection = ToolStripDropDownDirection.Default;

                ToolStripSplitButton tsSplBtn = tsDItem as ToolStripSplitButton;
                if( ( tsSplBtn != null ) && ( tsSplBtn != m_tsSBtnConf ) )
                {
                    tsSplBtn.Dock = DockStyle.None;
                }
            }
            CXTSUtil.SetItemDisplayStyle( aTSItem, m_mainItemDisplayStyle );
        }

        /// <summary>
        /// Sub-toolbar styling: drop-downs open below right, split buttons other than the configure
        /// button dock left, and every item shows its image only.
        /// </summary>
        private void PrepareItemForSubToolBar( ToolStripItem aTSItem )
        {
            ToolStripDropDownItem tsDItem = aTSItem as ToolStripDropDownItem;
            if( tsDItem != null )
            {
                tsDItem.DropDownDirection = ToolStripDropDownDirection.BelowRight;

                ToolStripSplitButton tsSplBtn = tsDItem as ToolStripSplitButton;
                if( ( tsSplBtn != null ) && ( tsSplBtn != m_tsSBtnConf ) )
                {
                    tsSplBtn.Dock = DockStyle.Left;
                }
            }
            aTSItem.DisplayStyle = ToolStripItemDisplayStyle.Image;
        }

        //-------------------------------------------------------------------------

        protected override void OnOpening( System.ComponentModel.CancelEventArgs e )
        {
            // Rebuilding before the base raises Opening means each show starts in usage mode, even
            // if it was closed in configure mode.
            InitForUsage();
            base.OnOpening( e );
        }

        protected override void OnClosing( ToolStripDropDownClosingEventArgs e )
        {
            // m_preventClosing, set by mouse-down on this panel's own items, cancels one close and
            // is reset; holding only Ctrl in configure mode also cancels it.
            if( m_allowPreventClosing )
            {
                if( m_preventClosing 
                   || ( ( ModifierKeys == Keys.Control ) && m_isInConfigureMode ) )
                {
                    e.Cancel = true;
                    m_preventClosing = false;
                }
            }
            else
            {
                // After a configure-menu command, this close proceeds uncancelled and the flag is
                // restored for later closes.
                m_allowPreventClosing = true;
            }
            // The base is called even when cancelled, so the Closing event is still raised with
            // Cancel set.
            base.OnClosing( e );
        }

		//-------------------------------------------------------------------------

		private void Item_OnMouseDown( object sender, MouseEventArgs e )
        {
            m_preventClosing = true;
        }

        private void ConfBtn_OnMouseDown( object sender, MouseEventArgs e )
        {
            // Only the button part counts, not the arrow, so a click that toggles modes keeps the
            // panel open.
            if( m_tsSBtnConf.ButtonBounds.Contains( e.Location ) )
            {
                m_preventClosing = true;
            }
        }

        private void ConfBtn_OnButtonClick( object sender, EventArgs e )
        {
            if( m_isInConfigureMode )
            {
                InitForUsage();
            }
            else
            {
                InitForConfiguration();
            }
        }

        /// <summary>
        /// Asks for the opposite of the proxy's current check state; the check itself changes
        /// later, when the visibility handler calls SetConfItemButton in configure mode.
        /// </summary>
        private void ConfItemBtn_OnClick( object sender, EventArgs e )
        {
            ToolStripButton tsBtn = sender as ToolStripButton;
            if( tsBtn != null )
            {
                ToolStripItem tsItem = tsBtn.Tag as ToolStripItem;
                if( tsItem != null )
                {
                    m_itemList.SetOnMainToolBar( tsItem, ! tsBtn.Checked );
                }
            }
        }

		//-------------------------------------------------------------------------

        // Configuration menu handling

		private void TsSBtnConf_OnDropDownItemClicked( object sender, ToolStripItemClickedEventArgs e )
		{
				switch( e.ClickedItem.Name )
				{
					case "cmdAddAll":
						// The null, empty and standard lists go through SetVisibleElements, where
						// "" becomes a single empty name and null stays null.
						SetVisibleElements( null );
						break;

					case "cmdRemoveAll":
						SetVisibleElements( "" );
						break;

					case "cmdSetToStn":
						SetVisibleElements( m_stnVisibleElements );
						break;
				}
				// Lets the close caused by this menu click go through, as OnClosing skips its
				// cancel checks once.
				m_allowPreventClosing = false;
		}

		//--

        private void ItemList_OnTSItemVisibleChanged( object sender, CXTSItemVisibleChangedEventArgs e )
        {
            // When set, only styling follows the list's state, because the caller handles main
            // strip placement itself.
            if( m_preventOnMainBarEventHdl )
            {
                if( e.IsOnMainToolBar )
                {
                    PrepareItemForMainToolBar( e.TSItem );
                }
                else
                {
                    PrepareItemForSubToolBar( e.TSItem );
                }
            }
            else
            {
                if( e.IsOnMainToolBar )
                {
                    PrepareItemForMainToolBar( e.TSItem );
                    int index = m_itemList.GetInsertIndex( e.TSItem );
                    // Styled before insertion so it arrives with main-bar styling; with
                    // m_startIndex 2 and insert index 3, the item goes to position 5 on the main
                    // strip.
                    m_mainTSItemGroup.TSControl.Items.Insert( m_startIndex + index, e.TSItem );
                }
                else
                {
                    m_mainTSItemGroup.TSControl.Items.Remove( e.TSItem );
                    // Removed from the main strip first, then restyled for this panel.
                    PrepareItemForSubToolBar( e.TSItem );
                }
                if( m_isInConfigureMode )
                {
                    SetConfItemButton( e.TSItem, e.IsOnMainToolBar );
                }
            }
        }

        /// <summary>
        /// Refreshes the configure button image, the image scaling and the padding after the main
        /// strip's icon style changes.
        /// </summary>
        private void MainTSItemGroup_OnIconStyleChanged( object sender, EventArgs e )
        {
            SetConfButtonImage();
            ImageScalingSize = m_mainTSItemGroup.TSControl.ImageScalingSize;
            SetItemPadding();
						// force column resizing when item height was increased
						Padding padding = m_tsSBtnConf.Padding;
						m_tsSBtnConf.Padding = new Padding( 5 );
						m_tsSBtnConf.Padding = padding;
        }

        //--

        private const int STN_ITEM_COUNT = 1;
        /// <summary>
        /// Marks labels made by GetTsLabel, so the release methods return only those to the cache
        /// and never m_tsLblFirst.
        /// </summary>
        private const string STN_LABEL_NAME = "_CachedTsLabel";

        /// <summary>
        /// Owner of the main strip that items are moved onto and off of, and source of icon-style
        /// events.
        /// </summary>
        private CXTSStripItemGroup m_mainTSItemGroup;
        private CXConfigureTSItemList m_itemList;
        /// <summary>
        /// Comma-separated names restored by the "set to standard" menu command.
        /// </summary>
        private string m_stnVisibleElements;

        private ToolStripLabel m_tsLblFirst;
        private ToolStripSplitButton m_tsSBtnConf;
        private TSItemDisplayStyle m_mainItemDisplayStyle;

        /// <summary>
        /// Offset in the main strip's Items where this group's items start; each insert index from
        /// the item list is added to it.
        /// </summary>
        private int m_startIndex;
        /// <summary>
        /// Set by mouse-down on this panel's own items and consumed by the next OnClosing.
        /// </summary>
        private bool m_preventClosing;
        private bool m_allowPreventClosing;
        /// <summary>
        /// True while the configure layout is shown; the release logic and the button image both
        /// depend on it.
        /// </summary>
        private bool m_isInConfigureMode;
        /// <summary>
        /// Set only inside SetVisibleElementsNoEventHndling, to keep the visibility handler off the
        /// main strip.
        /// </summary>
        private bool m_preventOnMainBarEventHdl;

        /// <summary>
        /// Released separators and labels waiting for reuse, taken last-in first-out by
        /// GetSeparator and GetTsLabel.
        /// </summary>
        private List< ToolStripSeparator > m_tsSepCache;
        private List< ToolStripLabel > m_tsLblCache;

        //-------------------------------------------------------------------------
    }
}
