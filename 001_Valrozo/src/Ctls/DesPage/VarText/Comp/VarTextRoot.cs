/*
 * Serves as the root of a tree of variable-text controls built from a VariableTextFile. It creates
 * a WinForms Panel the first time one is needed and arranges its child controls to fit a given
 * width. It reads and writes child values through string dictionaries. Child value changes reach
 * the base class's FireValueChanged override, which republishes them as ControlValueChangedEvent.
 * Text falls back in layers: the filled text uses the variable text, and the variable text uses
 * the component's TextData.
 */
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using Valrozo.Model.Text;
using Valrozo.CYREZA.XML;

namespace Valrozo.Ctls.DesPage.VarText.Comp {

  public class VarTextRoot : VarTextControl, ICXExecController {
    public event ControlValueChangedEventHandler ControlValueChangedEvent;

    private VariableTextFile m_varTextComp;
    private Control          m_winParent;
    private Panel            m_panel;
    private VarAlignment     m_align;
    private int              m_currWidth;
    private string           m_varText;
    private string           m_filledVarText;

    /// <summary>
    /// The base receives the fixed ID "cxvtctlroot" and an empty string.
    /// </summary>
    public VarTextRoot( VariableTextFile aVarTxtComp ): base( "cxvtctlroot", "" ) {
      L_Init( aVarTxtComp );
    }

    /// <summary>
    /// Clear disposes the child controls before the panel is detached from its parent and then
    /// disposed.
    /// </summary>
    public override void L_Dispose() {
      Clear();
      if(m_winParent != null) {
        m_winParent.Controls.Remove(m_panel);
        m_winParent = null;
      }
      if(m_panel != null) {
        m_panel.Dispose();
        m_panel = null;
      }
      m_varTextComp = null;
    }

    /// <summary>
    /// Once both fields are null, VarText returns the component's TextData again and FilledVarText
    /// returns VarText.
    /// </summary>
    public void Clear() {
      DisposeSubControls();
      m_varText = null;
      m_filledVarText = null;
    }

    private void L_Init( VariableTextFile aVarTxtComp ) {
      m_varTextComp = aVarTxtComp;
      m_varText = aVarTxtComp.TextData;
      m_align = m_varTextComp.InputPanelAlign;
      // Layout starts at STN_MAXWIDTH until SetLayout supplies a different width.
      m_currWidth = STN_MAXWIDTH;
    }

    private void BuildPanel() {
      m_panel = new Panel();
      // The height of 50 is only a starting value, because AdjustPanelAndContent replaces it with
      // the arranged height.
      m_panel.Size = new Size(m_currWidth, 50);
      FillPanel();
      AdjustPanelAndContent();
    }

    private void FillPanel() {
      BuildWinControl();
    }

    protected override VarTextRoot VarRoot {
      get {
        return this;
      }
    }

    internal override Control WinContainer {
      get {
        return m_panel;
      }
    }

    public bool HasVariables {
      get {
        return VarTxtControls.Count > 0;
      }
    }

    public int Width {
      get {
        return m_currWidth;
      }
    }

    public string GetVariableValue( string aCompID ) {
      return GetValue( aCompID );
    }

    /// <summary>
    /// The first read builds and arranges the panel, so callers never receive null while the object
    /// is alive.
    /// </summary>
    public Panel VarPanel {
      get {
        if(m_panel == null) {
          BuildPanel();
        }
        return m_panel;
      }
    }

    public string VarText {
      get {
        return m_varText is null? m_varTextComp.TextData: m_varText;
      }
    }

    public string FilledVarText {
      get {
        return m_filledVarText is null? VarText: m_filledVarText;
      }
    }

    public override VarAlignment Alignment {
      get {
        return m_align;
      }
    }

    public bool SetFocus() {
      return SetInnerFocus();
    }

    /// <summary>
    /// Suppose the width is 400 and aWidth is 300. Then VarPanel.Width builds the panel if it is
    /// missing, and because m_panel is then set, AdjustPanelAndContent rearranges it at 300. If the
    /// width is unchanged and forceAdjust is false, nothing happens.
    /// </summary>
    public void SetLayout( int aWidth, bool forceAdjust ) {
      bool doRearrange = false;
      // check Width
      if(m_currWidth != aWidth) {
        m_currWidth = aWidth;
        VarPanel.Width = m_currWidth;
        doRearrange = true;
      }
      if(doRearrange || forceAdjust) {
        if(m_panel == null) {
          BuildPanel();
        } else {
          AdjustPanelAndContent();
        }
      }
    }

    public List<string[]> GetActiveLabelValueList( bool translated ) {
      var aList = new List<string[]>();
      GetActiveLabelValueList( aList, translated );
      return aList;
    }

    internal Dictionary<string, string> GetValueDictionary() {
      Dictionary<string, string> aDict = new Dictionary<string, string>();
      CollectAllValues( aDict );
      return aDict;
    }

    /// <summary>
    /// Null values are skipped. A failed SetValue makes the result false but does not stop the
    /// remaining entries from being set, and an empty dictionary returns true.
    /// </summary>
    internal bool SetValues( Dictionary<string, string> aDict ) {
      bool answ = true;
      bool res;
      foreach(var kvp in aDict) {
        if(kvp.Value != null) {
          res = SetValue( kvp.Key, kvp.Value );
          if(!res) {
            answ = false;
          }
        }
      }
      return answ;
    }

    /// <summary>
    /// Reading VarPanel builds the panel if needed, and the parent is remembered so L_Dispose can
    /// remove the panel from it.
    /// </summary>
    internal void AddToControl( Control aCtl ) {
      m_winParent = aCtl;
      m_winParent.Controls.Add(VarPanel);
    }

    /// <summary>
    /// The root holds no value of its own; values live in the child controls.
    /// </summary>
    protected override bool HasValue {
      get {
        return false;
      }
    }

    internal void SetFilledVarText( string aText ) {
      m_filledVarText = aText;
    }

    protected override bool IsHorizontalAlignment {
      get {
        return m_align == VarAlignment.Left || m_align == VarAlignment.Bottom;
      }
    }

    internal int GetMinWidth() {
      return GetTotalMinWidth();
    }

    /// <summary>
    /// Layout is suspended so the child moves are applied together on ResumeLayout(true). Only the
    /// height follows the arranged area, and the width stays as set.
    /// </summary>
    private void AdjustPanelAndContent() {
      m_panel.SuspendLayout();
      Rectangle total = ArrangeCtls( m_panel.ClientRectangle );
      m_panel.Height = total.Height;
      m_panel.ResumeLayout( true );
    }

    protected override void FireValueChanged( string aVarControlID, string aValue ) {
      ControlValueChangedEventArgs e = new ControlValueChangedEventArgs( aVarControlID, aValue );
      if(ControlValueChangedEvent != null) {
        ControlValueChangedEvent( this, e );
      }
    }

  }//end class VarTextRoot
}
