#region Using directives

using System;
using System.Windows.Forms;
using System.Text;

using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Dialog.MessageBox;

#endregion

namespace Valrozo.CYREZA.Imaging.CXWia
{
	/*#############################################################################################
	 ### 
	 ### 
	 ### 
	 ### Class: CXWiaDevInfo
	 ### 
	 ### 
	 ### 
	 #############################################################################################*/
	public class CXWiaDevInfo : System.Windows.Forms.Form
	{
		private Label     m_lblName;
        private TextBox   m_txbName;
        private Label     m_lblManuf;
        private TextBox   m_txbManuf;
        private Label     m_lblDesc;
        private TextBox   m_txbDesc;
        private Label     m_lblDevID;
        private TextBox   m_txbID;
        private Label     m_lblDrvVer;
        private TextBox   m_txbDrvVer;
        private Label     m_lblWiaVer;
        private TextBox   m_txbWiaVer;
        private Button    m_btnClose;
        private RichTextBox m_rtbProps;
        private Label m_lblProps;
        private Button m_btnCopyInfo;

		private System.ComponentModel.IContainer components = null;

		/*#############################################################################################
		 ### 
		 ### Constructor(s) 
		 ### 
		 #############################################################################################*/
		public CXWiaDevInfo()
		{
			InitializeComponent();

            L_Init();
		}

		/*#############################################################################################
		 ### 
		 ### Class Cleanup
		 ### 
		 #############################################################################################*/
		public void   L_Dispose()
		{
            // free memory,...
            m_rtbProps.Text = null;
		}

		/*#############################################################################################
		 ### 
		 ### INIT CLASS
		 ### 
		 #############################################################################################*/
		private void L_Init()
		{
            // main dlg theming ...
            this.Font = CXUITheme.Fonts.StandardDialogFont;
            this.BackColor = CXUITheme.Colors.Control.Value;
            this.ForeColor = CXUITheme.Colors.ControlText.Value;

            // localize ...
            this.Text            = CXResMan.RTM.GetString("dlgCXWiaDevIfoTitle");
            m_lblName.Text       = CXResMan.RTM.GetString("dlgCXWiaDevIfoNameTxt");
            m_lblManuf.Text      = CXResMan.RTM.GetString("dlgCXWiaDevIfoManufTxt");
            m_lblDesc.Text       = CXResMan.RTM.GetString("dlgCXWiaDevIfoDescTxt");
            m_lblDevID.Text      = CXResMan.RTM.GetString("dlgCXWiaDevIfoDevIDTxt");
            m_lblDrvVer.Text     = CXResMan.RTM.GetString("dlgCXWiaDevIfoDrvVerTxt");
            m_lblWiaVer.Text     = CXResMan.RTM.GetString("dlgCXWiaDevIfoWiaVerTxt");
            m_lblProps.Text      = CXResMan.RTM.GetString("dlgCXWiaDevIfoPropsTxt");
            m_btnClose.Text      = CXResMan.RTM.GetString("dlgCXWiaDevIfoCloseTxt");
            m_btnCopyInfo.Text   = CXResMan.RTM.GetString("dlgCXWiaDevIfoCopyTxt");

            // theming ...
            Theme.CXUITheme.StyledElements.SetWinStyle(m_btnClose);
            Theme.CXUITheme.StyledElements.SetWinStyle(m_btnCopyInfo);
		}

 		
		/*#############################################################################################
		 ### 
		 ### 
		 ### 
		 #############################################################################################*/
        public void  InitWith(CXWiaScannerInfo aScannerInfo, string[]  aPropList)
        {
            if (aScannerInfo != null)
            {
                m_txbName.Text = aScannerInfo.Name;
                m_txbManuf.Text = aScannerInfo.Manufacturer;
                m_txbDesc.Text = aScannerInfo.Description;
                m_txbID.Text = aScannerInfo.DeviceID;
                m_txbDrvVer.Text = aScannerInfo.DriverVersion;
                m_txbWiaVer.Text = aScannerInfo.WiaVersion.ToString();
            }

            if (aPropList != null)
            {
                m_rtbProps.Lines = aPropList;
            }
        }

