using Valrozo.Main;
using Valrozo.CYREZA.Cmd;

namespace Valrozo.Cmd
{
	/// <summary>
	/// Extended version of the CXCompositeCommand which is aware to need of a 
    /// given project handler
	/// </summary>
	public class ProjHndlCompCmd : CXCompositeCommand
	{
        /// <summary>
        /// Set once in the constructor and never replaced.
        /// </summary>
        private ProjHandler m_projHandler;
     
		/// <summary>
        /// Only constructor needed
		/// </summary>
        /// <param name="aProjHandler">The project handler maintained 
        /// application entity</param>
		public ProjHndlCompCmd(ProjHandler aProjHandler)
        { m_projHandler = aProjHandler; }

        /// <summary>
        /// Gets the given project handler.
        /// </summary>
        internal ProjHandler ProjHandler { get { return m_projHandler; } }
    }
}
