/*
 * A command for one paste type of an image device. Its name and its resource text key are both
 * built from a fixed prefix plus the enum value's name, the key adding "Txt". Performing it first
 * checks this command within its parent group, which marks it as the current mode. It then asks
 * the device's clipboard controller to paste with that type.
 */
namespace Valrozo.Ctls.ImageDevice.Cmd
{
    using Valrozo.CYREZA.Cmd;
    using Valrozo.Ctls.TWin;

    /// <summary>
    /// Summary description for PasteTypeCmd.
    /// </summary>
    internal class PasteTypeCmd : CXGenericCommand
    {
        private const string STN_CMDNAME_PART = "cmdImDevPasteCall";
        //
        private ImageDevice m_imDevice;
        private PasteType m_pasteType;
        /// <param name="aPasteMode">Paste mode value</param>
        public PasteTypeCmd( ImageDevice anImageDevice, PasteType aPasteMode) : base () 
        {
            m_imDevice = anImageDevice;
            m_pasteType = aPasteMode;
            L_Init();
        }

        /// <summary>
        /// Only the device reference is dropped. A later perform still updates the group check but
        /// skips the paste.
        /// </summary>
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
            string cmdText =  STN_CMDNAME_PART+ m_pasteType.ToString();
            Name = cmdText;
            Text = GetText(m_pasteType);
        }

        /// <summary>
        /// Get the Command Text describing the Command
        /// </summary>
        public static string GetText(PasteType aPasteMode)
        {
            // The same prefix and enum name as the command name, plus "Txt", forms the resource
            // key for the text.
            string cmdText =  STN_CMDNAME_PART+ aPasteMode.ToString()+"Txt";
            return Valrozo.CYREZA.CXResMan.RM.GetString(cmdText);
        }

        #region properties
        /// <summary>
        /// Get the PasteMode of that command
        /// </summary>
        public PasteType ImagePasteType
        {
            get
            {
                return m_pasteType;
            }
        }
        #endregion //properties
        
        public void SetAsCurrentMode()
        {
            // Without a parent group, no mode is marked as current.
            if (ParentGroup != null)
                ParentGroup.check ( (CXGenericCommand) this );
        }

        public override void perform()
        {
            SetAsCurrentMode();
            if (m_imDevice != null)
            {
                m_imDevice.ClipboardController.Perform(m_pasteType);
            }
        }
    }
}
