/*
 * Main toolbar that shows, right after the multi-sub-toolbar command's item, the items of the
 * active page's own toolbar. When the toolbar collection reports a new active tool, that
 * GenToolBar's items are moved off its own ToolStrip into a CXSubToolBar. The sub toolbar is
 * cached by page type name, and the previous page's items are removed before the new ones are
 * inserted. For each page type, the visible items are saved to and restored from the property
 * store under the prefix plus the type name, with a built-in default table. None of this is active
 * until SetCustomizable supplies a non-null multi-sub-toolbar command.
 */
namespace Valrozo.Ctls.Main
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Valrozo.CYREZA.Help;
    using Valrozo.CYREZA.PropStore;
    using Valrozo.Cmd;
    using Valrozo.Ctls;
    using Valrozo.Ctls.Main;
    using Valrozo.Ctls.DesPage;
    using Valrozo.CYREZA.Ctls.ToolStrip;

    /// <summary>
    /// An ExtendedToolBar can handle sub toolbars.
    /// A sub toolbar is a toolbar of the active page.
    /// If the active page changes, the associated toolbar also changes.
    /// </summary>
    [CXHelp( "hfMainWinTb" )]
    public class CExtendedToolBar : CToolBar
    {
        /// <summary>
        /// Prefix for property-store keys; for example, "DefaultEditor" is stored under
        /// "VisEls_DefaultEditor".
        /// </summary>
        private const string STN_VISEL_PREFIX = "VisEls_";
        /// <summary>
        /// Default visible-item lists per page type, built lazily and shared by every instance.
        /// </summary>
        private static Dictionary<string, string> sm_subTBTypeStns = null;

        /// <summary>
        /// Null unless SetCustomizable receives one. While null, save and restore skip sub toolbars
        /// and no activation handler is attached.
        /// </summary>
        SubToolBarCmd m_cmdMultiSubToolBar;
        ToolBars m_toolBarCollection;
        /// <summary>
        /// Maps page type name to its sub toolbar. Entries are added on first activation and never
        /// removed here.
        /// </summary>
        Dictionary<string, CXSubToolBar> m_toolBarDict;
        /// <summary>
        /// Page type whose items are currently inserted, or null when none are.
        /// </summary>
        string m_activePageTypeName;
        /// <summary>
        /// Visible-item strings read by restoreState. RegisterToolBar applies them to sub toolbars
        /// created after the restore.
        /// </summary>
        Dictionary<string, string> m_subTBTypeVisEls;
        
		#region Constructors, Disposing

		private System.ComponentModel.Container components = null;
		public CExtendedToolBar( string aName ) : base( aName )
		{
			InitializeComponent();
            L_Init();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

        private void L_Init()
        {
            m_toolBarDict = new Dictionary<string, CXSubToolBar>();
            m_subTBTypeVisEls = new Dictionary<string, string>();
        }
		#endregion

        internal override void saveState( ArrayList al, ICXPropStorage propStore )
        {
            base.saveState( al, propStore );
            // The key path is the caller's path plus this toolbar's name. It is built in a copy,
            // so the caller's list is not changed.
            ArrayList l_al = new ArrayList( al );
            l_al.Add( L_Name );
            if( m_cmdMultiSubToolBar != null )
            {
                string l_STNSubTBType;
                string l_tsSubTBItemVisEls;
                // Only sub toolbars registered in this session are written; page types never
                // activated are not saved.
                foreach( KeyValuePair<string, CXSubToolBar> entry in m_toolBarDict )
                {
                    l_STNSubTBType = STN_VISEL_PREFIX + entry.Key;
                    l_tsSubTBItemVisEls = entry.Value.GetVisibleElementNames();
                    propStore.setPropertyValue( l_al, l_STNSubTBType, l_tsSubTBItemVisEls );
                }
            }
        }

        internal override void restoreState( ArrayList al, ICXPropStorage propStore )
        {
            base.restoreState( al, propStore );
            ArrayList l_al = new ArrayList( al );
            l_al.Add( L_Name );
            if( m_cmdMultiSubToolBar != null )
            {
                string l_STNSubTBType;
                string l_tsSubTBItemVisEls;
                CXSubToolBar l_csSubToolBar;
                // Only page types in the default table are restored, and each one's default list
                // is passed along as the third argument.
                foreach( KeyValuePair<string, string> entry in SubTBTypeDictStns )
                {
                    l_STNSubTBType = STN_VISEL_PREFIX + entry.Key;
                    l_tsSubTBItemVisEls = propStore.getPropertyValue( l_al,
                        l_STNSubTBType, entry.Value );
                    // Add throws ArgumentException on an existing key, so restoreState can run
                    // only once per instance.
                    m_subTBTypeVisEls.Add( entry.Key, l_tsSubTBItemVisEls );
                    if( m_toolBarDict.TryGetValue( entry.Key, out l_csSubToolBar ) )
                    {
                        // The active sub toolbar applies the list with event handling so its shown
                        // items update. Inactive ones take it silently.
                        if( m_activePageTypeName == entry.Key )
                        {
                            l_csSubToolBar.SetVisibleElements( l_tsSubTBItemVisEls );
                        }
                        else
                        {
                            l_csSubToolBar.SetVisibleElementsNoEventHndling(
                                l_tsSubTBItemVisEls );
                        }
                    }

                }
            }
        }

        private Dictionary<string, string> SubTBTypeDictStns
        {
            get
            {
                // Defaults are comma-separated item names; for example, a QueryResultPage shows
                // three items by default and a StartPage none.
                if( sm_subTBTypeStns == null )
                {
                    sm_subTBTypeStns = new Dictionary<string, string>();
                    sm_subTBTypeStns.Add( "StartPage", "" );
                    sm_subTBTypeStns.Add( "DefaultEditor", "ts_cmdDPExpElFullExp,ts_cmdDPExpElFullColl" );
                    sm_subTBTypeStns.Add( "GlobalizeEditor", "ts_cmdDPGlobNewTransl" );
                    sm_subTBTypeStns.Add( "SimpleTextEditPage", "ts_cmdDPTxtFmtFont,ts_cmdDPTxtFmtFontSize" );
                    sm_subTBTypeStns.Add( "XPathEditPage", "ts_cmdDPTxtSrchRpl" );
                    sm_subTBTypeStns.Add( "XsltEditPage", "ts_cmdDPTxtSrchRpl" );
                    sm_subTBTypeStns.Add( "QueryResultPage", "ts_cmdDPExpElFullExp,ts_cmdDPExpElFullColl,ts_cmdDPParTextRefreshPage" );
                    sm_subTBTypeStns.Add( "TransformResultPage", "ts_cmdDPParTextRefreshPage" );
                    sm_subTBTypeStns.Add( "IEHelpCtl", "ts_cmdDPNaviBack,ts_cmdDPNaviFwrd,ts_cmdDPNaviHome" );
                    sm_subTBTypeStns.Add( "SearchReplacePage", "ts_cmdDPExpElFullExp,ts_cmdDPExpElFullColl" );
                }
                return sm_subTBTypeStns;
            }
        }

        /// <summary>
        /// Sets customizable mode for this toolbar.
        /// </summary>
        public void SetCustomizable( ICToolBarController aToolBarCtlr,
            SubToolBarCmd aSubToolBarCmd, CXTSStripItemGroup aTSItemGroup,
            SubToolBarCmd aMultiSubToolBarCmd, ToolBars aToolBarColl )
        {
            // The base overload runs first and sets up the normal customizable mode.
            SetCustomizable( aToolBarCtlr, aSubToolBarCmd, aTSItemGroup );
            m_cmdMultiSubToolBar = aMultiSubToolBarCmd;
            if( m_cmdMultiSubToolBar != null )
            {
                m_toolBarCollection = aToolBarColl;
                m_toolBarCollection.ActiveToolChangedEvent += new EventHandler( ToolBarCollection_OnActiveToolChanged );
            }
        }

        #region ICXToolBarController Members
        // overriden
        public override TSItemDisplayStyle ItemDisplayStyle
        {
            get
            {
                return base.ItemDisplayStyle;
            }
            set
            {
                // Runs only on a real change. The new style is pushed to every cached sub toolbar,
                // and layout is suspended so the toolbar lays out once at the end.
                if( value != ItemDisplayStyle )
                {
                    base.ItemDisplayStyle = value;

                    this.SuspendLayout();
                    foreach( CXSubToolBar l_subTB in m_toolBarDict.Values )
                    {
                        l_subTB.SetMainItemDisplayStyle( value, true );
                    }
                    this.ResumeLayout(false);
                    this.PerformLayout();
                }
            }
        }

        #endregion

        /// <summary>
        /// Activates a tool bar in this toolbar
        /// based on aToolBar.PageTypeName
        /// </summary>
        private void ActivateToolBar( GenToolBar aToolBar )
        {
            // Nothing happens when the page has no ToolStrip or when its page type is already
            // active.
            if( ( aToolBar.TbMain != null ) &&
                ( aToolBar.PageTypeName != m_activePageTypeName ) )
            {
                this.SuspendLayout();

                string l_name = aToolBar.PageTypeName;
                // A page type with an empty name is never registered. Activating it removes the
                // current items and inserts none.
                if( !String.IsNullOrEmpty( l_name ) && !m_toolBarDict.ContainsKey( l_name ) )
                {
                    RegisterToolBar( aToolBar );
                }

                CXSubToolBar l_subTB = null;
                // The previous sub toolbar's items are removed before new ones go in, so only one
                // page's items are shown at a time.
                if( m_cmdMultiSubToolBar.TSSubToolBar != null )
                {
                    m_cmdMultiSubToolBar.TSSubToolBar.RemoveAllMainToolBarItems();
                    m_activePageTypeName = null;
                }
                if( !String.IsNullOrEmpty( l_name ) )
                {
                    l_subTB = m_toolBarDict[ l_name ];
                    // Items are inserted just after the multi-sub-toolbar command's item. If that
                    // item is missing, IndexOf returns -1 and insertion starts at 0.
                    int l_insPos = this.Items.IndexOf( m_cmdMultiSubToolBar.ToolStripItem ) + 1;
                    l_subTB.AddAllMainToolBarItems( l_insPos );
                    m_activePageTypeName = l_name;
                }
                // The command receives the new sub toolbar, or null when the page type name is
                // empty.
                m_cmdMultiSubToolBar.TSSubToolBar = l_subTB;
                this.ResumeLayout( false );
                this.PerformLayout();
            }
        }


        private void RegisterToolBar( GenToolBar aToolBar )
        {
            ToolStrip l_ts = aToolBar.TbMain;
            if( l_ts != null )
            {
                CXSubToolBar l_subTB = new CXSubToolBar();

                List<ToolStripItem> l_insItemList = new List<ToolStripItem>();
                ToolStripItem l_tsItem;
                // Items are copied into a list first, because removing them while enumerating
                // l_ts.Items would change the collection being enumerated.
                foreach( object l_tsiObj in l_ts.Items )
                {
                    l_tsItem = (ToolStripItem)l_tsiObj;
                    l_insItemList.Add( l_tsItem );
                }
                foreach( ToolStripItem l_tsItem1 in l_insItemList )
                {
                    l_tsItem = (ToolStripItem)l_tsItem1;
                    l_ts.Items.Remove( l_tsItem );
                }
                // A separator leads the moved items, dividing them from the main toolbar's own
                // items.
                l_insItemList.Insert( 0, new ToolStripSeparator() );

                int l_preferredInsertPos = Items.IndexOf( m_cmdMultiSubToolBar.ToolStripItem ) + 1;
                string l_preferredVisElements = "";
                // TryGetValue sets the out value to null when the page type has no default entry,
                // so unknown types pass null.
                SubTBTypeDictStns.TryGetValue( aToolBar.PageTypeName, out l_preferredVisElements );
                l_subTB.InitWith( MainTSItemGroup, l_insItemList,
                    l_preferredVisElements, l_preferredInsertPos, ItemDisplayStyle );
                string l_stnVisEls = "";
                // This is null when restoreState stored nothing for this page type.
                m_subTBTypeVisEls.TryGetValue( aToolBar.PageTypeName, out l_stnVisEls );
                l_subTB.SetVisibleElementsNoEventHndling( l_stnVisEls );

                // Add would throw on a duplicate name; the one caller checks ContainsKey first.
                m_toolBarDict.Add( aToolBar.PageTypeName, l_subTB );
            }
        }

        #region EventHandler

        private void ToolBarCollection_OnActiveToolChanged( object sender, EventArgs e )
        {
            // Active tools that are not GenToolBar instances leave the current sub toolbar in
            // place.
            GenToolBar l_t = m_toolBarCollection.ActiveTool as GenToolBar;
            if( l_t != null )
            {
                ActivateToolBar( l_t );
            }
        }

        #endregion // EventHandler
    }
}
