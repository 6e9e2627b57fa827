/*
 * Attaches a help identifier to a code element, at most one per element, and resolves it to a
 * localized title, a description and a help URL through the resource managers and the
 * application's help manager. Two instances are equal when their identifiers match, including when
 * both are null.
 */
using System;

namespace Valrozo.CYREZA.Help
{
	/// <summary>
	/// Description of CXHelpAttribute.
	/// </summary>
	[AttributeUsage (
		AttributeTargets.All,
		AllowMultiple = false)]
	public class CXHelpAttribute : Attribute, ICXHelpTopic
	{
		#region Declarations
		private string m_helpID;
		#endregion // Declarations

		#region Lifecycle
		public CXHelpAttribute (string helpID)
		{
			m_helpID = helpID;
		}
		#endregion // Lifecycle

		public string HelpID
		{
			get { return m_helpID; }
		}

		// Methods...
		public string GetTitle ()
		{
			if (m_helpID == null) return null;
			return CXResMan.RM.GetString(m_helpID);
		}

		public string GetDescription()
		{
			if (m_helpID == null) return null;
			// The description key is the identifier with "D" appended, so "hdlgX" is read as
			// "hdlgXD".
			return CXResMan.RM.GetString(m_helpID + "D");
		}

		public string GetUrl ()
		{
			try
			{
				return CXWinApplication.CurrentApplication.HelpManager.ConvertToFullAppHelpUrl(this);
			}
			catch (CXExcUrlNotFound urlExc)
			{
				// A missing help page is reported by a new exception. Its message ends with the
				// identifier on its own line, it keeps the original explanation, and its help
				// topic points to the help for this error.
				string msg = CXResMan.RTM.GetString("msgErrNoHlpForIDC");
				msg = msg + "\n" + m_helpID;
				throw new CXExcUrlNotFound(msg, urlExc.Explanation, new CXHelpAttribute("hdlgErrMsgHlpIDNotFound"));
			}
		}

		public override bool Equals (object obj)
		{
			CXHelpAttribute person = obj as CXHelpAttribute;
			if (person != null) 
				return string.Equals(person.HelpID, m_helpID); 
			return false;
		}
 
		public override int GetHashCode ()
		{
			// Matches Equals: a null identifier hashes to 0, so equal attributes always hash
			// alike.
			return m_helpID == null ? 0 : m_helpID.GetHashCode ();
		}
	}
}
