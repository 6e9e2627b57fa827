/*
 * Holds a character range as cpMin and cpMax; FORMATRANGE embeds it as chrg.
 */
namespace Valrozo.CYREZA.WinAPI
{
  public struct CHARRANGE
  {
    public int cpMin;
    public int cpMax;
  }
}
