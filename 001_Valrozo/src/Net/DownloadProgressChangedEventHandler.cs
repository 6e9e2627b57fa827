/*
 * Declares the handler for download progress, carrying DownloadProgressChangedEventArgs.
 */
namespace Valrozo.Net
{
  public delegate void DownloadProgressChangedEventHandler(object sender, DownloadProgressChangedEventArgs e);
}
