using System.Text;

namespace Valrozo.CYREZA.Print.Cmd
{
    /// <summary>
    /// The command to invoke the page settings dialog.
    /// </summary>
    public class CXPageSettingsCmd : Valrozo.CYREZA.Cmd.CXGenericCommand
    {
        /// <summary>
        /// Standard c'tor.
        /// </summary>
        public CXPageSettingsCmd()
        {
            L_Init();
        }

        /// <summary>
        /// Inits the command.
        /// </summary>
        private void L_Init()
        {
            // Name also serves as the resource key for the localized caption on the next line.
            Name = "cmdPageSettingsDlg";
            Text = CXResMan.RTM.GetString("cmdPageSettingsDlg");
            // The image name carries a marker suffix that is passed on unchanged.
            ImageName = "imIcoPrintPageSettings#it#";
        }

        /// <summary>
        /// Shows the page settings dialog via CXPrintManager.Inst.PerformPageSettingsDialog();
        /// </summary>
        public override void perform()
        {
            // Goes through the shared print manager instance, so page settings are kept there
            // rather than in this command.
            CXPrintManager.Inst.PerformPageSettingsDialog();
        }
    }
}