        private  void  AppendInfo(StringBuilder aStrBld, Label aLabel,  TextBox  aTextBox)
        {
            aStrBld.Append(aLabel.Text);
            aStrBld.Append(": "); 

            if (aTextBox.Text == null)
            {
                aStrBld.Append("<<<NULL>>>");
            }
            else
            {
                aStrBld.Append(aTextBox.Text);
            }

            aStrBld.Append(Environment.NewLine);
        }
		
 		
		/*#############################################################################################
		 ### 
		 ### 
		 ### 
		 #############################################################################################*/
		private  void  BtnCopyInfo_Click(object  sender, EventArgs  e)
        {
            string  strMsg;
            StringBuilder  strBld = new StringBuilder();

            strBld.Append(this.Text);
            strBld.Append(" (");
            strBld.Append(DateTime.Now.ToString());
            strBld.Append(')');
            strBld.Append(Environment.NewLine);
            strBld.Append(Environment.NewLine);

            AppendInfo(strBld, m_lblName,   m_txbName);
            AppendInfo(strBld, m_lblManuf,  m_txbManuf);
            AppendInfo(strBld, m_lblDesc,   m_txbDesc);
            AppendInfo(strBld, m_lblDevID,  m_txbID);
            AppendInfo(strBld, m_lblDrvVer, m_txbDrvVer);
            AppendInfo(strBld, m_lblWiaVer, m_txbWiaVer);

            strBld.Append(Environment.NewLine);
            strBld.Append(m_lblProps.Text.ToUpper());
            strBld.Append(Environment.NewLine);
            strBld.Append(Environment.NewLine);

            string[]  strArr = m_rtbProps.Lines;

            if (strArr == null  ||  (strArr.Length == 0))
            {
                strBld.Append("??????");
            }
            else
            {
                foreach (string currStr in strArr)
                {
                    strBld.Append(currStr);
                    strBld.Append(Environment.NewLine);
                }
            }

            strBld.Append("--------------------------------------");

            Clipboard.SetDataObject(strBld.ToString());

            strMsg = CXResMan.RTM.GetString("msgCXWiaDevIfoCopyDone");
            CXMessageBox.ShowMessage(strMsg);
        }
				
 		
		/*#############################################################################################
		 ### 
		 ### 
		 ### 
		 #############################################################################################*/
		private  void  BtnClose_Click(Object  sender, EventArgs  e)
        {
            this.DialogResult = DialogResult.OK;
        }




