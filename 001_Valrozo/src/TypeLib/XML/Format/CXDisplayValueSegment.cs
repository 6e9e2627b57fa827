/*
 * Parses one display segment's format string, a list of "name:value" pairs separated by ';', and
 * produces the segment's text from attribute or element value dictionaries. The keys are "at" or
 * "el" for the value to show, "ml" for a maximum length and "ev" for empty-value text. Parsing
 * runs once from the constructor and stops at the first problem, keeping it as an error number.
 * GetText and GetErrMsg turn that number into resource messages instead of a value. Validate
 * checks the value name against lists of known names and throws on a mismatch. The command class
 * at the end forwards to the format editor's dictionary-entry dialog.
 */
namespace Valrozo.TypeLib.XML.Format
{
  using System;
  using System.Collections.Generic;
  using System.Text;
  using Valrozo.CYREZA;
  using Valrozo.CYREZA.Cmd;
  using Valrozo.Main;
  using Valrozo.CYREZA.Utils;
  using Valrozo.TypeLib.XML.TypeEditor;

  //---------------------------------------------------
  //---------------------------------------------------
  public class DisplayValueSegment : I_DisplaySegment
  {
    /// <summary>
    /// A valid format looks like "at:title;ml:20;ev:none", where key names are matched
    /// case-insensitively.
    /// </summary>
    internal const string STN_ATTRIBUTE_ID = "at";
    internal const string STN_ELEMENT_ID  = "el";
    internal const char   STN_PAIR_SEP = ';';
    internal const char   STN_NAMEVALUE_SEP = ':';

    /// <summary>
    /// This cache is shared by all instances and is loaded from resources on first use.
    /// </summary>
    private static string sm_novalTxt;

    //---------------
    private int m_errNo;
    /// <summary>
    /// Never null, because the constructor turns a null argument into an empty string.
    /// </summary>
    private string m_format;
    private DisplaySegmentType m_segType;
    private string m_valName;
    /// <summary>
    /// A value of 0 means no limit. Any parsed limit must be greater than 4.
    /// </summary>
    private int m_maxLength;
    /// <summary>
    /// A null value means "ev" was not given. GetText then falls through to the no-value text for
    /// empty values.
    /// </summary>
    private string m_emptyVal;

    //---------------
    public DisplayValueSegment (string aFormat)
    {
      // A null or empty format is not parsed, so the segment stays Undef with no error and GetText
      // returns the no-value text.
      if (aFormat == null)
      {
        m_format = "";
      }
      else
      {
        m_format = aFormat;
      }
      L_Init();
    }
    
    //---------------
    private void L_Init()
    {
      // All parse state is reset before ParseFormat, because ParsePart uses these initial values
      // to detect repeated keys.
      m_errNo = 0;
      m_maxLength = 0;
      m_emptyVal = null;
      m_segType = DisplaySegmentType.Undef;
      if (!String.IsNullOrEmpty(m_format))
      {
        ParseFormat();
      }
    }

    //---------------
    private string NoValueText 
    { 
      get
      {
        if (sm_novalTxt == null)
        {
          sm_novalTxt = CXResMan.RM.GetString("msgErrElDispBldNoVal");
        }
        return sm_novalTxt;
      }
    }

    //---------------
    public void L_Dispose()
    {
    }
    
    //---------------
    public string FormatString
    {
      get 
      {
        return m_format; 
      }
    }
    
    //---------------
    public DisplaySegmentType SegmentType
    {
      get 
      {
        return m_segType;
      }
    }

