using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Valrozo.CYREZA.PropStore;
using Valrozo.Ctls.TWin;
using Valrozo.Ctls.DesPage.NoneTools;
using System.Runtime.CompilerServices;

namespace Valrozo.Ctls.DesPage
{
  /// <summary>
  /// ToolCollection is used by DesignWindow instances to handle toolbars as well
  /// as side-panels without exceeding the available space for TileWindowContent.
  /// It is also responsible for saving the state of the lastly visited DesPages.
  /// </summary>
  public class ToolCollection
      : System.Windows.Forms.ContainerControl
  {
    /// <summary>
    /// This is the separator char that is used if multiply page names are saved or loaded.
    /// </summary>
    private const char STN_PREFNAME_SEP = ';';
    #region ToolCollection STATIC DEFAULT CONST MEMBERS
    #endregion ToolCollection STATIC DEFAULT CONST MEMBERS

    #region BASE STATIC MEMBERS
    #endregion BASE STATIC MEMBERS

    #region ToolCollection STATIC MEMBERS
    #endregion ToolCollection STATIC MEMBERS

    #region ToolCollection STATIC METHODS
    #endregion ToolCollection STATIC METHODS

    #region ToolCollection INSTANCE MEMBERS
    /// <summary>
    /// Backing delegate for ActiveToolChangedEvent; add and remove are synchronized on this
    /// instance.
    /// </summary>
    private EventHandler ct = null;
    private Design desWin = null;
    private System.Collections.Hashtable m_typeToolDict;
    private Control m_emptyTool;
    private Control m_activeTool;
    private Dictionary<string, string> m_prefDict;
    private System.ComponentModel.Container components = null;

    #endregion ToolCollection INSTANCE MEMBERS

    #region ToolCollection INSTANCE EVENT DECLARATIONS
    public event EventHandler ActiveToolChangedEvent
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { ct += value; }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { ct -= value; }
    }
    #endregion

    #region ToolCollection INSTANCE METHODS

    #region PUBLIC METHODS

    /// <summary>
    /// Initialization of new ToolCollection
    /// </summary>
    /// <param name="aDesWin"></param>
    public ToolCollection(Design aDesWin)
      : base()
    {
      // The components container must exist before L_Init, because Dispose relies on it.
      InitializeComponent();
      // Set the value of the double-buffering style bits to true.
      this.SetStyle(System.Windows.Forms.ControlStyles.OptimizedDoubleBuffer, true);
      this.SetStyle(System.Windows.Forms.ControlStyles.UserPaint, true);
      this.SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint, true);
      this.SetStyle(System.Windows.Forms.ControlStyles.Selectable, false);

