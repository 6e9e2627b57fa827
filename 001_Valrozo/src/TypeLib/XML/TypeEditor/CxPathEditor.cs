/*
 * Cell editor for path values that shows paths in the current project's abbreviated form and
 * writes them back in full form, unless the edited row is a PathAliasCmp. L_Prepare decides for
 * each row whether to abbreviate. InnerGetCellValue shortens the value read from the cell, and
 * SetCellValue expands the edited text through the overridable GetFullPathString before placing
 * it. With no current project, a null value or an enumeration group, the base behaviour is used
 * unchanged.
 */
namespace Valrozo.TypeLib.XML.TypeEditor {
    using System;

    using Valrozo.CYREZA.Ctls.Table.UI;
    using Valrozo.CYREZA.Ctls.Table.UI.Editor;
    using Valrozo.CYREZA.IO;
    using Valrozo.CYREZA.Theme;
    using Valrozo.Model;
    using Valrozo.Main;
    using Valrozo.Model.Alias;
    using Valrozo.TypeLib.XML.Renderer;

    public class CxPathEditor : DefaultEditor {

        private bool m_doPathAbbreviation;

        private System.ComponentModel.IContainer components = null;

        public CxPathEditor(Type aReferredType) : base(aReferredType) {
            L_Init();
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose() ;
                }
            }
            base.Dispose(disposing);
        }

        public override void L_Dispose() {
            if (!L_IsDisposed) {
                base.L_Dispose() ;
            }
        }

        private void L_Init() {
            components = new System.ComponentModel.Container();
        }

        // ***** CXTableCellEditor Member *********************************

        protected override EditButtonType GetButtonType() {
            // The editor offers a dialog-style button; DirPathEditor supplies the window for it
            // through ShowEditorWindow.
            return EditButtonType.Dialog ;
        }
        
        protected override object InnerGetCellValue() {
            object buf = base.InnerGetCellValue();
            
            // Abbreviation happens only for non-null values outside enumeration groups while a
            // project is open; in every other case the base value is returned untouched.
            if ( m_doPathAbbreviation ) {
                Project _lProj = ProjHandler.Inst.CurrentProject;
                if ( ( _lProj != null ) && ( buf != null ) && ( !HasEnumerationGroup ) ) {
                    string abbreviedValue = buf as string;
                    buf = _lProj.GetAbbreviatedPathString( abbreviedValue );
                }
            }

            return buf;
        }

        protected override void SetCellValue(object aValue ) {
            if ( m_doPathAbbreviation ) {
                Project _lProj = ProjHandler.Inst.CurrentProject; ;
                if ( ( _lProj == null ) || HasEnumerationGroup || ( aValue == null ) ) {
                    base.SetCellValue( aValue );
                } else {
                    string abbreviatedValue = aValue as string;
                    // The abbreviated text is expanded back to a full path and placed without
                    // triggering auto-fill.
                    abbreviatedValue = GetFullPathString( _lProj, abbreviatedValue );
                    SetTextWithoutAutoFill( abbreviatedValue );
                }
            } else {
                base.SetCellValue( aValue );
            }
        }

        /// <summary>
        /// Hook for changing how a path is expanded; by default the project does the expansion.
        /// </summary>
        protected virtual string GetFullPathString( Project aProject, string aPath ) {
            return aProject.GetFullPathString( aPath );
        }


        public override void L_Prepare(CXTableView aTableView, int aRowIndex, int aColumnIndex, CXEditingStartArgument aStartArg) {
            
            PathAliasCmp pathAlias = aTableView.L_GetRowObject(aRowIndex) as PathAliasCmp;

            // Alias rows keep their paths as written and every other row is abbreviated. The flag
            // is recomputed on each call, before base preparation, because the editor is reused
            // for different rows.
            m_doPathAbbreviation = ( pathAlias == null );

            base.L_Prepare(aTableView, aRowIndex, aColumnIndex, aStartArg);
        }
    }
}
