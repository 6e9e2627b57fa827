/*
 * Shows the current project's component hierarchy in an owner-drawn tree and keeps it in step with
 * the model. ProjHandler events either swap in a whole project or resync data-file subtrees after
 * a schema change. Per-project events add, remove, rename and re-font single nodes. Each node's
 * Tag holds its Component, and FindNode maps a component back to its node by reference. Icons come
 * from one ImageList: its first two slots hold the empty and full diamond images, then one slot
 * per type dictionary tracked in m_xmlImageTable. Dirty components share one marked font, which is
 * rebuilt when the control font changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
//
using Valrozo.Main;
using Valrozo.Model;
using Valrozo.Model.Schema;
using Valrozo.Model.Query;
using Valrozo.Model.Transform;
//
using Valrozo.CYREZA;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Ctls.ToolStrip;
using Valrozo.CYREZA.Help;
//
using Valrozo.TypeLib.XML;
using Valrozo.Ctls.Property;
using Valrozo.Ctls.DesPage;
//
namespace Valrozo.Ctls.Structure {
  /// <summary>
  /// Tree control that also serves as the controller passed along with the global component
  /// selection.
  /// </summary>
  [CXHelp("htTWinStructTrv")]
  public class ProjectTreeView : System.Windows.Forms.TreeView, I_ComponentSelectionController {

    [DllImport("user32.dll", EntryPoint = "SendMessage")]
    static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wp, IntPtr lp);

    private const int TVM_SETEXTENDEDSTYLE = 0x1100 + 44;
    private const int TVM_GETEXTENDEDSTYLE = 0x1100 + 45;
    private const int TVS_EX_DOUBLEBUFFER = 0x0004;

    /// <summary>
    /// Maps each type dictionary to its slot in ImageList; slots 0 and 1 are the standard diamonds,
    /// so every value stored here is 2 or higher.
    /// </summary>
    Dictionary<XMLTypeDict, int> m_xmlImageTable;

    /// <summary>
    /// Toolstrip builder that turns m_cmdGrpContext into the items of this control's
    /// ContextMenuStrip.
    /// </summary>
    CXTSStripItemGroup m_lCtxMnuStrip;
    CXCommandGroup m_cmdGrpContext;
    /// <summary>
    /// Created empty in InitContextCmds and only handed out through CmdGroup.
    /// </summary>
    CXCommandGroup m_CmdGrp;

    public ProjectTreeView() {
      L_Init();
    }

    protected override void OnHandleCreated(EventArgs e) {
      // Reads the native extended style and ORs in the double-buffer bit before the base handler
      // runs, so the tree paints double-buffered once its window exists.
      int style = (int)SendMessage(Handle, TVM_GETEXTENDEDSTYLE, IntPtr.Zero, IntPtr.Zero);

      style |= TVS_EX_DOUBLEBUFFER;

      SendMessage(Handle, TVM_SETEXTENDEDSTYLE, Handle, (IntPtr)style);
      base.OnHandleCreated(e);
    }

    Font m_fntMarkedNode;

    /// <summary>
    /// Order matters: the marked font is derived from the current control font, and InitContextCmds
    /// must run before SetContextMenuFont, which does nothing while m_lCtxMnuStrip is null.
    /// </summary>
    void L_Init() {
      BorderStyle = BorderStyle.None;
      ShowPlusMinus = true;
      ShowRootLines = false;
      ShowLines = false;
      HideSelection = true;
      m_fntMarkedNode = CXFonts.GetFont(this.Font, CXUITheme.Fonts.MarkedNodeFontStyleStn);

      LabelEdit = false;
      HotTracking = true;
      DrawMode = TreeViewDrawMode.OwnerDrawText;

      SetItemHeight();

      InitImageList();
      InitContextCmds();

      SetContextMenuFont();

      // model coupling:
      ProjHandler.Inst.ProjectChangedEvent += new ProjectChangedEventHandler(OnProjChanged_projHandler);
      // Per-project events are hooked later, in SetProject; these singleton events drive full
      // rebuilds and schema resyncs.
      ProjHandler.Inst.SchemaChangedEvent += new SchemaChangedEventHandler(OnSchemaChanged_projHandler);

      // hookup to icon source-change
      CXUITheme.SInst.IconStyleChangedEvent += new EventHandler(OnIconStyleChanged_sysDesign);

      CXUITheme.SInst.StandardAppFontChanged += new EventHandler(UITheme_StandardAppFontChanged);
    }

    void SetContextMenuFont() {
      // this is not the menu style, which is set the same way for all menu stuff
      // this is only the font style
      if (m_lCtxMnuStrip!=null&&m_lCtxMnuStrip.TSControl!=null) {
        if (CXUITheme.Fonts.UseAppFontForToolstrips) {
          m_lCtxMnuStrip.TSControl.Font = CXUITheme.Fonts.StandardAppFont;
        } else {
          m_lCtxMnuStrip.TSControl.Font = CXUITheme.Fonts.AppMenuFont;
        }
      }
    }

    /// <summary>
    /// ItemHeight is at least 18. For example, a font height of 13.6 gives max(16, 13.6) = 16, plus
    /// 2 = 18, while 20.3 rounds up to 21, plus 2 = 23. The 16 matches the 16x16 icon size set in
    /// InitImageList.
    /// </summary>
    void SetItemHeight() {
      int init = ItemHeight;
      float ih = Math.Max(16f, Font.GetHeight());
      ItemHeight = (int)Math.Ceiling(ih) + 2;
      // has no influence on node height if image size is bigger!
    }

    /// <summary>
    /// Replaces any previous list with an empty 32-bit 16x16 one and starts a fresh table;
    /// IntImageList adds the standard images lazily.
    /// </summary>
    void InitImageList() {
      if (ImageList!=null) ImageList.Dispose();
      ImageList = new ImageList();
      ImageList.ImageSize = new Size(16, 16);
      ImageList.ColorDepth = ColorDepth.Depth32Bit;
      m_xmlImageTable = new Dictionary<XMLTypeDict, int>();
    }

    /// <summary>
    /// All image access goes through here, so the two standard images fill slots 0 and 1 before any
    /// type image is appended, including after Images.Clear in OnIconStyleChanged.
    /// </summary>
    ImageList IntImageList {
      get {
        if (ImageList.Images.Count==0) {
          ImageList.Images.Add(CXSystemDesign.GetStandardSizeImage("imIcoDiamondEmpty#it#"));
          ImageList.Images.Add(CXSystemDesign.GetStandardSizeImage("imIcoDiamondFull#it#"));
        }
        return ImageList;

      }
    }

    /// <summary>
    /// The slot is read after IntImageList has ensured the standard images, so the first type image
    /// lands at 2. The method returns false without touching the table when there is no image name
    /// or no image is found, and GetImageIndex then falls back to 0 or 1.
    /// </summary>
    bool AddXmlImageToList(XMLTypeDict anXTDict) {
      bool ok=false;
      if (anXTDict.ImageName!=null) {
        System.Drawing.Image img = CXSystemDesign.GetStandardSizeImage(anXTDict.ImageName);
        if (img != null) {
          int i = IntImageList.Images.Count;
          IntImageList.Images.Add(img);
          m_xmlImageTable.Add(anXTDict, i);
          ok = true;
        }
      }
      return ok;
    }

    void SyncXmlImages(I_SchemaComponent aSchemaComp) {

      // Keys are copied first because the loop below removes and re-adds table entries, which
      // would break enumeration over the dictionary itself.
      List<XMLTypeDict> dictlist = new List<XMLTypeDict>();
      foreach (XMLTypeDict xd in m_xmlImageTable.Keys) dictlist.Add(xd);

      foreach (XMLTypeDict xd in dictlist) {
        // The same element path is looked up in the changed schema; an entry whose path has no
        // dictionary there keeps its old key and image.
        XMLTypeDict newxd = aSchemaComp.DataSchema.GetXMLElementTypeDict(xd.XmlElementPath);
        if (newxd != null) {
          // May be a different type, but there is still a matching component for the same element.
          string imName = Valrozo.Main.ProjHandler.Inst.GetFullExternalImagePathString(newxd.ImageName, false);
          System.Drawing.Image img = CXSystemDesign.GetStandardSizeImage(imName);
          if (img==null) img = CXSystemDesign.GetStandardSizeImage("imIcoDiamondRAlign#it#");
          int idx = m_xmlImageTable[xd];
          // The image is replaced in place, so every node already pointing at this slot shows the
          // new icon without being touched.
          IntImageList.Images[idx] = img;
          m_xmlImageTable.Remove(xd); // :-) we may safely do this, since we are iterating over another collection!
          m_xmlImageTable.Add(newxd, idx);
        }
      }
      dictlist.Clear();
    }

    /// <summary>
    /// Removes every type image by truncating the list from the lowest recorded slot. Example: a
    /// table {A:2, B:3, C:4} with 5 images gives minIdx 2 and three RemoveAt(2) calls, which leaves
    /// the two standard images. With an empty table, minIdx stays -1 and nothing is removed.
    /// </summary>
    void ClearXmlImagesFromList() {
      // Update the index (they are not valid anymore)
      int minIdx = -1;
      foreach (int i in m_xmlImageTable.Values) {
        if (minIdx==-1||i<minIdx) minIdx = i;
      }
      if (minIdx >= 0) {
        int n = IntImageList.Images.Count;
        for (int i = minIdx; i < n; ++i) {
          IntImageList.Images.RemoveAt(minIdx);
        }
      }
      m_xmlImageTable.Clear();
    }
    /// <summary>
    /// The context menu gets the edit and start-process commands from ProjHandler plus a submenu
    /// filled by AddSTNEditCommands; that submenu is kept off toolbars.
    /// </summary>
    void InitContextCmds() { // no common context cmds anymore
      m_cmdGrpContext = new CXCommandGroup("mainCtxt", false, false);

      m_CmdGrp = new CXCommandGroup("fSub", false, false);

      m_cmdGrpContext.add(ProjHandler.Inst.GetEditCompCmd());
      m_cmdGrpContext.add(ProjHandler.Inst.GetStartCompProcessCmd());
      CXCommandGroup taskSub = new CXCommandGroup("sSub", false, false);
      taskSub.ForToolbar = false;
      ProjHandler.Inst.AddSTNEditCommands(taskSub);
      m_cmdGrpContext.add(taskSub);

      // create the toolstrip part
      ContextMenuStrip ctxMenu = new ContextMenuStrip();
      // The builder creates menu items from m_cmdGrpContext inside ctxMenu, which then becomes
      // this control's ContextMenuStrip.
      m_lCtxMnuStrip = new CXTSStripItemGroup( // take the TS-Builder as controller
                      ctxMenu,
                      null, // will be built later
                      m_cmdGrpContext,
                      CXToolStripWinType.None
                      );
      m_lCtxMnuStrip.BuildToolStrip(null);
      ContextMenuStrip = ctxMenu;
    }

    #region I_ComponentSelectionController
    /// <summary>
    /// Fixed answers for the selection-controller role: components open in new editors and design
    /// editors are allowed, this control supplies no editor, and command enabling needs no work
    /// here.
    /// </summary>
    public bool OpenNewComponentInEditor => true;
    public bool AllowOpenInDesignEditor => true;
    public GenDesPageWithSelection GetComponentEditor(Component aComp) => null;
    public void DoCommandEnabling() { }
    #endregion
    #region cmd facilities
    internal CXCommandGroup CmdGroup {
      get {
        return m_CmdGrp;
      }
    }

    internal CXCommandGroup ContextCmds {
      get {
        return m_cmdGrpContext;
      }
    }
    #endregion cmd facilities

    #region model coupling
    /// <summary>
    /// Old nodes and type images are cleared first, so the new project starts with only the
    /// standard images. Old handlers are removed before the new project's are added. A null new
    /// project leaves an empty tree.
    /// </summary>
    void SetProject(Project anOldProjectModel, Project aNewProjectModel) {
      Nodes.Clear();
      ClearXmlImagesFromList();
      if (anOldProjectModel != null) {
        anOldProjectModel.ComponentDisplayNameChangedEvent -= new ComponentDisplayElementChangedEventHandler(OnComponentDisplayNameChanged_projectModel);
        anOldProjectModel.L_Components.ComponentAddedEvent -= new ComponentAddedEventHandler(OnComponentAdded_projectModel);
        anOldProjectModel.L_Components.ComponentRemovedEvent -= new ComponentRemovedEventHandler(OnComponentRemoved_projectModel);
        anOldProjectModel.DirtyStateChangedEvent -= new DirtyStateChangedEventHandler(OnCmpDirtyStateCha_projectModel);
      }
      if (aNewProjectModel != null) {
        RefreshFullApplView(aNewProjectModel);
        aNewProjectModel.ComponentDisplayNameChangedEvent += new ComponentDisplayElementChangedEventHandler(OnComponentDisplayNameChanged_projectModel);
        aNewProjectModel.L_Components.ComponentAddedEvent += new ComponentAddedEventHandler(OnComponentAdded_projectModel);
        aNewProjectModel.L_Components.ComponentRemovedEvent += new ComponentRemovedEventHandler(OnComponentRemoved_projectModel);
        aNewProjectModel.DirtyStateChangedEvent += new DirtyStateChangedEventHandler(OnCmpDirtyStateCha_projectModel);
      }

      // Selects the project root so the tree is never left without a selection after a load; a
      // selected node left over from the cleared nodes counts as none.
      if (Nodes.Count > 0 && (SelectedNode == null || FindNode(SelectedNode.Tag) != SelectedNode)) SelectedNode = Nodes[0];
    }

    /// <summary>
    /// Builds the root node and the whole structural subtree between BeginUpdate and EndUpdate, so
    /// the tree redraws once. The root is then expanded; OnBeforeCollapse keeps it open from then
    /// on.
    /// </summary>
    void RefreshFullApplView(Project aProjectModel) {
      TreeNode tn = new TreeNode(aProjectModel.DisplayName);
      tn.Tag = aProjectModel;

      int imageIndex = GetImageIndex(aProjectModel);
      tn.ImageIndex = imageIndex; tn.SelectedImageIndex = imageIndex;

      BeginUpdate();
      Nodes.Add(tn);
      AddAllSubNodes(tn, aProjectModel);
      EndUpdate();
      if (!tn.IsExpanded) tn.Expand();
    }

    /// <summary>
    /// Recursive: a dirty component gets the marked font, and only containers are descended. A
    /// child for which GetNewNode returns null is skipped together with its entire subtree.
    /// </summary>
    void AddAllSubNodes(TreeNode aTn, Component aCmp) {
      if (aCmp.Dirty) {
        SetNodeFont(aTn, m_fntMarkedNode);
      }
      if (aCmp.IsContainer) {
        foreach (Component c in aCmp.L_Components) {
          TreeNode tn = GetNewNode(c);
          if (tn!=null) {
            aTn.Nodes.Add(tn);
            AddAllSubNodes(tn, c);
          }
        }
      }
    }

    /// <summary>
    /// Returns null for non-structural components and for SchemaAnnotatedCmp ones whose display
    /// name starts with "cdt_". For example, an annotated "cdt_Address" gets no node, while a plain
    /// structural component with that name does.
    /// </summary>
    TreeNode GetNewNode(Component aCmp) {
      TreeNode ret=null;
      if (aCmp.IsStructural&&(!(aCmp is SchemaAnnotatedCmp)||(!aCmp.DisplayName.StartsWith("cdt_")))) {
        ret = new TreeNode(aCmp.DisplayName);
        ret.Tag = aCmp;
        int imageIndex = GetImageIndex(aCmp);
        ret.ImageIndex = imageIndex; ret.SelectedImageIndex = imageIndex;
      }
      return ret;
    }

    /// <summary>
    /// Depth-first search over all roots that compares Tag by reference; the first match wins, and
    /// null means the component has no node.
    /// </summary>
    TreeNode FindNode(object aCmp) {
      foreach (TreeNode tn in Nodes) {
        TreeNode ret = FindNode(tn, aCmp);
        if (ret!=null) return ret;
      }
      return null;
    }

    TreeNode FindNode(TreeNode aTn, object aCmp) {
      if (aTn.Tag==aCmp) return aTn;
      foreach (TreeNode tn in aTn.Nodes) {
        TreeNode ret = FindNode(tn, aCmp);
        if (ret!=null) return ret;
      }
      return null;
    }

    /// <summary>
    /// Brings the children of aTn in line with the structural children of its component, in model
    /// order. Example: with model [A, B non-structural, C] and nodes [A, X], A is updated and kept
    /// at 0, B is skipped, and C is inserted at 1, giving [A, C, X]; two kept nodes differ from
    /// three present, so X is removed.
    /// </summary>
    void SyncSubNodesWithModel(TreeNode aTn) {
      Component cmp = aTn.Tag as Component;
      if (cmp!=null) {
        ArrayList nodes = new ArrayList();
        bool hasChanged = false;
        int nodeIdx = 0;
        foreach (Component c in cmp.L_Components) {
          if (c.IsStructural) {
            // FindNode searches the whole subtree of aTn, not just its direct children.
            TreeNode tn = FindNode(aTn, c);
            if (tn!=null) {
              if (tn.Text!=c.DisplayName) {
                tn.Text = c.DisplayName;
              }
              int imageIndex = GetImageIndex(c);
              if (tn.ImageIndex!=imageIndex) { // very important for performance
                tn.ImageIndex = imageIndex; tn.SelectedImageIndex = imageIndex;
              }
              SyncSubNodesWithModel(tn);
              nodes.Add(tn);
            } else {
              TreeNode tnNew = GetNewNode(c);
              // Skipped children do not advance nodeIdx, so insert positions count only components
              // that get nodes.
              if (tnNew == null) continue;
              aTn.Nodes.Insert(nodeIdx, tnNew);
              hasChanged = true;
              AddAllSubNodes(tnNew, c);
              nodes.Add(tnNew);
            }
            nodeIdx++;
          }
        }
        // Nodes not kept in this pass are removed back to front, so the remaining indices stay
        // valid.
        if (nodes.Count!=aTn.Nodes.Count) {
          for (int i=aTn.Nodes.Count-1;i>=0;i--) {
            TreeNode tn = aTn.Nodes[i];
            if (!nodes.Contains(tn)) aTn.Nodes.RemoveAt(i);
          }
          hasChanged = true;
        }
        // Any insert or removal reveals and expands the parent, so the change is on screen.
        if (hasChanged) {
          aTn.EnsureVisible();
          aTn.Expand();
        }
        nodes.Clear();
      }
    }

    /// <summary>
    /// Index 0 is the empty diamond, 1 is the full diamond for components with non-structural
    /// children, and 2 or more is a type-dictionary image added on first use. TryGetValue resets i
    /// to 0 on a miss, so a dictionary without a loadable image falls back to 0 or 1.
    /// </summary>
    int GetImageIndex(Component aComp) {
      int i = 0; // "standard" zero-image
      if (aComp.TypeDict!=null) {
        if (!m_xmlImageTable.TryGetValue(aComp.TypeDict,out i)) {
          if (AddXmlImageToList(aComp.TypeDict)) {
            i = m_xmlImageTable[aComp.TypeDict];
          }
        }
      }
      if (i==0) {
        // if there are any children with visible Skeleton Nodes,
        // take the item with the expander
        if (aComp.HasNonStructuralChildren()) {
          i = 1;  // expander-state
        }
      }
      return i;
    }

    /// <summary>
    /// Pushes the selected node's component, or null when nothing is selected, into the global
    /// selection with this control as controller, and returns ReplaceCompColl's result.
    /// </summary>
    public bool SetGlobalSelectedComponents() {
      Component c = null;
      if (SelectedNode!=null) c = (Component)SelectedNode.Tag;
      return ProjHandler.Inst.SelectedComponents.ReplaceCompColl(c, this);
    }

    /// <summary>
    /// Does nothing when the component has no node.
    /// </summary>
    internal void SelectComponent(Component aComp, bool expand, bool doFocus) {
      TreeNode tn = FindNode(aComp);
      if (tn!=null) {
        if (expand&&!tn.IsExpanded) {
          tn.Expand();
        }
        tn.EnsureVisible();
        SelectedNode = tn;
        if (doFocus) {
          this.Focus();
        }
      }
    }
    #endregion model coupling

    #region font handling
    /// <summary>
    /// Reads the style from the current marked font, or from the theme default before one exists.
    /// Setting a different style rebuilds the font for every marked node.
    /// </summary>
    internal System.Drawing.FontStyle MarkedNodeFontStyle {
      get {
        if (m_fntMarkedNode==null) return CXUITheme.Fonts.MarkedNodeFontStyleStn;
        return m_fntMarkedNode.Style;
      }
      set {
        if (MarkedNodeFontStyle != value) SetMarkedNodeFontStyle(value);
      }
    }

    /// <summary>
    /// Every node still holding the old font gets the new one before the old font is disposed, so
    /// no node is left with a disposed font. Marked nodes are recognised by reference to the old
    /// font.
    /// </summary>
    void SetMarkedNodeFontStyle(System.Drawing.FontStyle aFontStyle) {
      Font oldFnt = m_fntMarkedNode;
      m_fntMarkedNode = CXFonts.GetFont(this.Font, aFontStyle);
      foreach (TreeNode subnode in Nodes) SetNewMarkedFont(subnode, oldFnt);
      if (oldFnt != null) oldFnt.Dispose();
    }

    void SetNewMarkedFont(TreeNode aNode, Font anOldMarkedFont) {
      if (aNode.NodeFont == anOldMarkedFont) SetNodeFont(aNode, m_fntMarkedNode);
      foreach (TreeNode subnode in aNode.Nodes) SetNewMarkedFont(subnode, anOldMarkedFont);
    }

    void SetNodeFont(TreeNode aTreeNode, Font aFont) {
      aTreeNode.NodeFont = aFont;
      // There is no NodeFontChanged event, so the OnFontChanged drawing is not happening
      // in form of a trick we just trigger a refreshing of nodes when we change the node font
      string s = aTreeNode.Text; aTreeNode.Text = ""; aTreeNode.Text = s;
    }
    #endregion font handling

    // Hack for Skeleton View in Code Editor
    void ScopeChanged(TreeNode aNode) {
      Component cmp = aNode.Tag as Component;
      ScopeChanged(cmp);
    }
    /// <summary>
    /// Points the application help at the component's element spec. A null component, or one
    /// without a type dictionary or spec, leaves the help topic unchanged.
    /// </summary>
    void ScopeChanged(Component aComp) {
      if (aComp != null) {
        if ((aComp != null) && (aComp.TypeDict != null) && (aComp.TypeDict.ElementSpec != null)) {
          XMLMemberHelp xmh = new XMLMemberHelp(aComp.TypeDict.ElementSpec);
          CXWinApplication.CurrentApplication.HelpManager.Topic = xmh;
        }
      }
    }

    /// <summary>
    /// Type images are synced first so the data-file nodes resynced below pick up new icons;
    /// nothing happens without a current project.
    /// </summary>
    void RefreshForSchemaChange(I_SchemaComponent aSchemaComp) {
      Project projectModel = ProjHandler.Inst.CurrentProject;
      if (projectModel != null) {
        BeginUpdate();
        SyncXmlImages(aSchemaComp);
        foreach (DataFile df in projectModel.GetDataFilesFor(aSchemaComp)) {
          RefreshDataFileNode(df);
        }
        EndUpdate();
      }
    }

    void RefreshDataFileNode(DataFile aDataFile) {
      TreeNode tnToUpdate = FindNode(aDataFile);
      if (tnToUpdate != null) SyncSubNodesWithModel(tnToUpdate);
    }

    #region Overrides
    /// <summary>
    /// Only the text area is painted: rect is narrowed to the measured text width so the highlight
    /// covers just the label. A hovered node that isn't selected gets the theme's styled fill. The
    /// selected node gets the theme highlight colors, and other nodes use the control's own colors.
    /// </summary>
    protected override void OnDrawNode(System.Windows.Forms.DrawTreeNodeEventArgs e) {

      Graphics g = e.Graphics;
      TreeNode node = e.Node;

      Font fnt = node.NodeFont;
      if (fnt == null) { // this works for MarkedNode as well, if we set nothing it stays.
        fnt = this.Font;
      }

      Rectangle rect = new Rectangle(e.Bounds.Location, e.Bounds.Size);
      Size sz = TextRenderer.MeasureText(g, node.Text, fnt);

      rect.Width = sz.Width;

      // quite some Code Duplication from PaintUtils!
      Color clrFore = Color.Empty;

      if (node != SelectedNode && (e.State & TreeNodeStates.Hot) != 0) {

        CXStyledBordered sb = CXUITheme.StyledElements.GenCtlSelected;

        Valrozo.CYREZA.Utils.CXPaintUtil.StyleFillRectangleBordered(g,
                sb.VisualStyle,
                rect,
                sb.Color, sb.Percentage,
                sb.BorderColor,
                sb.RoundedType, sb.RoundedIntens,
                sb.Angle);
        clrFore = sb.ForeColor;

      } else {

        Color backColor = Color.Empty;
        if (node == SelectedNode) {
          backColor = CXUITheme.Colors.Highlight.Value;
          clrFore = CXUITheme.Colors.HighlightText.Value;
        } else {
          backColor = this.BackColor;
          clrFore = this.ForeColor;
        }

        using (SolidBrush backBrush = new SolidBrush(backColor)) {
          g.FillRectangle(backBrush, rect);
        }

      }
      TextRenderer.DrawText(g, node.Text, fnt, rect, clrFore);
    }

    /// <summary>
    /// Recomputes the item height and rebuilds the marked font with its current style, so marked
    /// nodes follow the new base font.
    /// </summary>
    protected override void OnFontChanged(EventArgs e) {
      base.OnFontChanged(e);
      SetItemHeight();
      SetMarkedNodeFontStyle(MarkedNodeFontStyle);
    }

    protected override void OnGotFocus(EventArgs e) {
      base.OnGotFocus(e);
    }

    /// <summary>
    /// Clicking empty space shows help for this control type. A non-left button selects the node
    /// under the mouse before the base handler runs, so the context menu acts on the clicked node.
    /// Focus is taken afterwards.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs ea) {

      TreeNode tnUnderMouse = GetNodeAt(ea.X, ea.Y);
      if (tnUnderMouse == null) {
        CXWinApplication.CurrentApplication.HelpManager.setTypeHelp(GetType());
      } else {
        // Without this, selecting a node other than the current one will fire OnAfterSelect but the event INFO
        // is not valid (points still at the old node).
        // Execute the default behaviour of click but not start drag
        ScopeChanged(tnUnderMouse);
        if (ea.Button != MouseButtons.Left) tnUnderMouse.TreeView.SelectedNode = tnUnderMouse;
      }

      base.OnMouseDown(ea);

      if (!Focused) {
        Select();
      }
    }

    /// <summary>
    /// The global selection is replaced only while the tree has focus, so selection set from code
    /// while unfocused leaves it alone. Mouse clicks already set the help scope in OnMouseDown, so
    /// only keyboard moves set it here.
    /// </summary>
    protected override void OnAfterSelect(TreeViewEventArgs e) {
      base.OnAfterSelect(e);
      Component cmp = e.Node.Tag as Component;
      if (Focused) {
        SetGlobalSelectedComponents();
        // Hack: History
        if (e.Action == TreeViewAction.ByKeyboard) { // the tarage is otherwise killed during mouse down
          ScopeChanged(cmp);
        }
      }

    }

    /// <summary>
    /// Acts only on a leaf node and a single selected component with a design page. XPathDefFile
    /// and TransformDefFile start a process, and every other component opens in the editor.
    /// </summary>
    protected override void OnDoubleClick(EventArgs e) {
      base.OnDoubleClick(e);
      if ((SelectedNode != null) && SelectedNode.GetNodeCount(false) == 0) { // no child-nodes
        ComponentSelection lSel = ProjHandler.Inst.SelectedComponents;
        if (lSel.Count == 1) {
          if (lSel[0].HasDesPage) {
            Component cmp = lSel[0];
            if (cmp is XPathDefFile || cmp is TransformDefFile) {
              ProjHandler.Inst.StartProcessForCurrentSelection();
            } else {
              ProjHandler.Inst.EditSelectedObjects();
            }
          }
        }
      }
    }

    protected override void OnBeforeCollapse(TreeViewCancelEventArgs e) {
      // The root node can never be collapsed.
      if (Nodes.Count>0) if (e.Node==Nodes[0]) e.Cancel = true; // get rid of desk-node
      base.OnBeforeCollapse(e);
    }

    protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e) {
      // Edits are always cancelled, so node text only ever comes from component display names.
      e.CancelEdit = true;
      base.OnAfterLabelEdit(e);
    }

    protected override void OnBeforeLabelEdit(NodeLabelEditEventArgs e) {
      base.OnBeforeLabelEdit(e);
    }
    #endregion Overrides

    #region Event Handling
    /// <summary>
    /// A rename that changes the node text also scrolls to the node and selects it.
    /// </summary>
    void OnComponentDisplayNameChanged_projectModel(object sender, ComponentDisplayElementChangedEventArgs e) {
      Component cmp = e.Component;
      TreeNode tn = FindNode(cmp);
      if (tn != null) {
        if (tn.Text != cmp.DisplayName) {
          tn.Text = cmp.DisplayName;
          tn.EnsureVisible();
          SelectedNode = tn;
        }
      }
    }

    /// <summary>
    /// e.CompIndex counts all children, so it is converted to a node position by counting the
    /// structural siblings before it. Example: siblings [S1, N, S2] before index 3 give i = 2. When
    /// the component gets no node, a parent showing icon 0 switches to 1.
    /// </summary>
    void OnComponentAdded_projectModel(object sender, CompCollChangedEventArgs e) {
      // find the parent node (index stands for the structural index)
      TreeNode tnParent = FindNode(e.Component.Parent);
      if (tnParent!=null) {
        TreeNode tnNew = GetNewNode(e.Component);
        if (tnNew != null) {
          int i=0;
          for (int j=0;j<e.CompIndex;j++) {
            Component c = e.Component.Parent.L_Components[j];
            if (c.IsStructural) i++;
          }
          tnParent.Nodes.Insert(i, tnNew);
          if (e.Component.Dirty) SetNodeFont(tnNew, m_fntMarkedNode);
          AddAllSubNodes(tnNew, e.Component);
          tnNew.EnsureVisible();
          SelectedNode = tnNew;
        } else {
          if (tnParent.ImageIndex == 0) {
            tnParent.ImageIndex = 1;
            tnParent.SelectedImageIndex = 1;
          }
        }
      }
    }

    /// <summary>
    /// The parent of a removed node is revealed and expanded, and the selection is cleared only
    /// when the tree lacks focus. If the component had no node, its parent drops back from icon 1
    /// to 0 once it has no non-structural children left.
    /// </summary>
    void OnComponentRemoved_projectModel(object sender, CompCollChangedEventArgs e) {
      TreeNode tn = FindNode(e.Component);
      if (tn!=null) {
        tn.Parent.EnsureVisible();
        tn.Parent.Expand();
        if (tn == SelectedNode && !Focused) SelectedNode = null;
        tn.Remove();
      } else {   // Visual Expander Handling
        Component cmpDock = e.Component.Parent;
        if (cmpDock != null) {
          TreeNode tnDock = FindNode(cmpDock);
          if (tnDock != null) {
            if (tnDock.ImageIndex == 1 && !cmpDock.HasNonStructuralChildren()) { // Only have an expander when there are children
              tnDock.ImageIndex = 0;
              tnDock.SelectedImageIndex = 0;
            }
          }
        }
      }
    }

    void OnProjChanged_projHandler(object sender, ProjectChangedEventArgs ea) {
      SetProject(ea.OldProj, ea.NewProj);
    }
    void OnSchemaChanged_projHandler(object sender, SchemaChangedEventArgs pcea) {
      RefreshForSchemaChange(pcea.SchemaComponent);
    }

    /// <summary>
    /// A null node font makes OnDrawNode fall back to the control font.
    /// </summary>
    void OnCmpDirtyStateCha_projectModel(object sender, ComponentDirtyStateChangedEventArgs e) {
      TreeNode tn = FindNode(e.Component);
      if (tn != null) {
        // Dirty Flag changed
        if (e.Component.Dirty) SetNodeFont(tn, m_fntMarkedNode);
        else SetNodeFont(tn, null);
      }
    }

    // Event from System Properties that Icon-Style of the system changed.
    void OnIconStyleChanged_sysDesign(object sender, EventArgs e) {

      // Clearing Images drops the standard images too; IntImageList re-adds them on the next
      // access, and the full rebuild reassigns type-image slots from 2 upward. Without a current
      // project, nothing is cleared.
      Project projectModel = ProjHandler.Inst.CurrentProject;
      if (projectModel != null) {
        ImageList.Images.Clear();
        m_xmlImageTable.Clear();
        Nodes.Clear();
        RefreshFullApplView(projectModel);
      }
    }

    void UITheme_StandardAppFontChanged(object sender, EventArgs e) {
      SetContextMenuFont();
    }

    #endregion Event Handling
  }
}
