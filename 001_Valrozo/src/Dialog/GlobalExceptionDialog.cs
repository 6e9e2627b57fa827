/*
 * Shows a fatal-error dialog with a two-language notice and a read-only box holding an error
 * report. SetException builds the report from system, runtime and application version info, plus
 * the current time. It then adds one section per distinct exception in the chain through
 * AppendException, and keeps the text in m_errMsg. The mail button opens a mail link and copies
 * m_errMsg to the clipboard, so SetException has to run first for there to be a report to copy.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.Management;

namespace Valrozo.Dialog
{
    public partial class GlobalExceptionDialog : Form
    {
        /// <summary>
        /// Report text built by SetException; it stays null until SetException is called.
        /// </summary>
        private String m_errMsg;
        public GlobalExceptionDialog()
        {
            InitializeComponent();
            //---- Msg text ----------------------------------
            String lMsgEn =
// Message text (English)
"The program will be canceled because of an error. For analysis you can send us an e-mail with the following "
+ "error message. You can insert the message from the clipboard. Helpful would be a description in addition "
+ "which activities led to the error. Please, for this purpose simply press the button.";
            String lMsgDe =
// Message text (German)
"Das Programm wird wegen eines Fehlers abgebrochen. Zur Untersuchung können Sie uns eine E-Mail mit folgender "
+ "Fehlermeldung senden. Die Meldung können Sie aus der Zwischenablage einfügen. Hilfreich wäre zusätzlich eine "
+ "Beschreibung der Tätigkeiten, die zu diesem Fehler führten. Betätigen Sie dazu bitte einfach die Schaltfläche.";
            // English first, then German, separated by a blank line.
            lblMsg.Text = lMsgEn + "\n\n" + lMsgDe;
        }

        /** Set exception to display.
         * 
         */
        public void SetException(Exception e)
        {
            StringBuilder lSB = new StringBuilder();

            lSB.Append(Valrozo.CYREZA.CXEnvironment.OSMainRelease.ToString());
            lSB.Append(" (");
            lSB.Append(Environment.OSVersion.ToString());
            lSB.Append(") \nFramework: ");
            lSB.Append(Environment.Version.ToString());
            lSB.Append(" \n");
            lSB.Append(Main.SplashScreen.FullAppVersionDesc);
            lSB.Append(" \n");
            lSB.Append(DateTime.Now.ToString());

            // The outermost exception always gets a section; the checks below add deeper ones only
            // when they are not already listed.
            AppendException("Exception", e, lSB);
            // GetBaseException returns the innermost exception; when e has no inner exception this
            // is e itself, so no second section is added.
            if (e != e.GetBaseException())
            {
                AppendException("BaseException", e.GetBaseException(), lSB);
            }
            // Example: for the chain A, B, C this adds A, then base C, then inner B, and skips B's
            // inner C because it equals the base.
            if (e.InnerException != null && e.GetBaseException() != e.InnerException)
            {
                AppendException("InnnerException", e.InnerException, lSB);
                // The second inner level may be null when the chain has only two members, and
                // AppendException then adds nothing.
                if (e.GetBaseException() != e.InnerException.InnerException)
                {
                    AppendException("IInnerExeption", e.InnerException.InnerException, lSB);
                }
            }
            m_errMsg = lSB.ToString();
            rtbErrMsg.Text = m_errMsg;
        }

        private void AppendException(String aTitle, Exception anExc, StringBuilder aStrBld)
        {
            // A null exception adds nothing, so callers need not check for null first.
            if (anExc != null)
            {
                aStrBld.Append(" \n\n***** ");
                aStrBld.Append(aTitle);
                aStrBld.Append("***** \n\n");
                aStrBld.Append(anExc.GetType().ToString());
                aStrBld.Append(": ");
                String lStr = anExc.Message;
                // Empty message, stack trace or source is replaced by a placeholder, so every
                // heading is followed by text.
                if (String.IsNullOrEmpty(lStr))
                {
                    lStr = "+++ no message +++";
                }
                aStrBld.Append(lStr);
                aStrBld.Append(" \n\nStack Trace: \n");
                lStr = anExc.StackTrace;
                if (String.IsNullOrEmpty(lStr))
                {
                    lStr = "+++ no stack trace +++";
                }
                aStrBld.Append(lStr);
                aStrBld.Append(" \n\nSource: \n");
                lStr = anExc.Source;
                if (String.IsNullOrEmpty(lStr))
                {
                    lStr = "+++ no source +++";
                }
                aStrBld.Append(lStr);
                // The TargetSite section is left out entirely when no target method is known.
                if (anExc.TargetSite != null)
                {
                    aStrBld.Append(" \n\nTargetSite: \n");
                    lStr = anExc.TargetSite.Name;
                    if (String.IsNullOrEmpty(lStr))
                    {
                        lStr = "+++ no target site name +++";
                    }
                    aStrBld.Append(lStr);
                }
            }
        }

        private void btnEMail_Click(object sender, EventArgs e)
        {
            try
            {
                // The clipboard is filled only after the mail link starts; if starting fails, the
                // copy is skipped and the error is shown instead.
                Valrozo.CYREZA.CXEnvironment.StartProcess("mailto:support@support-desk.example?subject=Error", false, false, false, null);
                Clipboard.SetDataObject(m_errMsg);
            }
            catch (Valrozo.CYREZA.CXExtProcessException lExc)
            {
                // Process-start failures carry an extra explanation, which is shown below the
                // message.
                String lMsg = lExc.Message + "\n\n" + lExc.Explanation;
                MessageBox.Show(lMsg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception lEx)
            {
                MessageBox.Show(lEx.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
   }
}
