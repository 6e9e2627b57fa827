namespace Valrozo.CYREZA.Imaging.CXWia
{
    partial class CXWiaScanDialog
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
            m_lblScanner = new System.Windows.Forms.Label();
            m_cbxScanner = new System.Windows.Forms.ComboBox();
            m_lblScannerMode = new System.Windows.Forms.Label();
            m_cbxScannerMode = new System.Windows.Forms.ComboBox();
            m_lblColor = new System.Windows.Forms.Label();
            m_cbxColor = new System.Windows.Forms.ComboBox();
            m_lblResolution = new System.Windows.Forms.Label();
            m_cbxResolution = new System.Windows.Forms.ComboBox();
            m_btnScan = new System.Windows.Forms.Button();
            m_grbPreview = new System.Windows.Forms.GroupBox();
            m_cppPrevImg = new Ctls.PicturePanel.CXPicturePanel();
            m_pnlPrevCtls = new System.Windows.Forms.Panel();
            m_lblScanSize = new System.Windows.Forms.Label();
            m_btnPreview = new System.Windows.Forms.Button();
            m_cbxPaperSize = new System.Windows.Forms.ComboBox();
            m_ckbAutoPrev = new System.Windows.Forms.CheckBox();
            m_btnCancel = new System.Windows.Forms.Button();
            m_btnHelp = new System.Windows.Forms.Button();
            m_btnDevInfo = new System.Windows.Forms.Button();
            m_cbxAdfFormat = new System.Windows.Forms.ComboBox();
            m_lblAdfFormat = new System.Windows.Forms.Label();
            m_lblAdfFmtAlign = new System.Windows.Forms.Label();
            m_cbxAdfFmtAlign = new System.Windows.Forms.ComboBox();
            m_ckbAdfFmtAlgDCha = new System.Windows.Forms.CheckBox();
            m_grbPreview.SuspendLayout();
            m_pnlPrevCtls.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_lblScanner
            // 
            m_lblScanner.AutoSize = true;
            m_lblScanner.Location = new System.Drawing.Point(12, 9);
            m_lblScanner.Name = "m_lblScanner";
            m_lblScanner.Size = new System.Drawing.Size(47, 13);
            m_lblScanner.TabIndex = 0;
            m_lblScanner.Text = "Scanner";
            // 
            // m_cbxScanner
            // 
            m_cbxScanner.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            m_cbxScanner.FormattingEnabled = true;
            m_cbxScanner.Location = new System.Drawing.Point(12, 25);
            m_cbxScanner.Name = "m_cbxScanner";
            m_cbxScanner.Size = new System.Drawing.Size(165, 21);
            m_cbxScanner.TabIndex = 1;
            m_cbxScanner.SelectedIndexChanged += new System.EventHandler(CbxScanner_SelectedIndexChanged);
            // 
            // m_lblScannerMode
            // 
            m_lblScannerMode.AutoSize = true;
            m_lblScannerMode.Location = new System.Drawing.Point(12, 59);
            m_lblScannerMode.Name = "m_lblScannerMode";
            m_lblScannerMode.Size = new System.Drawing.Size(31, 13);
            m_lblScannerMode.TabIndex = 3;
            m_lblScannerMode.Text = "Type";
            // 
            // m_cbxScannerMode
            // 
            m_cbxScannerMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            m_cbxScannerMode.FormattingEnabled = true;
            m_cbxScannerMode.Location = new System.Drawing.Point(12, 75);
            m_cbxScannerMode.Name = "m_cbxScannerMode";
            m_cbxScannerMode.Size = new System.Drawing.Size(196, 21);
            m_cbxScannerMode.TabIndex = 4;
            m_cbxScannerMode.SelectedIndexChanged += new System.EventHandler(CbxScannerMode_SelectedIndexChanged);
            // 
            // m_lblColor
            // 
            m_lblColor.AutoSize = true;
            m_lblColor.Location = new System.Drawing.Point(12, 109);
            m_lblColor.Name = "m_lblColor";
            m_lblColor.Size = new System.Drawing.Size(51, 13);
            m_lblColor.TabIndex = 5;
            m_lblColor.Text = "Colortype";
            // 
            // m_cbxColor
            // 
            m_cbxColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            m_cbxColor.FormattingEnabled = true;
            m_cbxColor.Location = new System.Drawing.Point(12, 125);
            m_cbxColor.Name = "m_cbxColor";
            m_cbxColor.Size = new System.Drawing.Size(196, 21);
            m_cbxColor.TabIndex = 6;
            // 
            // m_lblResolution
            // 
            m_lblResolution.AutoSize = true;
            m_lblResolution.Location = new System.Drawing.Point(12, 159);
            m_lblResolution.Name = "m_lblResolution";
            m_lblResolution.Size = new System.Drawing.Size(57, 13);
            m_lblResolution.TabIndex = 7;
            m_lblResolution.Text = "Resolution";
            // 
            // m_cbxResolution
            // 
            m_cbxResolution.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            m_cbxResolution.FormattingEnabled = true;
            m_cbxResolution.Location = new System.Drawing.Point(12, 175);
            m_cbxResolution.Name = "m_cbxResolution";
            m_cbxResolution.Size = new System.Drawing.Size(81, 21);
            m_cbxResolution.TabIndex = 8;
            // 
            // m_btnScan
            // 
            m_btnScan.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            m_btnScan.Location = new System.Drawing.Point(12, 335);
            m_btnScan.Name = "m_btnScan";
            m_btnScan.Size = new System.Drawing.Size(95, 24);
            m_btnScan.TabIndex = 14;
            m_btnScan.Text = "Scan";
            m_btnScan.UseVisualStyleBackColor = true;
            m_btnScan.Click += new System.EventHandler(BtnScan_Click);
            // 
            // m_grbPreview
            // 
            m_grbPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            m_grbPreview.Controls.Add(m_cppPrevImg);
            m_grbPreview.Controls.Add(m_pnlPrevCtls);
            m_grbPreview.Location = new System.Drawing.Point(222, 9);
            m_grbPreview.Name = "m_grbPreview";
            m_grbPreview.Size = new System.Drawing.Size(363, 395);
            m_grbPreview.TabIndex = 17;
            m_grbPreview.TabStop = false;
            m_grbPreview.Text = "Preview";
            // 
            // m_cppPrevImg
            // 
            m_cppPrevImg.CenteredImage = true;
            m_cppPrevImg.Dock = System.Windows.Forms.DockStyle.Fill;
            m_cppPrevImg.ExtContextMenuStrip = false;
            m_cppPrevImg.ImageVisible = false;
            m_cppPrevImg.Location = new System.Drawing.Point(3, 16);
            m_cppPrevImg.Name = "m_cppPrevImg";
            m_cppPrevImg.NoSelectionPossibleText = null;
            m_cppPrevImg.RealSizedImage = false;
            m_cppPrevImg.SelectionHintEnabled = false;
            m_cppPrevImg.Size = new System.Drawing.Size(357, 288);
            m_cppPrevImg.TabIndex = 1;
            m_cppPrevImg.SetImageQuality(System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic, System.Drawing.Drawing2D.PixelOffsetMode.HighQuality, System.Drawing.Drawing2D.SmoothingMode.HighQuality);
            m_cppPrevImg.UnscaledImage = null;
            // 
            // m_pnlPrevCtls
            // 
            m_pnlPrevCtls.Controls.Add(m_lblScanSize);
            m_pnlPrevCtls.Controls.Add(m_btnPreview);
            m_pnlPrevCtls.Controls.Add(m_cbxPaperSize);
            m_pnlPrevCtls.Controls.Add(m_ckbAutoPrev);
            m_pnlPrevCtls.Dock = System.Windows.Forms.DockStyle.Bottom;
            m_pnlPrevCtls.Location = new System.Drawing.Point(3, 304);
            m_pnlPrevCtls.Name = "m_pnlPrevCtls";
            m_pnlPrevCtls.Size = new System.Drawing.Size(357, 88);
            m_pnlPrevCtls.TabIndex = 0;
            // 
            // m_lblScanSize
            // 
            m_lblScanSize.AutoSize = true;
            m_lblScanSize.Location = new System.Drawing.Point(124, 8);
            m_lblScanSize.Name = "m_lblScanSize";
            m_lblScanSize.Size = new System.Drawing.Size(53, 13);
            m_lblScanSize.TabIndex = 4;
            m_lblScanSize.Text = "Scan size";
            // 
            // m_btnPreview
            // 
            m_btnPreview.Location = new System.Drawing.Point(12, 22);
            m_btnPreview.Name = "m_btnPreview";
            m_btnPreview.Size = new System.Drawing.Size(95, 24);
            m_btnPreview.TabIndex = 0;
            m_btnPreview.Text = "Show preview";
            m_btnPreview.UseVisualStyleBackColor = true;
            m_btnPreview.Click += new System.EventHandler(BtnPreview_Click);
            // 
            // m_cbxPaperSize
            // 
            m_cbxPaperSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            m_cbxPaperSize.FormattingEnabled = true;
            m_cbxPaperSize.Location = new System.Drawing.Point(123, 24);
            m_cbxPaperSize.Name = "m_cbxPaperSize";
            m_cbxPaperSize.Size = new System.Drawing.Size(222, 21);
            m_cbxPaperSize.TabIndex = 5;
            m_cbxPaperSize.SelectedIndexChanged += new System.EventHandler(CbxPaperSize_SelectedIndexChanged);
            // 
            // m_ckbAutoPrev
            // 
            m_ckbAutoPrev.AutoSize = true;
            m_ckbAutoPrev.Location = new System.Drawing.Point(123, 55);
            m_ckbAutoPrev.Name = "m_ckbAutoPrev";
            m_ckbAutoPrev.Size = new System.Drawing.Size(148, 17);
            m_ckbAutoPrev.TabIndex = 8;
            m_ckbAutoPrev.Text = "Show preview automically";
            m_ckbAutoPrev.UseVisualStyleBackColor = true;
            // 
            // m_btnCancel
            // 
            m_btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_btnCancel.Location = new System.Drawing.Point(113, 335);
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.Size = new System.Drawing.Size(95, 24);
            m_btnCancel.TabIndex = 15;
            m_btnCancel.Text = "Cancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            m_btnCancel.Click += new System.EventHandler(BtnCancel_Click);
            // 
            // m_btnHelp
            // 
            m_btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            m_btnHelp.Location = new System.Drawing.Point(12, 377);
            m_btnHelp.Name = "m_btnHelp";
            m_btnHelp.Size = new System.Drawing.Size(95, 24);
            m_btnHelp.TabIndex = 16;
            m_btnHelp.Text = "Help";
            m_btnHelp.UseVisualStyleBackColor = true;
            m_btnHelp.Click += new System.EventHandler(BtnHelp_Click);
            // 
            // m_btnDevInfo
            // 
            m_btnDevInfo.Location = new System.Drawing.Point(183, 23);
            m_btnDevInfo.Name = "m_btnDevInfo";
            m_btnDevInfo.Size = new System.Drawing.Size(24, 24);
            m_btnDevInfo.TabIndex = 2;
            m_btnDevInfo.UseVisualStyleBackColor = true;
            m_btnDevInfo.Click += new System.EventHandler(BtnDevInfo_Click);
            // 
            // m_cbxAdfFormat
            // 
            m_cbxAdfFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            m_cbxAdfFormat.FormattingEnabled = true;
            m_cbxAdfFormat.Location = new System.Drawing.Point(12, 225);
            m_cbxAdfFormat.Name = "m_cbxAdfFormat";
            m_cbxAdfFormat.Size = new System.Drawing.Size(196, 21);
            m_cbxAdfFormat.TabIndex = 10;
            // 
            // m_lblAdfFormat
            // 
            m_lblAdfFormat.AutoSize = true;
            m_lblAdfFormat.Location = new System.Drawing.Point(12, 209);
            m_lblAdfFormat.Name = "m_lblAdfFormat";
            m_lblAdfFormat.Size = new System.Drawing.Size(39, 13);
            m_lblAdfFormat.TabIndex = 9;
            m_lblAdfFormat.Text = "Format";
            // 
            // m_lblAdfFmtAlign
            // 
            m_lblAdfFmtAlign.AutoSize = true;
            m_lblAdfFmtAlign.Location = new System.Drawing.Point(12, 259);
            m_lblAdfFmtAlign.Name = "m_lblAdfFmtAlign";
            m_lblAdfFmtAlign.Size = new System.Drawing.Size(53, 13);
            m_lblAdfFmtAlign.TabIndex = 11;
            m_lblAdfFmtAlign.Text = "Alignment";
            // 
            // m_cbxAdfFmtAlign
            // 
            m_cbxAdfFmtAlign.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            m_cbxAdfFmtAlign.FormattingEnabled = true;
            m_cbxAdfFmtAlign.Location = new System.Drawing.Point(12, 274);
            m_cbxAdfFmtAlign.Name = "m_cbxAdfFmtAlign";
            m_cbxAdfFmtAlign.Size = new System.Drawing.Size(81, 21);
            m_cbxAdfFmtAlign.TabIndex = 12;
            // 
            // m_ckbAdfFmtAlgDCha
            // 
            m_ckbAdfFmtAlgDCha.Location = new System.Drawing.Point(113, 267);
            m_ckbAdfFmtAlgDCha.Name = "m_ckbAdfFmtAlgDCha";
            m_ckbAdfFmtAlgDCha.Size = new System.Drawing.Size(103, 34);
            m_ckbAdfFmtAlgDCha.TabIndex = 13;
            m_ckbAdfFmtAlgDCha.Text = "Change for duplex";
            m_ckbAdfFmtAlgDCha.UseVisualStyleBackColor = true;
            // 
            // CXWiaScanDialog
            // 
            AcceptButton = m_btnScan;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = m_btnCancel;
            ClientSize = new System.Drawing.Size(597, 416);
            Controls.Add(m_ckbAdfFmtAlgDCha);
            Controls.Add(m_cbxAdfFmtAlign);
            Controls.Add(m_lblAdfFmtAlign);
            Controls.Add(m_lblAdfFormat);
            Controls.Add(m_cbxAdfFormat);
            Controls.Add(m_btnHelp);
            Controls.Add(m_btnDevInfo);
            Controls.Add(m_btnCancel);
            Controls.Add(m_grbPreview);
            Controls.Add(m_btnScan);
            Controls.Add(m_cbxResolution);
            Controls.Add(m_lblResolution);
            Controls.Add(m_cbxColor);
            Controls.Add(m_lblColor);
            Controls.Add(m_cbxScannerMode);
            Controls.Add(m_lblScannerMode);
            Controls.Add(m_cbxScanner);
            Controls.Add(m_lblScanner);
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(613, 455);
            Name = "CXWiaScanDialog";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "CXWiaScanDialog";
            m_grbPreview.ResumeLayout(false);
            m_pnlPrevCtls.ResumeLayout(false);
            m_pnlPrevCtls.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label m_lblScanner;
        private System.Windows.Forms.ComboBox m_cbxScanner;
        private System.Windows.Forms.Label m_lblScannerMode;
        private System.Windows.Forms.ComboBox m_cbxScannerMode;
        private System.Windows.Forms.Label m_lblColor;
        private System.Windows.Forms.ComboBox m_cbxColor;
        private System.Windows.Forms.Label m_lblResolution;
        private System.Windows.Forms.ComboBox m_cbxResolution;
        private System.Windows.Forms.Button m_btnScan;
        private System.Windows.Forms.GroupBox m_grbPreview;
        private System.Windows.Forms.Button m_btnCancel;
        private System.Windows.Forms.Panel m_pnlPrevCtls;
        private System.Windows.Forms.CheckBox m_ckbAutoPrev;
        private System.Windows.Forms.Button m_btnPreview;
        private System.Windows.Forms.Button m_btnHelp;
        private System.Windows.Forms.ComboBox m_cbxPaperSize;
        private System.Windows.Forms.Label m_lblScanSize;
        private Ctls.PicturePanel.CXPicturePanel m_cppPrevImg;
        private System.Windows.Forms.Button m_btnDevInfo;
        private System.Windows.Forms.ComboBox m_cbxAdfFormat;
        private System.Windows.Forms.Label m_lblAdfFormat;
        private System.Windows.Forms.Label m_lblAdfFmtAlign;
        private System.Windows.Forms.ComboBox m_cbxAdfFmtAlign;
        private System.Windows.Forms.CheckBox m_ckbAdfFmtAlgDCha;
    }
}
