namespace Valrozo.CYREZA.Help
{
  /// <summary>
  /// CXHelpTopicChangedEventArgs delegate type
  /// </summary>
	public delegate void CXHelpTopicChangedEventHandler(object sender, CXHelpTopicChangedEventArgs e);
}
