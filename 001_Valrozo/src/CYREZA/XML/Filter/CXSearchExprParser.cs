/*
 * Turns a user search expression into a list of parts (search strings, quoted fixed strings and
 * operators), checks it, and renders it as XPath. The constructor does all parsing: Build splits
 * the text at blanks and quotes, and Validate inserts implicit ANDs and then checks terms, braces
 * and part order, so an invalid expression throws before any XPath is asked for. GenerateXPExpr
 * concatenates each part's own XPath fragment for a given node expression. GetXPQuery also accepts
 * a template whose {…} sections are each expanded that way and substituted back through
 * string.Format. Every error surfaces as a CXSearchExprException carrying a resource message and a
 * help topic.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Valrozo.CYREZA.Help;

namespace Valrozo.CYREZA.XML.Filter {
  public class CXSearchExprParser {

    private string m_searchExpr;
    private List<ICXSearchExprPart> m_searchParts;

    /// <summary>
    /// Serves two purposes: any non-operator part containing one of these as a substring is
    /// rejected, and the same list is printed in the rejection message. The match is
    /// case-sensitive, so "and" is accepted as a search string while "BRAND" or "(abc" is rejected.
    /// </summary>
    private static string[] STN_KEYWORDS = {
      "AND",          // Operators
      "OR",
      "NOT",
      "(",            // Braces
      ")",
      STN_ESC_CHAR.ToString(), // Reserved chars.
      STN_FIX_CHAR.ToString(),
      STN_WCRD_CHAR.ToString()
    };

    /// <summary>
    /// Backslash escapes the next character inside XPath templates and is a reserved character in
    /// search expressions.
    /// </summary>
    internal const char STN_ESC_CHAR = '\\';
    internal const char STN_FIX_CHAR = '"';
    internal const char STN_WCRD_CHAR = '*';

    #region Instantiation and initialization

    //+
    public CXSearchExprParser (string aSearchExpr) {

      m_searchExpr = aSearchExpr;
      L_Init ();

    } // CXSearchExprParser


    //+
    public void L_Dispose () {

      if (m_searchParts != null) {
        m_searchParts.Clear ();
        m_searchParts = null;
      }
    } // L_Dispose


    //+
    private void L_Init () {

      // A null or empty expression leaves m_searchParts null, and GenerateXPExpr then returns an
      // empty string.
      if (!string.IsNullOrEmpty (m_searchExpr)) {
        m_searchParts = new List<ICXSearchExprPart> ();

        Build ();
        Validate ();
      }
    } // L_Init

    #endregion Instantiation and initialization


    #region Search Expression Parsing

    //+
    private void Build () {

      int index = 0;
      char ch;
      string part;

      // Blanks separate parts and are skipped one at a time, so runs of blanks produce no empty
      // parts.
      while (index < m_searchExpr.Length) {
        ch = m_searchExpr [index];

        if (ch == ' ') {	// Whitespace, no need for part.
          index++;
        } else if (ch == STN_FIX_CHAR) {
          // Quoted text is parsed by the fixed-string part itself, and scanning resumes one
          // character past its EndIndex.
          CXSearchExprFixedString fixStr = new CXSearchExprFixedString (m_searchExpr, index);

          m_searchParts.Add (fixStr);
          index = fixStr.EndIndex + 1;

          // Check whether terminating '"' was missing:
          if (index < m_searchExpr.Length && m_searchExpr [index] != ' ')
            ThrowExprExc ("msgErrSearchExprFixBlnkM", true);

        } else {
          part = null;

          // An unquoted part runs to the next blank, so a quote inside it (as in ab"c) is not a
          // fixed-string start and is caught by the keyword check instead.
          int blankInd = m_searchExpr.IndexOf (' ', index);

          if (blankInd != -1) {	// Blank found, isolate the part.
            part = m_searchExpr.Substring (index, blankInd - index);
            index = blankInd + 1;

          } else {	// Last part in search expression.
            part = m_searchExpr.Substring (index);
            index = m_searchExpr.Length;
          }

          if (!string.IsNullOrEmpty (part))
            BuildSearchPart (part);

        }
      }
    } // Build


    //+
    private void BuildSearchPart (string aPart) {

      ICXSearchExprPart searchPart = null;

      // Operators and braces are recognised only as whole, blank-separated parts written exactly
      // like this.
      switch (aPart) {
        case "AND":
          searchPart = new CXSearchExprOperator (CXSearchExprOperator.OpType.AND);
          break;
        case "OR":
          searchPart = new CXSearchExprOperator (CXSearchExprOperator.OpType.OR);
          break;
        case "NOT":
          searchPart = new CXSearchExprOperator (CXSearchExprOperator.OpType.NOT);
          break;
        case "(":
          searchPart = new CXSearchExprOperator (CXSearchExprOperator.OpType.BraceOpen);
          break;
        case ")":
          searchPart = new CXSearchExprOperator (CXSearchExprOperator.OpType.BraceClose);
          break;

        default:
          // Check for unsupported/reserved keywords:
          foreach (string keyw in STN_KEYWORDS) {
            // NOTE: A rather simple check takes place.

            if (aPart.Contains (keyw))
              ThrowKeywordExc ();
          }

          // If not found search as string:
          searchPart = new CXSearchExprString (aPart);

          break;
      }

      if (searchPart != null)
        m_searchParts.Add (searchPart);

    } // BuildSearchPart


    #region Validation

    //+
    private void Validate () {

      // The order of the parts is required to be like: 
      // search-term [ { "AND" | "OR" } search-term ] ...
      // where search-term is either a plain search string or prefixed by an operator.


      CheckForSearchTerm ();
      // ANDs are inserted before the brace and order checks so that those checks see the completed
      // sequence. CheckForSearchTerm runs first, so an expression made only of operators fails
      // with the missing-term message.
      AddMissingANDs ();
      ValidateBraces ();
      ValidatePartOrder ();
    } // Validate


    //+
    private void CheckForSearchTerm () {

      // Trivial case: At least one search-term should be present.

      foreach (ICXSearchExprPart part in m_searchParts) {
        // ExprType is compared as plain text; these names must match what the part classes return.
        if (part.ExprType == "String" ||
          part.ExprType == "FixedString")
          return;
      }

      ThrowExprExc ("msgErrSearchExprNoSTerm", true);
    } // CheckForSearchTerm


    //+
    private void AddMissingANDs () {

      // index points at the following part and index - 1 at the current one. For [a, b], an AND
      // goes in at 1, giving [a, AND, b], and index skips past the inserted AND.
      int index = 1;

      while (index < m_searchParts.Count) {
        ICXSearchExprPart currentPart = m_searchParts [index - 1];
        bool missingAND = false;

        switch (currentPart.ExprType) {
          case "String":                        // phrase
          case "FixedString":
            missingAND = CheckFollowingPartForMissingAND (m_searchParts [index]);
            break;

          case "Operator":
            CXSearchExprOperator currentOper = (CXSearchExprOperator)currentPart;

            if (currentOper.OperatorType == CXSearchExprOperator.OpType.BraceClose) {
              missingAND = CheckFollowingPartForMissingAND (m_searchParts [index]);
            }

            break;
        }

        if (missingAND) {
          m_searchParts.Insert (index, new CXSearchExprOperator (CXSearchExprOperator.OpType.AND));
          index++;
        }

        index++;
      }
    } // AddMissingANDs

    //+
    private bool CheckFollowingPartForMissingAND (ICXSearchExprPart aFollowingSearchPart) {
      // Adjacency means an implicit AND when a term or ')' is followed by a term, NOT or '(', as
      // in "a NOT b" giving "a AND NOT b". A following AND, OR or ')' leaves the sequence
      // unchanged.
      bool addAND = false;

      switch (aFollowingSearchPart.ExprType) {
        case "String":
        case "FixedString":
          addAND = true;
          break;

        case "Operator":
          CXSearchExprOperator oper = (CXSearchExprOperator)aFollowingSearchPart;

          if (oper.OperatorType == CXSearchExprOperator.OpType.NOT ||
            oper.OperatorType == CXSearchExprOperator.OpType.BraceOpen)
            addAND = true;

          break;
      }

      return addAND;
    } // CheckFollowingPartForMissingAND

    //+
    private void ValidateBraces () {

      // Counts run in order, so "a ) ( b" fails at the first ')' with count 1 even though the
      // totals would balance.
      int nOpenBraces = 0;
      int nCloseBraces = 0;

      foreach (ICXSearchExprPart part in m_searchParts) {
        CXSearchExprOperator oper = part as CXSearchExprOperator;

        if (oper != null) {
          switch (oper.OperatorType) {
            case CXSearchExprOperator.OpType.BraceOpen:
              nOpenBraces++;

              break;

            case CXSearchExprOperator.OpType.BraceClose:
              nCloseBraces++;

              if (nCloseBraces > nOpenBraces) {
                string cbOobMsg = CXResMan.RM.GetString ("msgErrSearchExprCBrcNoOBrc");

                cbOobMsg = string.Format (cbOobMsg, nCloseBraces);

                ThrowExprExc (cbOobMsg, false);
              }

              break;
          }
        }
      }

      if (nOpenBraces != nCloseBraces) {
        string highMsg = CXResMan.RM.GetString ("msgErrSearchExprOBrcCBrcCnt");
        string cntMsg = CXResMan.RM.GetString ("msgErrSearchExprOBrcCBrcCntNo");

        cntMsg = string.Format (cntMsg, nOpenBraces, nCloseBraces);

        highMsg = highMsg + "\n\n" + cntMsg;

        ThrowExprExc (highMsg, false);
      }

    } // ValidateBraces

    //+
    private void ValidatePartOrder () {
      // The first part is checked with CanBeFirstPart, each later part against its predecessor
      // with CanFollow, and the final part with CanBeLastPart. A non-null return is the error
      // text.
      int index = 0;
      string exceptionMsg;

      while (index < m_searchParts.Count) {
        if (index == 0) {
          if ((exceptionMsg = m_searchParts [index].CanBeFirstPart ()) != null) {
            ThrowExprExc (exceptionMsg, false);
          }
        } else {
          if ((exceptionMsg = m_searchParts [index].CanFollow (m_searchParts [index - 1])) != null) {
            ThrowExprExc (exceptionMsg, false);
          }
          if (index == m_searchParts.Count - 1) {
            if ((exceptionMsg = m_searchParts [index].CanBeLastPart ()) != null) {
              ThrowExprExc (exceptionMsg, false);
            }
          }
        }

        index++;
      }
    } // ValidatePartOrder

    #endregion Validation


    //+
    private void ThrowKeywordExc () {
      // Builds the keyword list separated by two blanks, then reuses the same builder for the full
      // message.
      StringBuilder keywBld = new StringBuilder ();

      foreach (string keywType in STN_KEYWORDS) {
        if (keywBld.Length > 0)
          keywBld.Append ("  ");

        keywBld.Append (keywType);
      }

      string availWordLine = keywBld.ToString ();
      string msgHnt2 = CXResMan.RM.GetString ("msgErrSearchExprKeyHnt2");

      msgHnt2 = string.Format (msgHnt2, "\n" + CXSearchExprOperator.STN_OPERATORS + "\n\n");

      keywBld.Length = 0; // Reinitialize.
      keywBld.Append (CXResMan.RM.GetString ("msgErrSearchExprKeyMsg"));
      keywBld.Append ("\n");
      keywBld.Append (availWordLine);
      keywBld.Append ("\n\n");
      keywBld.Append (CXResMan.RM.GetString ("msgErrSearchExprKeyHnt"));
      keywBld.Append (" ");
      keywBld.Append (msgHnt2);

      ThrowExprExc (keywBld.ToString (), false);
    } // ThrowKeywordExc


    //+
    private static void ThrowExprExc (string aMsgHnt, bool isID) {
      // isID true means aMsgHnt is a resource key to look up; false means it is already finished
      // text. This method never returns.
      string msg = CXResMan.RM.GetString ("msgErrSearchExprGenM");
      string hint = aMsgHnt;

      if (isID)
        hint = CXResMan.RM.GetString (hint);

      ICXHelpTopic help = new CXHelpAttribute ("htUsingSearchExpr");

      throw new CXSearchExprException (msg, hint, help);
    } // ThrowExprExc

    #endregion Search Expression Parsing


    #region XPath helpers

    //+
    internal static void GetExprStartFunc (string aFunc, string anXPExpr, StringBuilder aStrBld, bool caseSens) {
      // Opens the function call when one is given; no closing parenthesis is appended here.
      if (!string.IsNullOrEmpty (aFunc)) {
        aStrBld.Append (aFunc);
        aStrBld.Append ('(');
      }

      if (caseSens) {
        aStrBld.Append (anXPExpr);
      } else {
        GetToLowerExpression (anXPExpr, aStrBld);
      }
    } // GetExprStartFunc

    //+
    internal static void GetValueEndFunc (string aText, StringBuilder aStrBld, bool caseSens) {
      // XPath 1.0 string literals have no escape, so the delimiter is chosen to avoid the text's
      // own quotes. For example, say "hi" becomes 'say "hi"'. Text that contains both quote kinds
      // cannot be written and throws.
      string text = aText ?? "";

      // Handle special quote characters:
      string quoteChar = "\"";

      if (text.Contains (quoteChar)) {
        if (text.Contains ("'")) {
          ThrowExprExc ("msgErrSearchExprMultiQuot", true);
        } else {
          quoteChar = "'";
        }
      }
      text = quoteChar + text + quoteChar;

      if (caseSens) {
        aStrBld.Append (text);
      } else {
        GetToLowerExpression (text, aStrBld);
      }
    } // GetValueEndFunc

    //+
    internal static void GetToLowerExpression (string aText, StringBuilder aStrBld) {
      // XPath translate maps each character of the first list to the character at the same
      // position in the second. This lowercases the expression so that comparisons ignore case.
      // The lists are written inside double quotes.
      aStrBld.Append ("translate(");
      aStrBld.Append (aText);
      aStrBld.Append (", \"");
      aStrBld.Append (CXEnvironment.UpperCaseCharacters);
      aStrBld.Append ("\", \"");
      aStrBld.Append (CXEnvironment.LowerCaseCharacters);
      aStrBld.Append ("\")");
    } // GetToLowerExpression

    #endregion XPath helpers


    #region Public interface

    //+
    public string GetXPQuery (string anXPTemplate, bool caseSens) {
      // Stays null when the template is empty or contains no {…} section.
      string xPath = null;

      if (!string.IsNullOrEmpty (anXPTemplate)) {
        List<string> parts = ParseXPTemplate (anXPTemplate);

        if (parts.Count > 1) {
          // parts[0] is the template text with numbered placeholders; the remaining entries are
          // the expressions for {0}, {1} and so on, in order.
          string template = parts [0];
          string[] xpExpressions = new string [parts.Count - 1];

          parts.RemoveAt (0);

          for (int index = 0; index < parts.Count; index++) {
            xpExpressions [index] = GenerateXPExpr (parts [index], caseSens);
          }

          // Literal braces in the template text must be written as \{ and \}; they are doubled in
          // the template so string.Format emits them as plain braces.
          xPath = string.Format (template, xpExpressions);
        }
      }

      return xPath;
    } // GetXPQuery


    //+
    public string GetXPExpression (string anXPExpr, bool caseSens) {

      return GenerateXPExpr (anXPExpr, caseSens);

    } // GetXPExpression


    //+
    private string GenerateXPExpr (string anXPExpr, bool caseSens) {
      // After a NOT, the next part's fragment is wrapped in "(" … ") " unless that part is already
      // an opening brace. The whole result is then wrapped in one outer pair of parentheses, and
      // an empty part list yields an empty string.
      StringBuilder strBld = new StringBuilder ();

      if (m_searchParts != null) {
        // An XPath like this is to be generated: [("noxp..." or "noxp...") and ("noxp..." or "noxp...")]

        bool closeExpr = false;
        CXSearchExprOperator prevOper;

        foreach (ICXSearchExprPart part in m_searchParts) {

          prevOper = part as CXSearchExprOperator;

          if (closeExpr && (prevOper == null ||
            prevOper.OperatorType != CXSearchExprOperator.OpType.BraceOpen)) {
            strBld.Append ('(');

          } else {
            closeExpr = false;
          }

          strBld.Append (part.BuildXPExpr (anXPExpr, caseSens));

          if (closeExpr) {
            strBld.Append (") ");
            closeExpr = false;
          }

          // Closure required?
          closeExpr = prevOper != null && prevOper.OperatorType == CXSearchExprOperator.OpType.NOT;
        }
      }

      if (strBld.Length > 0) {
        strBld.Insert (0, '(');
        strBld.Append (')');
      }


      return strBld.ToString ();
    } // GenerateXPExpr

    #endregion Public interface


    #region XPath templates

    //+
    private List<string> ParseXPTemplate (string anXPTemplate) {
      // Splits the template into placeholder text and expressions. For example, //item[{title}]
      // gives ["//item[{0}]", "title"]. Escaped braces outside a section are doubled so that
      // string.Format prints them literally. An escaped character inside a section is copied as
      // is, and a trailing lone backslash is dropped.
      List<string> parts = new List<string> ();
      StringBuilder templ = new StringBuilder ();
      StringBuilder strBld = new StringBuilder ();

      int index = 0;
      bool inPart = false;
      char ch;

      while (index < anXPTemplate.Length) {
        ch = anXPTemplate [index];

        // '\' escapes the handling of the subsequent character:
        switch (ch) {
          case STN_ESC_CHAR:
            index++;

            if (index < anXPTemplate.Length) {
              ch = anXPTemplate [index];

              if (inPart) {
                strBld.Append (ch);
              } else {
                templ.Append (ch);
                if (ch == '{' || ch == '}')
                  templ.Append (ch);
              }
            }
            break;

          case '{':
            if (inPart) {
              // Sections cannot nest; a '{' inside a section fails.
              ThrowXPTemplExc ("msgErrSearchXPTmplInPart", true);
            }

            templ.Append ('{');
            templ.Append (parts.Count.ToString ());
            templ.Append ('}');

            inPart = true;

            break;

          case '}':
            if (!inPart) {
              ThrowXPTemplExc ("msgErrSearchXPTmplNotInPart", true);
            }

            // An empty {} section is rejected, so every placeholder has an expression.
            if (strBld.Length == 0) {
              ThrowXPTemplExc ("msgErrSearchXPTmplEmptyPart", true);
            }

            parts.Add (strBld.ToString ());
            strBld.Length = 0;
            inPart = false;

            break;

          default:
            if (inPart) {
              strBld.Append (ch);
            } else {
              templ.Append (ch);
            }
            break;
        }

        index++;
      }

      // A section still open at the end of the template fails.
      if (inPart)
        ThrowXPTemplExc ("msgErrSearchXPTmplNoPartEnd", true);

      parts.Insert (0, templ.ToString ());

      return parts;
    } // ParseXPTemplate

    //+
    private void ThrowXPTemplExc (string aMsgHnt, bool isID) {
      // Like ThrowExprExc, but with the template message and help topic; it never returns.
      string msg = CXResMan.RM.GetString ("msgErrSearchXPTmplGenM");
      string hint = aMsgHnt;

      if (isID)
        hint = CXResMan.RM.GetString (hint);

      ICXHelpTopic help = new CXHelpAttribute ("htUsingSearchXPTempl");

      throw new CXSearchExprException (msg, hint, help);
    } // ThrowXPTemplExc

    #endregion XPath templates
  }


}
