namespace Valrozo.CYREZA.WinAPI.MMedia {
  /// <summary>
  /// Audio playback; adds nothing to the common player contract, it marks the audio players.
  /// </summary>
  public interface ICXAudioPlayer:ICXMMGen {
  }//interface ICXAudioPlayer

}//namespace Valrozo.CYREZA.WinAPI.MMedia
