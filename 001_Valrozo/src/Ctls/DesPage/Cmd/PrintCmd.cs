using System.Text;

using Valrozo.CYREZA;
using Valrozo.Ctls.TWin;
using Valrozo.Main;

namespace Valrozo.Ctls.DesPage.Cmd
{
    /// <summary>
    /// A command that requests a printing page to print the current page.
    /// </summary>
    public class PrintCmd: GenCmd
    {
        #region MEMBERS

        /// <summary>
        /// The desired print option for this command.
        /// </summary>
        private Valrozo.CYREZA.Print.Option m_prnOption;

        #endregion

        #region  CLASS MANAGEMENT

        /// <summary>
        /// Creates a new instance of <see cref="PrintCmd"/> that belongs to the specified design window.
        /// </summary>
        /// 
        /// <param name="aDesWin">
        /// The design window to which the command will apply or execute from.
        /// </param>
        /// 
        /// <param name="aPrnOption">
        /// The desired print option for this command.
        /// </param>
        public PrintCmd(Design aDesWin, Valrozo.CYREZA.Print.Option aPrnOption): base(aDesWin)
        {
            m_prnOption = aPrnOption;

            L_Init();
        }

        private void L_Init()
        {
            // The option name is appended so each print option gives a distinct command name, e.g.
            // the preview command ends in "Preview".
            Name = "cmdDPXEditPrint" + m_prnOption.ToString();
            ToolbarGroupName = "cmdGrpMainPrint";
            switch (m_prnOption)
            {
                case Valrozo.CYREZA.Print.Option.Immediate:
                    Text = CXResMan.RM.GetString("cmdDPXEditPrint");
                    ImageName = "imIcoPrinter#it#";
                    break;
                case Valrozo.CYREZA.Print.Option.SetUp:
                    Text = CXResMan.RM.GetString("cmdDPXEditPrint");
                    ImageName = "imIcoPrinter#it#";
                    // Only the set-up variant owns Ctrl+P, so the shortcut is not bound to two
                    // commands.
                    Shortcut = System.Windows.Forms.Shortcut.CtrlP;
                    ShortcutKeys = System.Windows.Forms.Keys.P | System.Windows.Forms.Keys.Control;
                    break;
                case Valrozo.CYREZA.Print.Option.Preview:
                    Text = CXResMan.RM.GetString("cmdDPXEditPrintPrev");
                    ImageName = "imIcoPrintPreview#it#";
                    break;
            }
        }

        #endregion  CLASS MANAGEMENT

        public override void perform()
        {
            // Pending edits must be accepted first; if that fails nothing is printed.
            if (ProjHandler.Inst.AcceptPendingChanges())
            {
                I_PrintablePage printablePage = DesignWindow.ActiveDesPage as I_PrintablePage;

                // Pages that cannot print are skipped with no error.
                if (printablePage != null) printablePage.Print(m_prnOption);
            }
        }
    }
}