    //---------------
    public string GetText (Dictionary<string, string> anAttValueDict, Dictionary<string, string> anElValueDict)
    {
      string txt = null;
      // A parse error takes precedence: the text becomes the braced short error message instead of
      // any value.
      if (m_errNo > 0)
      {
        txt = GetErrMsg(true);
      }
      else
      {
        // Attribute is the default dictionary, so an Undef segment without errors (empty format)
        // has no value name and gets the no-value text.
        Dictionary<string, string> curDict = anAttValueDict;
        if (m_segType == DisplaySegmentType.Element)
        {
          curDict = anElValueDict;
        }
        // If the chosen dictionary is null, or no value name was parsed, txt stays null and gets
        // the no-value text below.
        if ((curDict != null) && (m_valName != null))
        {
          string val = null;
          if (curDict.TryGetValue(m_valName, out val))
          {
            // A present but empty value uses the "ev" text. If none was given, that text is null
            // and the no-value text is used instead.
            if (String.IsNullOrEmpty(val))
            {
              txt = m_emptyVal;
            }
            else
            {
              // Truncation keeps m_maxLength characters and appends an ellipsis. For example, ml 5
              // turns "abcdefgh" into "abcde...".
              if ((m_maxLength > 0) &&
                  (val.Length > m_maxLength))
              {
                val = val.Substring (0, m_maxLength);
                val += "...";
              }
              txt = val;
            }
          }
        }
        if (txt == null)
        {
            txt = this.NoValueText;
        }
      }
      return txt;
    }
    
    //---------------
    public string ValueName
    {
      get
      {
        return m_valName;
      }
    }
    
    //---------------
    public bool HasErrors
    {
      get
      {
        return m_errNo > 0;
      }
    }
    
    //---------------
    public string GetErrMsg(bool simpleMsg)
    {
      string txt = null;
      // The error numbers are set by ParsePart and ParseFormat. Number 8 in the detailed form adds
      // a hint and the resource list of admissible names, with its ';' separators turned into line
      // breaks.
      switch (m_errNo)
      {
        case 1:
          txt = CXResMan.RM.GetString("msgErrElDispBldNoNmValPair");
          break;
        case 2:
          txt = CXResMan.RM.GetString("msgErrElDispBldNmValNotDef");
          break;
        case 3:
          txt = CXResMan.RM.GetString("msgErrElDispBldValFmtMultiDef");
          break;
        case 4:
          txt = CXResMan.RM.GetString("msgErrElDispBldValFmtMxLenMDef");
          break;
        case 5:
          txt = CXResMan.RM.GetString("msgErrElDispBldValFmtMxLenMin");
          break;
        case 6:
          txt = CXResMan.RM.GetString("msgErrElDispBldValFmtMxLenFmt");
          break;
        case 7:
          txt = CXResMan.RM.GetString("msgErrElDispBldValFmtEmValMDef");
          break;
        case 8:
          StringBuilder sb = new StringBuilder();
          sb.Append (CXResMan.RM.GetString("msgErrElDispBldValFmtUnkName"));
          if (!simpleMsg)
          {
            sb.Append (CXResMan.RM.GetString("msgErrElDispBldValFmtUnkNmHnt"));
            sb.Append ("\n\n");
            string s = CXResMan.RM.GetString("msgErrElDispBldValFmtAdmNames");
            s = s.Replace (STN_PAIR_SEP, '\n');
            sb.Append (s);
          }
          txt = sb.ToString();
          break;
        case 9:
          txt = CXResMan.RM.GetString("msgErrElDispBldValFmtNoType");
          break;
      }
      if (simpleMsg)
      {
        // The short form is wrapped in braces. With error number 0, txt is null and the result is
        // just "{}".
        txt = '{' + txt + '}'; // add curly brackets
      }
      return txt;
    }
    
    //---------------
    public void Validate(List<string> attNames, List<string> elNames)
    {
      string emsg = null;
      // Undef segments are not checked. Otherwise an unknown name throws
      // FormatValidationException, with the resource message formatted with the value name.
      if (m_segType == DisplaySegmentType.Attribute)
      {
        if (!attNames.Contains (m_valName))
        {
          emsg = "msgErrElDispBldValFmtUnkAtt";
        }
      }
      else if (m_segType == DisplaySegmentType.Element)
      {
        if (!elNames.Contains (m_valName))
        {
          emsg = "msgErrElDispBldValFmtUnkEl";
        }
      }
      if (emsg != null)
      {
        emsg = CXResMan.RM.GetString(emsg);
        emsg = String.Format(emsg, m_valName);
        throw new FormatValidationException(emsg);
      }
    }
 
    //-----------------
    private void ParseFormat()
    {
      // Each pair is parsed in order and the loop stops at the first error. A trailing ';', as in
      // "at:x;", yields an empty last part and so error 1.
      string[] parts = m_format.Split(STN_PAIR_SEP);
      foreach (string part in parts)
      {
        ParsePart(part);
        if (m_errNo > 0)
        {
          break;
        }
      }
      // An error-free format that names no attribute or element, such as "ml:10", is rejected with
      // error 9.
      if ((m_segType == DisplaySegmentType.Undef) &&
          (m_errNo == 0))
      {
        m_errNo = 9;
      }
    }
    
