/*
 * Immutable event data holding an absolute URL string and a flag telling whether the address
 * should open as a new page.
 */
#region Using directives

using System;

#endregion

namespace Valrozo.Ctls.Browser {
	public class AddressSelectedEventArgs: EventArgs {
		private string m_absUrl;
		private bool m_newPage;

		public AddressSelectedEventArgs(string anAbsUrl, bool newPage) {
			m_absUrl = anAbsUrl;
			m_newPage = newPage;
		}

		public string AbsoluteUrl {
			get { return m_absUrl; }
		}

		public bool NewPage {
			get { return m_newPage; }
		}
	}
}	// namespace Valrozo.Ctls.Browser
