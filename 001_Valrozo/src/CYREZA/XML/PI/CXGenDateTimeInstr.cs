using System;
using Valrozo.CYREZA.Utils;

namespace Valrozo.CYREZA.XML.PI {
  /// <summary>
  /// General base class of the processing instructions that write a date and time as text.
  /// </summary>
  public abstract class CXGenDateTimeInstr : CXGenInstruction {

    public CXGenDateTimeInstr () {
    }

    /// <summary>
    /// The date and time in the general format of the current culture.
    /// </summary>
    protected string GetFormattedDateTime (DateTime aDateTime) {
      return CXDateTime.FormatDateTimeForCurrCulture (aDateTime);
    }
  }
  //class CXGenDateTimeInstr
}
