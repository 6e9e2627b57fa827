using System.ComponentModel;

namespace Valrozo.CYREZA.WinAPI.MMedia
{
    /// <summary>
    /// Standard MCI audio player
    /// </summary>
    public class CXMCIAudioPlayer : CXMCIGen, ICXAudioPlayer
    {
        #region Constructor
        /// <summary>
        /// CXMCIAudioPlayer constructor
        /// </summary>
        /// <param name="aSyncObject">Form object used for invoking corresponding thread,can be null</param>
        public CXMCIAudioPlayer(ISynchronizeInvoke aSyncObject) : base(aSyncObject) { }
        #endregion
    }
}
