namespace Valrozo.CYREZA.XML {
  /// <summary>
  /// Ereignishandler-Delegat für NamespaceDetectedEvent
  /// </summary>
  public delegate void CXNamespaceDetectedEventHandler(object sender, CXNamespaceDetectedEventArgs e);

} // namespace Valrozo.CYREZA.XML
