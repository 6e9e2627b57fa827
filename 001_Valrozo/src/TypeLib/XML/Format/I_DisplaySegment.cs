using System;
using System.Collections.Generic;

namespace Valrozo.TypeLib.XML.Format {

  ////////////////////////////////
  /// <summary>
  /// interface to a display format string segment provider
  /// </summary>
  public interface I_DisplaySegment
  {
    //Properties
    string FormatString { get; }
    /// <summary>
    /// Decides which dictionary GetText reads from: attributes, elements, or neither for Text.
    /// </summary>
    DisplaySegmentType SegmentType { get; }
    bool HasErrors { get; }

    string GetErrMsg(bool simpleMsg);

    void L_Dispose();

    string GetText(Dictionary<string, string> anAttValueDict, Dictionary<string, string> anElValueDict);

    /// <summary>
    /// Checks referenced names against the known attribute and element names; results show up
    /// through HasErrors and GetErrMsg.
    /// </summary>
    void Validate(List<string> attNames, List<string> elNames);

  } // Interface I_DisplaySegment

  public enum DisplaySegmentType { Undef=0,  Text, Attribute, Element }

} // namespace Valrozo.TypeLib.XML.Format
