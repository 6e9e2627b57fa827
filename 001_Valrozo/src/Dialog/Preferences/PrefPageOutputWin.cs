/*
 * Builds the output-window preferences page: a checked list holding each security message entry
 * from Output.Inst, checked by its Active flag, and a check box for automatic display. AddControls
 * creates and stacks the controls, placing each one at the Bottom of the one above. AcceptValues
 * writes the check states back to the entries and to AutoDisplay. SetStandardValues only resets
 * the controls, to Output's per-message defaults and the check box to true. L_Dispose disposes the
 * entries held as list items.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Theme;
using Valrozo.Ctls.TWin;
using Valrozo.CYREZA.Dialog.SecMessages;

namespace Valrozo.Dialog.Preferences
{
	/// <summary>
	/// Summary description for CXPrefPageOutputWin.
	/// </summary>
	public class PrefPageOutputWin : PreferencesPage
	{
		private System.Windows.Forms.Label m_lblActiveMsgs;
		private System.Windows.Forms.CheckedListBox m_clbActiveMsgs;
		private System.Windows.Forms.Label m_lblSpecMsgHint;
		private System.Windows.Forms.CheckBox m_ckbxAutoShowOutputWin;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public PrefPageOutputWin()
			: base(false)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			L_Init();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region L_Dispose()

		public override void L_Dispose() 
		{
			// Disposes the entries held in the list, then runs the base cleanup; the whole step is
			// skipped once the page is marked disposed.
			if (!this.L_Disposed) 
			{	
				// Alle Objekte aus ItemsColl freigeben ...
				foreach (CXSecMessageEntry curr in this.m_clbActiveMsgs.Items)
					curr.L_Dispose();

				base.L_Dispose();
			}
		}

		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		private void L_Init()
		{
		}

		#region AddMessages()

		private void AddMessages() 
		{
			// The entry objects themselves become list items, so AcceptValues and
			// SetStandardValues can cast items back to CXSecMessageEntry by index.
			CXSecMessageEntry[] msgEntries = Output.Inst.GetSecMessageEntries();

			foreach (CXSecMessageEntry curr in msgEntries)
			{
				this.m_clbActiveMsgs.Items.Add(curr, curr.Active);
			}

		}
		#endregion

		#region Add Controls, accept(d), apply(d) and standard values

		protected override void AddControls() 
		{
			// Klasse mit Newup-Operator anlegen, Objektreferenzen in Membervariablen ablegen.
			// m_lblActiveMsgs
			this.m_lblActiveMsgs = new Label();
			// m_clbActiveMsgs
			this.m_clbActiveMsgs = new CheckedListBox();
			// m_lblSpecMsgHint
			this.m_lblSpecMsgHint = new Label();
			
			this.m_ckbxAutoShowOutputWin = new System.Windows.Forms.CheckBox();

			// Layout stays suspended while the controls are set up; ResumeLayout and PerformLayout
			// at the end apply it in one pass.
			this.SuspendLayout();

			// m_lblActiveMsgs
			this.m_lblActiveMsgs.Size = new System.Drawing.Size(this.ClientRectangle.Width, 15);
			this.m_lblActiveMsgs.Anchor = AnchorStyles.Top|AnchorStyles.Left|AnchorStyles.Right;
			this.m_lblActiveMsgs.Text = CXResMan.RM.GetString("dlgPrefActiveOutputMsgs");
			this.m_lblActiveMsgs.TabIndex = 0;
			// m_clbActiveMsgs
			this.m_clbActiveMsgs.Size = new System.Drawing.Size(this.ClientRectangle.Width, 150);
			this.m_clbActiveMsgs.SelectionMode = SelectionMode.One;
			this.m_clbActiveMsgs.CheckOnClick = true;
			this.m_clbActiveMsgs.HorizontalScrollbar = true;
			// Controls are stacked by Bottom. The label at 0, 15 tall, puts the list at 15; the
			// 150-tall list puts the hint at 165; the 45-tall hint puts the check box at 165 + 45
			// + 12 = 222.
			this.m_clbActiveMsgs.Location = new System.Drawing.Point(0, this.m_lblActiveMsgs.Bottom);
			this.m_clbActiveMsgs.Anchor = AnchorStyles.Top|AnchorStyles.Left|AnchorStyles.Right;
			this.m_clbActiveMsgs.TabIndex = 1;
			this.AddMessages();

			// m_lblSpecMsgHint
			this.m_lblSpecMsgHint.Location = new System.Drawing.Point(0, this.m_clbActiveMsgs.Bottom);
			this.m_lblSpecMsgHint.Size = new System.Drawing.Size(this.ClientRectangle.Width, 45);
			this.m_lblSpecMsgHint.Anchor = AnchorStyles.Top|AnchorStyles.Left|AnchorStyles.Right;
			this.m_lblSpecMsgHint.Text = CXResMan.RM.GetString("dlgPrefOutputSpecMsgHint");
			this.m_lblSpecMsgHint.ForeColor = CXUITheme.Colors.ControlTextNormal ;
			this.m_lblSpecMsgHint.TabIndex = 2;

			//
			// m_ckbxAutoShowOutputWin
			//
			this.m_ckbxAutoShowOutputWin.Text = CXResMan.RM.GetString("dlgPrefOutputAutoShowWin");		
			this.m_ckbxAutoShowOutputWin.Size  = new System.Drawing.Size(this.Width, 21);
			this.m_ckbxAutoShowOutputWin.AutoSize = true;
			this.m_ckbxAutoShowOutputWin.Location = new System.Drawing.Point(0, this.m_lblSpecMsgHint.Bottom + 12);
			this.m_ckbxAutoShowOutputWin.Anchor = AnchorStyles.Top|AnchorStyles.Left|AnchorStyles.Right;
			this.m_ckbxAutoShowOutputWin.TabIndex = 3;
			// Starts from the current Output setting, not the default.
			this.m_ckbxAutoShowOutputWin.Checked = Output.Inst.AutoDisplay;

			this.Controls.AddRange(new System.Windows.Forms.Control[] {
								  this.m_ckbxAutoShowOutputWin,
									  this.m_lblSpecMsgHint,
									  this.m_clbActiveMsgs,
									  this.m_lblActiveMsgs
							  });



			this.ResumeLayout(false);
			this.PerformLayout();
		}

		internal override void CheckValues()
		{
			base.CheckValues();
		}

		internal override void AcceptValues()
		{
			// Items and check states are read by the same index, so each checked state pairs with
			// its entry; Active is assigned only when it differs, leaving unchanged entries
			// untouched.
			for (int index = 0; index < this.m_clbActiveMsgs.Items.Count; index++) 
			{
				bool active = this.m_clbActiveMsgs.GetItemChecked(index);
				CXSecMessageEntry curr = this.m_clbActiveMsgs.Items[index] as CXSecMessageEntry;
				// Items that are not CXSecMessageEntry are skipped.
				if (curr != null) 
				{
					if (curr.Active != active)
						curr.Active = active;
				}
			}

			// AutoDisplay is written every time, changed or not.
			Output.Inst.AutoDisplay = this.m_ckbxAutoShowOutputWin.Checked;
		}

		protected override void SetStandardValues()
		{
			// Only the controls change here; entries and Output keep their values until
			// AcceptValues copies the controls back.
			Output output = Output.Inst;
			for (int index = 0; index < this.m_clbActiveMsgs.Items.Count; index++) 
			{
				CXSecMessageEntry curr = this.m_clbActiveMsgs.Items[index] as CXSecMessageEntry;
				if (curr != null) 
				{
					// Each default is looked up by the entry's MessageID.
					bool active = output.GetMessageActiveStateDefault(curr.MessageID);
					this.m_clbActiveMsgs.SetItemChecked(index, active);
				}
			}

			this.m_ckbxAutoShowOutputWin.Checked = true;
		}
		#endregion
	}
}
