/*
 * A record command for a media device. Its own perform starts a new recording through the device,
 * and its sub-commands offer record modes and a choice of audio quality. Construction builds one
 * group of three simple commands sharing the device (overwrite, insert, save dirty) and a second
 * group holding one CmdQuality per option string from CXMediaUtil, with AllowAllUp turned off.
 * Internal helpers read and select qualities by index or text, and EnableRecCommands toggles the
 * mode commands. When Checked changes, the icon switches between the recording image and the idle
 * record image.
 */
using System;
using System.Text;
using Valrozo.CYREZA.WinAPI.MMedia;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA;

namespace Valrozo.Ctls.MediaDevice
{
    public class CmdRecord : CXCompositeCommand
    {
        private TWin.MediaDevice m_mediaDevice;
        private CXCommandGroup m_qualityCmdGroup;
        private CmdSimple m_cmdRecOverwrite;
        private CmdSimple m_cmdRecInsert;
        private CmdSimple m_cmdSaveDirty;

        /// <summary>
        /// The base constructor runs first and creates the empty sub-command group filled here.
        /// m_mediaDevice must be assigned before L_Init, because AddSubCommands passes it to each
        /// CmdSimple.
        /// </summary>
        public CmdRecord(TWin.MediaDevice aMediaDevice)
            : base()
        {
            m_mediaDevice = aMediaDevice;
            L_Init();
        }

        /// <summary>
        /// Only clears references. Both groups were added to SubCommands, which the base L_Dispose
        /// disposes.
        /// </summary>
        public override void L_Dispose()
        {
            if (!L_IsDisposed)
            {
                m_mediaDevice = null;
                m_qualityCmdGroup = null;
                base.L_Dispose();
            }
        }

        private void L_Init()
        {
            Name = "cmdMediaDevRecord";
            Text = CXResMan.RM.GetString("cmdMDevRecordTxt");
            AbbriviatedText = CXResMan.RM.GetString("cmdMDevRecordTxtAbb");
            ImageName = "imIcoMPlayerRecord#it#"; 
            CanDoPerform = true;
            AddSubCommands();
        }

        private void AddSubCommands()
        {
            CXCommandGroup recmodesCmdGroup = new CXCommandGroup("cmdGrpRecModes", false, false);
            m_cmdRecOverwrite = new CmdSimple(m_mediaDevice, null, CmdType.RecordOverwrite);
            recmodesCmdGroup.add(m_cmdRecOverwrite);
            m_cmdRecInsert = new CmdSimple(m_mediaDevice, null, CmdType.RecordInsert);
            recmodesCmdGroup.add(m_cmdRecInsert);
            m_cmdSaveDirty = new CmdSimple(m_mediaDevice, null, CmdType.SaveDirty);
            recmodesCmdGroup.add(m_cmdSaveDirty);
            // Adding through SubCommands raises SubCommandsRequestedEvent each time, unlike
            // CoreSubCommands.
            SubCommands.add(recmodesCmdGroup);
            m_qualityCmdGroup = new CXCommandGroup("cmdGrpQuality", true, true);
            m_qualityCmdGroup.Text = CXResMan.RM.GetString("cmdMDevRecQuality");
            m_qualityCmdGroup.AllowAllUp = false;  
            // The order of these strings fixes the indexes used by GetQuality and the first-entry
            // fallback in SetQuality.
            string[] qualities = CXMediaUtil.GetAudioQualityOptions();
            CmdQuality qCmd;
            foreach (string quality in qualities)
            {
                qCmd = new CmdQuality();
                qCmd.Text = quality;
                m_qualityCmdGroup.add(qCmd);
            }
            SubCommands.add(m_qualityCmdGroup);
        }

        /// <summary>
        /// The main button starts a new recording, not one of the mode sub-commands.
        /// </summary>
        public override void perform()
        {
            m_mediaDevice.Perform(CmdType.RecordNew);
        }

        #region Properties

        internal int QualityCount
        {
            get { return m_qualityCmdGroup.Count; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Affects only the three record-mode commands. Quality commands keep their state.
        /// </summary>
        internal void EnableRecCommands(bool enable)
        {
            m_cmdRecOverwrite.setEnabled(enable);
            m_cmdRecInsert.setEnabled(enable);
            m_cmdSaveDirty.setEnabled(enable);              
 
        }

        /// <summary>
        /// Any index outside 0..Count−1, negative included, returns null. With three options, index
        /// 3 returns null.
        /// </summary>
        internal string GetQuality(int anIndex)
        {
            string res = null;
            if (anIndex >= 0 && anIndex < m_qualityCmdGroup.Count)
            {
                res = m_qualityCmdGroup[anIndex].Text; 
            }
            return res;
        }

        /// <summary>
        /// Matches Text exactly, performs the first match and returns its text. Unknown or null
        /// input falls back to performing the first option, so the return value can differ from the
        /// argument. The result is null only when the group is empty or its first entry is not a
        /// CmdQuality.
        /// </summary>
        internal string SetQuality(string aQuality)
        {
            string res = null;
            CmdQuality qcmd;
            foreach (CXCommandElement cmd in m_qualityCmdGroup)
            {
                qcmd = cmd as CmdQuality;
                if (qcmd != null && qcmd.Text == aQuality)
                {
                    qcmd.perform();
                    res = qcmd.Text;
                    break;
                }
            }
            if (res == null && m_qualityCmdGroup.Count > 0)
            {
                qcmd = m_qualityCmdGroup[0] as CmdQuality;
                if (qcmd != null)
                {
                    qcmd.perform();
                    res = qcmd.Text;
                }
            }
           return res;

        }

        /// <summary>
        /// Returns null when no quality command is checked.
        /// </summary>
        internal string GetCurrentQuality()
        {
            string res = null;
            CXGenericCommand cmd = m_qualityCmdGroup.GetFirstCheckedCommand();
            if (cmd != null)
            {
                res = cmd.Text;
            }
            return res;
        }

        #endregion

        /// <summary>
        /// After the base handling, only the "Checked" key is acted on, switching between the
        /// recording and idle record images. Other keys leave the image unchanged.
        /// </summary>
        protected override void  OnCommandPropertyChangedEvent(CXCommandPropertyChangedEventArgs e)
        {
 	        base.OnCommandPropertyChangedEvent(e);
            if (e.Key == "Checked")
            {
                if (Checked)
                {
                    ImageName = "imIcoMPlayerRecording#it#"; 
                }
                else
                {
                    ImageName = "imIcoMPlayerRecord#it#"; 
                }
            }
        }
    }
}
