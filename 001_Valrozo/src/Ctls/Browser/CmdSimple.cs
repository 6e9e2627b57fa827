/*
 * Wraps one browser action as a command: the constructor stores the target browser and the action
 * type and derives the command's name and localized text from that type. perform hands the type to
 * the browser's Perform. L_Dispose drops the browser reference before the base cleanup runs, so
 * perform must not run after disposal.
 */
using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;

namespace Valrozo.Ctls.Browser
{
    /// <summary>
    /// Summary description for HtmlSimpleCommands.
    /// </summary>
    public class CmdSimple : CXGenericCommand
    {
        internal const string STN_CMD_PREFIX = "cmdBrows";
        private TWin.Browser m_browser;
        private CmdType m_cmdType;
        #region Construction
        public CmdSimple(TWin.Browser aDevice, string anImageName, CmdType aCmdType)
        {
            m_browser = aDevice;
            ImageName = anImageName;
            m_cmdType = aCmdType;
            L_Init();
        }
        /// <summary>
        /// Verweis auf den Browser freigeben
        /// </summary>
        public override void L_Dispose()
        {
            if (!L_IsDisposed) {
                m_browser = null;
                base.L_Dispose();
            }
        }
        #endregion

        #region private Methods
        private void L_Init()
        {
            // The name is the prefix plus the enum member's name, so a member named X gives the
            // name cmdBrowsX and the resource key cmdBrowsXTxt.
            Name = STN_CMD_PREFIX + m_cmdType.ToString();
            string text = Name + "Txt";
            Text = CXResMan.RM.GetString(text);
        }
        #endregion

        #region Ausführung
        public override void perform()
        {
            m_browser.Perform(m_cmdType);
        }
        #endregion
    }
}
