/*
 * Shows a small borderless notice in info colours while a set of browser views is closed through
 * the tile manager. Once shown, it places itself at the bottom-left of the given bounds and asks
 * the manager to remove each view. It drops each view from the shared list as its
 * BrowserViewClosed event arrives and closes itself when the list is empty. The "X" label detaches
 * the handlers and closes the notice at any time.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

using Valrozo.Ctls.Browser;


namespace Valrozo.Dialog.Browser
{

	/// <summary>
	/// Description of BrowserViewCloseDlg.
	/// </summary>
	public class BrowserViewCloseDlg : Form
	{
		private Valrozo.CYREZA.CXWinTileManager m_wtManager;
		/// <summary>
		/// This is the caller's own list object, so the caller sees it shrink as views report
		/// closed.
		/// </summary>
		private System.Collections.Generic.List<BrowserView> m_viewsToClose;
		private System.Windows.Forms.Label m_lblText;
		private System.Windows.Forms.Label m_lblCancel;
		private System.ComponentModel.IContainer components;
		private System.DateTime m_startTime;
		private Rectangle m_parentBounds;
		
		public BrowserViewCloseDlg (Valrozo.CYREZA.CXWinTileManager aWtManager,
			                        System.Collections.Generic.List<BrowserView> aViewsToCloseList,
			                        Rectangle parBounds)
		{
			if (aViewsToCloseList == null || aWtManager == null) 
			{
				// The manager and the list are required; the bounds may be empty.
				throw new System.ArgumentException ("Calling BrowserViewClose");	
			}
			m_wtManager = aWtManager;
			m_viewsToClose = aViewsToCloseList;
			m_parentBounds = parBounds;
			
			
			L_Init ();
			
		}
		
		#region dispose-methods
		// Clean up any resources being used.
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
				
		}
		#endregion
		
		#region Initialization
		private void L_Init ()
		{
			components = new System.ComponentModel.Container();
			
			m_lblText = new Label ();
			m_lblCancel = new Label ();

			
			SuspendLayout();
			this.Font = Valrozo.CYREZA.Theme.CXUITheme.Fonts.StandardDialogFont;

			m_lblText.Text = Valrozo.CYREZA.CXResMan.RM.GetString ("dlgBrowserPagesCloseTxt");
			m_lblText.AutoSize = true;
			m_lblText.Padding = new Padding (5, 5, 15, 5);
			
			m_lblCancel.Text = "X";
			m_lblCancel.AutoSize = true;
			m_lblCancel.Padding = new Padding (5);
			m_lblCancel.Click += OnClick_lblCancel;
			
			Controls.AddRange (new Control[2] {m_lblCancel, m_lblText});
			ControlBox = false;
			

			BackColor = Valrozo.CYREZA.Theme.CXUITheme.Colors.Info.Value;
			ForeColor = Valrozo.CYREZA.Theme.CXUITheme.Colors.InfoText.Value;
			
			FormBorderStyle = FormBorderStyle.None;
			ResumeLayout();
			
			m_lblCancel.Left = m_lblText.Width;
			
			// A manual start position keeps the Location set in OnShown.
			StartPosition = FormStartPosition.Manual;
			
		}
		
		#endregion
		
		#region dialog-events-and-callbacks
		protected override void OnShown (EventArgs e)
		{
			base.OnShown(e);
			// Labels of 200 and 20 wide give a 220-wide dialog as tall as the text label.
			Size = new Size (m_lblText.Width + m_lblCancel.Width, m_lblText.Height);
			if (!m_parentBounds.IsEmpty)
			{
				// Bounds at left 100, bottom 650 with a 30-high dialog give (100, 620); empty
				// bounds give the screen origin.
				Location = new Point (m_parentBounds.Left, m_parentBounds.Bottom - this.Height);
			}
			else 
			{
				Location = new Point (0, 0);
			}
			// Refresh paints the notice before CloseViews runs on the same thread.
			this.Refresh();
			
			m_startTime = System.DateTime.Now;
			CloseViews ();
			
		}
		
		void CloseViews ()
		{
			// The copy lets the handler remove views from m_viewsToClose during this loop if
			// removeTileWin raises the event at once. Subscribing before removal makes sure that
			// event is caught.
			List<BrowserView> tmpList = new List<BrowserView>(m_viewsToClose);
			// close views
			foreach (BrowserView view in tmpList)
			{
				view.BrowserViewClosed += OnBrowserViewClosed_brwsView;
				m_wtManager.removeTileWin (view);

			}			
		}
		
		void OnBrowserViewClosed_brwsView (object sender, EventArgs e)
		{
			BrowserView view = sender as BrowserView;
			if (view != null)
			{

				view.BrowserViewClosed -= OnBrowserViewClosed_brwsView;
				m_viewsToClose.Remove (view);

				if (m_viewsToClose.Count == 0)
				{
					// Wait for at least 300 ms
					System.DateTime now = System.DateTime.Now;
					// Under 300 ms since showing, the thread sleeps a full 300 ms; at 120 ms
					// elapsed the notice closes about 420 ms after it was shown.
					if ((now - m_startTime).TotalMilliseconds < 300)
					{
						System.Threading.Thread.Sleep(300);
					}
					this.Close ();

					
				}
			}
			
		}
		
		
		/**
		 * At any time: close dialog, desinstall views close event
		 */
		void OnClick_lblCancel (object sender, EventArgs e)
		{
			// Detaching every remaining handler keeps later close events from touching the list
			// after this form closes.
			foreach (BrowserView view in m_viewsToClose)
			{
				view.BrowserViewClosed -= OnBrowserViewClosed_brwsView;
			}

			this.Close ();
		}
		#endregion
	}
}
