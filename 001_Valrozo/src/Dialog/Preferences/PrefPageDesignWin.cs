/*
 * Preferences page with one setting, the upper limit on query search result lists. AddControls
 * builds a group box holding a label and a spin box, seeded from the static
 * SearchReplacePage.MaxResultListCount; AcceptValues writes the spin box value back to that same
 * static, and SetStandardValues resets the box to 300. The page keeps no other state, so the
 * shared static is the only link between this page and the search code.
 */
using System;

using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.WinAPI;

using Valrozo.Ctls.DesPage.Query;

namespace Valrozo.Dialog.Preferences
{
	public class PrefPageDesignWin : PreferencesPage
	{
		//============================== ui ============================================
		private GroupBox		m_gbxQuerySearch		= null;
		private Label			m_lblQuResListLimit		= null;
		private NumericUpDown	m_nudQuResListLimit		= null;


        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

		//============================================================================
		public PrefPageDesignWin() : base(true)
		{
			// Designer setup runs before L_Init; both currently only create the component
			// container or do nothing.
			InitializeComponent();
			L_Init();
		}

		//============================================================================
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

		//============================================================================
		public override void L_Dispose()
		{
			// The L_Disposed guard lets base cleanup run at most once however often L_Dispose is
			// called.
			if (!L_Disposed)
			{
				base.L_Dispose();
			}
		}

		//============================================================================
		// Create Designer Controls
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		//============================================================================
		private void L_Init()
		{
		}

		//============================================================================
		protected override void AddControls()
		{
			m_gbxQuerySearch			= new GroupBox();

			m_lblQuResListLimit			= new Label();
			m_nudQuResListLimit			= new NumericUpDown();

			m_gbxQuerySearch.SuspendLayout();
			this.SuspendLayout();

			// Label LblQuResListLimit
			m_lblQuResListLimit.Size = new Size(40, 13);
			m_lblQuResListLimit.AutoSize = true;
			// The label sits 2 pixels below the spin box top, which is at Stn_GrpBxSpacing_Top, so
			// their text lines up.
			m_lblQuResListLimit.Location = new Point(PreferencesPage.Stn_GrpBxSpacing_Left, PreferencesPage.Stn_GrpBxSpacing_Top + 2);
			m_lblQuResListLimit.TabIndex = 0;
			String tAuxFmtStr = CXResMan.RM.GetString("dlgPrefQuResListLimit");
			// The resource format string receives 100 and 5000 as its first two arguments; they
			// mirror Minimum and Maximum below and must be changed together with them.
			m_lblQuResListLimit.Text = String.Format(tAuxFmtStr, 100, 5000);
			// NumericUpDown NudQuResListLimit
			m_nudQuResListLimit.Size = new Size(60, 20);
			// Right-aligned inside the page: its left edge is the client right edge minus the
			// right spacing minus its own 60-pixel width, and the Right anchor keeps it there on
			// resize.
			m_nudQuResListLimit.Location = new Point(this.ClientRectangle.Right - PreferencesPage.Stn_GrpBxSpacing_Right - m_nudQuResListLimit.Width, PreferencesPage.Stn_GrpBxSpacing_Top);
			m_nudQuResListLimit.Minimum = 100;
			m_nudQuResListLimit.Maximum = 5000;
			m_nudQuResListLimit.DecimalPlaces = 0;
			m_nudQuResListLimit.Increment = 100;
			m_nudQuResListLimit.TabIndex = 1;
			m_nudQuResListLimit.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			// NumericUpDown throws ArgumentOutOfRangeException if this value is outside 100 to
			// 5000, so the stored limit must stay in that range.
			m_nudQuResListLimit.Value = SearchReplacePage.MaxResultListCount;


			// GroupBox GbxQuerySearch
			m_gbxQuerySearch.ForeColor = this.ForeColor;
			m_gbxQuerySearch.Text = CXResMan.RM.GetString("dlgPrefQuerySearch");
			// The group box height is derived from the spin box bottom plus the bottom spacing, so
			// it grows only if the spin box moves down.
			m_gbxQuerySearch.Size = new Size(this.ClientRectangle.Width, m_nudQuResListLimit.Bottom + PreferencesPage.Stn_GrpBxSpacing_Bottom);
			m_gbxQuerySearch.Location = new Point(0, 0);
			m_gbxQuerySearch.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
			m_gbxQuerySearch.TabIndex = 1;
			m_gbxQuerySearch.Controls.AddRange(new Control[] {
				m_nudQuResListLimit,
				m_lblQuResListLimit
			});


			this.Controls.AddRange(new Control[] { 
				m_gbxQuerySearch
			});

			// Layout was suspended on both containers while controls were configured; it is
			// resumed and performed here, inner box first.
			m_gbxQuerySearch.ResumeLayout(false);
			m_gbxQuerySearch.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		//============================================================================
		internal override void CheckValues()
		{
			base.CheckValues();
		}

		//============================================================================
		internal override void AcceptValues()
		{
			// Publishes the chosen limit immediately to the shared static used by the search page;
			// the decimal value is a whole number because DecimalPlaces is 0.
			SearchReplacePage.MaxResultListCount = (int)m_nudQuResListLimit.Value;
		}

		//============================================================================
		protected override void SetStandardValues()
		{
			// 300 lies inside the 100 to 5000 range, so the assignment cannot throw.
			m_nudQuResListLimit.Value = 300;
		}
		//============================================================================
		protected override void OnForeColorChanged(EventArgs e)
		{
			base.OnForeColorChanged(e);

			// The group box exists only after AddControls, and ForeColor can change before that,
			// hence the null check.
			if (m_gbxQuerySearch != null)
			{
				m_gbxQuerySearch.ForeColor = this.ForeColor;
			}
		}
	}
}
