/*
 * Finds the bracket that matches another one in XML text for an editor, scanning forward or
 * backward from a start index while tracking nesting depth. Brackets inside nested tags, comments
 * or quoted strings are not counted. Reaching a tag boundary of the starting region ends the
 * search with -1. Quote handling relies on GetStrSepIgnoreChar, which collects every quote between
 * the position and the next angle bracket and decides how they pair. Both scans can be cancelled
 * through a BackgroundWorker; cancellation is checked only when wea is non-null, and in that case
 * aWorker must be non-null as well.
 */
using System.ComponentModel;

namespace Valrozo.TextEdit.Text {

	public class XMLFormattingPolicy : IFormattingPolicy {

    public XMLFormattingPolicy () {
      L_Init ();
    }

    internal void L_Dispose () {
    }

    private void L_Init () {
      //nothing yet
    }

    #region IFormattingPolicy -------

    /// <summary>
    /// Returns the index of the close bracket that brings depth to zero, or -1. Depth starts at 1,
    /// so the open bracket being matched lies before aStartIdx, and an open bracket at aStartIdx
    /// counts as nested. Example: for "(a(b)c)" starting at index 1, depth goes 1, 2, 1, 0 and
    /// index 6 is returned.
    /// </summary>
    public int FindMatchingBracketForward (IGenTextProvider aText
                                          , char anOpenBracketChar, char aCloseBracketChar
                                          , int aStartIdx
                                          , BackgroundWorker aWorker, DoWorkEventArgs wea) {
      int bracketPos = -1;

      int depth = 1;
      bool insideTag = false;
      bool insideComm = false;
      // Result of the last quote analysis: 'b' when every quote up to the boundary pairs, a quote
      // character when one quote is unpaired, and ' ' when no analysis has run yet.
      char insideStr = ' ';
      // The quote that opened the string currently being skipped, or ' ' when the scan is outside
      // a string.
      char strSep = ' ';
      // Counts characters still to skip after a comment marker. It is decremented at the end of
      // every iteration, including the iteration that set it.
      int skip = 0;


      for (int i = aStartIdx; i < aText.TextLength; i++) {
        if (wea != null && aWorker.CancellationPending == true) {
          wea.Cancel = true;
          break;
        }
        
        if (skip == 0) {
          char ch = aText.GetTextCharAt (i);
          if (ch == anOpenBracketChar) {
            if (!insideTag && !insideComm && strSep == ' ') {
              depth++;
            }
          }
          else if (ch == aCloseBracketChar) {
            if (!insideTag && !insideComm && strSep == ' ') {
              depth--;
              if (depth == 0) {
                bracketPos = i;
                break;
              }
            }
          }
          else if (ch == '"' || ch == '\'') {
            if (!insideTag && !insideComm) {
              // After a 'b' result, the analysis does not run again in this region, nor for the
              // same quote kind. An undecidable layout (' ') ends the search unmatched.
              if (insideStr != 'b' && insideStr != ch) {
                insideStr = GetStrSepIgnoreChar (aText, i, true, aWorker, wea);
                if (insideStr == ' ') {
                  break;
                }
              }

              if (strSep == ' ') {
                strSep = ch;
              }
              else if (strSep == ch) {
                strSep = ' ';
              }
            }
          }
          else if (ch == '>') {
            // A '>' outside any nested tag or comment leaves the starting region and ends the
            // search with -1. Inside a nested tag, it closes that tag and resets the string state.
            if (!insideTag && !insideComm) {
              break; 
            }
            else {
              insideTag = false;
              insideStr = ' ';
              strSep    = ' ';
            }
          }
          else if (ch == '<') {
            if (!insideComm) {
              // "<!--" starts a comment; skip is set to 4, and after the same-iteration decrement
              // the three characters "!--" are skipped.
              insideComm = IsStartCommentTagFromForward (aText, i);
              if (insideComm) {
                skip = 4;
              }
              else {
                insideTag = true;
                insideStr = ' ';
                strSep    = ' ';                
              }
            }
          }
          else if (ch == '-') {
            // "-->" closes a comment, and skip 3 passes over "->". Met outside a comment, "-->"
            // ends the search.
            bool isEndTag = IsEndCommentTagFromForward (aText, i);
            if (isEndTag) {
              if (insideComm) {
                insideComm = false;
                skip = 3;
              }
              else {
                break;
              }            
            }          
          }
        }

        if (skip > 0) {
          skip--;
        }
      }

      return bracketPos;
    }

