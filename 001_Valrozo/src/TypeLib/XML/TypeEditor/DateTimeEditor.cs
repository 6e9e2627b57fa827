/*
 * Edits date and time cell values through a drop-down CXTimeEditor opened from a combo button. The
 * drop-down form is built once and kept in a static field, so every instance shares it.
 * PrepareDropDownWindow gives the time editor this instance's mode and the cell's current value
 * before it is shown. PerformValueAccepted formats the chosen value for the current culture
 * according to the mode, writes it back with SetValueString and hides the drop-down.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Ctls.Menu;
using Valrozo.CYREZA.Ctls.TimeEditor;
using Valrozo.CYREZA.Form;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.XML;

using Valrozo.TypeLib.XML.Renderer;

namespace Valrozo.TypeLib.XML.TypeEditor {
  /**
    * <p>Provides a editor for the GMT+0 (UTC) time zone. This editor is a bit limited in terms of range and 
    * presentation. Nevertheless it serves as an intuitive user entry.</p>
    */
  public class DateTimeEditor : DefaultEditor {
    #region Properties
    /// <summary>
    /// Shared by all instances; it stays null until the first drop-down request succeeds.
    /// </summary>
    private static CXSubForm sm_sfDateTimeEditor;
    
    /// <summary>
    /// Selects both the time editor's mode and the string format written back on accept.
    /// </summary>
    private CXTimeEditor.TimeEditMode m_dtEditMode;
    #endregion

    #region Constructor section ---------------------------------

    /**
      * <p>Default constructor.</p>
      */
    public DateTimeEditor(System.Type aReferredType) : base(aReferredType) {
      L_Init();
    }

    private System.ComponentModel.IContainer components = null;
    
    protected override void Dispose( bool disposing ) {
      if( disposing ) {
        if(components != null) {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }    

    public override void L_Dispose() {
      if (!L_IsDisposed) {
        base.L_Dispose();
      }
    }

    private void L_Init() {
      // New editors start in full date-and-time mode.
      m_dtEditMode  = CXTimeEditor.TimeEditMode.DateTime;
      
      // This container is the one released in Dispose(true).
      this.components = new System.ComponentModel.Container();
    }
    #endregion --------------------------------------------------

    #region ICxDataEditor Member
    
    public override void PerformValueAccepted() {
      // If the drop-down holds something other than a CXTimeEditor, nothing is written and the
      // drop-down stays open.
      CXTimeEditor timeEditor = DropDownWindow.MainControl as CXTimeEditor;

      if (timeEditor != null) {
        String dtStrRes = null;
        // A mode outside these three cases leaves dtStrRes null, and null is what gets passed to
        // SetValueString.
        switch (m_dtEditMode) {
          case CXTimeEditor.TimeEditMode.DateTime:
            dtStrRes = CXDateTime.FormatDateTimeForCurrCulture(timeEditor.CurrentDateTime);
          break;
          case CXTimeEditor.TimeEditMode.Date:
            dtStrRes = CXDateTime.FormatDateForCurrCulture(timeEditor.CurrentDateTime);
          break;
          case CXTimeEditor.TimeEditMode.Time:
            dtStrRes = CXDateTime.FormatTimeForCurrCulture(timeEditor.CurrentDateTime);
          break;
        }
        
        SetValueString(dtStrRes);
        // The value is stored first and the drop-down is hidden afterwards.
        DropDownWindow.L_Hide();
      }
    }
    #endregion 

    #region Common methods ...................................

    /**
      * <p>Changes the behaviour of this editor. Following modes are allowed :</p>
      * <ul>
      *   <li>DateTime - Editor for the complete date time format,</li>
      *   <li>Date - Editor for the date without a time information, and</li>
      *   <li>Time - Editor for the time allways on the current day.</li>
      * </ul>
      */
    public CXTimeEditor.TimeEditMode EditMode {
      get { 
        return m_dtEditMode;
      }
      set {
        // Only stores the mode; it takes effect at the next PrepareDropDownWindow and the next
        // accept.
        m_dtEditMode = value;
      }
    }
    #endregion .............................. Common methods

    #region IDefaultEditor Member
    
    protected override CXSubForm GetDropDownSubForm() {
      if (sm_sfDateTimeEditor == null) {
        System.Windows.Forms.Form startWindow = CXWinApplication.CurrentApplication.StartWindow;
        // Shows a wait cursor on the start window while the shared form is built. The finally
        // block restores it even if building throws; in that case the static field stays null and
        // the next call tries again.
        startWindow.Cursor = Cursors.WaitCursor;
        
        try {
          CXSubForm sf = new CXSubForm();
          // These settings are made once on the shared form, so they apply to every editor
          // instance that uses it.
          sf.DisposeRestricted = true;

          CXTimeEditor timeEdit = new CXTimeEditor();
          sf.MainControl = timeEdit;
          sf.OnlyHideForm = true;

          sf.AcceptKeysActive = true;
          sm_sfDateTimeEditor = sf;
        } 
       finally {
          startWindow.Cursor = Cursors.Default;
        }
      }
      // Every later call returns the same form instance.
      return sm_sfDateTimeEditor;
    }
    
    protected override EditButtonType GetButtonType() {
      return EditButtonType.Combo;
    }
    
    /**
      * <p>Initializes current selection of next subform usage.</p>
      */
    protected override void PrepareDropDownWindow() {
      CXTimeEditor timeEdit = DropDownWindow.MainControl as CXTimeEditor;
      if (timeEdit != null) {
        // The mode is set again each time because the shared form may last have been used by an
        // editor with a different mode.
        timeEdit.EditMode = m_dtEditMode;

        // Reads the raw model value of the current cell. Null or any non-DateTime value, such as a
        // string, makes the editor start from the current date and time.
        Object dtObj = TableView.TableModel.l_getValue(CurrRow, CurrColumn);
        if (dtObj == null || !(dtObj is DateTime)) 
          timeEdit.StartWithDateTimeNow();
        else timeEdit.CurrentDateTime = (DateTime)dtObj; 
      }
    }
    #endregion
  }
}
