// Stand-in for a browser engine (see WebBrowser.cs): its navigation, the history of the pages
// loaded (back, forward, go to an entry, reload, stop, home).
using System;
using System.Collections.Generic;
using System.IO;
using Mono.WebBrowser;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
	internal class Navigation : INavigation
	{
		private WebBrowser m_engine;
		private List<string> m_entries = new List<string>();
		private int m_index = -1;

		internal Navigation(WebBrowser anEngine)
		{
			m_engine = anEngine;
		}

		public bool CanGoBack { get { return m_index > 0; } }
		public bool CanGoForward { get { return m_index < m_entries.Count - 1; } }
		public int HistoryCount { get { return m_entries.Count; } }

		public bool Back()
		{
			return GoTo(m_index - 1);
		}

		public bool Forward()
		{
			return GoTo(m_index + 1);
		}

		public void Home()
		{
			Go("about:blank");
		}

		public void Reload()
		{
			GoTo(m_index);
		}

		public void Reload(ReloadOption option)
		{
			GoTo(m_index);
		}

		public void Stop()
		{
			m_engine.StopLoad();
		}

		public void Go(int index)
		{
			GoTo(index);
		}

		public void Go(int index, bool relative)
		{
			GoTo(relative ? m_index + index : index);
		}

		/// <summary>An address without a scheme is taken as a local path when rooted, else as http.</summary>
		public void Go(string url)
		{
			Uri u;
			if (string.IsNullOrEmpty(url)) {
				url = "about:blank";
			} else if (Uri.TryCreate(url, UriKind.Absolute, out u)) {
				url = u.AbsoluteUri;
			} else if (Path.IsPathRooted(url)) {
				url = new Uri(Path.GetFullPath(url)).AbsoluteUri;
			} else {
				url = new Uri("http://" + url).AbsoluteUri;
			}
			m_engine.LoadUrl(url, -1);
		}

		public void Go(string url, LoadFlags flags)
		{
			Go(url);
		}

		private bool GoTo(int anIndex)
		{
			if ((anIndex < 0) || (anIndex >= m_entries.Count)) return false;
			m_engine.LoadUrl(m_entries[anIndex], anIndex);
			return true;
		}

		/// <summary>A loaded page: a revisited entry becomes the current one, a new one ends the history.</summary>
		internal void Committed(string anUrl, int aHistoryIndex)
		{
			if (aHistoryIndex >= 0) {
				m_index = aHistoryIndex;
				m_entries[m_index] = anUrl;
			} else {
				m_entries.RemoveRange(m_index + 1, m_entries.Count - m_index - 1);
				m_entries.Add(anUrl);
				m_index = m_entries.Count - 1;
			}
		}
	}
}
