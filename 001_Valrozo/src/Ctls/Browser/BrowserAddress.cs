#region Using directives

using System;
using System.Collections.Generic;
using System.Globalization;
using Valrozo.CYREZA.Utils;

#endregion

namespace Valrozo.Ctls.Browser {
	/// <summary>
	/// A browser address (title and absolute URL) as listed in the address tool window, with the
	/// time it was made. The list box shows ToString(), the tooltip the ShortDescription.
	/// </summary>
	public class BrowserAddress {
		private string m_title;
		private string m_absUrl;
		private DateTime m_buildTime;

		public BrowserAddress(string aTitle, string anAbsUrl) {
			m_title = aTitle;
			m_absUrl = anAbsUrl;
			m_buildTime = DateTime.Now;
		}

		public string Title {
			get { return m_title; }
			set { m_title = value; }
		}

		public string AbsUrl {
			get { return m_absUrl; }
			set { m_absUrl = value; }
		}

		public DateTime BuildTime {
			get { return m_buildTime; }
		}

		public virtual string ShortDescription {
			get { return m_absUrl; }
		}

		/// <summary>
		/// The title, or the URL for an address without a title.
		/// </summary>
		public override string ToString() {
			return string.IsNullOrEmpty(m_title) ? m_absUrl : m_title;
		}

		/// <summary>
		/// Encodes the addresses into one string (CX encoding: each address as "title;url;time",
		/// the addresses joined by ';'). An empty list gives "".
		/// </summary>
		public static string EncodeAddressList(List<BrowserAddress> anAddrList) {
			List<string> items = new List<string>();
			foreach (BrowserAddress addr in anAddrList) {
				items.Add(CXUrlEncoder.GetCXEncodedString(new List<string>(new string[] {
					addr.Title, addr.AbsUrl, addr.BuildTime.ToString("o", CultureInfo.InvariantCulture) })));
			}
			return CXUrlEncoder.GetCXEncodedString(items);
		}

		/// <summary>
		/// Reverses EncodeAddressList; items that do not hold both a title and a URL are skipped.
		/// </summary>
		public static List<BrowserAddress> DecodeAddresses(string anAddrsString) {
			List<BrowserAddress> addrList = new List<BrowserAddress>();
			foreach (string item in CXUrlEncoder.GetCXDecodedItemList(anAddrsString, 0)) {
				List<string> parts = CXUrlEncoder.GetCXDecodedItemList(item, 3);
				if (parts.Count >= 2) {
					BrowserAddress addr = new BrowserAddress(parts[0], parts[1]);
					DateTime buildTime;
					if ((parts.Count > 2) && DateTime.TryParse(parts[2], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out buildTime)) {
						addr.m_buildTime = buildTime;
					}
					addrList.Add(addr);
				}
			}
			return addrList;
		}
	}
}	// namespace Valrozo.Ctls.Browser
