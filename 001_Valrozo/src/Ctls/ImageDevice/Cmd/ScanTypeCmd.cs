/*
 * Command for one scanner call type; performing it checks it as the current mode in its command
 * group, then passes the call type to the device's scan controller. The command name is a fixed
 * prefix plus the enum value's name, and its text comes from the resource key of that name plus
 * "Txt", so a value V gives name prefix+V and key prefix+V+"Txt". L_Dispose releases the device,
 * after which perform only updates the group.
 */
using System;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Dialog.MessageBox;

namespace Valrozo.Ctls.ImageDevice.Cmd
{
	public class ScanTypeCmd : CXGenericCommand
    {
        private const string STN_CMDNAME_PART = "cmdImDevScanCall";

        private ScannerCallType m_scanCallMode;
        private TWin.ImageDevice m_imDevice;

        public ScanTypeCmd(TWin.ImageDevice anImageDevice, ScannerCallType aScannerCallType)
        {
            m_imDevice = anImageDevice;
            m_scanCallMode = aScannerCallType;
            L_Init();
        }
        public override void L_Dispose()
        {
            if (!L_IsDisposed)
            {
                m_imDevice = null;
                base.L_Dispose();
            }
        }
        private void L_Init()
        {
            string cmdName = STN_CMDNAME_PART + m_scanCallMode.ToString();
            Name = cmdName;
            Text = ScanTypeCmd.GetText(m_scanCallMode);
        }
        public static String GetText(ScannerCallType aCallType)
        {
            // The key depends on the enum member's name, so renaming a member needs a matching
            // resource entry.
            string resKey = STN_CMDNAME_PART + aCallType.ToString()+"Txt";
            return CXResMan.RM.GetString(resKey);
        }
		
		public ScannerCallType ScannerCallMode
		{
			get
			{
                return m_scanCallMode;
			}
		}
		
		public void  SetAsCurrentMode()
		{
			// A command outside any group skips the check.
			if (ParentGroup != null)
			{
				this.ParentGroup.check(this);
			}
		}
		
		public override void  perform()
		{
			SetAsCurrentMode();
            if (m_imDevice != null)
            {
                m_imDevice.ScanController.Perform(m_scanCallMode);
            }
		}
	}
}
