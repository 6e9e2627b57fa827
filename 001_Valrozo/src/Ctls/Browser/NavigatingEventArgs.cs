/*
 * Event arguments for a navigation that has not yet happened. The base URL, target URL and
 * navigation type are fixed at construction. Cancel starts false and is the only settable
 * property, so a handler can mark the navigation as cancelled.
 */
using System;
namespace Valrozo.Ctls.Browser
{
	public class NavigatingEventArgs : EventArgs
	{
		private Uri m_baseUrl;
		private Uri m_navUrl;
		private CustomWebBrowser.NavigationType m_navType;
		private bool m_cancel;

		public NavigatingEventArgs
			( Uri aBaseUrl
			, Uri aNavUrl
			, CustomWebBrowser.NavigationType aNavType
			)
			: base()
		{
			m_baseUrl = aBaseUrl;
			m_navUrl = aNavUrl;
			m_navType = aNavType;
			m_cancel = false;
		}

		public Uri BaseUrl
		{
			get
			{
				return m_baseUrl;
			}
		}

		public Uri NavigationUrl
		{
			get
			{
				return m_navUrl;
			}
		}

		public CustomWebBrowser.NavigationType NavigationType
		{
			get
			{
				return m_navType;
			}
		}

		public bool Cancel
		{
			get
			{
				return m_cancel;
			}
			set
			{
				m_cancel = value;
			}
		}
	}
}