        #region --- DESIGNER ----------------------------------------------------------------------

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
            this.m_lblName = new System.Windows.Forms.Label();
            this.m_txbName = new System.Windows.Forms.TextBox();
            this.m_lblManuf = new System.Windows.Forms.Label();
            this.m_txbManuf = new System.Windows.Forms.TextBox();
            this.m_lblDesc = new System.Windows.Forms.Label();
            this.m_txbDesc = new System.Windows.Forms.TextBox();
            this.m_lblDevID = new System.Windows.Forms.Label();
            this.m_txbID = new System.Windows.Forms.TextBox();
            this.m_lblDrvVer = new System.Windows.Forms.Label();
            this.m_txbDrvVer = new System.Windows.Forms.TextBox();
            this.m_lblWiaVer = new System.Windows.Forms.Label();
            this.m_txbWiaVer = new System.Windows.Forms.TextBox();
            this.m_btnClose = new System.Windows.Forms.Button();
            this.m_rtbProps = new System.Windows.Forms.RichTextBox();
            this.m_lblProps = new System.Windows.Forms.Label();
            this.m_btnCopyInfo = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_lblName
            // 
            this.m_lblName.AutoSize = true;
            this.m_lblName.Location = new System.Drawing.Point(9, 9);
            this.m_lblName.Name = "m_lblName";
            this.m_lblName.Size = new System.Drawing.Size(35, 13);
            this.m_lblName.TabIndex = 0;
            this.m_lblName.Text = "Name";
            // 
            // m_txbName
            // 
            this.m_txbName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_txbName.Location = new System.Drawing.Point(126, 6);
            this.m_txbName.Name = "m_txbName";
            this.m_txbName.ReadOnly = true;
            this.m_txbName.Size = new System.Drawing.Size(315, 20);
            this.m_txbName.TabIndex = 1;
            // 
            // m_lblManuf
            // 
            this.m_lblManuf.AutoSize = true;
            this.m_lblManuf.Location = new System.Drawing.Point(9, 35);
            this.m_lblManuf.Name = "m_lblManuf";
            this.m_lblManuf.Size = new System.Drawing.Size(70, 13);
            this.m_lblManuf.TabIndex = 2;
            this.m_lblManuf.Text = "Manufacturer";
            // 
            // m_txbManuf
            // 
            this.m_txbManuf.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_txbManuf.Location = new System.Drawing.Point(126, 32);
            this.m_txbManuf.Name = "m_txbManuf";
            this.m_txbManuf.ReadOnly = true;
            this.m_txbManuf.Size = new System.Drawing.Size(315, 20);
            this.m_txbManuf.TabIndex = 3;
            // 
            // m_lblDesc
            // 
            this.m_lblDesc.AutoSize = true;
            this.m_lblDesc.Location = new System.Drawing.Point(9, 61);
            this.m_lblDesc.Name = "m_lblDesc";
            this.m_lblDesc.Size = new System.Drawing.Size(60, 13);
            this.m_lblDesc.TabIndex = 4;
            this.m_lblDesc.Text = "Description";
            // 
            // m_txbDesc
            // 
            this.m_txbDesc.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_txbDesc.Location = new System.Drawing.Point(126, 58);
            this.m_txbDesc.Name = "m_txbDesc";
            this.m_txbDesc.ReadOnly = true;
            this.m_txbDesc.Size = new System.Drawing.Size(315, 20);
            this.m_txbDesc.TabIndex = 5;
            // 
            // m_lblDevID
            // 
            this.m_lblDevID.AutoSize = true;
            this.m_lblDevID.Location = new System.Drawing.Point(9, 87);
            this.m_lblDevID.Name = "m_lblDevID";
            this.m_lblDevID.Size = new System.Drawing.Size(52, 13);
            this.m_lblDevID.TabIndex = 6;
            this.m_lblDevID.Text = "DeviceID";
            // 
            // m_txbID
            // 
            this.m_txbID.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_txbID.Location = new System.Drawing.Point(126, 84);
            this.m_txbID.Name = "m_txbID";
            this.m_txbID.ReadOnly = true;
            this.m_txbID.Size = new System.Drawing.Size(315, 20);
            this.m_txbID.TabIndex = 7;
            // 
            // m_lblDrvVer
            // 
            this.m_lblDrvVer.AutoSize = true;
            this.m_lblDrvVer.Location = new System.Drawing.Point(9, 113);
            this.m_lblDrvVer.Name = "m_lblDrvVer";
            this.m_lblDrvVer.Size = new System.Drawing.Size(70, 13);
            this.m_lblDrvVer.TabIndex = 8;
            this.m_lblDrvVer.Text = "DriverVersion";
            // 
            // m_txbDrvVer
            // 
            this.m_txbDrvVer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_txbDrvVer.Location = new System.Drawing.Point(126, 110);
            this.m_txbDrvVer.Name = "m_txbDrvVer";
            this.m_txbDrvVer.ReadOnly = true;
            this.m_txbDrvVer.Size = new System.Drawing.Size(315, 20);
            this.m_txbDrvVer.TabIndex = 9;
            // 
            // m_lblWiaVer
            // 
            this.m_lblWiaVer.AutoSize = true;
            this.m_lblWiaVer.Location = new System.Drawing.Point(9, 139);
            this.m_lblWiaVer.Name = "m_lblWiaVer";
            this.m_lblWiaVer.Size = new System.Drawing.Size(61, 13);
            this.m_lblWiaVer.TabIndex = 10;
            this.m_lblWiaVer.Text = "WiaVersion";
            // 
            // m_txbWiaVer
            // 
            this.m_txbWiaVer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_txbWiaVer.Location = new System.Drawing.Point(126, 136);
            this.m_txbWiaVer.Name = "m_txbWiaVer";
            this.m_txbWiaVer.ReadOnly = true;
            this.m_txbWiaVer.Size = new System.Drawing.Size(315, 20);
            this.m_txbWiaVer.TabIndex = 11;
            // 
            // m_btnClose
            // 
            this.m_btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnClose.Location = new System.Drawing.Point(199, 399);
            this.m_btnClose.Name = "m_btnClose";
            this.m_btnClose.Size = new System.Drawing.Size(118, 29);
            this.m_btnClose.TabIndex = 14;
            this.m_btnClose.Text = "Close";
            this.m_btnClose.UseVisualStyleBackColor = true;
            this.m_btnClose.Click += new System.EventHandler(this.BtnClose_Click);
            // 
            // m_rtbProps
            // 
            this.m_rtbProps.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_rtbProps.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_rtbProps.Location = new System.Drawing.Point(12, 188);
            this.m_rtbProps.Name = "m_rtbProps";
            this.m_rtbProps.ReadOnly = true;
            this.m_rtbProps.Size = new System.Drawing.Size(429, 205);
            this.m_rtbProps.TabIndex = 13;
            this.m_rtbProps.WordWrap = false;
            // 
            // m_lblProps
            // 
            this.m_lblProps.AutoSize = true;
            this.m_lblProps.Location = new System.Drawing.Point(12, 172);
            this.m_lblProps.Name = "m_lblProps";
            this.m_lblProps.Size = new System.Drawing.Size(54, 13);
            this.m_lblProps.TabIndex = 12;
            this.m_lblProps.Text = "Properties";
            // 
            // m_btnCopyInfo
            // 
            this.m_btnCopyInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnCopyInfo.Location = new System.Drawing.Point(323, 399);
            this.m_btnCopyInfo.Name = "m_btnCopyInfo";
            this.m_btnCopyInfo.Size = new System.Drawing.Size(118, 29);
            this.m_btnCopyInfo.TabIndex = 15;
            this.m_btnCopyInfo.Text = "Copy Information";
            this.m_btnCopyInfo.UseVisualStyleBackColor = true;
            this.m_btnCopyInfo.Click += new System.EventHandler(this.BtnCopyInfo_Click);
            // 
            // CXWiaDevInfo
            // 
            this.AcceptButton = this.m_btnClose;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(452, 441);
            this.Controls.Add(this.m_btnCopyInfo);
            this.Controls.Add(this.m_lblProps);
            this.Controls.Add(this.m_rtbProps);
            this.Controls.Add(this.m_btnClose);
            this.Controls.Add(this.m_txbWiaVer);
            this.Controls.Add(this.m_lblWiaVer);
            this.Controls.Add(this.m_txbDrvVer);
            this.Controls.Add(this.m_lblDrvVer);
            this.Controls.Add(this.m_txbID);
            this.Controls.Add(this.m_lblDevID);
            this.Controls.Add(this.m_txbDesc);
            this.Controls.Add(this.m_lblDesc);
            this.Controls.Add(this.m_txbManuf);
            this.Controls.Add(this.m_lblManuf);
            this.Controls.Add(this.m_txbName);
            this.Controls.Add(this.m_lblName);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(468, 479);
            this.Name = "CXWiaDevInfo";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "CXWiaDevInfo";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
