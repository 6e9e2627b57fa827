/*
 * Enumerations naming the player backend kind and the media kind.
 */
namespace Valrozo.CYREZA.WinAPI.MMedia {
  public enum MediaInterfaceType { MCI, WMP }

  public enum MediaType { Audio, Video, AudioRec }

}// namespace Valrozo.CYREZA.WinAPI.MMedia
