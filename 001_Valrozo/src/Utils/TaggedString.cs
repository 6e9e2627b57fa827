namespace Valrozo.Utils {
	/// <summary>
	/// A string value carrying an additional tag object
	/// </summary>
	public class TaggedString {
		/// <summary>
		/// Both values are stored as given; null is accepted for either one.
		/// </summary>
		public TaggedString(string aStringVal, object aTag) {
			m_StringVal = aStringVal;
			m_Tag = aTag;
		} //TaggedString

		public string StringValue {
			get { return m_StringVal; }
		}

		public object Tag {
			get { return m_Tag; }
		}

		/// <summary>
		/// Returns only the string part, so lists and combo boxes that call ToString show the text
		/// without the tag.
		/// </summary>
		public override string ToString() {
			return m_StringVal;
		}

		private string m_StringVal;
		private object m_Tag;
	} //TaggedString
}
