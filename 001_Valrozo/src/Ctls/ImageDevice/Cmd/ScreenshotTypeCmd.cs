/*
 * Command for one screenshot mode of an image device, placed in a command group. Performing it
 * marks this mode as checked in the group. It then starts a screenshot in that mode through the
 * device's screenshot controller, passing the HideMainWin setting of the device's main screenshot
 * command.
 */
using System.Text;

using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Utils.Screenshot;
using Valrozo.Ctls.TWin;

namespace Valrozo.Ctls.ImageDevice.Cmd
{
    public class ScreenshotTypeCmd : CXGenericCommand
    {
        #region instance vars
        /// <summary>
        /// Cleared in L_Dispose; after disposal, perform still checks the command in its group but
        /// takes no screenshot.
        /// </summary>
        private Valrozo.Ctls.TWin.ImageDevice m_imDevice;
        private ScreenshotMode m_scrshotMode;
        #endregion // instance vars


        #region constructors + init
        /// <summary>
        /// 
        /// </summary>
        /// <param name="anImageDevice"></param>
        /// <param name="aScrshotMode"></param>
        public ScreenshotTypeCmd(Valrozo.Ctls.TWin.ImageDevice anImageDevice, ScreenshotMode aScrshotMode)
        {
            m_imDevice = anImageDevice;
            m_scrshotMode = aScrshotMode;

            L_Init();
        }
        #endregion // constructors + init


        #region l_dispose
        public override void L_Dispose()
        {
            if (!L_IsDisposed)
            {
                m_imDevice = null;

                base.L_Dispose();
            }
        }
        #endregion // l_dispose


        #region private L_Init
        private void L_Init()
        {
            // The command name ends with the enum value's name: a mode named X gives the name
            // cmdImDevScsModeX and the text resource key cmdImDevScsModeXTxt.
            string aName = "cmdImDevScsMode" + m_scrshotMode;

            Name = aName;
            Text = CXResMan.RM.GetString(aName + "Txt");
        }
        #endregion // private L_Init


        #region screenshot mode
        public ScreenshotMode ScreenShotMode
        {
            get
            {
                return m_scrshotMode;
            }
        }
        #endregion // screenshot mode


        #region set as current mode
        public void SetAsCurrentMode()
        {
            // Without a parent group nothing is checked; otherwise check is called on the group
            // with this command.
            if (ParentGroup != null)
            {
                ParentGroup.check(this);
            }
        }
        #endregion // set as current mode


        #region public perform
        public override void perform()
        {
            SetAsCurrentMode();


            if (m_imDevice != null)
            {
                m_imDevice.ScreenshotController.Perform(m_scrshotMode,
                    m_imDevice.ScreenshotCmd.HideMainWin);
            }
        }
        #endregion // public perform
    }
}
