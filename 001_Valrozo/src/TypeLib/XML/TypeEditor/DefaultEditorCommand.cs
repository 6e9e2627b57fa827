using System;
using System.ComponentModel;
using System.Windows.Forms;

using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Ctls.Menu;
using Valrozo.CYREZA.Utils;

namespace Valrozo.TypeLib.XML.TypeEditor {
  /// <summary>
  /// Konkreter Befehl im Kontext zu DefEditor.
  /// </summary>
  public class DefaultEditorCommand : CXGenericCommand {
    /// <summary>
    /// The command keeps a reference back to the editor so that perform can write its text into
    /// that editor.
    /// </summary>
    public DefaultEditorCommand(DefaultEditor anEditor, String aValueString) {
      L_Init();

      m_editor    = anEditor;
      // The command text is both the menu label and the value written into the editor cell.
      Text        = aValueString;    
    }
    
    public override void L_Dispose() {
      if (!L_IsDisposed) {
        // Clearing the editor reference breaks the link between command and editor; calling
        // perform after this would fail.
        m_editor = null;
        
        base.L_Dispose();
      }
    }
    
    private void L_Init() {
      this.Name        = "cmdDefEditor";
      this.ForToolbar  = false;
    }
    
    public override void perform() {
      // Selecting the menu entry just copies its label text into the editor; the text is not
      // validated here.
      m_editor.SetValueString(this.Text);
    }
    
    #region TypeEditor Property

    public DefaultEditor TypeEditor {
      get {return m_editor;}
    }
    #endregion TypeEditor Property

    #region Common methods ...................................
    /**
      * <p>Ein Typ-Editor wird durch die Verwendung des Konstruktor {@link #DefaultEditorCommand(DefaultEditor, String)} automatisch gesetzt. Wird 
      * aTypeEditor hierüber auf null gesetzt, so wird dieser Befehl durch GC aus dem Speicher entfernt.<p>
      * 
      * @param aTypeEditor Der Typ-Editor.
      */
    internal void SetTypeEditor(DefaultEditor aTypeEditor) {
      m_editor = aTypeEditor;
    }
    #endregion .............................. Common methods

    #region Class specific data .............................

    private DefaultEditor m_editor;
    #endregion ......................... Class specific data
  }
}
