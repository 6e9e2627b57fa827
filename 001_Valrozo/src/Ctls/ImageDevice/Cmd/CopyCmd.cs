/*
 * Builds a composite copy command whose sub-commands are a group of two copy-type commands,
 * unscaled and scaled, with unscaled checked at start. Performing it passes the mode of the
 * checked sub-command to the image device. CurrentCopyMode reads or sets that choice, and
 * GetCurrentCopyModeText returns the checked command's text.
 */
using System;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;
using Valrozo.Ctls.TWin;

namespace Valrozo.Ctls.ImageDevice.Cmd
{
	/// <summary>
	/// A composite command with inner commands
	/// </summary>
	public class CopyCmd : CXCompositeCommand
	{
		private Valrozo.Ctls.TWin.ImageDevice m_imDevice;
		private CXCommandGroup m_copyTypeCmdGroup;
		private CopyTypeCmd m_cmdCopyUnscaled;
		private CopyTypeCmd m_cmdCopyScaled;

		public CopyCmd(Valrozo.Ctls.TWin.ImageDevice anImageDevice)
		{
			m_imDevice = anImageDevice;
			L_Init();
		}

		public override void L_Dispose()
		{
			if (!L_IsDisposed)
			{
				// References are dropped before the base disposal; perform checks both fields for
				// null, so a later call does nothing.
				m_imDevice = null;
				m_copyTypeCmdGroup = null;
				base.L_Dispose();
			}
		}

		private void L_Init()
		{	
			Name = "cmdImDevCopyToClpb";
			Text = CXResMan.RM.GetString("cmdImDevCopyToClpbTxt");
			AutoToolTip = false;
			ImageName = "imIcoCopyImage#it#";
			Shortcut = System.Windows.Forms.Shortcut.CtrlShiftC;
			ShortcutKeys = System.Windows.Forms.Keys.Control 
				| System.Windows.Forms.Keys.Shift 
				| System.Windows.Forms.Keys.C;
			
			CanDoPerform = true;

			AddSubCommands();
		}

		private void AddSubCommands()
		{
			// add copytypes
			m_copyTypeCmdGroup = new CXCommandGroup("cmdGrpCopyMode",false,true);
			// this avoids initial problems with checked
			m_copyTypeCmdGroup.AllowAllUp = false;

			m_cmdCopyUnscaled = new CopyTypeCmd(m_imDevice,CopyType.Unscaled);
			m_copyTypeCmdGroup.add(m_cmdCopyUnscaled);
			
			m_cmdCopyScaled = new CopyTypeCmd(m_imDevice,CopyType.Scaled);
			m_copyTypeCmdGroup.add(m_cmdCopyScaled);

			CoreSubCommands.add(m_copyTypeCmdGroup);
			// set the first button as checked
			m_copyTypeCmdGroup.check(0);			
		}

		public override void perform()
		{
			// the copy command asks the CopyTypeCommands which one is checked
			if (m_copyTypeCmdGroup!= null && m_imDevice != null)
			{
				m_imDevice.Perform(CurrentCopyMode);
			}
		}

		internal CopyType CurrentCopyMode
		{
			get
			{
				CopyType copyType = CopyType.Scaled;
				// Falls back to Scaled when no CopyTypeCmd in the group is checked.
				CopyTypeCmd checkedCmd = m_copyTypeCmdGroup.GetFirstCheckedCommand() as CopyTypeCmd;
				if (checkedCmd != null)
				{
					copyType = checkedCmd.FileCopyType;
				}
				return copyType;
			}
			set
			{
				if (m_copyTypeCmdGroup!= null && m_imDevice != null)
				{
					// Activates the first command whose type matches; an unmatched value changes
					// nothing.
					for (int count = 0;count < m_copyTypeCmdGroup.Count;count++)
					{
						CopyTypeCmd currCmd = m_copyTypeCmdGroup[count] as CopyTypeCmd;
						if (currCmd!=null && currCmd.FileCopyType == value)
						{
							currCmd.SetAsCurrentMode();							
							break;
						}
					}
				}
			}
		}

		internal string GetCurrentCopyModeText()
		{
			String txt = null;
			CopyTypeCmd checkedCmd = m_copyTypeCmdGroup.GetFirstCheckedCommand() as CopyTypeCmd;
			if (checkedCmd != null)
			{
				txt = checkedCmd.Text;
			}
			// Null when nothing is checked.
			return txt;
		}


	}
}
