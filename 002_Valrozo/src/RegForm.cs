/*
 * Registration dialog. When shown, it warns if a valid key is already stored; it then lets the
 * user type a key and names the edition when the key decodes to product id 1 or 2. OK stores the
 * key. Each handler builds its own CXLkCtlr with the same app name, so all of them use the same
 * registry path.
 */
namespace Valrozo
{
    using System.Globalization;
    using System.Resources;
    using System.Windows.Forms;
    using System.Threading;
    using System.Drawing;
    using Valrozo.CYREZA;
    using Valrozo.CYREZA.Utils;

    public partial class RegForm : Form
    {
        private string m_txtLicPE;
        private string m_txtLicPro;
        private string m_txtLicAlrReg;

        private const string CYREZA_APP_NAME = "CRoadX";

        public RegForm()
        {
            // Holding Ctrl+Shift while the form is created switches both UI and formatting to
            // en-US. This must come before InitializeComponent so the resources load in that
            // culture; en-US is a specific culture, so the else branch runs.
            if (ModifierKeys == (Keys.Shift | Keys.Control)) {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
                if (Thread.CurrentThread.CurrentUICulture.IsNeutralCulture) {
                    Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                }
                else {
                    Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture;
                }
            }
            InitializeComponent();
            L_Init();
        }

        private void L_Init()
        {
            // Edition and warning texts come from the form's own resources, so they follow the UI
            // culture set in the constructor.
            ResourceManager rm = new ResourceManager("Valrozo.RegForm", typeof(RegForm).Assembly);
            m_txtLicPE = rm.GetString("m_txtLicPE");
            m_txtLicPro = rm.GetString("m_txtLicPro");
            m_txtLicAlrReg = rm.GetString("m_txtLicAlrReg");
        }

        /// <summary>
        /// Per channel, takes alpha/255 of the first color plus the rest of the second, truncated
        /// to a byte. Channels of 240 and 160 at alpha 127 give 119.5 + 80.3, which becomes 199.
        /// The inputs' own alpha is ignored.
        /// </summary>
        private Color MixColor(Color aFirstCol, Color aSecCol, int alpha)
        {
            Color firstCol = Color.FromArgb(255, aFirstCol);
            Color secCol = Color.FromArgb(255, aSecCol);

            float rf = firstCol.R;
            float gf = firstCol.G;
            float bf = firstCol.B;
            float rs = secCol.R;
            float gs = secCol.G;
            float bs = secCol.B;

            float rest = (float)(rf * alpha / 255.0f + rs * ((255 - alpha) / 255.0f));
            byte br = (byte)rest;
            rest = (float)(gf * alpha / 255.0f + gs * ((255 - alpha) / 255.0f));
            byte bg = (byte)rest;
            rest = (float)(bf * alpha / 255.0f + bs * ((255 - alpha) / 255.0f));
            byte bb = (byte)rest;
            Color col = Color.FromArgb(255, br, bg, bb);
            return col;
        }

        protected override void OnShown(System.EventArgs e)
        {
            base.OnShown(e);
            CXLkCtlr lkCtlr = new CXLkCtlr(CYREZA_APP_NAME);
            CXLc lc = lkCtlr.Gclc();
            // No is the default button and closes the dialog; Yes keeps it open for a new key.
            if (lc != null && lc.IsValid) {
                DialogResult dr = MessageBox.Show(this, m_txtLicAlrReg, Text, MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                if (dr == DialogResult.No) {
                    Close();
                }
            }
        }

        private void OnTextChange_txbLicKey(object sender, System.EventArgs e)
        {
            // Replacing Text moves the caret, so the selection is saved and restored around the
            // uppercase step.
            int selStart = m_txbLicKey.SelectionStart;
            int selLen = m_txbLicKey.SelectionLength;
            m_txbLicKey.Text = m_txbLicKey.Text.ToUpper();
            m_txbLicKey.SelectionStart = selStart;
            m_txbLicKey.SelectionLength = selLen;
            int pid = 0;
            // Only the 29-character dashed form is decoded. The test product id, like any id other
            // than 1 or 2, leaves OK disabled.
            if (m_txbLicKey.Text.Length == 29) {
                CXLkCtlr lkCtlr = new CXLkCtlr(CYREZA_APP_NAME);
                CXLc lc = lkCtlr.Glc(m_txbLicKey.Text);
                if (lc != null && lc.IsValid) {
                    pid = lc.Pid;
                }
            }
            if (pid == 1 || pid == 2) {
                m_btnOK.Enabled = true;
                if (pid == 1) {
                    m_txbLicType.Text = m_txtLicPE;
                }
                else {
                    m_txbLicType.Text = m_txtLicPro;
                }
            }
            else {
                m_btnOK.Enabled = false;
                m_txbLicType.Text = "";
            }
        }

        private void OnClick_btnOK(object sender, System.EventArgs e)
        {
            CXLkCtlr lkCtlr = new CXLkCtlr(CYREZA_APP_NAME);
            // The result is not checked; the dialog closes either way.
            lkCtlr.Rpid(m_txbLicKey.Text);
            Close();
        }

        private void OnClick_btnCancel(object sender, System.EventArgs e)
        {
            Close();
        }

        private void OnPaint_pnlMid(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Color col = MixColor(SystemColors.Control, SystemColors.ControlDark, 127);
            using (Pen lol = new Pen(col)) {
                // Width-1 and Height-1 keep both lines on the panel's last pixel column and row.
                int imax = m_pnlMid.Width - 1;
                g.DrawLine(lol, 0, 0, imax, 0);
                int jmax = m_pnlMid.Height - 1;
                g.DrawLine(lol, 0, jmax, imax, jmax);
            }
        }
    }
}
