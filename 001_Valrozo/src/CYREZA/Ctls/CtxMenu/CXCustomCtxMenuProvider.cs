/*
 * Keeps an ordered list of context-menu entries and turns it into one encoded string, or rebuilds
 * it from one. GetPersistVal writes the entry count first, then lets each entry append its own
 * values. RestoreFrom reads that count back and lets GetMenuEntry consume items through a shared
 * cursor. An empty string instead adds clones of the defaults from GetCYREZAEntries, which
 * subclasses override.
 */
using System;
using System.Collections.Generic;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA.Utils;

namespace Valrozo.CYREZA.Ctls.CtxMenu {
	public class CXCustomCtxMenuProvider {
		/// <summary>
		/// Owned list, handed out as is by MenuEntries, so callers change it in place; RestoreFrom
		/// appends to it.
		/// </summary>
		private List<CXGenCustCtxMenuEntry> m_mnuEntries;

		public CXCustomCtxMenuProvider()
		{
			m_mnuEntries = new List<CXGenCustCtxMenuEntry>();
		}

		internal string GetPersistVal()
		{
			List<string> values = new List<string>();
			// The count must come first: RestoreFrom reads item 0 to know how many entries follow.
			values.Add(m_mnuEntries.Count.ToString());

			foreach (CXGenCustCtxMenuEntry mntEntry in m_mnuEntries) {
				mntEntry.Persist(values);
			}

			string strPrefs = CXUrlEncoder.GetCXEncodedString(values);
			return strPrefs;
		}

		internal void RestoreFrom(string aCmdsString)
		{
			if (String.IsNullOrEmpty(aCmdsString)) {
				// Restore default entries (creating)
				foreach (CXGenCustCtxMenuEntry mnuEntry in CYREZAMenuEntries) {
					m_mnuEntries.Add(mnuEntry.Clone());
				}
				return;
			}

			// Restore by parsing		
			List<string> values = CXUrlEncoder.GetCXDecodedItemList(aCmdsString, 100);
			try {

				// A bad count or short item list throws here; the message box reports it, and
				// entries parsed before the failure stay in the list.
				int numCmds = Int32.Parse(values[0]);
				int startIndex = 1;
				for (int index = 0; index < numCmds; index++) {
					// The cursor is passed by ref so each entry advances it past its own items; a
					// null result is skipped but still counts toward numCmds.
					CXGenCustCtxMenuEntry ctxMntEntry = CXGenCustCtxMenuEntry.GetMenuEntry(values, ref startIndex);
					if (ctxMntEntry != null) {
						m_mnuEntries.Add(ctxMntEntry);
					}
				}
			} catch (Exception sysEx) {
				CXMessageBox.ShowSysExceptionError(sysEx);
			}
		}

		private CXGenCustCtxMenuEntry GetNewCtxMnuEntry(List<string> anItemList, ref int aStartIndex)
		{
			return null;
		}

		internal static char CYREZA_CTXMNUSEP = ';';
		
		public List<CXGenCustCtxMenuEntry> MenuEntries {
			get { return m_mnuEntries; }
		}

		internal List<CXGenCustCtxMenuEntry> CYREZAMenuEntries {
			get { return GetCYREZAEntries(); }
		}

		internal virtual void DoCustomizeCmd()
		{
			return;
		}

		/// <summary>
		/// The base returns an empty list, so restoring from an empty string adds nothing unless a
		/// subclass supplies entries.
		/// </summary>
		protected virtual List<CXGenCustCtxMenuEntry> GetCYREZAEntries()
		{
			// Fill in entries to set by users.
			List<CXGenCustCtxMenuEntry> rtMntEntries = new List<CXGenCustCtxMenuEntry>();
			return rtMntEntries;
		}
	}
}
