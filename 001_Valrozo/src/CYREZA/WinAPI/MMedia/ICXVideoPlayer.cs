/*
 * Adds a WinForms Control for video output and a display format of Variable, F4_3 or F16_9 to the
 * shared media contract.
 */
using System.Windows.Forms;

namespace Valrozo.CYREZA.WinAPI.MMedia {
  public interface ICXVideoPlayer:ICXMMGen {
    
    Control DisplayControl { get; set; }
    CXVideoDisplayFormat DisplayFormat {get;set;}

  }//interface  ICXVideoPlayer

  public enum CXVideoDisplayFormat { Variable, F4_3, F16_9};

}// namespace Valrozo.CYREZA.WinAPI.MMedia
