using System;
using Valrozo.CYREZA.Cmd;

namespace Valrozo.CYREZA.IO {
    // ######################################################################################
    // ##### Implementation of class CXFolderCmd                                        #####
    // ######################################################################################

	/// <summary>
	/// This class implements a command objekt for the FolderControl.
	/// </summary>
	public class CXFolderCmd: CXGenericCommand {
        private CXFolderCtl m_FolderCtl;
        private CmdType m_CmdType;

        //   ####################################################################
        //   ##########             P u b l i c    P a r t              ##########
        //   ####################################################################


        // ######################################
        // ##### Konstruktor / Destructor   #####
        // ######################################

        /// <summary>
        /// Constructor
        /// </summary>
        public CXFolderCmd(CXFolderCtl aFolderCtl, CmdType aCmdType): base() {
            m_FolderCtl = aFolderCtl;
            m_CmdType = aCmdType;
            L_Init();
        }

        // ######################################
        // ##### Methoden                   #####
        // ######################################

        private void L_Init() {
            // The command type name builds both the command name and the resource key. For
            // example, Delete gives "cmdFldCtlDelete" and the text key "cmdFldCtlDeleteTxt".
            String cmdName = "cmdFldCtl" + m_CmdType.ToString();
            Name = cmdName;
            Text = CXResMan.RTM.GetString(cmdName + "Txt");
            switch (m_CmdType) {
                case CmdType.New: {
                        ImageName = "imIcoNewFolder#it#";
                        break;
                    }
                case CmdType.Rename: {
                        // Rename deliberately gets no image.
                        break;
                    }
                case CmdType.Delete: {
                        ImageName = "imIcoIrrDelete#it#";
                        break;
                    }
            }
        }

        /// <summary>
        /// Execution of the command.
        /// </summary>
        public override void perform() {
            // The folder control carries out the action; this command only forwards its type.
            m_FolderCtl.Perform(m_CmdType);
        }

    } // End of class CXFolderCmd
} // End of namespace 
