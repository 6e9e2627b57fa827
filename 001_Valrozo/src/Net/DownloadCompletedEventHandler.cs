/*
 * Declares the handler signature for finished downloads with DownloadCompletedEventArgs.
 */
namespace Valrozo.Net
{
  public delegate void DownloadCompletedEventHandler(object sender, DownloadCompletedEventArgs e);
}
