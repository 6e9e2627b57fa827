using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;

namespace Valrozo.Ctls.Browser
{
	/// <summary>
	/// The browser control of a BrowserView: the Windows Forms WebBrowser with the CX navigation
	/// calls, a busy state with its change event, a Navigating event that tells how the navigation
	/// came about, and a context menu request for links and images (the document itself gets the
	/// fixed document context menu, set as ContextMenuStrip by the browser window).
	/// </summary>
	public class CustomWebBrowser : WebBrowser
	{
		/// <summary>
		/// FirstExternal: requested by the application (CXNavigate); FirstInternal: started from
		/// the loaded page; Other: any further navigation while one is still loading.
		/// </summary>
		public enum NavigationType
		{
			FirstExternal,
			FirstInternal,
			Other,
		}

		public enum ContextMenuType
		{
			Default,
			Link,
			Image,
			ImageLink,
			Text,
		}

		private bool m_cxBusy = false;
		private bool m_externalNavigation = false;

		public event EventHandler CXBusyChanged;
		public event NavigatingEventHandler CXNavigating;
		public event ContextMenuRequestEventHandler ContextMenuRequest;

		public CustomWebBrowser(bool aSuppressScriptErrors)
			: base()
		{
			this.ScriptErrorsSuppressed = aSuppressScriptErrors;
		}

		#region properties

		public bool CXBusy
		{
			get
			{
				return m_cxBusy;
			}
		}

		/// <summary>
		/// The document context menu is the fixed ContextMenuStrip; links and images raise
		/// ContextMenuRequest.
		/// </summary>
		public bool ShowCtxMenuDocFixed
		{
			get
			{
				return true;
			}
		}

		#endregion

		#region methods

		public void SetIsWebBrowserContextMenuEnabled(bool anEnabled)
		{
			this.IsWebBrowserContextMenuEnabled = anEnabled;
		}

		public void CXNavigate(string anAddress)
		{
			m_externalNavigation = true;
			this.Navigate(anAddress);
		}

		public void CXStop()
		{
			this.Stop();
			SetCXBusy(false);
		}

		public void CXRefresh()
		{
			this.Refresh();
		}

		/// <summary>
		/// Copies the image at the given document position to the clipboard.
		/// </summary>
		public void CopyImageToClipboard(Point anElementPosition)
		{
			HtmlElement el = (this.Document != null) ? this.Document.GetElementFromPoint(anElementPosition) : null;
			if ((el != null) && (el.TagName == "IMG"))
			{
				byte[] imgData;
				using (WebClient wc = new WebClient())
				{
					imgData = wc.DownloadData(new Uri(this.Url, el.GetAttribute("src")));
				}
				using (MemoryStream ms = new MemoryStream(imgData))
				using (Image img = Image.FromStream(ms))
				{
					Clipboard.SetImage(new Bitmap(img));
				}
			}
		}

		public void L_Dispose()
		{
			if (this.Document != null)
			{
				this.Document.ContextMenuShowing -= new HtmlElementEventHandler(OnContextMenuShowing_doc);
			}
			CXBusyChanged = null;
			CXNavigating = null;
			ContextMenuRequest = null;
		}

		private void SetCXBusy(bool aBusy)
		{
			if (m_cxBusy != aBusy)
			{
				m_cxBusy = aBusy;
				if (CXBusyChanged != null)
				{
					CXBusyChanged(this, EventArgs.Empty);
				}
			}
		}

		#endregion

		#region event handling

		protected override void OnNavigating(WebBrowserNavigatingEventArgs e)
		{
			NavigationType navType = NavigationType.Other;
			if (m_externalNavigation)
			{
				navType = NavigationType.FirstExternal;
			}
			else if (!m_cxBusy)
			{
				navType = NavigationType.FirstInternal;
			}
			m_externalNavigation = false;

			if (CXNavigating != null)
			{
				NavigatingEventArgs ea = new NavigatingEventArgs(this.Url, e.Url, navType);
				CXNavigating(this, ea);
				e.Cancel = ea.Cancel;
			}
			base.OnNavigating(e);
			if (!e.Cancel)
			{
				SetCXBusy(true);
			}
		}

		protected override void OnDocumentCompleted(WebBrowserDocumentCompletedEventArgs e)
		{
			if (this.Document != null)
			{
				this.Document.ContextMenuShowing -= new HtmlElementEventHandler(OnContextMenuShowing_doc);
				this.Document.ContextMenuShowing += new HtmlElementEventHandler(OnContextMenuShowing_doc);
			}
			SetCXBusy(false);
			// Mono's WebBrowser raises none of these itself: a completed document may change all three.
			OnDocumentTitleChanged(EventArgs.Empty);
			OnCanGoBackChanged(EventArgs.Empty);
			OnCanGoForwardChanged(EventArgs.Empty);
			base.OnDocumentCompleted(e);
		}

		/// <summary>
		/// A right click on a link or an image asks for its context menu; the menu a handler
		/// returns replaces the browser's own one.
		/// </summary>
		private void OnContextMenuShowing_doc(object sender, HtmlElementEventArgs e)
		{
			if (this.IsWebBrowserContextMenuEnabled || (ContextMenuRequest == null))
			{
				return;
			}
			HtmlElement el = this.Document.GetElementFromPoint(e.ClientMousePosition);
			string imgHref = null;
			string imgAlt = null;
			string ancHref = null;
			if ((el != null) && (el.TagName == "IMG"))
			{
				imgHref = el.GetAttribute("src");
				imgAlt = el.GetAttribute("alt");
			}
			for (HtmlElement anc = el; (anc != null) && (ancHref == null); anc = anc.Parent)
			{
				if (anc.TagName == "A")
				{
					ancHref = anc.GetAttribute("href");
				}
			}

			ContextMenuType ctxType = ContextMenuType.Default;
			if (!string.IsNullOrEmpty(imgHref))
			{
				ctxType = string.IsNullOrEmpty(ancHref) ? ContextMenuType.Image : ContextMenuType.ImageLink;
			}
			else if (!string.IsNullOrEmpty(ancHref))
			{
				ctxType = ContextMenuType.Link;
			}
			if (ctxType == ContextMenuType.Default)
			{
				return;
			}

			ContextMenuRequestEventArgs ea = new ContextMenuRequestEventArgs(ctxType
				, new ContextMenuItemEventData(ancHref, imgHref, imgAlt, e.ClientMousePosition));
			ContextMenuRequest(this, ea);
			if (ea.CtxMenuStrip != null)
			{
				e.ReturnValue = false;
				ea.CtxMenuStrip.Show(this, e.ClientMousePosition);
			}
		}

		#endregion
	}
}
