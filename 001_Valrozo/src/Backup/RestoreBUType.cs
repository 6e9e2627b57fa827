using System;
using System.Text;
using System.Windows.Forms;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Dialog.MessageBox;

namespace Valrozo.Backup {
    /// <summary>
    /// This class identifies the type of a backup and is used in restore procedure.
    /// </summary>
    public class RestoreBUType {
        #region fields
        /// <summary>
        /// The type of backups
        /// </summary>
        public enum BUType : int { Main = 0, AddOn = 1, Manual = 2, All = 3, Other = 4 }

        /// <summary>
        /// Set once in the constructor, so the label never changes after creation.
        /// </summary>
        private BUType m_buType;
        private string m_buTypeName;
        #endregion fields

        #region methods
        public RestoreBUType(BUType aBUType) {
            m_buType = aBUType;
            L_Init();
        }

        private void L_Init() {
            String resId = null;
            // Every enum value has its own resource ID. A cast value outside 0..4 leaves resId
            // null.
            switch (m_buType) {
                case BUType.Main: resId = "dlgRestoreBUTypeMain"; break;
                case BUType.AddOn: resId = "dlgRestoreBUTypeAddOn"; break;
                case BUType.Manual: resId = "dlgRestoreBUTypeManual"; break;
                case BUType.All: resId = "dlgRestoreBUTypeAll"; break;
                case BUType.Other: resId = "dlgRestoreBUTypeOther"; break;
            }
            // Values not in the enum get the fixed label "error", so ToString never returns null
            // for them.
            if (resId == null) m_buTypeName = "error";
            else m_buTypeName = CXResMan.RM.GetString(resId);
        }

        /// <summary>
        /// Get the type of this backup.
        /// </summary>
        public BUType BackupType { 
            get { return m_buType;  }
        }

        /// <summary>
        /// The name of the specific Type which can be selected in a dialog.
        /// </summary>
        /// <returns></returns>
        public override string ToString() {
            // The localized name is returned so instances can be listed directly in dialog
            // controls that show ToString.
            return m_buTypeName;
        }
        #endregion methods
    }
}
