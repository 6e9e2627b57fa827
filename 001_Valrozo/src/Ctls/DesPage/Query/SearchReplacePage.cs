namespace Valrozo.Ctls.DesPage.Query
{
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;

using Valrozo.Ctls.DesPage.Edit.XML;
using Valrozo.Ctls.TWin;
using Valrozo.Main;
using Valrozo.Model;
using Valrozo.Model.Query;
using Valrozo.Print;
using Valrozo.Print.DataObject;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Animation;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.Print;
using Valrozo.CYREZA.PropStore;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.XML.Filter;
using Valrozo.TypeLib.XML;

  /// <summary>Manages the design page for the search and replace operations in embedded XML.
	/// </summary>
	[CXHelp("htDesPgSearchReplace")]
	public  class SearchReplacePage : GenParDepResultDesPage, I_PrintablePage, I_ExpandableElementsPage, ICXPrintDataProvider
  {
    internal const int STN_RESLIST_COUNT_LIMIT = 300;
    internal const int STN_RESLIST_CNT_PARMIN = 100;
    internal const int STN_RESLIST_CNT_PARMAX = 5000;
    private const int STN_HOR_MARGIN = 5;
    private const int STN_VER_MARGIN = 5;
    private const int STN_GRB_HOR_MARGIN = 15;
    private const int STN_GRB_VER_MARGIN = 19;
    private const int MAX_ITEMLIST_COUNT = 20;
    private const string STN_CTL_NAME = "SearReplPage";

    private static object lockObj = new object();
    private static List<String> sm_searchItems;
    private static List<String> sm_replaceItems;
    private static int sm_maxResListCount;

    /// <summary> Constructs the page for the search/replace operations and
    /// hosts it in the design window A.
    /// </summary>
    /// <param name="aDesWin"> Design window for hosting the page. </param>
    /// <param name="aPageResultCounter"> The number of search processes run before. </param>
    public SearchReplacePage(Design aDesWin, int aPageResultCounter) : base(aDesWin, aPageResultCounter)
    {
      InitializeComponent();
      L_Init();
    }
    /// <summary> Disposes the designed components. </summary>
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

		#region Designed Components

		private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Panel m_pnlParams;
    private System.Windows.Forms.Label m_lblSearchFor;
    private System.Windows.Forms.ComboBox m_cbxSearchFor;
    private System.Windows.Forms.Label m_lblReplaceWith;
    private System.Windows.Forms.ComboBox m_cbxReplaceWith;
    private System.Windows.Forms.GroupBox m_grbSearchIn;
    private System.Windows.Forms.RadioButton m_rbtSchema;
    private System.Windows.Forms.RadioButton m_rbtData;
    private System.Windows.Forms.CheckBox m_chbProp;
    private System.Windows.Forms.CheckBox m_chbCont;
    private System.Windows.Forms.CheckBox m_chbCaseSens;
    private System.Windows.Forms.Button m_btnSearch;
    private System.Windows.Forms.Button m_btnReplace;
    private System.Windows.Forms.Button m_btnReplAll;
    /// <summary> Data view element table for the display of the results. </summary>
    private XMLElementTable m_tblQueryResult;
    private QueryResultTableModel m_resTableModel;
    private Label m_lblNoResults;
    private List<ICXPrintableObject> m_printObjects;
    private Font m_printfontEmph;

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
    }
		#endregion

    private void L_Init()
    {
      ImageName = "imIcoSearch#it#";
      Name = STN_CTL_NAME;
      string lPageTitle = CXResMan.RM.GetString("ctlSearReplPageLbl");
      Text = String.Format(lPageTitle, ResultNumber);
      m_resTableModel = new QueryResultTableModel(new QueryResultRoot(null, null, null, false));
      m_resTableModel.ShowRoot = false;
      string lViewString = CXResMan.RM.GetString("ctlXMLQueryResults");
      m_tblQueryResult = new XMLElementTable(this, m_resTableModel, lViewString);
      m_tblQueryResult.BasicDataView.CellViewController = new QueryResultTableViewController();

      // create controls
      m_pnlParams = new Panel();
      m_lblSearchFor = new Label();
      m_cbxSearchFor = new ComboBox();
      m_lblReplaceWith = new Label();
      m_cbxReplaceWith = new ComboBox();
      m_rbtSchema = new RadioButton();
      m_rbtData = new RadioButton();
      m_chbCont = new CheckBox();
      m_chbProp = new CheckBox();
      m_grbSearchIn = new GroupBox();
      m_chbCaseSens = new CheckBox();
      m_btnSearch = new Button();
      m_btnReplace = new Button();
      m_btnReplAll = new Button();
      m_lblNoResults = new Label();
      m_grbSearchIn.SuspendLayout();
      SuspendLayout();

      // initialize controls in order
      int lHorPos = STN_HOR_MARGIN;
      int lVerPos = 7;
      // m_lblSearchFor
      m_lblSearchFor.Location = new Point(lHorPos, lVerPos);
      m_lblSearchFor.Text = CXResMan.RM.GetString("ctlSearReplSearFor");
      m_lblSearchFor.Name = "lblSearchFor";
      m_lblSearchFor.Size = new Size(71, 13);
      m_lblSearchFor.TabIndex = 0;
      lVerPos += m_lblSearchFor.Height + 3;
      m_cbxSearchFor.FormattingEnabled = true;
      m_cbxSearchFor.Location = new Point(lHorPos, lVerPos);
      m_cbxSearchFor.Name = "cbxSearchFor";
      m_cbxSearchFor.Size = new Size(298, 21);
      m_cbxSearchFor.TabIndex = 1;
      // The text length limit reuses the 100 result-list minimum.
      m_cbxSearchFor.MaxLength = STN_RESLIST_CNT_PARMIN;
      m_cbxSearchFor.MaxDropDownItems = 10;
      if (SearchItems.Count > 0)
      {
        // Prefills the search box with the most recent search term, which is the first entry in
        // the list.
        m_cbxSearchFor.SelectedText = SearchItems[0];
      }
      m_cbxSearchFor.DropDown += new EventHandler(OnDropDown_cbxSearchFor);
      m_cbxSearchFor.TextChanged += new EventHandler(OnParamsChanged_ctls);
      lVerPos += m_cbxSearchFor.Height + 16;
      m_lblReplaceWith.Location = new Point(lHorPos, lVerPos);
      m_lblReplaceWith.Text = CXResMan.RM.GetString("ctlSearReplReplWith");
      m_lblReplaceWith.Name = "lblReplaceWith";
      m_lblReplaceWith.Size = new Size(78, 13);
      m_lblReplaceWith.TabIndex = 2;
      m_lblReplaceWith.Visible = false;
      lVerPos += m_lblReplaceWith.Height + 3;
      m_cbxReplaceWith.FormattingEnabled = true;
      m_cbxReplaceWith.Location = new Point(lHorPos, lVerPos);
      m_cbxReplaceWith.Name = "cbxReplWith";
      m_cbxReplaceWith.Size = new Size(298, 21);
      m_cbxReplaceWith.TabIndex = 3;
      m_cbxReplaceWith.MaxLength = STN_RESLIST_CNT_PARMIN;
      m_cbxReplaceWith.MaxDropDownItems = 10;
      if (ReplaceItems.Count > 0)
      {
        m_cbxReplaceWith.SelectedText = ReplaceItems[0];
      }
      m_cbxReplaceWith.DropDown += new EventHandler(OnDropDown_cbxReplaceWith);
      m_cbxReplaceWith.Visible = false;
    
      lVerPos = STN_GRB_VER_MARGIN;
      m_rbtData.Location = new Point(STN_GRB_HOR_MARGIN, lVerPos);
      m_rbtData.Name = "rbtData";
      m_rbtData.Size = new Size(54, 17);
      m_rbtData.TabIndex = 0;
      m_rbtData.TabStop = true;
      m_rbtData.Text = CXResMan.RM.GetString("ctlSearReplSearInData");
      m_rbtData.UseVisualStyleBackColor = true;
      m_rbtData.Checked = true;
      m_rbtData.CheckedChanged += new EventHandler(OnParamsChanged_ctls);
      lVerPos += m_rbtData.Height + STN_VER_MARGIN + 1;
      m_rbtSchema.Location = new Point(STN_GRB_HOR_MARGIN, lVerPos);
      m_rbtSchema.Name = "rbtSchema";
      m_rbtSchema.Size = new Size(64, 17);
      m_rbtSchema.TabIndex = 1;
      m_rbtSchema.TabStop = true;
      m_rbtSchema.Text = CXResMan.RM.GetString("ctlSearReplSearInSchema");
      m_rbtSchema.UseVisualStyleBackColor = true;
      m_rbtSchema.CheckedChanged += new EventHandler(OnParamsChanged_ctls);
      lVerPos = 20;
      m_chbCont.Location = new Point(131, lVerPos);
      m_chbCont.Name = "chbCont";
      m_chbCont.Size = new Size(64, 17);
      m_chbCont.TabIndex = 2;
      m_chbCont.Text = CXResMan.RM.GetString("ctlSearReplSearInCont");
      m_chbCont.UseVisualStyleBackColor = true;
      m_chbCont.Checked = true;
      m_chbCont.CheckedChanged += new EventHandler(OnParamsChanged_ctls);
      lVerPos += m_chbCont.Height + STN_VER_MARGIN + 1;
      m_chbProp.Location = new Point(131, lVerPos);
      m_chbProp.Name = "chbProp";
      m_chbProp.Size = new Size(94, 17);
      m_chbProp.TabIndex = 3;
      m_chbProp.Text = CXResMan.RM.GetString("ctlSearReplSearInProp");
      m_chbProp.UseVisualStyleBackColor = true;
      m_chbProp.CheckedChanged += new EventHandler(OnParamsChanged_ctls);
      // prepare radio button group m_grbSearchIn
      lVerPos = STN_VER_MARGIN;
      m_grbSearchIn.Controls.AddRange(new Control[] { m_chbProp, m_chbCont, m_rbtSchema, m_rbtData });
      m_grbSearchIn.ForeColor = ForeColor;
      m_grbSearchIn.Location = new Point(326, lVerPos);
      m_grbSearchIn.Name = "grbSearchIn";
      m_grbSearchIn.Size = new Size(264, 68);
      m_grbSearchIn.TabIndex = 4;
      m_grbSearchIn.TabStop = false;
      m_grbSearchIn.Text = CXResMan.RM.GetString("ctlSearReplSearIn");
      // m_chbCaseSens
      m_chbCaseSens.Location = new Point(341, 81);
      m_chbCaseSens.Name = "chkCaseSens";
      m_chbCaseSens.Size = new Size(210, 17);
      m_chbCaseSens.TabIndex = 5;
      m_chbCaseSens.Text = CXResMan.RM.GetString("ctlSearReplCaseSens");
      m_chbCaseSens.UseVisualStyleBackColor = true;
      m_chbCaseSens.CheckedChanged += new EventHandler(OnParamsChanged_ctls);
      // m_btnSearch
      CXUITheme.StyledElements.SetWinStyle(m_btnSearch);
      m_btnSearch.Location = new Point(lHorPos, 113);
      m_btnSearch.Name = "btnSearch";
      m_btnSearch.Size = new Size(92, 23);
      m_btnSearch.TabIndex = 6;
      m_btnSearch.Text = CXResMan.RM.GetString("ctlSearReplBtnSear");
      m_btnSearch.Click += new EventHandler(OnClick_btnSearch);
      // m_btnReplace
      CXUITheme.StyledElements.SetWinStyle(m_btnReplace);
      m_btnReplace.Location = new Point(110, 113);
      m_btnReplace.Name = "btnReplace";
      m_btnReplace.Size = new Size(92, 23);
      m_btnReplace.TabIndex = 7;
      m_btnReplace.Text = CXResMan.RM.GetString("ctlSearReplBtnRepl");
      m_btnReplace.Visible = false;
      // m_btnReplAll
      CXUITheme.StyledElements.SetWinStyle(m_btnReplAll);
      m_btnReplAll.Location = new Point(208, 113);
      m_btnReplAll.Name = "btnReplAll";
      m_btnReplAll.Size = new Size(92, 23);
      m_btnReplAll.TabIndex = 8;
      m_btnReplAll.Text = CXResMan.RM.GetString("ctlSearReplBtnReplAll");
      m_btnReplAll.Visible = false;
      // m_pnlParams
      m_pnlParams.Dock = DockStyle.Top;
      m_pnlParams.TabStop = false;
      m_pnlParams.TabIndex = 0;
      m_pnlParams.Size = new Size(600, 148);
      m_pnlParams.Controls.AddRange(new Control[] {
        m_btnReplAll,
        m_btnReplace,
        m_btnSearch,
        m_chbCaseSens,
        m_grbSearchIn,
        m_cbxReplaceWith,
        m_lblReplaceWith,
        m_cbxSearchFor,
        m_lblSearchFor
      });
      // m_tblQueryResult
      m_tblQueryResult.Left = 1;
      m_tblQueryResult.BasicDataView.SelectFirstCellOnFocus = false;
      m_tblQueryResult.TabIndex = 1;
      // prepare emphasized controls for displaying error messages
      SetEmphasisCtlFont();
      // m_lblNoResults
      m_lblNoResults.AutoSize = true;
      m_lblNoResults.Text = CXResMan.RM.GetString("lblGenSearchNoResult");
      m_lblNoResults.Visible = false;
      // this page
      Controls.AddRange(new Control[] {
        m_lblNoResults,
        m_tblQueryResult,
        m_pnlParams
      });
      // adjust controls using an virtual resize event
      CalcPrefCtlSizes();
      // resizes all controls again for the desired view (and does the layout)
      adjustCtls();
      // satisfy layout display rules
      m_grbSearchIn.ResumeLayout(false);
      m_grbSearchIn.PerformLayout();
      ResumeLayout(false);
      PerformLayout();
      // set appropriate colors (the UI components colors)
      SetUIColors();
      // register at theme
      CXUITheme.SInst.GenControlStyleChangedEvent += new EventHandler(OnGenControlStyleChanged_Theme);
    }
    /// <summary> Sets the specified emhasis font to all controls
    /// for displaying an empty selected item text. The font have to be set at first.
    /// </summary>
    private void SetEmphasisCtlFont()
    {
      if (m_lblNoResults != null)
      {
        m_lblNoResults.Font = CXFonts.GetFont(Font.FontFamily.Name, Font.Size * 1.6f, FontStyle.Bold);
      }
    }
    /// <summary> Sets the current UI colors to all controls. </summary>
    private void SetUIColors()
    {
      if (m_lblNoResults != null)
      {
        m_lblNoResults.BackColor = CXUITheme.Colors.Window.Value;
        m_lblNoResults.ForeColor = CXUITheme.Colors.WinTextDisabled;
      }
    }
    /// <summary> Persist the static properties into the property store. </summary>
    /// <param name="al"> The array list of owner list identifiers. </param>
    /// <param name="aPropStore"> The property store. </param>
    internal static void SaveState(ArrayList al, ICXPropStorage  aPropStore)
    {
      ArrayList lOwnerList = new ArrayList(al);
      // create full owner list for search/replace properties
      lOwnerList.Add(STN_CTL_NAME);
      // search items
      string lStrAry = CXUrlEncoder.GetCXEncodedString(SearchItems);
      // The lists are stored under an owner path extended by this page name, and RestoreState
      // reads back with the same path.
      aPropStore.setPropertyValue(lOwnerList, "SearItems", lStrAry);

      // replace items
      lStrAry = CXUrlEncoder.GetCXEncodedString(ReplaceItems);
      aPropStore.setPropertyValue(lOwnerList, "ReplItems", lStrAry);

      // search result list size
      aPropStore.setPropertyValue(lOwnerList, "MaxResLstCnt", sm_maxResListCount);
    }
    /// <summary> Loads the static properties from the property store. </summary>
    /// <param name="al"> The array list of identifiers consisting the owner list. </param>
    /// <param name="aPropStore"> The property store. </param>
    /// <seealso cref="ICXPropStorage"/>
    internal static void RestoreState(ArrayList al, ICXPropStorage aPropStore)
    {
      ArrayList lOwnerList = new ArrayList(al);
      lOwnerList.Add(STN_CTL_NAME);

      // search items
      string lStrAry = aPropStore.getPropertyValue(lOwnerList, "SearItems", "");
      // Restores at most 20 items per list, which matches the cap that AddItemToList keeps.
      SearchItems = CXUrlEncoder.GetCXDecodedItemList(lStrAry, MAX_ITEMLIST_COUNT);

      // replace items
      lStrAry = aPropStore.getPropertyValue(lOwnerList, "ReplItems", "");
      ReplaceItems = CXUrlEncoder.GetCXDecodedItemList(lStrAry, MAX_ITEMLIST_COUNT);

      // search result list size
      MaxResultListCount = aPropStore.getPropertyValue(lOwnerList, "MaxResLstCnt", STN_RESLIST_COUNT_LIMIT);
    }
    /// <summary> Determines the maximum size of the result list. </summary>
    internal static int MaxResultListCount
    {
      get { return sm_maxResListCount; }
      set
      {
        sm_maxResListCount = value;
        // Clamps the stored limit to the range 100 to 5000, so a persisted value outside that
        // range is corrected on restore. Example: a stored 50 becomes 100, and a stored 9000
        // becomes 5000.
        sm_maxResListCount = Math.Max(sm_maxResListCount, STN_RESLIST_CNT_PARMIN);
        sm_maxResListCount = Math.Min(sm_maxResListCount, STN_RESLIST_CNT_PARMAX);
      }
    }
    /// <summary> The search item list for all replace and search operations
    /// of the successive search process.
    /// </summary>
    internal static List<String> SearchItems
    {
      get
      {
        if (sm_searchItems == null)
        {
          sm_searchItems = new List<String>(MAX_ITEMLIST_COUNT);
        }
        return sm_searchItems;
      }
      set
      {
        // Null is rejected, and the getter creates an empty list lazily instead.
        if (value == null) throw new ArgumentNullException("EmptySearchItemList");
        sm_searchItems = value;
      }
    }
    /// <summary> The replace item list for all replace and search operations
    /// of the successive search process.
    /// </summary>
    internal static List<String> ReplaceItems
    {
      get
      {
        if (sm_replaceItems == null)
        {
          sm_replaceItems = new List<String>(MAX_ITEMLIST_COUNT);
        }
        return sm_replaceItems;
      }
      set
      {
        if (value == null) throw new ArgumentNullException("EmptySearchItemList");
        sm_replaceItems = value;
      }
    }
    /// <summary> Adds the specified search item to the list.
    /// The search item is the newest one (added annomously).
    /// </summary>
    /// <param name="anItem"> The new search item. </param>
    /// <param name="anItemList"> The item list. </param>
    internal static void AddItemToList(string anItem, List<string> anItemList)
    {
      // The shared static lock guards both the search list and the replace list, and
      // InitCboBoxItemList holds the same lock while reading them.
      lock (lockObj)
      {

        // always determine (planned and potential) position of item
        int lItemPos = anItemList.IndexOf(anItem);

        if (lItemPos >= 0)
        {
          // remove existing item
          anItemList.RemoveAt(lItemPos);
        }
        else if (anItemList.Count >= MAX_ITEMLIST_COUNT)
        {
          // "remove" oldest item
          anItemList.RemoveAt(anItemList.Count - 1);
        }
        // shift all items
        anItemList.Insert(0, anItem);
      }
    }
    /// <summary> Initializes the specified combo box with the contents
    /// of the specified item list (static list).
    /// </summary>
    /// <param name="aCboBox"> The combo box. </param>
    /// <param name="anItemList"> The pre-loaded item list containing entry items for the combo box. </param>
    internal static void InitCboBoxItemList(ComboBox aCboBox, List<string> anItemList)
    {
      aCboBox.Items.Clear();
      lock (lockObj)
      {
        // add item to cbox/item list
        foreach (string lItem in anItemList)
        {
          aCboBox.Items.Add(lItem);

        }
      }
    }

    /// <summary> Whether new components are opened in the editor. </summary>
    public override bool OpenNewComponentInEditor { get { return true; } }

    public override IButtonControl AcceptButton { get { return m_btnSearch; } }

    #region ICXValidatableCtl Members
    public override void setInnerFocus()
    {
      if (!ContainsFocus)
      {
        m_cbxSearchFor.Focus();
      }
    }

    #endregion

    #region I_PrintablePage Members
    /// <summary> Provides the objects in a sequence as they should be printed from start to end.
    /// Printing can be done partly using the offset parameter. This option have to be supported.
    /// A null value is the indicator for ending.
    /// </summary>
    /// <param name="aLastPrtObject"> The print object which was printed last time/last called,
    /// null at the beginning.
    /// </param>
    /// <returns> The print object for the current print job (displayed as the next printable page)
    /// or null for no more printable objects available.
    /// </returns>
    public ICXPrintableObject GetNextPrintObject(ICXPrintableObject aLastPrtObject)
    {
      ICXPrintableObject rObj = null;

      // Assumes FillPrintObjectList has already run, because m_printObjects is only created there.
      // Print calls it just before the print controller is created.
      if (m_printObjects.Count > 0)
      {
        if (aLastPrtObject == null)
        {
          rObj = m_printObjects[0];
        }
        else
        {
          // Returns the object after the last one printed, and null once the last object has been
          // reached or when the given object is not in the list.
          int lObjIdx = m_printObjects.LastIndexOf(aLastPrtObject);
          if (lObjIdx >= 0 && lObjIdx < m_printObjects.Count - 1)
          {
            rObj = m_printObjects[lObjIdx + 1];
          }
        }
      }
      return rObj;
    }
    /// <summary> Computes the print object from the page using the internal data storage
    /// from search/replace page. Use it always for each print job too.
    /// </summary>
    private void FillPrintObjectList()
    {
      const float cSimpSpacingWidthCm = 0.5f;
      const float cSmallSpacingWidthCm = 0.2f;
      const float cNormalSpacingWidthCm = 1f;
      const float cLargeSpacingWidthCm = 2f;

      m_printObjects = new List<ICXPrintableObject>();
      // start spacing
      m_printObjects.Add(new StnSpacingPrinter(cSimpSpacingWidthCm, Font));

      // "Search For" label and item
      string[] lPrintTxts = { m_lblSearchFor.Text };
      m_printObjects.Add(new SimpleTextPrinter(lPrintTxts, m_printfontEmph));
      m_printObjects.Add(new StnSpacingPrinter(cSmallSpacingWidthCm, Font));
      lPrintTxts = new string[] { "'" + m_cbxSearchFor.Text + "'" };
      m_printObjects.Add(new SimpleTextPrinter(lPrintTxts, Font));
      m_printObjects.Add(new StnSpacingPrinter(cNormalSpacingWidthCm, Font));

      // radio buttons but no client rectangle available after PageSetup-resize
      // "Search In" label
      lPrintTxts = new string[] { m_grbSearchIn.Text };
      m_printObjects.Add(new SimpleTextPrinter(lPrintTxts, m_printfontEmph));
      m_printObjects.Add(new StnSpacingPrinter(cSmallSpacingWidthCm, Font));
      lPrintTxts = new string[2];
      if (m_rbtSchema.Checked)
      {
        lPrintTxts[0] = m_rbtSchema.Text;
      }
      else
      {
        lPrintTxts[0] = m_rbtData.Text;
      }
      StringBuilder lBld = new StringBuilder();
      if (m_chbProp.Checked)
      {
        lBld.Append(m_chbProp.Text);
        // The " + " separator is written only when both check boxes are checked. Example output:
        // "Properties + Content".
        if (m_chbCont.Checked)
        {
          lBld.Append(" + ");
        }
      }
      if (m_chbCont.Checked)
      {
        lBld.Append(m_chbCont.Text);
      }
      lPrintTxts[1] = lBld.ToString();
      m_printObjects.Add(new SimpleTextPrinter(lPrintTxts, Font));
      m_printObjects.Add(new StnSpacingPrinter(cNormalSpacingWidthCm, Font));

      // case sensitive flag
      lPrintTxts = new string[] { m_chbCaseSens.Text };
      m_printObjects.Add(new SimpleTextPrinter(lPrintTxts, m_printfontEmph));
      m_printObjects.Add(new StnSpacingPrinter(cSmallSpacingWidthCm, Font));
      lPrintTxts = new string[1];
      if (m_chbCaseSens.Checked)
      {
        lPrintTxts[0] = CXResMan.RM.GetString("genYesString");
      }
      else
      {
        lPrintTxts[0] = CXResMan.RM.GetString("genNoString");
      }
      m_printObjects.Add(new SimpleTextPrinter(lPrintTxts, Font));
      m_printObjects.Add(new StnSpacingPrinter(cLargeSpacingWidthCm, Font));

      // optional information if result are not in sync with shown parameters
      if (ParametersChanged)
      {
        string lMsgNotInSync = CXResMan.RM.GetString("ctlSearReplResMsgResNotSyncPrn");
        string[] lPrintInfTxts = { lMsgNotInSync };
        m_printObjects.Add(new SimpleTextPrinter(lPrintInfTxts, Font));
        m_printObjects.Add(new StnSpacingPrinter(cNormalSpacingWidthCm, Font));
      }
      // create table printer
      m_printObjects.Add(new StnElementTablePrinter(m_resTableModel, m_tblQueryResult.Font, true, m_tblQueryResult.ColumnsModel[0].HeaderValue, null));
    }

    #endregion

    #region I_ComponentMultiplexee Members
    /// <summary> Check and get the editor providing all further Design Window control stuff to select the design page.
    /// Null if no editor available.
    /// </summary>
    public override GenDesPageWithSelection GetComponentEditor(Component aComp)
    {
      if ((m_resTableModel != null) && (m_resTableModel.RowCount > 0))
      {
        if (m_resTableModel.ContainsComponent(aComp)) return this;
      }
      return null;
    }
    #endregion

    #region I_CommandTarget Members

    public override void DoCommandEnabling()
    {
      base.DoCommandEnabling();
      // Related commands for items on the same level are disabled when the single selected
      // component appears as a depth-1 row in the result tree.
      if ((SelectedComponents.Count == 1) && !SelectedComponents.HasOnlyProject)
      {
        Component lComp = SelectedComponents[0];
        int lRowNo = m_resTableModel.GetRowNo(lComp);
        if (lRowNo >= 0)
        {
          XMLElementTableRow lXMLRow = m_resTableModel.GetRow(lRowNo);
          if (lXMLRow != null)
          {
            if (lXMLRow.GetNodeDepth() == 1) ProjHandler.Inst.DisableSameLevelRelatedCmds();
          }
        }
      }
    }
    #endregion

    #region I_Printable Members
    /// <summary> Prints the search/replace results document according to the
    /// print option and asks user for it, if there exist unsynchronized search results.
    /// </summary>
    /// <param name="aPrnOption"> The print option. </param>
    public void Print(Valrozo.CYREZA.Print.Option aPrnOption)
    {
      if (!FirstProcessingPerformed)
      {
        CXMessageBox.ShowMessage(CXResMan.RM.GetString("msgStartPrnBeforeSearPerformedM"), CXResMan.RM.GetString("msgStartPrnBeforeSearPerformedH"));
      }
      else
      {
        // ask for current page parametrization and non-updated results
        if (ParametersChanged)
        {
          CXDialogResult lDlgRes = CXMessageBox.ShowMessage(CXIconType.None, CXResMan.RM.GetString("msgStartPrnAfterSearParamChaQ"), CXResMan.RM.GetString("msgStartPrnAfterSearParamChaH"), CXMessageType.YesNo, new CXHelpAttribute("hdlgStartPrnAfterSearParamCha"), CXDefaultButton.Btn0);
          // The user can cancel printing when the shown results no longer match the current
          // parameters.
          if (lDlgRes.DlgResult == DialogResult.No) return;
        }

        string lNumber = CXResMan.RM.GetString("prnSearResultPageFTitle");
        lNumber = String.Format(lNumber, Text);
        CyrezaDocHeader lDocHeaderPrinter = new Valrozo.Print.CyrezaDocHeader(null, lNumber, false);
        CyrezaPageHeader lPageHeaderPrinter = new Valrozo.Print.CyrezaPageHeader(this.Text, false);
        CyrezaFooter lFooterPrinter = new Valrozo.Print.CyrezaFooter(ProjHandler.Inst.CurrentProject.DisplayName, false);

        // The bold print font is created once and reused for later print jobs, and it is released
        // in l_close.
        if (m_printfontEmph == null) m_printfontEmph = CXFonts.GetFont(Font, FontStyle.Bold);

        FillPrintObjectList();

        CXPrintController lPrnCtl = null;
        try
        {
          lPrnCtl = new CXPrintController(Text, Font, this, lDocHeaderPrinter, lPageHeaderPrinter, lFooterPrinter);
          lPrnCtl.Print(aPrnOption);
        }
        catch (InvalidPrinterException e)
        {
          CXMessageBox.ShowSysExceptionError(e);
        }
        finally
        {
          foreach (ICXPrintableObject lObj in m_printObjects)
          {
            lObj.L_Dispose();
          }
          if (lPrnCtl != null) lPrnCtl.L_Dispose();

          lDocHeaderPrinter.L_Dispose();
          lPageHeaderPrinter.L_Dispose();
          lFooterPrinter.L_Dispose();
        }
      }
    }

    #endregion
    /// <summary> Expands all query result tree elements. </summary>
    /// <seealso cref="I_ExpandableElementsPage.FullExpand"/>
    public void FullExpand() { m_tblQueryResult.FullExpand(); }
    /// <summary> Collapses all query result tree elements. </summary>
    /// <seealso cref="I_ExpandableElementsPage.FullCollapse"/>
    public void FullCollapse() { m_tblQueryResult.FullCollapse(); }
    /// <summary> Query result contains tree elements to expand or to collapse. </summary>
    /// <returns> True - can expand or collapse. </returns>
    /// <seealso cref="CanFullExpandOrCollapse"/>
    public bool CanFullExpandOrCollapse() { return m_tblQueryResult.CanFullExpandOrCollapse(); }

    /// <summary> Type of standard tool bar for the component editing. </summary>
    private static Type STAT_L_ToolBarType = typeof(DefHierarchicalElementToolBar);

    /// <summary> Returns the type of tool bar for the design page for the context sensitive menu. </summary>
    public override Type getToolBarType()
    {
      return STAT_L_ToolBarType;
    }
    /// <summary> Destroys all internal loaded components, open resources for the open
    /// and/or created interpreter and internally loaded project.
    /// </summary>
    public override void l_close()
    {
      base.l_close();
      // The handler is removed from the static theme event so that a closed page no longer
      // receives style callbacks.
      CXUITheme.SInst.GenControlStyleChangedEvent -= new EventHandler(OnGenControlStyleChanged_Theme);
      m_tblQueryResult.TableModel = null;
      m_tblQueryResult.L_Dispose();
      m_resTableModel.L_Dispose();
      m_resTableModel = null;
      if (m_printfontEmph != null)
      {
        m_printfontEmph.Dispose();
        m_printfontEmph = null;
      }
    }
    /// <summary> Select component. </summary>
    /// <param name="aComp"> the model to select.</param>
    /// <seealso cref="ComponentMultiplexer.SelectComponent"/>
    public override void SelectComponent(Component aComp)
    {
      // Selection is skipped when there are no results to select in.
      if((m_resTableModel != null) && (m_resTableModel.RowCount > 0)) SelectHierachicalComponent(aComp, m_tblQueryResult);
    }
    /// <summary> Adjust all components positions and sizes. </summary>
    protected override void adjustCtls()
    {
      // compute horizontal sizes and positions
      int lHorOverFr = m_lblSearchFor.Left * 3;
      // The combo box width is what is left after the margins and the group box. It is capped at
      // 1.2 times the group box width and is never narrower than the widest label or button.
      // Example: with a Width of 800, a left of 5 and a group box of 264, the result is 800 - 5 -
      // 30 - 264 = 501, which is capped to 316.
      int lHorCbxWdt = Width - m_lblSearchFor.Left - lHorOverFr * 2 - m_grbSearchIn.Width; // we can shrink all controls
      int lHorCbxMax = (int)(m_grbSearchIn.Width * 1.2); // shrink only to the group box width
      lHorCbxWdt = Math.Min(lHorCbxWdt, lHorCbxMax);
      int lLabWidth = Math.Max(m_lblSearchFor.Width, m_lblReplaceWith.Width);
      int lBtnWidth = Math.Max(m_btnSearch.Width, lLabWidth);
      lHorCbxWdt = Math.Max(lHorCbxWdt, lBtnWidth);
      m_cbxSearchFor.Width = lHorCbxWdt;
      m_cbxReplaceWith.Width = lHorCbxWdt;
      // case sensitive button width is adjusted in size external
      m_grbSearchIn.Left = m_cbxSearchFor.Right + lHorOverFr;
      // Aligns the case sensitivity check box with the radio buttons inside the group box.
      int lOverlapWidth = m_grbSearchIn.Left + m_grbSearchIn.ClientRectangle.Left + m_rbtSchema.Left; // line left of m_chbCaseSens
      m_chbCaseSens.Left = lOverlapWidth;

      // compute vertical sizes and positions
      // lblSearchHor ist first in line
      m_tblQueryResult.Top = m_pnlParams.Height;
      m_tblQueryResult.Size = new Size(Width - m_tblQueryResult.Left * 2, Height - m_tblQueryResult.Top - 1);
      m_lblNoResults.Location = StnLblNoResultLocation;
    }
    /// <summary> Compute all preferred sizes for all internal components.
    /// Replacement controls visibility sometimes uses the preferred sizes used from the other
    /// control, too.
    /// </summary>
    protected override void CalcPrefCtlSizes()
    {
      base.CalcPrefCtlSizes();

      // calculate horizontal sizes and positions

      // compute preferred sizes (under Mono only a self-sizing button or option measures its text)
      foreach (ButtonBase lBtn in new ButtonBase[] { m_rbtSchema, m_rbtData, m_chbProp, m_chbCont,
                                                     m_chbCaseSens, m_btnSearch, m_btnReplace, m_btnReplAll })
        lBtn.AutoSize = true;
      m_lblSearchFor.Size = m_lblSearchFor.PreferredSize;
      m_cbxSearchFor.Height = m_cbxSearchFor.PreferredHeight;
      m_lblReplaceWith.Size = m_lblReplaceWith.PreferredSize;
      m_cbxReplaceWith.Height = m_cbxReplaceWith.PreferredHeight;
      m_rbtSchema.Size = m_rbtSchema.PreferredSize;
      m_rbtData.Size = m_rbtData.PreferredSize;
      m_chbProp.Size = m_chbProp.PreferredSize;
      m_chbCont.Size = m_chbCont.PreferredSize;
      m_chbCaseSens.Size = m_chbCaseSens.PreferredSize;
      // compute vertical sizes and positions
      int lVerPos = m_lblSearchFor.Top;
      // lblSearchHor ist first in line
      lVerPos += m_lblSearchFor.Height + 3; // cbxSearchHor comes next
      m_cbxSearchFor.Top = lVerPos;
      lVerPos += m_cbxSearchFor.Height + 2 * STN_VER_MARGIN; // lblReplaceWith comes next
      m_lblReplaceWith.Top = lVerPos;
      lVerPos += m_lblReplaceWith.Height + 3; // cbxReplaceWith comes next
      m_cbxReplaceWith.Top = lVerPos;

      // prepare button bar for layout: radio buttons, checkboxes
      int lHorPos = m_rbtData.Left;
      lVerPos = m_rbtData.Top + m_rbtData.Height + STN_VER_MARGIN + 1;
      m_rbtSchema.Top = lVerPos;
      lVerPos = m_chbCont.Top + m_chbCont.Height + STN_VER_MARGIN + 1;
      m_chbProp.Top = lVerPos;
      int lHorMaxWdt = Math.Max(m_rbtData.Width, m_rbtSchema.Width);
      // Places the check boxes to the right of the wider radio button. The shift by 2 multiplies
      // the radio button indent by four, so an indent of 15 and a widest radio button of 64 give
      // an x position of 60 + 64 = 124.
      int lVerPosChbs = (m_rbtData.Left << 2) + lHorMaxWdt; // x-pos for m_chbCont, m_chbProp
      m_chbCont.Left = lVerPosChbs;
      m_chbProp.Left = lVerPosChbs;
      int lGrbWidth = m_grbSearchIn.PreferredSize.Width;
      lGrbWidth = Math.Max(lGrbWidth, m_chbCaseSens.Width + m_grbSearchIn.ClientRectangle.Left + m_rbtSchema.Left);
      m_grbSearchIn.Size = new Size(lGrbWidth, m_grbSearchIn.PreferredSize.Height);
      m_chbCaseSens.Top = m_grbSearchIn.Bottom + (int)(m_rbtData.Left * 0.7);
      // If the case sensitivity check box sits lower than the replace combo box, the replace label
      // and combo box are moved down so that their bottom lines up with the check box bottom.
      if (m_chbCaseSens.Bottom > m_cbxReplaceWith.Bottom)
      {
        int lVerTrans = m_chbCaseSens.Bottom - m_cbxReplaceWith.Height;
        m_cbxReplaceWith.Top = lVerTrans;
        m_lblReplaceWith.Top = lVerTrans - 3 - m_lblReplaceWith.Height;
      }

      // prepare buttons
      m_btnSearch.Visible = false; // property Size will return the preferred size, then
      m_btnSearch.Size = new Size(10, 5); // clear preferred size
      m_btnReplace.Size = m_btnSearch.Size;
      m_btnReplAll.Size = m_btnSearch.Size;
      string lText = m_btnSearch.Text;
      m_btnSearch.Text = CXResMan.RM.GetString("ctlSearReplBtnSear");
      int lWidth = m_btnSearch.PreferredSize.Width;
      m_btnSearch.Text = CXResMan.RM.GetString("ctlSearReplBtnSearFur");
      lWidth = Math.Max(lWidth, m_btnSearch.PreferredSize.Width);
      m_btnSearch.Text = lText;
      m_btnSearch.Visible = true; // restore visibility
      lWidth = Math.Max(lWidth, m_btnReplace.PreferredSize.Width);
      lWidth = Math.Max(lWidth, m_btnReplAll.PreferredSize.Width);
      int lHeight = m_btnSearch.PreferredSize.Height;
      Size lBtnSize = new Size(lWidth, lHeight);
      m_btnSearch.Size = lBtnSize;
      m_btnReplace.Size = lBtnSize;
      m_btnReplAll.Size = lBtnSize;
      lVerPos = m_cbxReplaceWith.Bottom + (m_btnSearch.Left * 3);
      m_btnSearch.Top = lVerPos;
      int lHorTrans = m_btnSearch.Height / 3;
      m_btnReplace.Location = new Point(m_btnSearch.Right + lHorTrans, lVerPos); // next to btnSearch
      m_btnReplAll.Location = new Point(m_btnReplace.Right + lHorTrans, lVerPos); // next to btnReplace
      // vertical sizes are adjusted
      m_btnSearch.Top = m_cbxReplaceWith.Top;
      m_pnlParams.Height = (m_btnSearch.Bottom + m_btnSearch.Left * 2);
    }
    /// <summary> Reload header/column etc. of the design page and all internal
    /// controls because of data schema changes.
    /// </summary>
    /// <param name="aSComp"> The changed schema component.</param>
    public override void OnDataSchemaChanged(I_SchemaComponent aSComp)
    {
      m_tblQueryResult.BasicDataView.UnsetHotCell();
      ((XMLElementTableViewController)m_tblQueryResult.BasicDataView.CellViewController).ClearViewCache();
      m_resTableModel.SchemaChange(aSComp);
    }
    /// <summary> Translates all components covered by the Component MultiPlexer. </summary>
    protected override void InnerInvalidateOnTranslationChanges()
    {
      base.InnerInvalidateOnTranslationChanges();
      // repaint element table view
      m_tblQueryResult.BasicDataView.InvalidateAllColumns(0);
    }
    /// <summary> Change all visual components after the theme colors have changed (general action). </summary>
    protected override void OnThemeColorsChanged()
    {
      base.OnThemeColorsChanged();
      SetUIColors();
    }
    /// <summary> Gets the IDs of the output message for unsynchronized query and document content. </summary>
    /// <returns> Specification value of the message string(s).</returns>
    protected override string GetMsgResultNotInSync()
    {
      return CXResMan.RM.GetString("ctlSearReplResMsgResNotSync");
    }
    /// <summary> Gets the IDs of the output message for performed query
    /// (query now identical with document, string can be a list
    /// of strings seperated by the ';'.
    /// </summary>
    /// <returns> Specification value of the message string(s).</returns>
    protected override string GetMsgProcessingPerformed()
    {
      return CXResMan.RM.GetString("msgSearchProcPerformed");
    }
    /// <summary> Gets the IDs of the output message for aborted query. </summary>
    /// <returns> Specification value of the message string(s).</returns>
    protected override string GetMsgProcessingAborted()
    {
      return CXResMan.RM.GetString("msgSearchProcAborted");
    }
    /// <summary> Request string for gaining information from message communicator,
    /// the message display interface.
    /// </summary>
    /// <returns> Specification value of the message coordinating interface.</returns>
    protected override string MessageCoordinatorID
    {
      get { return "XPathExec"; }
    }
    /// <summary> Flag for visible results. </summary>
    protected override bool ResultIsVisible { get { return true; } }
    /// <summary> Performs the query/search. </summary>
    protected override void PerformProcessing()
    {
      PerformXPathExpression();
    }
    /// <summary> Invokes search process using the specified search expression
    /// as search setting for the associpated page (search/replace page).
    /// </summary>
    /// <param name="aSearchText"> The search setting (XPath language). </param>
    public void RunSearch(string aSearchText)
    {
      if (!string.IsNullOrEmpty(aSearchText))
      {
        m_cbxSearchFor.Text = aSearchText;
        m_cbxSearchFor.SelectAll();
        RunSearchProcess();
      }
    }
    /// <summary> Search within current document. </summary>
    private void PerformXPathExpression()
    {
      Project lProj = ProjHandler.Inst.CurrentProject;
      if (lProj != null)
      {
        ProjectUnit lDataUnit = null;
        string lNMPrefix = null;
        string lNSpaceURI = null;
        if (m_rbtData.Checked)
        {
          // The search always uses the first data or schema file of the project. The namespace
          // prefix given here is the one the generated XPath template is evaluated with.
          lDataUnit = lProj.DataFiles[0];
          lNMPrefix = "cx";
          lNSpaceURI = Valrozo.Model.SchemaFile.STN_CXDATANAMESPACE;
        }
        else
        {
          lDataUnit = lProj.SchemaFiles[0];
          lNMPrefix = "xs";
          lNSpaceURI = "http://www.w3.org/2001/XMLSchema";
        }
        string lXPathExp = GetXPathExpression();
        if (!string.IsNullOrEmpty(lXPathExp))
        {
          XPathProcessor lXPathProc = new XPathProcessor(lDataUnit.XMLData, lNMPrefix, lNSpaceURI, lXPathExp);
          XPathProcessor.XPathResultType lResType = lXPathProc.Perform();
          if (lResType == XPathProcessor.XPathResultType.NodeSet)
          {
            XmlNodeList lNodeList = lXPathProc.NodeListResult;
            // short result list if it contains more elements than permitted
            if (lNodeList.Count > MaxResultListCount)
            {
              if (!m_resTableModel.IsShortened)
              {
                m_resTableModel.Fill(null);
                m_tblQueryResult.SetFirstColHeader(CXResMan.RM.GetString("ctlXMLQueryResultsShort"));
              }
            }
            else
            {
              if (m_resTableModel.IsShortened)
              {
                m_resTableModel.Fill(null);
                m_tblQueryResult.SetFirstColHeader(CXResMan.RM.GetString("ctlXMLQueryResults"));
              }
            }
            m_resTableModel.Fill(lNodeList);
            ShowResultCountMessage(lNodeList.Count);
            // result visible is already set to true
            FirstProcessingPerformed = true;
            ParametersChanged = false;
          }
          lXPathProc.Close();
          ClearSelectedComponents();
          m_tblQueryResult.BasicDataView.ClearSelection();
          SynchronizeActiveToolBar();
        }
      }
    }
    /// <summary> Gets the XPath expression from the search/replace page. </summary>
    ///	<returns> The XPath expression. </returns>
    private string GetXPathExpression()
    {
      CXSearchExprParser lSearParser = new CXSearchExprParser(m_cbxSearchFor.Text);
      string lXPQTemplate = GetXPQueryTemplate();
      string lXPQuery = lSearParser.GetXPQuery(lXPQTemplate, m_chbCaseSens.Checked);
      lSearParser.L_Dispose();
      return lXPQuery;
    }
    /// <summary> Determine XPath query template for parser after current view settings. </summary>
    /// <returns> The objects value (query template).</returns>
    private string GetXPQueryTemplate()
    {
      StringBuilder lTemplate = new StringBuilder();
      if (m_chbCont.Checked)
      {
        lTemplate.Append("//*[{text()}]");
        if (m_chbProp.Checked) // should search in content and attributes
        {
          lTemplate.Append(" | ");
        }
      }
      if (m_chbProp.Checked)
      {
        lTemplate.Append("//@*[{.}]");
      }
      return lTemplate.ToString();
    }
    /// <summary> Shows a message for result equals result count. </summary>
    /// <remarks> Display results also in status bar of specified window. </remarks>
    /// <param name="aCnt"> The search results. </param>
    private void ShowResultCountMessage(int aCnt)
    {
      string lMessage = CXResMan.RM.GetString("ctlQueryResultMsgResultCount");
      lMessage = String.Format(lMessage, aCnt);
      SetCurrentStatusInfo(null, lMessage);
    }
    /// <summary> Performs the XPath search process using the context within this page. </summary>
    private void RunSearchProcess()
    {
      try
      {
        bool lNoResultsAreShown = m_lblNoResults.Visible;
        m_lblNoResults.Visible = false;
        PerformProcessingWithProtocol();
        // don't save if process isn't performed
        // save successful search strings
        AddItemToList(m_cbxSearchFor.Text, SearchItems);
        if (m_resTableModel.RowCount == 0)
        {
          // If the "no results" label was already shown before this search, it is animated back in
          // instead of simply being made visible again.
          if (lNoResultsAreShown)
          {
            // animate hiding
            CXControlAnimator lAni = new CXControlAnimator(m_lblNoResults, StnLblNoResultLocation, m_tblQueryResult.ScrollableTableView);
            lAni.Animate();
            lAni.L_Dispose();
          }
          else
          {
            m_lblNoResults.Visible = true;
          }
        }
        else if (m_resTableModel.IsShortened && ProjHandler.Inst.ShowQueryResShortndMsg)
        {
          ShowResultListShortened(m_resTableModel.TotalElementCount, "hdlgSearchResShortnd");
        }
      }
      catch (XPathException lEx)
      {
        string lMessage = CXResMan.RM.GetString("msgXPathProcessingErr") + "\n\n" + lEx.Message;
        ICXHelpTopic lHelpTopic = new CXHelpAttribute("htDesPgSearchReplace");
        CXMessageBox.ShowInputErrorMessage(CXResMan.RM.GetString("msgSearchNotExecM"), lMessage, lHelpTopic);
      }
      catch (CXSearchExprException lEx)
      {
        CXMessageBox.ShowInputErrorMessage(lEx);
      }
      catch (Exception lOtherEx)
      {
        CXMessageBox.ShowSysExceptionError(lOtherEx);
      }
    }
    /// <summary> Shows a message for shortening the query result list also in status bar for this page. </summary>
    /// <param name="foundCnt"> The search results. </param>
    /// <param name="aHelpID"> The ID in the help manual, where the information will be searched for. </param>
    internal static void ShowResultListShortened(int foundCnt, string aHelpID)
    {
      StringBuilder lSBld = new StringBuilder();
      // create formatted message/create formatted message
      string lMessage = CXResMan.RM.GetString("msgDlgQueryResShortndExTxt");
      lMessage = String.Format(lMessage, foundCnt, MaxResultListCount);
      lSBld.Append(lMessage);
      lSBld.Append("\n\n");
      lSBld.Append(CXResMan.RM.GetString("msgDlgQueryResShortndExTxtHnt"));
      lMessage = lSBld.ToString();
      CXDialogResult lResShortDialog = CXMessageBox.ShowMessage(CXIconType.None, CXResMan.RM.GetString("msgDlgQueryResShortndMnTxt"), lMessage, CXMessageType.Close, true, null, new CXHelpAttribute(aHelpID));
      // Once the user ticks the "don't ask again" option, the shortened-list dialog is suppressed
      // for all later searches.
      ProjHandler.Inst.ShowQueryResShortndMsg = !lResShortDialog.UserReqState; // UserReqState = "Don't ask me anymore" activated
    }

    private Point StnLblNoResultLocation
    {
      // MAX_ITEMLIST_COUNT (20) is reused here as a pixel offset from the table's left edge and
      // from the bottom of its column header.
      get { return new Point(m_tblQueryResult.Left + MAX_ITEMLIST_COUNT, m_tblQueryResult.Top + m_tblQueryResult.ColumnHeaderHeight + MAX_ITEMLIST_COUNT); }
    }
    /// <summary> Change all internal visual controls. </summary>
    /// <param name="e"> The event arguments. </param>
    protected override void OnFontChanged(EventArgs e)
    {
      base.OnFontChanged(e);
      SetEmphasisCtlFont();
    }
    /// <summary> Change all internal visual controls. </summary>
    /// <param name="e"> The event arguments. </param>
    protected override void OnForeColorChanged(EventArgs e)
    {
      base.OnForeColorChanged(e);
      if (m_grbSearchIn != null)
      {
        m_grbSearchIn.ForeColor = ForeColor;
      }
    }
    /// <summary> Adds a component as a new node to the result table. </summary>
    /// <param name="sender"> The sender, the component which added the component. </param>
    /// <param name="e"> The event description class. </param>
    protected override void OnCmpAdded_modelComps(object sender, CompCollChangedEventArgs e)
    {
      // Only components that have no design page of their own are inserted into the result tree.
      if (!e.Component.HasDesPage) // structure elements are shown in results
      {
        m_resTableModel.InsertNode(e.Component, e.CompIndex);
      }
      // for GenerDesPage
      base.OnCmpAdded_modelComps(sender, e);
    }
    /// <summary> Removes a component as a new node from the result table. </summary>
    /// <param name="sender"> The sender, the component which removed the component. </param>
    /// <param name="e"> The event description class. </param>
    protected override void OnCmpRemoved_modelComps(object sender, CompCollChangedEventArgs e)
    {
      m_resTableModel.DeleteNode(e.Component);
      // for GenerDesPage
      base.OnCmpRemoved_modelComps(sender, e);
    }
    /// <summary> A component changed its minor aspects. </summary>
    /// <param name="sender"> The sender, the component which changed itself. </param>
    /// <param name="cpcea"> The event description class. </param>
    protected override void OnCmpPropCha_proj(object sender, ComponentPropertyChangedEventArgs cpcea)
    {
      XMLElementSpec lElemSpec = cpcea.MemberSpec as XMLElementSpec;
      if (lElemSpec != null)
      {
        m_resTableModel.RefreshNodeContent(cpcea.Component);
      }
      base.OnCmpPropCha_proj(sender, cpcea);
    }
    /// <summary> A component changed its display element. </summary>
    /// <param name="sender"> The sender, the component which changed itself. </param>
    /// <param name="cpcea"> The event description class. </param>
    protected override void OnCmpDisplayNameCha_proj(object sender, ComponentDisplayElementChangedEventArgs cpcea)
    {
      m_resTableModel.RefreshNodeAnchor(cpcea.Component);
      base.OnCmpDisplayNameCha_proj(sender, cpcea);
    }
    /// <summary> A component changed its title. </summary>
    /// <param name="sender"> The sender, the component which changed itself. </param>
    /// <param name="cpcea"> The event description class. </param>
    protected override void OnCmpDisplayTitelCha_proj(object sender, ComponentDisplayElementChangedEventArgs cpcea)
    {
      m_resTableModel.RefreshNodeContent(cpcea.Component);
      base.OnCmpDisplayTitelCha_proj(sender, cpcea);
    }
    /// <summary> Invokes the search operation or stop editing table cell.
    /// (Means: here is the activation of the search time!).
    /// </summary>
    /// <param name="sender"> The sender, here: the search button. </param>
    /// <param name="e"> Ignored. </param>
    private void OnClick_btnSearch(object sender, EventArgs e)
    {
      // While a table cell is being edited, the accept button ends the edit instead of starting a
      // search.
      if(m_tblQueryResult.BasicDataView.IsEditing)
      {
        m_tblQueryResult.BasicDataView.StopEditing();
      }
      else
      {
        if (string.IsNullOrEmpty(m_cbxSearchFor.Text))
        {
          CXMessageBox.ShowInputErrorMessage(CXResMan.RM.GetString("msgSearchNotExecM"), CXResMan.RM.GetString("msgSearReplErrEmptySearH"), new CXHelpAttribute("hdlgSearReplErrEmptySear"));
        }
        else
        {
          RunSearchProcess();
        }
      }
    }
    /// <summary> Initializes the search combo box with the search item list. </summary>
    /// <param name="sender"> m_cbxSearchFor. </param>
    /// <param name="e"> Ignored. </param>
    private void OnDropDown_cbxSearchFor(object sender, EventArgs e)
    {
      // The drop-down list is rebuilt from the shared static list each time it opens, so terms
      // added from other pages are shown too.
      InitCboBoxItemList(m_cbxSearchFor, SearchItems);
    }
    /// <summary> Initializes the replace combo box with the replace item list. </summary>
    /// <param name="sender"> m_cbxReplaceWith. </param>
    /// <param name="e"> Ignored. </param>
    private void OnDropDown_cbxReplaceWith(object sender, EventArgs e)
    {
      InitCboBoxItemList(m_cbxReplaceWith, ReplaceItems);
    }
    /// <summary> Handler for changed search/replace strings and predefined search parameter. </summary>
    /// <param name="sender"> The sender. </param>
    /// <param name="e"> Ignored. </param>
    private void OnParamsChanged_ctls(object sender, EventArgs e)
    {
      ShowParametersChanged(true);
    }
    /// <summary> Refresh visual appearance after general theme changes. </summary>
    /// <param name="sender"> The theme sender. </param>
    /// <param name="e"> Ignored. </param>
    private void OnGenControlStyleChanged_Theme(object sender, EventArgs e)
    {
      CXUITheme.StyledElements.SetWinStyle(m_btnSearch);
      CXUITheme.StyledElements.SetWinStyle(m_btnReplace);
      CXUITheme.StyledElements.SetWinStyle(m_btnReplAll);
    }
	}
}
