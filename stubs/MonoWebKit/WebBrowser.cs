// Stand-in for a browser engine: the "webkit" engine (assembly mono-webkit, class
// Mono.WebKit.WebBrowser) that Mono's System.Windows.Forms.WebBrowser loads through
// Mono.WebBrowser.Manager when MONO_BROWSER_ENGINE=webkit, and that Debian 12 does not have.
// It loads pages (file:, http:, https:, about:blank) and keeps the history; it draws nothing,
// lays nothing out and runs no scripts. As from a real engine, the load events come
// asynchronously on the UI thread of the control that hosts it.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Mono.WebBrowser;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
	public class WebBrowser : IWebBrowser
	{
		private Control m_host;
		private Navigation m_navigation;
		private Document m_document;
		// Each load gets a new id; events of a stopped or replaced load are dropped.
		private int m_loadId;
		private bool m_loading;

		public WebBrowser()
		{
			m_navigation = new Navigation(this);
		}

		public bool Initialized { get { return m_host != null; } }
		public IWindow Window { get { throw new NotSupportedException(); } }
		public IDocument Document { get { return m_document; } }
		public bool Offline { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
		public INavigation Navigation { get { return m_navigation; } }

		public event NodeEventHandler KeyDown;
		public event NodeEventHandler KeyPress;
		public event NodeEventHandler KeyUp;
		public event NodeEventHandler MouseClick;
		public event NodeEventHandler MouseDoubleClick;
		public event NodeEventHandler MouseDown;
		public event NodeEventHandler MouseEnter;
		public event NodeEventHandler MouseLeave;
		public event NodeEventHandler MouseMove;
		public event NodeEventHandler MouseUp;
		public event EventHandler Focus;
		public event CreateNewWindowEventHandler CreateNewWindow;
		public event AlertEventHandler Alert;
		public event LoadStartedEventHandler LoadStarted;
		public event LoadCommitedEventHandler LoadCommited;
		public event ProgressChangedEventHandler ProgressChanged;
		public event LoadFinishedEventHandler LoadFinished;
		public event StatusChangedEventHandler StatusChanged;
		public event SecurityChangedEventHandler SecurityChanged;
		public event ContextMenuEventHandler ContextMenuShown;
		public event NavigationRequestedEventHandler NavigationRequested;

		/// <summary>The handle is the hosting control's: its thread receives the load events.</summary>
		public bool Load(IntPtr handle, int width, int height)
		{
			m_host = Control.FromHandle(handle);
			return m_host != null;
		}

		public void Shutdown()
		{
			m_loadId++;
			m_loading = false;
			m_host = null;
		}

		// Nothing is drawn: focus, activation and size do not matter here.
		public void FocusIn(FocusOption focus) { }
		public void FocusOut() { }
		public void Activate() { }
		public void Deactivate() { }
		public void Resize(int width, int height) { }

		public void Render(byte[] data) { throw new NotSupportedException(); }
		public void Render(string html) { throw new NotSupportedException(); }
		public void Render(string html, string uri, string contentType) { throw new NotSupportedException(); }
		public void ExecuteScript(string script) { throw new NotSupportedException(); }

		/// <summary>
		/// Starts loading anUrl: LoadStarted, then (the page read on a worker thread) the new
		/// document, LoadCommited and LoadFinished. aHistoryIndex is the history entry being
		/// revisited, -1 for a new entry.
		/// </summary>
		internal void LoadUrl(string anUrl, int aHistoryIndex)
		{
			int id = ++m_loadId;
			m_loading = true;
			Post(id, delegate {
				LoadStartedEventArgs e = new LoadStartedEventArgs(anUrl, "");
				if (LoadStarted != null) LoadStarted(this, e);
				if (e.Cancel) {
					m_loading = false;
					return;
				}
				ThreadPool.QueueUserWorkItem(delegate {
					Document doc = Fetch(anUrl);
					Post(id, delegate {
						m_loading = false;
						m_document = doc;
						m_navigation.Committed(doc.Url, aHistoryIndex);
						if (LoadCommited != null) LoadCommited(this, new LoadCommitedEventArgs(doc.Url));
						if ((id == m_loadId) && (LoadFinished != null)) LoadFinished(this, new LoadFinishedEventArgs(doc.Url));
					});
				});
			});
		}

		/// <summary>A pending load is dropped; the document shown stays and is reported finished.</summary>
		internal void StopLoad()
		{
			if (m_loading) {
				m_loadId++;
				m_loading = false;
				if ((m_document != null) && (LoadFinished != null)) LoadFinished(this, new LoadFinishedEventArgs(m_document.Url));
			}
		}

		private void Post(int anId, MethodInvoker anAction)
		{
			Control host = m_host;
			if ((host == null) || host.IsDisposed) return;
			try {
				host.BeginInvoke((MethodInvoker)delegate { if (anId == m_loadId) anAction(); });
			} catch (InvalidOperationException) {
				// the host's window is gone
			}
		}

		/// <summary>Reads the page; an address that gives no answer gets an error page of its own.</summary>
		private static Document Fetch(string anUrl)
		{
			if (anUrl == "about:blank") return new Document(anUrl, "");
			try {
				using (WebResponse rs = WebRequest.Create(anUrl).GetResponse()) {
					return Read(rs);
				}
			} catch (WebException ex) when (ex.Response != null) {
				// a server's error answer (404 ...) is shown as its page
				using (WebResponse rs = ex.Response) {
					return Read(rs);
				}
			} catch (System.Exception ex) {
				string msg = WebUtility.HtmlEncode(ex.Message);
				return new Document(anUrl, "<html><head><title>" + msg + "</title></head><body><p>" + msg + "</p></body></html>");
			}
		}

		private static Document Read(WebResponse aResponse)
		{
			byte[] data;
			using (Stream s = aResponse.GetResponseStream())
			using (MemoryStream ms = new MemoryStream()) {
				s.CopyTo(ms);
				data = ms.ToArray();
			}
			// charset of the content type, else of a <meta> in the page, else UTF-8
			Regex cs = new Regex("charset\\s*=\\s*[\"']?([\\w-]+)", RegexOptions.IgnoreCase);
			Match m = cs.Match(aResponse.ContentType ?? "");
			if (!m.Success) m = cs.Match(Encoding.ASCII.GetString(data, 0, Math.Min(data.Length, 1024)));
			Encoding enc = Encoding.UTF8;
			if (m.Success) {
				try { enc = Encoding.GetEncoding(m.Groups[1].Value); } catch (ArgumentException) { }
			}
			return new Document(aResponse.ResponseUri.AbsoluteUri, enc.GetString(data));
		}
	}
}
