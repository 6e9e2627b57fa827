/*
 * Preferences page for date and time input. Two numeric fields (1 to 3 each) hold CXDateTime's
 * DateEditorCalCount and DateTimeEditorCalCount, and a check box holds ShowCalendarWeek.
 * AddControls builds the controls and loads them from those static settings. AcceptValues writes
 * each value back only when it differs from the current setting, and SetStandardValues resets the
 * fields to 2, 1 and checked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Utils;

namespace Valrozo.Dialog.Preferences
{
	public class PrefPageDateTimeInput : PreferencesPage
	{
		#region Objects

		/// <summary>
		/// All controls stay null until AddControls runs, which is why OnForeColorChanged checks
		/// for null.
		/// </summary>
		private GroupBox      m_gbxCalCount        = null;
		private NumericUpDown m_nudDateCalCount    = null;
		private Label         m_lblDateCalCount    = null;
		private NumericUpDown m_nudDateTimeCalCount= null;
		private Label         m_lblDateTimeCalCount= null;
		private CheckBox      m_ckbxShowCalWeek    = null;

		private System.ComponentModel.Container components = null;
		#endregion

		#region KonstruktorMethoden

		public PrefPageDateTimeInput() : base(false)
		{
			InitializeComponent();
			L_Init();
		}

		protected override void Dispose( bool disposing )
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
		#endregion

		#region Local Cleanup
		/// <summary>
		/// There is nothing page-specific to release; only the guarded base cleanup runs.
		/// </summary>
		public override void L_Dispose()
		{
			if (!L_Disposed)
			{
				base.L_Dispose();
			}
		}
		#endregion

		#region Von CYREZA editierter Code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		private void L_Init()
		{}
		#endregion

		/// <summary>
		/// Fügt Kontrollelemente zu dieser Preferences-Page hinzu.
		/// </summary>
		protected override void AddControls()
		{
			#region Gui-Controls

			m_gbxCalCount        = new GroupBox();
			m_nudDateCalCount    = new NumericUpDown();
			m_lblDateCalCount    = new Label();
			m_nudDateTimeCalCount= new NumericUpDown();
			m_lblDateTimeCalCount= new Label();
			m_ckbxShowCalWeek    = new CheckBox();
			#endregion

			#region GroupBox CalCount

			// Only the page layout is suspended. The group box is filled inside this block and
			// laid out when the page resumes.
			SuspendLayout();
			{
				// Label DateCalCount
				m_lblDateCalCount.Size      = new Size(40, 13);
				m_lblDateCalCount.AutoSize  = true;
				m_lblDateCalCount.Location  = new Point(Stn_GrpBxSpacing_Left, Stn_GrpBxSpacing_Top + 2);
				String labelFmt = CXResMan.RM.GetString("dlgPrefDateCalCount");
				// The 1 and 3 repeat the field's Minimum and Maximum, so keep them in step.
				m_lblDateCalCount.Text      = String.Format(labelFmt, 1, 3);
				// NumericUpDown DateCalCount
				m_nudDateCalCount.Size      = new Size    (40, 20);
				// Right-anchored, 120 pixels further left than the page's right edge minus the
				// spacing and the field width.
				m_nudDateCalCount.Location  = new Point   (ClientRectangle.Right - Stn_GrpBxSpacing_Right - m_nudDateCalCount.Width - 120, Stn_GrpBxSpacing_Top);
				m_nudDateCalCount.Minimum   = new decimal(1);
				m_nudDateCalCount.Maximum   = new decimal(3);
				m_nudDateCalCount.DecimalPlaces = 0;
				m_nudDateCalCount.TabIndex  = 0;
				m_nudDateCalCount.Anchor    = AnchorStyles.Top | AnchorStyles.Right;
				// Value is set after Minimum and Maximum. A stored count outside 1 to 3 makes
				// NumericUpDown throw ArgumentOutOfRangeException; the same holds for the second
				// field.
				m_nudDateCalCount.Value     = CXDateTime.DateEditorCalCount;
				// Label DateTimeCalCount
				m_lblDateTimeCalCount.Size      = new Size(40, 13);
				m_lblDateTimeCalCount.AutoSize  = true;
				m_lblDateTimeCalCount.Location  = new Point(Stn_GrpBxSpacing_Left, m_nudDateCalCount.Bottom + 5 + 2);
				labelFmt = CXResMan.RM.GetString("dlgPrefDateTimeCalCount");
				m_lblDateTimeCalCount.Text      = String.Format(labelFmt, 1, 3);
				// NumericUpDown DateTimeCalCount
				m_nudDateTimeCalCount.Size      = new Size    (40, 20);
				// Aligned under the first field and 5 pixels below it; its label sits 7 pixels
				// under the first field.
				m_nudDateTimeCalCount.Location  = new Point   (m_nudDateCalCount.Left, m_nudDateCalCount.Bottom + 5);
				m_nudDateTimeCalCount.Minimum   = new decimal(1);
				m_nudDateTimeCalCount.Maximum   = new decimal(3);
				m_nudDateTimeCalCount.DecimalPlaces = 0;
				m_nudDateTimeCalCount.TabIndex  = 1;
				m_nudDateTimeCalCount.Anchor    = AnchorStyles.Top | AnchorStyles.Right;
				m_nudDateTimeCalCount.Value     = CXDateTime.DateTimeEditorCalCount;
				// GroupBox GroupBox
				m_gbxCalCount.ForeColor     = ForeColor;
				m_gbxCalCount.Text          = CXResMan.RM.GetString("dlgPrefCalCount");
				// The group's height ends Stn_GrpBxSpacing_Bottom below the lower field.
				m_gbxCalCount.Size          = new Size(ClientRectangle.Width, m_nudDateTimeCalCount.Bottom + Stn_GrpBxSpacing_Bottom);
				m_gbxCalCount.Location      = new Point(0, 0);
				m_gbxCalCount.Anchor        = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
				m_gbxCalCount.TabIndex      = 0;
				{
					m_gbxCalCount.Controls.AddRange(
						   new Control [] {m_nudDateTimeCalCount, m_lblDateTimeCalCount, 
											  m_nudDateCalCount, m_lblDateCalCount});
				}
			}

			#endregion

			#region CheckBox Calendar Week

			m_ckbxShowCalWeek.Text     = CXResMan.RM.GetString("dlgPrefDTimeShowCalWeek");
			// Spans the full page Width from x 0, 12 pixels under the group box, outside the
			// group's inset spacing.
			m_ckbxShowCalWeek.Size     = new Size(Width, 21);
			m_ckbxShowCalWeek.Location = new Point(0, m_gbxCalCount.Bottom + 12);
			m_ckbxShowCalWeek.Anchor   = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			m_ckbxShowCalWeek.Checked  = CXDateTime.ShowCalendarWeek;
			m_ckbxShowCalWeek.TabIndex = 1;

			#endregion

			Controls.AddRange(new Control[] { m_ckbxShowCalWeek, m_gbxCalCount });
			ResumeLayout(false);
			PerformLayout();
		}

		#region Check/Accept Values

		internal override void CheckValues()
		{
			// Adds no page checks; the fields' Minimum and Maximum already keep the counts in
			// range.
			base.CheckValues ();
		}

		internal override void AcceptValues()
		{
			// Write with change check
			int val = (int)m_nudDateCalCount.Value;
			// Each setter runs only on a real change. For example, with DateEditorCalCount at 2
			// and the field at 2, nothing is written.
			if (val != CXDateTime.DateEditorCalCount)
				CXDateTime.DateEditorCalCount = val;
			val = (int)m_nudDateTimeCalCount.Value;
			if (val != CXDateTime.DateTimeEditorCalCount)
				CXDateTime.DateTimeEditorCalCount = val;
			if (m_ckbxShowCalWeek.Checked != CXDateTime.ShowCalendarWeek)
				CXDateTime.ShowCalendarWeek = m_ckbxShowCalWeek.Checked;
		}

		#endregion

		#region StdValues
		protected override void SetStandardValues()
		{
			// Resets the controls only; the settings change when AcceptValues runs.
			m_nudDateCalCount    .Value   = 2;
			m_nudDateTimeCalCount.Value   = 1;
			m_ckbxShowCalWeek    .Checked = true;
		}
		#endregion

		#region Core Event Handler
		protected override void OnForeColorChanged(EventArgs e)
		{
			base.OnForeColorChanged (e);

			// Keeps the group caption colour in line with the page.
			if (m_gbxCalCount != null)
				m_gbxCalCount  .ForeColor = ForeColor;
		}
		#endregion

	}
}
