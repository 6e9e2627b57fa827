/*
 * Save command for an image device whose main action saves through the device's general save
 * controller. It uses the mode picked from a group of three sub-commands: replace, save as, and
 * save as and link. The constructor stores the device before building the group, because each
 * sub-command is given that device, and Replace, added first, starts checked. The checked
 * sub-command is read back as CurrentSaveMode on each perform, and EnableCommands adjusts which
 * modes are available.
 */
using System;
using System.Text;
using Valrozo.Ctls.TWin;
using Valrozo.CYREZA.Cmd;
using static Valrozo.CYREZA.CXResMan;
using Valrozo.CYREZA;

namespace Valrozo.Ctls.ImageDevice.Cmd
{
    public class SaveCmd : CXCompositeCommand
    {
        private Ctls.TWin.ImageDevice m_imDevice;

        private CXCommandGroup m_saveTypeCmdGroup;
        private SaveTypeCmd m_cmdReplace;
        private SaveTypeCmd m_cmdSaveAs;
        private SaveTypeCmd m_cmdSaveLink;

        public SaveCmd( Ctls.TWin.ImageDevice anImageDevice)
        {
        	m_imDevice = anImageDevice;
                
            L_Init();
        }

        /// <summary>
        /// Guarded by L_IsDisposed, so a second call does nothing. Afterwards perform and the
        /// CurrentSaveMode setter find these fields null and do nothing.
        /// </summary>
        public override void L_Dispose()
        {
            if (!L_IsDisposed)
            {
                m_imDevice = null;
                m_saveTypeCmdGroup = null;

                base.L_Dispose();
            }
        }

        private void L_Init()
        {
            Name = "cmdImDevSave";

            Text = RM.GetString( "cmdImDevSaveTxt");
            AbbriviatedText = RM.GetString( "cmdImDevSaveTxtAbb");

            AutoToolTip = false;

            ImageName = "imIcoSaveImage#it#";

            // The legacy Shortcut value and ShortcutKeys both describe Ctrl+Shift+S and should be
            // changed together.
            Shortcut = 
                System.Windows.Forms.Shortcut.CtrlShiftS;
            ShortcutKeys = 
                System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.S;

            CanDoPerform = true;

            AddSubCommands();
        }

        private void AddSubCommands()
        {
            m_saveTypeCmdGroup = new CXCommandGroup( "cmdGrpSaveMode", false, true);
            m_saveTypeCmdGroup.AllowAllUp = false;

            m_cmdReplace = new SaveTypeCmd( m_imDevice, SaveType.Replace);
            m_saveTypeCmdGroup.add( m_cmdReplace);

            m_cmdSaveAs = new SaveTypeCmd( m_imDevice, SaveType.SaveAs);
            m_saveTypeCmdGroup.add( m_cmdSaveAs);
            
            m_cmdSaveLink = new SaveTypeCmd( m_imDevice, SaveType.SaveAsAndLink);
            m_saveTypeCmdGroup.add( m_cmdSaveLink);

            CoreSubCommands.add( m_saveTypeCmdGroup);

            // Checks index 0, the Replace command, so a fresh command saves in Replace mode.
            m_saveTypeCmdGroup.check( 0);
        }

        public override void perform() 
        {
            if (m_saveTypeCmdGroup != null && m_imDevice != null)
            {
                m_imDevice.GeneralSaveController.Perform( CurrentSaveMode);
            }
        }

        //=============================================================
        // These methods only work correctly if Design window forwards
        // events
        public void EnableCommands( bool enable)
        {
            // Requires a device. With a current image, Replace and Save-and-link follow the
            // argument while Save As stays enabled; without one, all three are disabled.
            if (m_imDevice.HasCurrentImage)
            {
                m_cmdReplace.setEnabled( enable);
                
                m_cmdSaveAs.setEnabled( true);
                
                m_cmdSaveLink.setEnabled( enable);
            }
            else
            {
                m_cmdReplace.setEnabled( false);
                
                m_cmdSaveAs.setEnabled( false);
                
                m_cmdSaveLink.setEnabled( false);
            }
        }
        
        internal SaveType CurrentSaveMode
        {
            get
            {
                // Falls back to Replace when no sub-command is checked or the checked one is not a
                // SaveTypeCmd. Unlike the setter, it reads the group without a null check, so it
                // needs the command not yet disposed.
                SaveType retVal = SaveType.Replace;
                
                SaveTypeCmd checkedCommand = (m_saveTypeCmdGroup.GetFirstCheckedCommand() as SaveTypeCmd);
                if (checkedCommand != null)
                {
                    retVal = checkedCommand.FileSaveType;
                }
                
                return retVal;
            }
            set
            {
                if (m_saveTypeCmdGroup != null && m_imDevice != null)
                {
                    // Only the first sub-command with the requested type is made current. A type
                    // not in the group leaves the selection unchanged.
                    for (int i = 0; i < m_saveTypeCmdGroup.Count; i++)
                    {
                        SaveTypeCmd currCommand = (m_saveTypeCmdGroup[ i] as SaveTypeCmd);
                        if (currCommand != null && currCommand.FileSaveType == value)
                        {
                            currCommand.SetAsCurrentMode();
                            break;
                        }
                    }
                }
            }
        }
        
        internal string GetCurrentSaveModeText()
        {
            // Returns null when nothing in the group is checked.
            String retVal = null;
            
            SaveTypeCmd checkedCommand = (m_saveTypeCmdGroup.GetFirstCheckedCommand() as SaveTypeCmd);
            if (checkedCommand != null)
            {
                retVal = checkedCommand.Text;
            }
            
            return retVal;
        }
    }
}
