/*
 * Edits a globalization ID cell in a table and rejects an ID that another entry already uses.
 * StopEditing wraps the base commit in a memento recording on the current project, with a
 * description naming the old and new text. InnerGetCellValue checks for duplicates against either
 * a GlobalizeTableModel or, in a property table, the other DictEntry components of the same
 * dictionary file. It throws StnException before the base reads the value.
 */
using System;
using Valrozo.TypeLib.XML.TypeEditor;
using Valrozo.Model.Globalization;
using Valrozo.Exc;
using Valrozo.CYREZA;

namespace Valrozo.Ctls.Globalization.Editor
{
    /// <summary>
    /// A cell editor for the globalization id.
    /// </summary>
    public class GlobalizeIDEditor : DefaultEditor
    {
        System.ComponentModel.IContainer components = null;

        //--- construction/distruction ----------------------
        #region construction/distruction

        /// <summary>
        /// Constructor.
        /// </summary>
        public GlobalizeIDEditor(Type aReferredType) : base(aReferredType)
        {
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Do some application specific disposing work.
        /// </summary>
        public override void L_Dispose()
        {
            // The L_IsDisposed guard keeps the base disposing work from running a second time.
            if (!this.L_IsDisposed)
            {
                base.L_Dispose();
            }
        }
        #endregion construction/distruction

        //--- base overrides ---------------------------------------
        public override bool StopEditing() 
        {
            // A current project must exist. Recording starts before the base commit, so the change
            // made by base.StopEditing falls inside it.
            Model.Project aCurrProj = Valrozo.Main.ProjHandler.Inst.CurrentProject;
            aCurrProj.MementoHolder.StartRecording(this); 
            // If the base throws, for example because the ID already exists, StopRecording is
            // still reached.
            bool flag = false;
            try {
                flag = base.StopEditing();
            } finally {
			string strDesc = Valrozo.CYREZA.CXResMan.RM.GetString("msgDPGlobEditDictIDCha");
			// The description uses OldCellValue and the editing control's text, so it names the
			// attempted ID even when the commit failed.
			strDesc = string.Format(strDesc, this.OldCellValue, this.EditingControl.Text);
			aCurrProj.MementoHolder.StopRecording(this, strDesc ); 
            }
            return flag;
        }

        protected override object InnerGetCellValue() 
        {
            // Check whether key already exists:
            bool bKeyAlreadyExists = false;
            GlobalizeTableModel refGlobModel = this.TableView.TableModel as GlobalizeTableModel;
            if (refGlobModel != null) {
                int nIndexOfKey = refGlobModel.GetRowIndex(this.EditingControl.Text);
                // A match on CurrRow is the row being edited, so keeping the same ID is not a
                // duplicate; a negative index means no row has that ID.
                bKeyAlreadyExists = nIndexOfKey >= 0 && nIndexOfKey != this.CurrRow;
            } else {
                Ctls.Property.MemberSpecTableModel refPropGlobModel = this.TableView.TableModel as Ctls.Property.MemberSpecTableModel;
                if (refPropGlobModel != null) {
                    DictEntry refCurrComponent = refPropGlobModel.CurrentComponent as DictEntry;
                    if (refCurrComponent != null) {
                        string strEditingControlText = this.EditingControl.Text;
                        foreach (Model.Component comp in refCurrComponent.DictFile.L_Components) {
                            DictEntry refDictEntryComp = comp as DictEntry;
                            // The entry being edited is skipped, and the others are compared by
                            // exact, case-sensitive ID.
                            if (refDictEntryComp != null &&
                                refDictEntryComp != refCurrComponent &&
                                (refDictEntryComp.ID == strEditingControlText || 
                                (refDictEntryComp.ID != null && refDictEntryComp.ID.Equals(strEditingControlText))))
                            {
                                bKeyAlreadyExists = true;
                                break;
                            }
                        }
                    }
                }
            }

            if (bKeyAlreadyExists) {
                string hint;
                string message = CXResMan.RM.GetString("msgErrGlobEditIDExists");
                hint = CXResMan.RM.GetString("msgErrGlobEditIDExistsHnt");
                hint = String.Format(hint, this.EditingControl.Text);
                // Throwing here stops the base from reading the cell value; the hint names the
                // rejected ID.
                throw new StnException(message, hint, null);
            }
            return base.InnerGetCellValue();
        }
    }
}
