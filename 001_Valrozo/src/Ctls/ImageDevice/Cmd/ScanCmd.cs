/*
 * Provides a scan command whose run mode is picked from a group of three scan-type subcommands:
 * last used, standard dialog and WIA dialog. A second group opens the scan preferences page.
 * perform passes the checked subcommand's mode to the device's scan controller. L_Dispose drops
 * the device and the group, after which perform and the CurrentScanMode setter do nothing.
 */
using Valrozo.Ctls.TWin;
using Valrozo.Dialog.Preferences;
using Valrozo.Main;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;

namespace Valrozo.Ctls.ImageDevice.Cmd
{
	public class ScanCmd : CXCompositeCommand
	{
		private TWin.ImageDevice m_imDevice;
		private CXCommandGroup m_scanTypeCmdGroup;

		#region /* Construction and Destruction */

		public ScanCmd(TWin.ImageDevice anImageDevice)
		{
			m_imDevice = anImageDevice;

			L_Init();
		}

		public override void L_Dispose()
		{
			if (!L_IsDisposed)
			{
				m_imDevice = null;
				m_scanTypeCmdGroup = null;
				base.L_Dispose();
			}
		}

		#endregion /* Construction and Destruction */
		#region /* Implementation */

		private void L_Init()
		{
			Name = "cmdImDevScan";
			Text = CXResMan.RM.GetString("cmdImDevScanTxt");
			AbbriviatedText = CXResMan.RM.GetString("cmdImDevScanTxtAbb");
			AutoToolTip = false;
			ImageName = "imIcoScanner#it#";

			CanDoPerform = true;

			AddSubCommands();
		}

		private void AddSubCommands()
		{
			m_scanTypeCmdGroup = new CXCommandGroup("cmdGrpScanType", false, true);
			// AllowAllUp is switched off for the scan-type group, and index 1 (the standard
			// dialog) is checked as the starting mode.
			m_scanTypeCmdGroup.AllowAllUp = false;

			m_scanTypeCmdGroup.add(new ScanTypeCmd(m_imDevice,
											ScannerCallType.LastUsed));
			m_scanTypeCmdGroup.add(new ScanTypeCmd(m_imDevice,
											ScannerCallType.StnDialog));
			m_scanTypeCmdGroup.add(new ScanTypeCmd(m_imDevice,
											ScannerCallType.WiaDialog));
			CoreSubCommands.add(m_scanTypeCmdGroup);


			CXCommandGroup cmdGroup = new CXCommandGroup("cmdGrpScanOpt", false, false);
			cmdGroup.add(new PreferencesPageCmd("PgImViewScan"));
			CoreSubCommands.add(cmdGroup);

			m_scanTypeCmdGroup.check(1);
		}		


		#region ICXOleCommand Members

		public override void perform()
		{
			if (m_scanTypeCmdGroup != null
				&&
				m_imDevice != null)
			{
				m_imDevice.ScanController.Perform(CurrentScanMode);
			}
		}

		#endregion /* ICXOleCommand Members */


		internal ScannerCallType CurrentScanMode
		{
			get
			{
				ScannerCallType callType = ScannerCallType.LastUsed;
				// Falls back to LastUsed when no ScanTypeCmd is checked.
				ScanTypeCmd typeCmd = m_scanTypeCmdGroup.GetFirstCheckedCommand() as ScanTypeCmd;

				if (typeCmd != null)
				{
					callType = typeCmd.ScannerCallMode;
				}

				return callType;
			}
			set
            {
                // Selects the first subcommand whose mode matches. When nothing matches, the
                // current mode is left unchanged.
                if (m_scanTypeCmdGroup != null
                    &&
                    m_imDevice != null)
                {
                     for (int i=0; i<m_scanTypeCmdGroup.Count; i++)
                    {
                        ScanTypeCmd typeCmd = m_scanTypeCmdGroup[i] as ScanTypeCmd;
                        if (typeCmd != null
                            &&
                            typeCmd.ScannerCallMode == value)
                        {
                            typeCmd.SetAsCurrentMode();
                            break;
                        }
                    }
                }
            }
		}

		internal string GetCurrentScanModeText()
		{
			string text = null;
			// Returns null when no scan-type subcommand is checked.
			ScanTypeCmd typeCmd = m_scanTypeCmdGroup.GetFirstCheckedCommand() as ScanTypeCmd;

			if (typeCmd != null)
			{
				text = typeCmd.Text;
			}

			return text;
		}
		
		#endregion /* Implementation */
	}
}