    /// <summary>
    /// Mirrors the forward scan. Depth starts at -1, close brackets lower it, and the open bracket
    /// that raises it to 0 is the match, so aStartIdx lies before the close bracket being matched.
    /// Here '&lt;' bounds the region, and '&gt;' opens a nested tag, or a comment when "--"
    /// precedes it.
    /// </summary>
    public int FindMatchingBracketBackward (IGenTextProvider aText
                                           , char anOpenBracketChar, char aCloseBracketChar
                                           , int aStartIdx
                                           , BackgroundWorker aWorker, DoWorkEventArgs wea) {
      int bracketPos = -1;

      int depth = -1;
      bool insideTag = false;
      bool insideComm = false;
      char insideStr = ' ';
      char strSep = ' ';
      int skip = 0;

      for (int i = aStartIdx; i >= 0; i--) {
        if (wea != null && aWorker.CancellationPending == true) {
          wea.Cancel = true;
          break;
        }

        if (skip == 0) {
          char ch = aText.GetTextCharAt (i);
          if (ch == anOpenBracketChar) {
            if (!insideTag && !insideComm && strSep == ' ') {
              depth++;
              if (depth == 0) {
                bracketPos = i;
                break;
              }
            }
          }
          else if (ch == aCloseBracketChar) {
            if (!insideTag && !insideComm && strSep == ' ') {
              depth--;
            }
          }
          else if (ch == '"' || ch == '\'') {
            if (!insideTag && !insideComm) {
              if (insideStr != 'b' && insideStr != ch) {
                insideStr = GetStrSepIgnoreChar (aText, i, false, aWorker, wea);
                if (insideStr == ' ') {
                  break;
                }
              }

              if (strSep == ' ') {
                strSep = ch;
              }
              else if (strSep == ch) {
                strSep = ' ';
              }
            }
          }
          else if (ch == '<') {
            if (!insideTag && !insideComm) {
              break;
            }
            else {
              insideTag = false;
              insideStr = ' ';
              strSep = ' ';
            }
          }
          else if (ch == '>') {
            if (!insideComm) {
              insideComm = IsEndCommentTagFromBackward (aText, i);
              if (insideComm) {
                // skip 3 passes over the "--" that precedes the '>'.
                skip = 3;
              }
              else {
                insideTag  = true;
                insideStr = ' ';
                strSep    = ' ';
              }
            }
          }
          else if (ch == '-') {
            // This '-' is the last character of "<!--"; skip 4 passes over "<!-".
            bool isStartTag = IsStartCommentTagFromBackward (aText, i);
            if (isStartTag) {
              if (insideComm) {
                insideComm = false;
                skip = 4;
              }
              else {
                break;
              }
            }
          }
        }

        if (skip > 0) {
          skip--;
        }
      }

      return bracketPos;
    }
    #endregion 

    #region XML mark recognition

    private bool IsEndCommentTagFromForward (IGenTextProvider aText, int aStartIdx) {
      // The bound keeps aStartIdx + 2 inside the text.
      return aStartIdx < aText.TextLength - 2 
          && aText.GetTextCharAt (aStartIdx + 1) == '-'
          && aText.GetTextCharAt (aStartIdx + 2) == '>'
          ;
    }

    private bool IsStartCommentTagFromForward (IGenTextProvider aText, int aStartIdx) {
      return aStartIdx < aText.TextLength - 3 
          && aText.GetTextCharAt (aStartIdx + 1) == '!'
          && aText.GetTextCharAt (aStartIdx + 2) == '-'
          && aText.GetTextCharAt (aStartIdx + 3) == '-'
          ;
    }

    private bool IsEndCommentTagFromBackward (IGenTextProvider aText, int aStartIdx) {
      return aStartIdx > 1
          && aText.GetTextCharAt (aStartIdx - 2) == '-'
          && aText.GetTextCharAt (aStartIdx - 1) == '-'
          ;
    }

    private bool IsStartCommentTagFromBackward (IGenTextProvider aText, int aStartIdx) {
      // Requiring an index above 2 keeps aStartIdx - 3 at or above zero.
      return aStartIdx > 2
          && aText.GetTextCharAt (aStartIdx - 3) == '<'
          && aText.GetTextCharAt (aStartIdx - 2) == '!'
          && aText.GetTextCharAt (aStartIdx - 1) == '-'
          ;
    }