    //-----------------
    private void ParsePart(string aPart)
    {
      // Exactly one ':' is allowed, so a value such as "ev:a:b" splits into three pieces and gives
      // error 1.
      string[] nameValue = aPart.Split(STN_NAMEVALUE_SEP);
      if (nameValue.Length != 2)
      {
        m_errNo = 1;
        return;
      }
      if ((nameValue[0].Length == 0) ||
          (nameValue[1].Length == 00))
      {
        m_errNo = 2;
        return;
      }
      // Only the key is lower-cased; the value name is kept exactly as written.
      string name = nameValue[0].ToLower();
      switch (name)
      {
        case STN_ATTRIBUTE_ID:
          // Only one "at" or "el" is allowed in total, so "at:a;el:b" gives error 3.
          if (m_segType != DisplaySegmentType.Undef)
          {
            m_errNo = 3; // value name defined more than once
            break;
          }
          m_segType = DisplaySegmentType.Attribute;
          m_valName = nameValue[1];
          break;
        case STN_ELEMENT_ID:
          if (m_segType != DisplaySegmentType.Undef)
          {
            m_errNo = 3; // value name defined more than once
            break;
          }
          m_segType = DisplaySegmentType.Element;
          m_valName = nameValue[1];
          break;
        case "ml":
          // A second "ml" gives error 4, because an earlier valid "ml" has already set a limit
          // above 4.
          if (m_maxLength > 0)
          {
            m_errNo = 4;
            break;
          }
          try
          {
            // The limit is parsed with invariant culture. "ml:4" gives error 5, while "ml:abc" or
            // an out-of-range number makes Parse throw and gives error 6.
            int ml = Int32.Parse (nameValue[1], System.Globalization.CultureInfo.InvariantCulture);
            if (ml > 4)
            {
              m_maxLength = ml;
            }
            else
            {
              m_errNo = 5;
            }
          }
          catch
          {
            m_errNo = 6;
          }
          break;
        case "ev":
          // A second "ev" gives error 7. Otherwise the value is treated as a possible
          // globalization key: a non-empty translation from the project globalizer replaces it,
          // and if there is none the literal text is kept.
          if (m_emptyVal != null)
          {
            m_errNo = 7;
            break;
          }
          // Look up if we have a Globalization string
          string tmpEmptyVal = nameValue[1];
          if (ProjHandler.Inst.ProjectGlobalizer != null)
          {
            string gs = ProjHandler.Inst.ProjectGlobalizer.GetTranslation (tmpEmptyVal);
            if (!String.IsNullOrEmpty(gs))
            {
              tmpEmptyVal = gs; // take the translated version
            }
          }
          m_emptyVal = tmpEmptyVal;
          break;
        default:
          // Any other key, for example "xx:1", gives error 8.
          m_errNo = 8;
          break;
      }
    }
  }


  //-------------------------------------------------------------
  //-------------------------------------------------------------
  public class ChooseDictEntryCmd : CXGenericCommand
  {
    /// <summary>
    /// The reference is cleared in L_Dispose, so perform must not be called after disposal.
    /// </summary>
    private CxElementFormatEditor m_fmtEditor;

    //---------------
    public ChooseDictEntryCmd (CxElementFormatEditor aFmtEditor)
    {
      m_fmtEditor = aFmtEditor;
      L_Init();
    }
    
    //---------------
    public override void L_Dispose()
    {
      if (!L_IsDisposed)
      {
        m_fmtEditor = null;
        base.L_Dispose();
      }
    }

    //---------------
    private void L_Init()
    {
      // The command's internal name and its localized display text are set once, at construction.
      Name = "cmdChooseDictEntry";
      Text = CXResMan.RM.GetString("cmdFmtElFmtEditDictEntry");
    }
    
    //---------------
    public override void perform()
    {
      // perform only forwards to the editor, which shows the dialog.
      m_fmtEditor.ShowDictEntryDialog();
    }
  }
}
