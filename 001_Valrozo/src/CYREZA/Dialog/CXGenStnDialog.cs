using System;
using System.Drawing;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Help;
using Valrozo.CYREZA.Dialog.MessageBox;


namespace Valrozo.CYREZA.Dialog
{
	public abstract class CXGenStnDialog : CXBaseDialog
	{
// Controls
	#region Controls
		
		private System.Windows.Forms.Button m_btnOk;
		private System.Windows.Forms.Button m_btnCancel;

		private System.Windows.Forms.Button m_btnHelp;
		
		private System.ComponentModel.IContainer components;
		#endregion
		
		/// <summary>
		/// Derived dialogs put their OK handling here. It runs from the OK button's click handler;
		/// RefuseOK keeps the dialog open.
		/// </summary>
		protected abstract void OK_Clicked();
		
		private bool m_okRefused;
		
		public CXGenStnDialog()
			: this(true, null)
		{}
		
		/// <summary>
        /// Constructor
        /// </summary>
        /// <param name="isFixedDlg">if true then the dialog size remains independent from
        /// main frame size</param>
        public CXGenStnDialog(bool isFixedDlg, object aCoordParam)
			: base(isFixedDlg, aCoordParam)
        {
            InitializeComponent(aCoordParam);
            // L_Init sets the captions on buttons the base constructor has already created, so it
            // must follow base construction.
            L_Init();
        }
		

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
		
		public override void L_Dispose()
		{
			// This guard keeps a repeated L_Dispose call from reaching the base class twice.
			if (!L_Disposed)
			{	
				base.L_Dispose();
			}
		}


		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent(object aCoordParam)
		{
            components = new System.ComponentModel.Container();
		}


		private void L_Init()
		{
			this.Font = CXUITheme.Fonts.StandardDialogFont;
			m_btnOk.Text = CXResMan.RTM.GetString("dlgBtnOk");
			m_btnCancel.Text = CXResMan.RTM.GetString("dlgBtnCancel");
			m_btnHelp.Text = CXResMan.RTM.GetString("dlgBtnHelp");
			
		}
		
		protected override void AddMaskControls(object aCoordParam)
		{
	    }
		
		protected override void AddBottomControls()
		{
			// These buttons are created here, not in InitializeComponent. Anything that touches
			// them, such as L_Init or SetHelpAttribute, must run after the base class has called
			// AddBottomControls, or the fields are still null.
			m_btnOk = new Button();
			m_btnHelp = new Button();
			m_btnCancel = new Button();
			
			// to allow automatic disposal the Controls must be in the Controls Collection
			BottomControl.Controls.AddRange(
			                        new System.Windows.Forms.Control[]{m_btnOk, m_btnCancel, m_btnHelp});

			// Buttons are right-aligned to the mask's right edge in the order OK, Cancel, Help.
			// With, for example, width 75 and spacing 6, OK starts 3*75+2*6 = 237 pixels left of
			// that edge.
			int x = MaskControl.Right - 3*CXSystemDesign.STN_DLG_BTN_WIDTH - 2*CXSystemDesign.STN_DLG_BTN_SPACING;
			// 
			// m_btnOk
			// 
			
			CXUITheme.StyledElements.SetWinStyle(m_btnOk);
			m_btnOk.Location = new System.Drawing.Point(x, StnDlgMargin);
			m_btnOk.Anchor = (AnchorStyles.Right | AnchorStyles.Top);
			m_btnOk.Name = "m_btnOk";
			m_btnOk.Size = CXSystemDesign.StdDialogButtonSize;
			m_btnOk.TabIndex = 32;
			// This placeholder is replaced by the localized caption in L_Init, which runs after
			// construction.
			m_btnOk.Text = "m_btnOk";
			// OK calls the derived OK_Clicked and then sets DialogResult.OK unless it was refused.
			m_btnOk.Click += new System.EventHandler(btnOk_Click);
		
			// Cancel starts one button width plus one spacing to the right of OK.
			x = MaskControl.Right - 2*CXSystemDesign.STN_DLG_BTN_WIDTH - CXSystemDesign.STN_DLG_BTN_SPACING;
			//
			// m_btnCancel
			// 
			
			m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			CXUITheme.StyledElements.SetWinStyle(m_btnCancel);
			m_btnCancel.Location = new System.Drawing.Point(x, StnDlgMargin);
			m_btnCancel.Anchor = (AnchorStyles.Right | AnchorStyles.Top);
			m_btnCancel.Name = "m_btnCancel";
			m_btnCancel.Size = CXSystemDesign.StdDialogButtonSize;
			m_btnCancel.TabIndex = 33;
			m_btnCancel.Text = "m_btnCancel";
			
			// Help ends exactly at the mask's right edge, with no trailing spacing.
			x = MaskControl.Right - CXSystemDesign.STN_DLG_BTN_WIDTH;
			// 
			// m_btnHelp
			// 
			
			CXUITheme.StyledElements.SetWinStyle(m_btnHelp);
			m_btnHelp.Location = new System.Drawing.Point(x, StnDlgMargin);
			m_btnHelp.Anchor = (AnchorStyles.Right | AnchorStyles.Top);
			m_btnHelp.Name = "m_btnHelp";
			m_btnHelp.Size = CXSystemDesign.StdDialogButtonSize;
			m_btnHelp.TabIndex = 34;
			m_btnHelp.Text = "m_btnHelp";
			m_btnHelp.Click += new System.EventHandler(btnHelp_Click);
			
			// Enter triggers OK and Escape triggers Cancel. Cancel closes through its DialogResult
			// alone, with no click handler.
			AcceptButton = m_btnOk;
			CancelButton = m_btnCancel;
		}
		
		
		protected bool BtnOK_Enabled
		{
			get
			{
				return m_btnOk.Enabled;
			}
			set
			{
				m_btnOk.Enabled = value;
			}
		}
		
