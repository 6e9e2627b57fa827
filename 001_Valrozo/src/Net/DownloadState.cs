/*
 * Two download states: OpeningConnection (zero) and ReadingData.
 */
namespace Valrozo.Net
{
  public enum DownloadState
  {
    OpeningConnection,
    ReadingData
  }
}
