#region Using directives

using System;
using Valrozo.CYREZA.Utils;

#endregion

namespace Valrozo.Ctls.Browser {
	/// <summary>
	/// An address of the visited or closed list: its tooltip shows, after the URL, when it was
	/// listed.
	/// </summary>
	public class BrowserAddressHistoric: BrowserAddress {
		public BrowserAddressHistoric(string aTitle, string anAbsUrl): base(aTitle, anAbsUrl) {
		}

		public override string ShortDescription {
			get { return AbsUrl + "\n" + CXDateTime.FormatDateTimeForCurrCulture(BuildTime); }
		}
	}
}	// namespace Valrozo.Ctls.Browser