		protected bool BtnCancel_Focused
		{
			get
			{
				return m_btnCancel.Focused;
			}
		}
		
		protected bool BtnHelp_Focused
		{
			get
			{
				return m_btnHelp.Focused;
			}
		}
		
		protected override void SetHelpAttribute(CXHelpAttribute aHlpAtt)
		{
			base.SetHelpAttribute(aHlpAtt);
			// Help stays disabled while no help attribute is set, so the click handler's null
			// check only matters if the button is enabled some other way.
			m_btnHelp.Enabled = (HelpAttribute != null);
		}
		
		protected string OKText
		{
			set
			{
				m_btnOk.Text = value;
			}
			get
			{
				return m_btnOk.Text;
			}
		}
		
		protected void DoOKClick()
		{
			m_btnOk.PerformClick();
		}
		
		protected void DoCancelClick()
		{
			m_btnCancel.PerformClick();
		}
		
		/// <summary>
		/// OK_Clicked calls this when a check fails, so the dialog stays open for correction.
		/// </summary>
		protected void RefuseOK()
		{
			m_okRefused = true;
		}
		
		
		
		protected virtual void HelpCalled()
		{}
		
		// ----- Control event handlers ---------------------------------------
		#region Control event handlers
		 
		private void btnOk_Click(object sender, System.EventArgs e)
		{
			m_okRefused = false;
			OK_Clicked();
			// Mono closes a modal form as soon as DialogResult is set, so it is set after the checks.
			if (!m_okRefused) DialogResult = DialogResult.OK;
		}
		
		
		private void btnHelp_Click(object sender, System.EventArgs e)
		{
			if (HelpAttribute != null)
			{
				try
				{
					string strUrl = HelpAttribute.GetUrl();
					CXEnvironment.ShowWebPageExternal(strUrl);
					
					// HelpCalled runs only after the page was opened without a CXExcUrlNotFound.
					HelpCalled();
				}
				catch (CXExcUrlNotFound exc)
				{
					// Only a missing page is reported to the user. Any other exception propagates
					// out of the click handler.
					CXMessageBox.ShowAppExceptionError(exc);
				}
			}
		}
		#endregion
	}
}
