namespace Valrozo.Model.Exc
{
	using System;

	using Valrozo.Exc;
	using Valrozo.CYREZA.Help;

	/// <summary>
	/// Exception while loading a Project from XML.
	/// </summary>
	public class ProjectLoadException : StnException
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public ProjectLoadException(string aMessage)
			: base(aMessage)
		{
		}

		/// <summary>
		/// Constructor with full info
		/// </summary>
		public ProjectLoadException(string aMessage, string anExplText, ICXHelpTopic aHelpTopic)
			: base(aMessage, anExplText, aHelpTopic)
		{
		}
	}
}
