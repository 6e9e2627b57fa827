using System;
using System.ComponentModel;
using System.Windows.Forms;

using Valrozo.Ctls.DesPage.Cmd;
using Valrozo.Ctls.DesPage.Edit.XML;
using Valrozo.Model;
using Valrozo.CYREZA.Cmd;
using Valrozo.Main;

namespace Valrozo.Ctls.DesPage.Query
{
    public class QueryResultTypeEditor : XMLElementTypeEditor
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;


        public QueryResultTypeEditor(Type aReferredType)
            : base(aReferredType)
        {
            L_Init();
        }

        /// <summary>
        /// Clean up any resources being used.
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
        /// The guard keeps repeated L_Dispose calls from disposing the base twice.
        /// </summary>
        public override void L_Dispose()
        {
            if (!L_IsDisposed)
            {
                base.L_Dispose();
            }
        }

        #region Component Designer generated code
        
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void L_Init()
        {
            /////////////////////////////////////////
            // Menu commands & group
            //
            // see GetCmdGrp(string aName)
            this.components = new System.ComponentModel.Container();
        }
        #endregion


        /// <summary>
        /// The edit-component command is put first in every group returned by the base class. This
        /// assumes the base never returns null.
        /// </summary>
        protected override CXCommandGroup GetCmdGrp(string aName)
        {
            CXCommandGroup rc = base.GetCmdGrp(aName);
            rc.insert(0, ProjHandler.Inst.GetEditCompCmd());

            return rc;
        }
    }

    
}
