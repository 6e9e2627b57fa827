namespace Valrozo.CYREZA.Dialog
{
	using System;
	using System.Windows.Forms;
	using System.Threading;
	using Valrozo.CYREZA.Backup;

	/// <summary>
	///		Progress dialog for file and process handling.
	/// </summary>
	public class CXFileProcProgressDialog : CXProgressDialog
	{
		/// <summary>
		/// Controller that runs the work; it is started in OnShown and reports back through
		/// ReportProgress and WorkDone.
		/// </summary>
		private ICXProgressController m_ilPrCtl;
		private CXBackupStartArg m_startArg;

		private DateTime m_dtiStartDlg;

		private string m_titleStatFmt;
		private string m_statisticFmt;


		private System.ComponentModel.Container components = null;

		/// <summary>
		///		Constructor
		/// </summary>
		/// <param name="aTitle">Title</param>
		/// <param name="aMainText">The new main text</param>
		/// <param name="anExplText">The new explanation text</param>
		/// <param name="aDetailText">The new detail text</param>
		/// <param name="aProgCtl">Prepared controller, not having started working</param>
		/// <param name="aBUStartArg">The argument to start the processing with</param>
		public CXFileProcProgressDialog(string aTitle, string aMainText, string anExplText, 
			string aDetailText, ICXProgressController aProgCtl, CXBackupStartArg aBUStartArg)
			: base (aTitle, aMainText, anExplText, aDetailText)
		{
			m_ilPrCtl = aProgCtl;
			m_startArg = aBUStartArg;
			
			components = new System.ComponentModel.Container();

			// Runs after the base constructor has finished its layout, so the "preparing" text
			// does not change the dialog size.
			L_Init ();
		}
		
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if ( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		public override void L_Dispose()
		{
			if (!L_Disposed)
			{
				m_ilPrCtl = null;
				m_startArg = null;
				base.L_Dispose ();
			}
		}

		private void L_Init()
		{
			m_titleStatFmt = CXResMan.RTM.GetString("dlgBUTitleStatistics");
			m_statisticFmt = CXResMan.RTM.GetString("dlgBUStatistics");
			this.MainText = CXResMan.RTM.GetString("dlgFileProcPreparing");
		}

		#region external, call forward

		internal void ReportProgress(CXProcessStatistics aPrStatistic)
		{
			// The title format gets the remaining items and the total: 40 of 100 done gives {60,
			// 100}.
			object [] parms = new object [] {
				aPrStatistic.AmountTotal - aPrStatistic.AmountProcessed,
				aPrStatistic.AmountTotal
			};

			this.Text = string.Format(m_titleStatFmt, parms);
			
			double dSzTotal = aPrStatistic.SizeTotal;
			double dSzProcd = aPrStatistic.SizeProcessed;
			string strYUnit = "Byte";
			// Total and processed use the same unit, chosen from the total: 5,000,000 bytes gives
			// about 4.77 MB.
			if (dSzTotal > 1023)
			{
				dSzTotal = dSzTotal / 1024.0;
				dSzProcd = dSzProcd / 1024.0;
				strYUnit = "KB";
			}
			if (dSzTotal > 1023)
			{
				dSzTotal = dSzTotal / 1024.0;
				dSzProcd = dSzProcd / 1024.0;
				strYUnit = "MB";
			}
			parms = new object[] {
				aPrStatistic.AmountProcessed,
				aPrStatistic.AmountTotal,
				dSzProcd,
				dSzTotal,
				strYUnit
			};
			this.ExplText = string.Format(m_statisticFmt, parms);
			// Whole percent with integer math: 37 of 40 gives 3700 / 40 = 92.
			this.ProcValue = aPrStatistic.AmountTotal != 0 ? aPrStatistic.AmountProcessed * 100 / aPrStatistic.AmountTotal : 0;
		}		// internal void ReportProgress

		/// <summary>
		///		Receive message, that the FPC is ready.
		/// </summary>
		internal void WorkDone()
		{
			// The cancel button is still enabled only when the user has not cancelled, so the work
			// finished normally.
			if (this.CancelEnabled)
			{
				// My own request, because the dialog ended unproper.
				this.CancelEnabled = false;
				// Make sure the user sees a full progress bar
				DateTime now = DateTime.Now;
				TimeSpan tsDialogRuntime = now - m_dtiStartDlg;
				int iSleep = 200;
				// Keeps the dialog open for at least one second in total, and always at least 200
				// ms, so the full bar can be seen.
				if (tsDialogRuntime.TotalMilliseconds < 1000)
					iSleep = Math.Max(iSleep, 1000 - (int) tsDialogRuntime.TotalMilliseconds);
				System.Threading.Thread.Sleep(iSleep);
				this.DialogResult = DialogResult.OK;
			}
			else
			{
				this.DialogResult = DialogResult.Cancel;
			}
			this.Close ();
		}		// internal void WorkDone
		#endregion

		/// <see cref="Valrozo.CYREZA.Dialog.CXProgressDialog.DoCancel"></see>
		protected override void DoCancel()
		{
			// Only asks the worker to stop; the dialog stays open until WorkDone closes it with a
			// Cancel result.
			this.CancelEnabled = false;
			if (m_ilPrCtl != null && m_ilPrCtl.BgrdWorker != null && m_ilPrCtl.BgrdWorker.IsBusy)
			{
				m_ilPrCtl.BgrdWorker.CancelAsync();
				this.Cursor = Cursors.WaitCursor;
			}
		}		// protected override void DoCancel

		#region Handling Events

		/// <see cref="Control.OnShown">overridden</see>
		protected override void OnShown(EventArgs e)
		{
			base.OnShown (e);

			// Work starts only once the dialog is visible, and the start time is used for the
			// minimum display time in WorkDone.
			m_dtiStartDlg = DateTime.Now;
			// Start the file processing
			m_ilPrCtl.DoProcessing(m_startArg);

		}		// protected override void OnShown
		#endregion
	}	// public class CXFileProcProgressDialog
}
