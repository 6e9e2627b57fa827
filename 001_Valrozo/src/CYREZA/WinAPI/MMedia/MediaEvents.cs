using System;

namespace Valrozo.CYREZA.WinAPI.MMedia {

  //Ereignishandler- Definitionen:

  /// <summary>
  /// Ereignishandler-Delegat für PositionChangedEvent
  /// </summary>
  public delegate void PositionChangedEventHandler(object sender, PositionChangedEventArgs e);

  /// <summary>
  /// Ereignishandler-Delegat für LengthChangedEvent
  /// </summary>
  public delegate void LengthChangedEventHandler(object sender, LengthChangedEventArgs e);

  /// <summary>
  /// Ereignishandler-Delegat für State-Ereignisse
  /// </summary>
  public delegate void StateChangedEventHandler(object sender, System.EventArgs e);

} // namespace Valrozo.CYREZA.WinAPI.MMedia
