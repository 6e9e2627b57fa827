/*
 * Declares a holder that reports custom color support and accepts colors as strings.
 */
namespace Valrozo.CYREZA.Ctls.ColorEditor
{
  public interface ICXCustomColorHolder
  {
    bool SupportsCustomColors { get;}
    bool AddCustomColor(string aColor);    
  }
}
