namespace Valrozo
{
    partial class RegForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RegForm));
            this.m_pnlHdr = new System.Windows.Forms.Panel();
            this.m_lblHint = new System.Windows.Forms.Label();
            this.m_pcbInfo = new System.Windows.Forms.PictureBox();
            this.m_pnlFooter = new System.Windows.Forms.Panel();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.m_btnOK = new System.Windows.Forms.Button();
            this.m_pnlMid = new System.Windows.Forms.Panel();
            this.m_txbLicType = new System.Windows.Forms.TextBox();
            this.m_lblLicType = new System.Windows.Forms.Label();
            this.m_txbLicKey = new System.Windows.Forms.TextBox();
            this.m_lblLicKey = new System.Windows.Forms.Label();
            this.m_pnlHdr.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_pcbInfo)).BeginInit();
            this.m_pnlFooter.SuspendLayout();
            this.m_pnlMid.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_pnlHdr
            // 
            this.m_pnlHdr.BackColor = System.Drawing.SystemColors.Window;
            this.m_pnlHdr.Controls.Add(this.m_lblHint);
            this.m_pnlHdr.Controls.Add(this.m_pcbInfo);
            resources.ApplyResources(this.m_pnlHdr, "m_pnlHdr");
            this.m_pnlHdr.ForeColor = System.Drawing.SystemColors.WindowText;
            this.m_pnlHdr.Name = "m_pnlHdr";
            // 
            // m_lblHint
            // 
            resources.ApplyResources(this.m_lblHint, "m_lblHint");
            this.m_lblHint.Name = "m_lblHint";
            // 
            // m_pcbInfo
            // 
            resources.ApplyResources(this.m_pcbInfo, "m_pcbInfo");
            this.m_pcbInfo.Name = "m_pcbInfo";
            this.m_pcbInfo.TabStop = false;
            // 
            // m_pnlFooter
            // 
            this.m_pnlFooter.Controls.Add(this.m_btnCancel);
            this.m_pnlFooter.Controls.Add(this.m_btnOK);
            resources.ApplyResources(this.m_pnlFooter, "m_pnlFooter");
            this.m_pnlFooter.Name = "m_pnlFooter";
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(this.m_btnCancel, "m_btnCancel");
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            this.m_btnCancel.Click += new System.EventHandler(this.OnClick_btnCancel);
            // 
            // m_btnOK
            // 
            resources.ApplyResources(this.m_btnOK, "m_btnOK");
            this.m_btnOK.Name = "m_btnOK";
            this.m_btnOK.UseVisualStyleBackColor = true;
            this.m_btnOK.Click += new System.EventHandler(this.OnClick_btnOK);
            // 
            // m_pnlMid
            // 
            this.m_pnlMid.Controls.Add(this.m_txbLicType);
            this.m_pnlMid.Controls.Add(this.m_lblLicType);
            this.m_pnlMid.Controls.Add(this.m_txbLicKey);
            this.m_pnlMid.Controls.Add(this.m_lblLicKey);
            resources.ApplyResources(this.m_pnlMid, "m_pnlMid");
            this.m_pnlMid.Name = "m_pnlMid";
            this.m_pnlMid.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint_pnlMid);
            // 
            // m_txbLicType
            // 
            resources.ApplyResources(this.m_txbLicType, "m_txbLicType");
            this.m_txbLicType.BackColor = System.Drawing.SystemColors.Control;
            this.m_txbLicType.ForeColor = System.Drawing.SystemColors.ControlText;
            this.m_txbLicType.Name = "m_txbLicType";
            // 
            // m_lblLicType
            // 
            resources.ApplyResources(this.m_lblLicType, "m_lblLicType");
            this.m_lblLicType.Name = "m_lblLicType";
            // 
            // m_txbLicKey
            // 
            resources.ApplyResources(this.m_txbLicKey, "m_txbLicKey");
            this.m_txbLicKey.Name = "m_txbLicKey";
            this.m_txbLicKey.TextChanged += new System.EventHandler(this.OnTextChange_txbLicKey);
            // 
            // m_lblLicKey
            // 
            resources.ApplyResources(this.m_lblLicKey, "m_lblLicKey");
            this.m_lblLicKey.Name = "m_lblLicKey";
            // 
            // RegForm
            // 
            this.AcceptButton = this.m_btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_btnCancel;
            this.Controls.Add(this.m_pnlMid);
            this.Controls.Add(this.m_pnlFooter);
            this.Controls.Add(this.m_pnlHdr);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RegForm";
            this.TopMost = true;
            this.m_pnlHdr.ResumeLayout(false);
            this.m_pnlHdr.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_pcbInfo)).EndInit();
            this.m_pnlFooter.ResumeLayout(false);
            this.m_pnlMid.ResumeLayout(false);
            this.m_pnlMid.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel m_pnlHdr;
        private System.Windows.Forms.Panel m_pnlFooter;
        private System.Windows.Forms.PictureBox m_pcbInfo;
        private System.Windows.Forms.Label m_lblHint;
        private System.Windows.Forms.Button m_btnCancel;
        private System.Windows.Forms.Button m_btnOK;
        private System.Windows.Forms.Panel m_pnlMid;
        private System.Windows.Forms.Label m_lblLicKey;
        private System.Windows.Forms.Label m_lblLicType;
        private System.Windows.Forms.TextBox m_txbLicKey;
        private System.Windows.Forms.TextBox m_txbLicType;
    }
}
