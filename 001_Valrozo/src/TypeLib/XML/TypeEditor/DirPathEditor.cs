/*
 * Path editor for directories: its dialog button opens a folder browser, and typed text is checked
 * as a path name before the base validation runs. The starting folder is the current text resolved
 * against the project path, or else the directory last chosen in any instance, or else the project
 * path itself. A confirmed choice is written back as the value and remembered in the static
 * TMP_LASTOPENDIRNAME for the next time.
 */
using System;

using Valrozo.CYREZA;
using Valrozo.CYREZA.IO;
using Valrozo.CYREZA.Theme;
using Main = Valrozo.Main;
using CXTableView = Valrozo.CYREZA.Ctls.Table.UI.CXTableView;
using CXEditingStartArgument = Valrozo.CYREZA.Ctls.Table.UI.Editor.CXEditingStartArgument;

using System.IO;
using System.Windows.Forms;

using Forms = System.Windows.Forms;
using Drawing = System.Drawing;

namespace Valrozo.TypeLib.XML.TypeEditor {

    public class DirPathEditor : CxPathEditor {

        /// <summary>
        /// Shared by all instances for the lifetime of the process; holds the full name of the
        /// directory chosen last.
        /// </summary>
        internal static string TMP_LASTOPENDIRNAME = null ;

        private System.ComponentModel.IContainer components = null;

        public DirPathEditor(Type aReferredType) : base(aReferredType) {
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

        // ***** CxFileEditor members **********************************

        public override bool IsValidInput() {
            // Returns false, after showing the exception's message, when the path check throws
            // CXStnException. The base validation runs only if the check passes, and empty text
            // skips the check entirely.
            bool valid = false;
            try {
                string _pathName = this.EditingControl.Text;
                if ( !string.IsNullOrEmpty( _pathName ) ) CXIOUtils.CheckPathName( _pathName, true );                 
                valid = base.IsValidInput();
            } catch ( CXStnException _iEx ) {
                ShowInputErrorMessageBox( _iEx );
            }

            return valid;
        }

        protected override void ShowEditorWindow( bool initByMouse ) {
        
            // ManualStopping stays true while the modal dialog is open and is reset right after it
            // closes.
            this.ManualStopping = true;

            FolderBrowserDialog _lFolderBrowserDialog = new FolderBrowserDialog();
            
            string fullPathName = this.FullPathName;
            
            if ( fullPathName == null || fullPathName.Length == 0 ) {
                fullPathName = TMP_LASTOPENDIRNAME;
                if ( fullPathName == null || fullPathName.Length == 0 ) {
                    _lFolderBrowserDialog.SelectedPath = Main.ProjHandler.Inst.ProjectPath;
                } else {
                    _lFolderBrowserDialog.SelectedPath = fullPathName ;
                }
            } else {
                _lFolderBrowserDialog.SelectedPath = "";
                try {
                    // Constructing DirectoryInfo throws for malformed paths, so this only tests
                    // the combined path, and the directory need not exist. On failure the last
                    // chosen directory is used instead.
                    DirectoryInfo _lOpenDir = new DirectoryInfo( fullPathName );
                    _lFolderBrowserDialog.SelectedPath = fullPathName ;
                } catch ( Exception ex ) {
                    _lFolderBrowserDialog.SelectedPath = TMP_LASTOPENDIRNAME;
                    CXWAUtil.L_Ignore( ex );
                }
            }

            DialogResult dlgRes = _lFolderBrowserDialog.ShowDialog( CXWinApplication.CurrentApplication.StartWindow );
            this.ManualStopping = false;
            if ( dlgRes == Forms.DialogResult.OK ) {
                // The selection becomes the value even if remembering it fails;
                // TMP_LASTOPENDIRNAME stores the normalized full name.
                string selectedFile = _lFolderBrowserDialog.SelectedPath;
                try {
                    DirectoryInfo _lOpenedDir = new DirectoryInfo( selectedFile );
                    TMP_LASTOPENDIRNAME = _lOpenedDir.FullName;
                } catch ( Exception ex ) {
                    CXWAUtil.L_Ignore( ex );
                }

                this.SetValueString( selectedFile );
            }
            _lFolderBrowserDialog.Dispose();
        }

        private string FullPathName {
            get {
                // Non-empty text is combined with the project path through CXIOUtils.CombinePaths.
                // Null or empty text is returned as it is, which ShowEditorWindow treats as having
                // no current path.
                string _pathName = EditingControl.Text;
                if ( !string.IsNullOrEmpty( _pathName ) ) {
                    _pathName = CXIOUtils.CombinePaths( Main.ProjHandler.Inst.ProjectPath, _pathName );
                }
                return _pathName ;
            }
        }
    }
}
