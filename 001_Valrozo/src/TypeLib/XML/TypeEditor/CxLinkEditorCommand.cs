using Valrozo.Exc;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;

namespace Valrozo.TypeLib.XML.TypeEditor {
    /// <summary>
    /// Command forwarded to a CxLinkEditor.
    /// </summary>
    public class CxLinkEditorCommand : CXGenericCommand {
        /// <summary>
        /// Construct
        /// </summary>
        /// <param name="aCxLinkEditor">the related CxLinkEditor</param>
        /// <param name="aCmdType">the command type to perform</param>
        public CxLinkEditorCommand(
            CxLinkEditor aCxLinkEditor,
            CxLinkCmdType aCmdType
        ) {
            m_editor = aCxLinkEditor;
            m_CmdType = aCmdType;

            L_Init();
        } //CxLinkEditorCommand

        private void L_Init() {
            // The command name comes from the enum name, so renaming an enum member also changes
            // the resource key "cmdCxLnk<type>Txt" that is looked up below.
            string cmdName = "cmdCxLnk" + m_CmdType.ToString();
            Name = cmdName;

            Text = CXResMan.RM.GetString(cmdName + "Txt");

            // Only FileDel has an icon; other types show text only.
            switch(m_CmdType) {
                case CxLinkCmdType.FileDel:
                    ImageName = "imIcoIrrDelete#it#";
                    break;
            }
        } //L_Init

        //perform command
        public override void perform() {
            // All behaviour sits in the editor; this command just forwards its type.
            m_editor.Perform(m_CmdType);
        }

        private CxLinkEditor m_editor;
        private CxLinkCmdType m_CmdType;
    }
}
