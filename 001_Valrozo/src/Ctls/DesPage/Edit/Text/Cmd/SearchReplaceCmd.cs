/*
 * Command that opens the search and replace dialog on the rich text control of the active text
 * editing page. The command keeps the dialog's mode, match case, whole word and direction settings
 * in fields. It passes them to each new dialog and reads them back after the dialog closes, so the
 * next call starts with the settings the last one ended with. Nothing happens unless the active
 * page is a GenTextEditPage whose editing control is a CustomRichTextCtl.
 */
using System.Text;
using System.Windows.Forms;

using Valrozo.CYREZA.Cmd;
using Valrozo.Ctls.DesPage.Cmd;
using Valrozo.Ctls.TWin;
using Valrozo.TextEdit.Base;
using Valrozo.Dialog;
using Valrozo.CYREZA;
using Valrozo.Model;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA.XML;

namespace Valrozo.Ctls.DesPage.Edit.Text.Cmd
{
    public class SearchReplaceCmd : GenCmd
    {
        #region instance vars
        /// <summary>
        /// These fields persist between perform calls on the same command. Before the first call
        /// they are search mode, false, false and direction 0.
        /// </summary>
        private bool m_lastCallIsReplace;

        private bool m_lastCallMatchCase;

        private bool m_lastCallWholeWord;

        private int m_lastCallSearchDir;
        #endregion // instance vars

        #region constructors + init
        public SearchReplaceCmd(Design aDesWin)
            : base(aDesWin)
        {
            L_Init();
        }

        private void L_Init()
        {
            Name = "cmdDPTxtSrchRpl";
            Text = CXResMan.RM.GetString("cmdDPTxtSrchRpl");
            AbbriviatedText = Text;
            ImageName = "imIcoFindRepl#it#";
        }
        #endregion // constructors + init

        #region overridden perform

        public override void perform()
        {
            GenTextEditPage aTextPage = DesignWindow.ActiveDesPage as GenTextEditPage;
            if (aTextPage != null)
            {
                CustomRichTextCtl aRtBox = aTextPage.TextEditingControl as CustomRichTextCtl;
                if (aRtBox != null)
                {
                    // Search mode is the default unless the last dialog was closed in replace
                    // mode.
                    SearchAndReplaceDlg.Mode aMode = SearchAndReplaceDlg.Mode.Search;

                    if (m_lastCallIsReplace)
                        aMode = SearchAndReplaceDlg.Mode.Replace;

                    SearchAndReplaceDlg aSearchDlg = new SearchAndReplaceDlg(aRtBox, aMode);
                    aSearchDlg.MatchCase = m_lastCallMatchCase;
                    aSearchDlg.WholeWord = m_lastCallWholeWord;
                    aSearchDlg.SearchDirection = m_lastCallSearchDir;


                    // ShowDialog blocks until the dialog closes, so the values read below are the
                    // user's final settings.
                    aSearchDlg.ShowDialog(CXWinApplication.CurrentApplication.StartWindow);

                    m_lastCallIsReplace = aSearchDlg.CurrentMode == SearchAndReplaceDlg.Mode.Replace;
                    m_lastCallMatchCase = aSearchDlg.MatchCase;
                    m_lastCallWholeWord = aSearchDlg.WholeWord;
                    m_lastCallSearchDir = aSearchDlg.SearchDirection;

                    // Both the custom L_Dispose and the standard Dispose are called, so each
                    // perform releases its dialog before a later call creates a new one.
                    aSearchDlg.L_Dispose();
                    aSearchDlg.Dispose();
                }
            }
        }
        #endregion // overridden perform
    }
}