      desWin = aDesWin;
      L_Init();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing) {
        if (components != null) {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
    }

    private void L_Init()
    {
      this.Margin = new System.Windows.Forms.Padding(0);
      this.Padding = new System.Windows.Forms.Padding(0);
      // Maps a GenDesPage type to its single shared GenTool, so all pages of one type use the same
      // tool instance.
      m_typeToolDict = new System.Collections.Hashtable();
      m_prefDict = new Dictionary<string, string>();
      // The empty tool is the fallback shown when the current page has no tool; it starts as the
      // active tool and sets the initial size.
      m_emptyTool = this.getEmptyTool();
      m_emptyTool.Visible = true;
      this.Controls.Add(m_emptyTool);
      m_activeTool = m_emptyTool;
      this.Size = m_activeTool.Size;
    }

    /// <summary>
    /// Tool preferences are merged into m_prefDict rather than replacing it, so entries restored
    /// for page types not registered in this session are kept and written back.
    /// </summary>
    public virtual void SaveState(ArrayList al, ICXPropStorage propStore)
    {
      ArrayList myatts = new ArrayList(al);
      myatts.Add(Name);
      Dictionary<string, string> lDict = new Dictionary<string, string>();
      foreach (object obj in m_typeToolDict.Values) {
        GenTool gt_obj = obj as GenTool;
        if (gt_obj != null) {
          gt_obj.SaveState(lDict);
        }
      }
      foreach (KeyValuePair<string, string> lPair in lDict) {
        if (m_prefDict.ContainsKey(lPair.Key)) {
          m_prefDict[lPair.Key] = lPair.Value;
        } else {
          m_prefDict.Add(lPair.Key, lPair.Value);
        }
      }
      // Keys are joined with ';' into "PrefNames"; a key containing ';' would be split into two
      // names on restore.
      StringBuilder lSb = new StringBuilder();
      foreach (string str in m_prefDict.Keys) {
        if (lSb.Length > 0)
          lSb.Append(STN_PREFNAME_SEP);
        lSb.Append(str);
      }
      propStore.setPropertyValue(myatts, "PrefNames", lSb.ToString());
      myatts.Add("PrefsList");
      foreach (KeyValuePair<string, string> lPair in m_prefDict) {
        propStore.setPropertyValue(myatts, lPair.Key, lPair.Value);
      }
    }
    public virtual void RestoreState(ArrayList al, ICXPropStorage propStore)
    {
      ArrayList myatts = new ArrayList(al);
      myatts.Add(Name);

      // A missing "PrefNames" entry yields "", which splits into one empty name and is skipped, so
      // nothing is restored.
      string str = propStore.getPropertyValue(myatts, "PrefNames", "");

      myatts.Add("PrefsList");
      foreach (string lName in str.Split(STN_PREFNAME_SEP)) {
        if (!string.IsNullOrEmpty(lName)) {
          // Entries already present are kept, so calling RestoreState twice does not overwrite
          // in-memory values.
          if (!m_prefDict.ContainsKey(lName)) {
            string lValue = propStore.getPropertyValue(myatts, lName, "");
            m_prefDict.Add(lName, lValue);
          }
        }
      }
    }
    #endregion PUBLIC METHODS

    #region INTERNAL METHODS
    /// <summary>
    /// Gets a reference to the active GenTool instance of this collection.
    /// </summary>
    public GenTool ActiveTool
    {
      get {
        // Throws InvalidCastException if a subclass supplies an empty tool that is not a GenTool.
        return (GenTool)m_activeTool;
      }
    }
    /// <summary>
    /// Gets a reference to the empty GenTool instance of this collection.
    /// </summary>
    internal GenTool EmptyTool
    {
      get {
        return (GenTool)m_emptyTool;
      }
    }
    #endregion INTERNAL METHODS

    #region PROTECTED METHODS
    /// <summary>
    /// Gets a reference to the <see cref="Design">DesignWindow</see>
    /// this ToolCollection belongs to.
    /// </summary>
    protected Design DesignWindow
    {
      get {
        return desWin;
      }
    }
    /// <summary>
    /// Registers the GenTool associated with <code>aDesPage</code> using the method
    /// GetGenToolType(). Register <code>aDesPage</code> with
    /// the associated GenTool and register the GenTool with <code>aDesPage</code>
    /// using the corresponding 'register' methods.
    /// </summary>
    /// <param name="aDesPage">A Reference to the DesPage to register an associated GenTool for.</param>
    public void register(GenDesPage aDesPage)
    {
      Type desPageType = aDesPage.GetType();
      GenTool toolForDesPage = (GenTool)m_typeToolDict[desPageType];
      if (toolForDesPage == null) {

        Type toolType = this.GetGenToolType(aDesPage);

        if (toolType != null) {
          // The tool type must have a public constructor taking a Design argument, or
          // CreateInstance throws.
          toolForDesPage = (GenTool)Activator.CreateInstance(toolType, new object[] { desWin });
          if (toolForDesPage != null) {
            toolForDesPage.PageTypeName = desPageType.Name;
            m_typeToolDict.Add(desPageType, toolForDesPage);
            toolForDesPage.RestoreState(m_prefDict);
          }
        }
      }

      // there are GenDesPages that don't have reference to a special tool (any more).
      // we don't try to register any tool for those pages.
      if (toolForDesPage != null) {

        // Page and tool are linked in both directions; unregister undoes both links.
        aDesPage.register(toolForDesPage);
        toolForDesPage.register(aDesPage);

        // The tool is shared by every page of its type, so it is added to Controls and gets its
        // SizeChanged handler only the first time.
        if (!this.Controls.Contains(toolForDesPage)) {

          // add GenTool instance to the ToolCollection
          this.Controls.Add(toolForDesPage);

          // add an event handler for our new control to track its size
          toolForDesPage.SizeChanged += new EventHandler(OnSizeChanged_GenTool);

        }
      }
    }

    /// <summary>
    /// Unregisters the GenTool associated with <code>aDesPage</code>. Retrieve the associated Tool
    /// from this ToolCollection instance's type/tool Hashtable. 
    /// </summary>
    /// <param name="aDesPage">The DesPage to unregister the associated GenTool for.</param>
    public void unregister(GenDesPage aDesPage)
    {
      GenTool toolForDesPage = (GenTool)m_typeToolDict[aDesPage.GetType()];
      if (toolForDesPage != null) {
        aDesPage.unregister(toolForDesPage);
        toolForDesPage.unregister(aDesPage);
      }
    }
    /// <summary>
    /// Synchronize w/ accossiated GenTool.
    /// </summary>
    /// <see cref="GenDesPage.synchronize"/>    
    public void synchronizeWith(GenDesPage aDesPage)
    {
      GenTool toolForDesPage = null;
      if (aDesPage != null)
        toolForDesPage = (GenTool)m_typeToolDict[aDesPage.GetType()];
      if (toolForDesPage != null) {
        aDesPage.synchronize(toolForDesPage);

        // if the GenTool we just got has changed,
        if (toolForDesPage != m_activeTool) {

          // The new tool is shown before the old one is hidden, so the panel is never left with no
          // visible tool.
          toolForDesPage.Visible = true;
          m_activeTool.Visible = false;

          m_activeTool = toolForDesPage;
          this.Size = m_activeTool.Size;
          // Makes the empty tool as tall as the collection, so switching back to it later keeps
          // the panel height.
          m_emptyTool.Height = this.Height; // empty tool height hack
          // we notify our ActiveToolChangedEvent listeners that indeed the active Tool has changed.
          OnActiveToolChangedEvent();
        }

      } else {

        // if the GenTool we just got has changed,
        if (m_emptyTool != m_activeTool) {

          m_emptyTool.Visible = true;
          m_activeTool.Visible = false;

          // The collection size is left unchanged when falling back to the empty tool.
          m_activeTool = m_emptyTool;

          // we notify our ActiveToolChangedEvent listeners that indeed the active Tool has changed.
          this.OnActiveToolChangedEvent();
        }
      }
    }

    /// <summary>
    /// Returning null means pages get no tool; subclasses override this to supply a tool type.
    /// </summary>
    protected virtual Type GetGenToolType(GenDesPage aDesPage)
    {
      return null;
    }

    protected virtual Control getEmptyTool()
    {
      Panel lRes = new Panel();
      lRes.Size = new Size(10, 10);
      return lRes;
    }
    #endregion

    #region PRIVATE METHODS
    /// <summary>
    /// Only the active tool's size drives the collection size; hidden tools may resize without
    /// effect.
    /// </summary>
    private void OnSizeChanged_GenTool(object sender, EventArgs e)
    {
      if (sender == m_activeTool)
        this.Size = m_activeTool.Size;
    }

    private void OnActiveToolChangedEvent()
    {
      if (ct != null) { ct(this, EventArgs.Empty); }
    }
    #endregion PRIVATE METHODS
    #endregion ToolCollection INSTANCE METHODS
  }
}