    /// <summary>
    /// Returns 'b' when all collected quotes pair up. Returns the unpaired quote character when the
    /// quotes after it pair among themselves. Returns ' ' when the unpaired quote is the last one,
    /// when a second quote stays open, or when the scan was cancelled. Example: a double quote
    /// followed by two single quotes yields the double quote.
    /// </summary>
    private char GetStrSepIgnoreChar (IGenTextProvider aText
                                    , int aStartIdx
                                    , bool doForwardSearch
                                    , BackgroundWorker aWorker, DoWorkEventArgs wea) {
      char ret = ' ';
      string strSepsFound = null;
      if (doForwardSearch) {
        strSepsFound = FindAllStringSepsForward (aText, aStartIdx, aWorker, wea);
      }
      else {
        strSepsFound = FindAllStringSepsBackward (aText, aStartIdx, aWorker, wea);
      }
      
      if (wea == null || wea.Cancel == false) {
        int lastOpenPairStartPos = GetLastOpenPairStart (strSepsFound);
        if (lastOpenPairStartPos < 0) {
          ret = 'b';
        }
        else {
          if (lastOpenPairStartPos == strSepsFound.Length - 1) {
            ret = ' ';
          }
          else {
            string strSepsRest = strSepsFound.Substring (lastOpenPairStartPos + 1);
            int nextStrPairStartPos = GetLastOpenPairStart (strSepsRest);
            if (nextStrPairStartPos < 0) {
              ret = strSepsFound[lastOpenPairStartPos];
            }
            else {
              ret = ' ';
            }
          }
        }
      }

      return ret;
    }

    private string FindAllStringSepsForward (IGenTextProvider aText, int aStartIdx, BackgroundWorker aWorker, DoWorkEventArgs wea) {
      string strSepsFound = "";
      
      for (int i = aStartIdx; i < aText.TextLength; i ++) {
        if (wea != null && aWorker.CancellationPending == true) {
          wea.Cancel = true;
          break;
        }

        char ch = aText.GetTextCharAt (i);
        if (ch == '<' || ch == '>') {
          break;
        }

        if (ch == '"' || ch == '\'') {
          // Inserting at the front reverses the scan order, so the forward string runs from the
          // farthest quote back to aStartIdx, while the backward string ends up in text order.
          strSepsFound = strSepsFound.Insert (0, ch.ToString());
        }
      }

      return strSepsFound;
    }

    private string FindAllStringSepsBackward (IGenTextProvider aText, int aStartIdx, BackgroundWorker aWorker, DoWorkEventArgs wea) {
      string strSepsFound = "";
      
      for (int i = aStartIdx; i >= 0; i --) {
        if (wea != null && aWorker.CancellationPending == true) {
          wea.Cancel = true;
          break;
        }

        char ch = aText.GetTextCharAt (i);
        if (ch == '<' || ch == '>') {
          break;
        }

        if (ch == '"' || ch == '\'') {
          strSepsFound = strSepsFound.Insert (0, ch.ToString());
        }
      }

      return strSepsFound;
    }

    /// <summary>
    /// Walks the string pair by pair from index 0, skipping any quotes that lie between a pair.
    /// Returns the index of the first quote with no later partner, or -1 when all pair up or the
    /// string is empty. Example: double, single, double gives -1; double, single, single gives 0.
    /// </summary>
    private int GetLastOpenPairStart (string aSepStr) {
      int pairStartPos = -1;
      if (aSepStr.Length > 0) {
        int startPairIdx = 0;
        while (startPairIdx >= 0) {
          int pairEndPos = FindNextSepPairStart (aSepStr, startPairIdx);
          if (pairEndPos == -1) {
            pairStartPos = startPairIdx;
            break;
          }
          if (pairEndPos == -2) {
            break;
          }

          startPairIdx = pairEndPos;
        }
      }

      return pairStartPos;
    }

    /// <summary>
    /// Returns the index just past the next occurrence of the character at aStartIdx, -1 if that
    /// character has no partner, and -2 once aStartIdx is past the end.
    /// </summary>
    private int FindNextSepPairStart (string aSepStr, int aStartIdx) {
      int pairStart = -1;
      if (aStartIdx >= aSepStr.Length) {
        pairStart = -2;
      }
      else {
        char startSepChar = aSepStr[aStartIdx];
        for (int pairEndIdx = aStartIdx+1;  pairEndIdx < aSepStr.Length; pairEndIdx++) {
          if (aSepStr[pairEndIdx] == startSepChar) {
            pairStart = pairEndIdx+1;
            break;
          }
        }
      }

      return pairStart;
    }

    #endregion
  }
  //class XMLFormattingPolicy
}
//namespace Valrozo.TextEdit.Text
