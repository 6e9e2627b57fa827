/*
 * Bracket matching contract. Each method takes a text provider, the open and close bracket
 * characters and a start index, and returns an int position. A BackgroundWorker and its
 * DoWorkEventArgs are handed over for background runs.
 */
using System.ComponentModel;

namespace Valrozo.TextEdit.Text {
  /// <summary>
  /// Interface to FormattingPolicies
  /// </summary>
  public interface IFormattingPolicy {

    int FindMatchingBracketForward(IGenTextProvider aText, char anOpenBracketChar, char aCloseBracketChar,
                                    int aStartIdx, BackgroundWorker aWorker, DoWorkEventArgs wea);
    int FindMatchingBracketBackward(IGenTextProvider aText, char anOpenBracketChar, char aCloseBracketChar,
                                    int aStartIdx, BackgroundWorker aWorker, DoWorkEventArgs wea);

  } // interface IFormatting Policy

} // namespace Valrozo.TextEdit.Text
