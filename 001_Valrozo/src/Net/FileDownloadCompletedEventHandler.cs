/*
 * Declares the handler for a finished file download with FileDownloadCompletedEventArgs.
 */
namespace Valrozo.Net
{
  public delegate void FileDownloadCompletedEventHandler(object sender, FileDownloadCompletedEventArgs e);
}
