/*
 * Defines two start-page commands: one opens a URL in the main window's browser tool window, and
 * the other is a placeholder entry whose perform does nothing.
 */
using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;
using Valrozo.Main;

namespace Valrozo.Ctls.DesPage.Start.Cmd
{
    public class OpenSecureWebLink : CXGenericCommand
    {
        private string m_url;

        public OpenSecureWebLink(string aUrl, string aText) : base()
        {
            // With no caption, the URL itself becomes the text and m_url stays null, so perform
            // falls back to Text and still has a URL to show.
            if (aText == null || aText.Length == 0)
            {
                this.Text = aUrl;
                m_url = null;
            }
            else
            {
                this.Text = aText;
                m_url = aUrl;
            }
            L_Init();
        }

        private void L_Init()
        {
            this.Name = "cmdDPIntroTut";
            this.ImageName = "imIcoWorld#it#";
        }

        public string Link
        {
            get
            {
                return m_url;
            }
            set
            {
                m_url = value;
            }
        }

        public override void perform()
        {
            string url = this.Text;
            if (m_url != null)
            {
                url = m_url;
            }

            // Nothing happens when the start window is not a MainForm or it has no browser.
            MainForm mf = CXWinApplication.CurrentApplication.StartWindow as MainForm;
            if (mf != null && mf.TWBrowser != null)
            {
                mf.TWBrowser.ShowLink(url);
            }
        }
    }

    public class EmptyCmd : CXGenericCommand
    {
        public EmptyCmd(string aText)
            : base()
        {
            L_Init();
            this.Text = aText;
        }

        private void L_Init()
        {
            this.Name = "cmdDPEmpty";
        }

        public override void perform()
        {
        }
    }
}
