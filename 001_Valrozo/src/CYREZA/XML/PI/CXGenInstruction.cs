/*
 * Base for processing instructions that checks where an instruction may sit and which attributes
 * it may carry, and reports each violation as a CXStnException whose text comes from CXResMan
 * resources. Subclasses declare their rules by overriding GetPossibleParents, PossibleChildren,
 * GetRequiredAttributes, GetPossibleAttributes and CheckAllAttributeValues, and a null result
 * means no restriction. RegisterAtParent links a child to its parent, and the parent counts its
 * children per type name. EndValidate on the parent later checks those counts against the
 * minimums. SetAttributes stores the attribute map and checks it in a fixed order: presence, then
 * names, then values.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Text;

namespace Valrozo.CYREZA.XML.PI
{
  /// General base class for all processing instructions.
  public abstract class CXGenInstruction
  {
    #region Attributes
    /// <summary>
    /// Parent set by RegisterAtParent; null for an instruction without a parent and again after
    /// L_Dispose.
    /// </summary>
    private CXGenInstruction m_parentInstr;
    /// <summary>
    /// Number of registered children per child type name, created on the first accepted child, so
    /// null means no child has been counted yet.
    /// </summary>
    private Dictionary<string, int> m_childrenCounter;
    /// <summary>
    /// Name-to-value map assigned by reference in SetAttributes; null until then.
    /// </summary>
    private Dictionary<string, string> m_attributes;
    private bool m_disposed;
    #endregion

    #region Construction & disposal

    /// Constructor.
    public CXGenInstruction()
    {
      m_disposed = false;
    }

    /// Let subclasses see if the instance has been disposed.
    protected bool IsDisposed
    {
      get { return m_disposed; }
    }

    /// Used for global disposal.
    public virtual void L_Dispose ()
    {
      // The guard makes repeated calls harmless; the subclasses shown follow the same pattern and
      // call this base version last.
      if (! IsDisposed)
      {
        // release references
        m_parentInstr = null;

        m_disposed = true;
      }
    }
    #endregion

    #region Abstract and overridable methods

    /// Returns the instruction type name.
    public virtual string InstructionTypeName
    {
      // Null by default; overrides return the name used to match parents and children and to fill
      // error messages.
      get { return null; }
    }

    /// Overridable method.
    public virtual bool Validate (CXExecEnvironment anExecEnv, bool isOnOriNode, XmlReader anXmlReader)
    {
      // Passes isOnOriNode back unchanged; overrides can add their own checks and keep this
      // result.
      return isOnOriNode;
    }

    /// Overridable method.
    public virtual bool EndValidate (bool isOnOriNode, XmlReader anXmlReader)
    {
      // Runs at the instruction's end, after all its children have registered, so minimum counts
      // can only be checked here; an override that skips the base call loses this check.
      ValidateChildrenOcc();
      return isOnOriNode;
    }

    /// Overridable method.
    public virtual void Execute (CXExecEnvironment anExecEnv, CXNamespaceDetectedEventArgs ea)
    {
      return;
    }

    /// Overridable method.
    public virtual void EndExecute (CXExecEnvironment anExecEnv, CXNamespaceDetectedEventArgs ea)
    {
      return;
    }

    /// Overridable method.
    public virtual void CheckEmptyState (bool anEmptyState)
    {
      return;
    }
    #endregion

    #region Access for history
    internal CXGenInstruction ParentInstr
    {
      get { return m_parentInstr; }
    }
    #endregion

    #region Logical Tree Part: Children/Parent registration
    /// <summary>
    /// When GetPossibleParents returns null, any parent is accepted, including none; otherwise the
    /// parent must be present and its type name must be in the list.
    /// </summary>
    internal void RegisterAtParent (CXGenInstruction aParentInstr)
    {
      string[] possParents = GetPossibleParents();
      if (possParents != null)
      {
        string msg;
        if (aParentInstr == null)
        {
          // A null parent is rejected only for instructions that declare a parent list, that is,
          // ones that must be nested.
          msg = CXResMan.RM.GetString("msgProcInstrChildNoParErr");
          msg = string.Format(msg, InstructionTypeName);
          msg = FormatErrMsgWithPossibleParents (msg, possParents);
          throw new CXStnException(msg);
        }
        bool okay = false;
        // Linear search with string ==, an exact case-sensitive match on the parent's type name.
        for (int i = 0; i < possParents.Length; i++)
        {
          if (possParents[i] == aParentInstr.InstructionTypeName)
          {
            okay = true;
            break;
          }
        }
        if (! okay)
        {
          msg = CXResMan.RM.GetString("msgProcInstrChildParErr");
          msg = string.Format(msg, InstructionTypeName, aParentInstr.InstructionTypeName);
          msg = FormatErrMsgWithPossibleParents (msg, possParents);
          throw new CXStnException(msg);
        }
      }
      // The link is stored before the parent's own checks run, so if RegisterAsChild throws,
      // m_parentInstr stays set.
      m_parentInstr = aParentInstr;
      if (m_parentInstr != null)
      {
        m_parentInstr.RegisterAsChild(this);
      }
    }

    /// <summary>
    /// Builds the message followed by a blank line, the permitted-parents prefix and the names
    /// joined by ", ", for example prefix + "a, b".
    /// </summary>
    private string FormatErrMsgWithPossibleParents (string anErrMsg, string[] aPossParentsList)
    {
      StringBuilder sb = new StringBuilder();
      sb.Append (anErrMsg);
      sb.Append ("\n\n");
      sb.Append (CXResMan.RM.GetString("msgProcInstrChildPermitted"));
      for (int i = 0; i < aPossParentsList.Length; i++)
      {
        if (i > 0)
        {
          sb.Append (", ");
        }
        sb.Append (aPossParentsList[i]);
      }
      return sb.ToString();
    }

    /// Overridable method.
    protected virtual string[] GetPossibleParents()
    {
      // Null means the instruction places no constraint on its parent.
      return null;
    }

    /// Overridable propoerty.
    protected virtual Dictionary<string, CXInstrOccurence> PossibleChildren
    {
      // Maps an allowed child type name to its min/max occurrence; null means any child is
      // accepted and no counts are kept.
      get {return null;}
    }

    /// Support method for subclasses: add possible children.
    protected void AddPossibleChildren (Dictionary<string, CXInstrOccurence> aPossibleChildrenDict,
      string anInstrName, int aMinVal, int aMaxVal)
    {
      // A repeated name is a definition error in the subclass and is reported with fixed,
      // unlocalised text.
      if (aPossibleChildrenDict.ContainsKey (anInstrName))
      {
        throw new CXStnException ("Def error (poss children): " + anInstrName);
      }
      CXInstrOccurence occ = new CXInstrOccurence (aMinVal, aMaxVal);
      aPossibleChildrenDict.Add (anInstrName, occ);
    }

    /// <summary>
    /// Called on the parent from RegisterAtParent; it rejects unknown child types and enforces the
    /// maximum count at the moment each child arrives.
    /// </summary>
    private void RegisterAsChild(CXGenInstruction aChildInstr)
    {
      if (PossibleChildren != null)
      {
        CXInstrOccurence occ = null;
        // For an unknown type, the error lists every allowed child name in the dictionary's
        // enumeration order.
        if (! PossibleChildren.TryGetValue (aChildInstr.InstructionTypeName, out occ))
        {
          string msg = CXResMan.RM.GetString("msgProcInstrChildError");
          msg = string.Format(msg, InstructionTypeName, aChildInstr.InstructionTypeName);
          StringBuilder sb = new StringBuilder();
          sb.Append (msg);
          sb.Append ("\n\n");
          sb.Append (CXResMan.RM.GetString("msgProcInstrChildPermitted"));
          int i = 0;
          foreach (string s in PossibleChildren.Keys)
          {
            if (i > 0)
            {
              sb.Append (", ");
            }
            sb.Append (s);
            i++;
          }
          msg = sb.ToString();
          throw new CXStnException(msg);
        }
        if (m_childrenCounter == null)
          m_childrenCounter = new Dictionary<string, int>();
        int count = 0;
        // The first child of a type stores 1 without a maximum check; later ones increment and
        // test. A MaxVal of 0 or less means unbounded. For example, with MaxVal 2 the third child
        // gives count 3 > 2 and throws, and the stored count stays 2.
        if (! m_childrenCounter.TryGetValue (aChildInstr.InstructionTypeName, out count))
        {
          m_childrenCounter.Add (aChildInstr.InstructionTypeName, 1);
        }
        else
        {
          count++;
          if (occ.MaxVal > 0 && count > occ.MaxVal)
          {
            string msg = null;
            // Equal min and max mean an exact count is required, so the exact-count message is
            // used; the format arguments are the instruction type, the limit and the child type.
            if (occ.MinVal == occ.MaxVal)
            {
              msg = CXResMan.RM.GetString("msgProcInstrChildExactError");
            }
            else
            {
              msg = CXResMan.RM.GetString("msgProcInstrChildMaxError");
            }
            msg = string.Format(msg, InstructionTypeName, occ.MaxVal.ToString(), aChildInstr.InstructionTypeName);
            throw new CXStnException (msg);
          }
          m_childrenCounter[aChildInstr.InstructionTypeName] = count;
        }
      }
    }

    /// <summary>
    /// For each allowed child with a positive minimum, compares the recorded count (0 if none
    /// registered) with MinVal; for example, MinVal 1 with no child gives 0 &lt; 1 and throws.
    /// </summary>
    private void ValidateChildrenOcc()
    {
      if (PossibleChildren != null)
      {
        foreach (KeyValuePair<string, CXInstrOccurence> ele in PossibleChildren)
        {
          if (ele.Value.MinVal > 0)
          {
            int count = 0;
            if (m_childrenCounter != null)
              m_childrenCounter.TryGetValue (ele.Key, out count);
            if (count < ele.Value.MinVal)
            {
              string msg = null;
              if (ele.Value.MinVal == ele.Value.MaxVal)
              {
                msg = CXResMan.RM.GetString("msgProcInstrChildExactError");
              }
              else
              {
                msg = CXResMan.RM.GetString("msgProcInstrChildMinError");
              }
              msg = string.Format(msg, InstructionTypeName, ele.Value.MinVal.ToString(), ele.Key);
              throw new CXStnException (msg);
            }
          }
        }
      }
    }
    #endregion

    #region Attributes
    /// Overridable method.
    protected virtual string[] GetRequiredAttributes()
    {
      // Null means no attribute is required.
      return null;
    }

    /// Overridable method.
    protected virtual string[] GetPossibleAttributes()
    {
      // Null or empty means the instruction may carry no attribute at all; see
      // CheckForInvalidAttributes.
      return null;
    }

    /// Overridable method.
    protected virtual void CheckAllAttributeValues()
    {
      // Runs last in SetAttributes, after presence and names are checked, so overrides can read
      // values through GetAttributeValue.
      return;
    }

    /// <summary>
    /// Returns null both for an absent attribute and before SetAttributes has run.
    /// </summary>
    internal string GetAttributeValue (string anAttributeName)
    {
      string value = null;
      if (m_attributes != null)
      {
        m_attributes.TryGetValue (anAttributeName, out value);
      }
      return value;
    }
    #endregion

    #region Attributes: Support methods for subclasses
    /// Support method for subclasses.
    protected string[] AddAttribute (string[] currAtts, string anAtt)
    {
      string[] addAtts = new string[] {anAtt};
      return AddAttributes (currAtts, addAtts);
    }

    /// Support method for subclasses.
    protected string[] AddAttributes (string[] currAtts, string[] addAtts)
    {
      // A null side returns the other array itself, not a copy; otherwise a new array holds
      // currAtts, then addAtts, keeping duplicates. For example, {"a"} plus {"b","c"} gives
      // {"a","b","c"}.
      if (currAtts == null)
      {
        return addAtts;
      }
      if (addAtts == null)
      {
        return currAtts;
      }
      string[] mergedAtts = new string[currAtts.Length + addAtts.Length];
      for (int i = 0; i < currAtts.Length; i++)
      {
        mergedAtts[i] = currAtts[i];
      }
      for (int i = 0; i < addAtts.Length; i++)
      {
        mergedAtts[currAtts.Length + i] = addAtts[i];
      }
      return mergedAtts;
    }
    #endregion

    #region Attributes: internal settings and checking
    internal void SetAttributes (Dictionary<string, string> anAttList)
    {
      if (anAttList == null)
      {
        // A null map is refused; an empty map is accepted and passes only when no attribute is
        // required.
        throw new ArgumentNullException ("AttributeList");
      }
      m_attributes = anAttList;
      CheckAttributes();
    }

    private void CheckAttributes()
    {
      // Value checks run after the presence and name checks, so they can assume required
      // attributes exist and no unknown name is present.
      CheckRequiredAttributes();
      CheckForInvalidAttributes();
      CheckAllAttributeValues();
    }

    private void CheckRequiredAttributes ()
    {
      string[] requiredAtts = GetRequiredAttributes();
      if (requiredAtts != null)
      {
        for (int i = 0; i < requiredAtts.Length; i++)
        {
          string val = null;
          // A missing key and a present but null or empty value produce different messages.
          if (m_attributes == null || ! m_attributes.TryGetValue (requiredAtts[i], out val))
          {
            string msg = CXResMan.RM.GetString("msgProcInstrAttReqError");
            msg = string.Format (msg, InstructionTypeName, requiredAtts[i]);
            throw new CXStnException(msg);
          }
          if (string.IsNullOrEmpty (val))
          {
            string msg = CXResMan.RM.GetString("msgProcInstrAttReqCntError");
            msg = string.Format (msg, InstructionTypeName, requiredAtts[i]);
            throw new CXStnException(msg);
          }
        }
      }
    }

    private void CheckForInvalidAttributes ()
    {
      string[] possAtts = GetPossibleAttributes();
      // An empty map always passes; a non-empty map fails at once if no attribute is permitted.
      if (m_attributes != null && m_attributes.Count > 0)
      {
        if (possAtts == null || possAtts.Length == 0)
        {
          string msg = CXResMan.RM.GetString("msgProcInstrNoAttsAdmError");
          msg = string.Format (msg, InstructionTypeName);
          throw new CXStnException(msg);
        }
        foreach (string key in m_attributes.Keys)
        {
          bool okay = false;
          // Exact, case-sensitive match against the permitted names.
          for (int i = 0; i < possAtts.Length; i++)
          {
            if (key == possAtts[i])
            {
              okay = true;
              break;
            }
          }
          if (! okay)
          {
            string msg = CXResMan.RM.GetString("msgProcInstrAttNotValidError");
            msg = string.Format (msg, InstructionTypeName, key);
            StringBuilder sb = new StringBuilder();
            sb.Append (msg);
            sb.Append ("\n\n");
            sb.Append (GetPossibleValsMessage (possAtts));
            msg = sb.ToString();
            throw new CXStnException(msg);
          }
        }
      }
    }

    /// Support method for subclasses.
    protected void CheckAttRestrictedVals (string anAttName, string[] possVals)
    {
      // An absent attribute passes, so this only restricts values that are present;
      // GetRequiredAttributes is what forces presence.
      string val = GetAttributeValue (anAttName);
      if (val != null)
      {
        string msg = null;
        // An empty or null list is treated as a definition error and reported through
        // ThrowAttValExc with fixed text.
        if (possVals == null || possVals.Length == 0)
        {
          msg = "CXErr: No values defined for attribute";
        }
        else
        {
          bool okay = false;
          for (int i = 0; i < possVals.Length; i++)
          {
            if (possVals[i] == val)
            {
              okay = true;
              break;
            }
          }
          if (! okay)
          {
            msg = GetPossibleValsMessage (possVals);
          }
        }
        if (msg != null)
        {
          ThrowAttValExc (anAttName, val, msg);
        }
      }
    }

    /// Support method for subclasses.
    protected void CheckContentRestrictedVals (string anInstrName, string aValue, string[] possVals)
    {
      string msg = null;
      string val = aValue;
      // Null content is compared as the empty string, so "" in possVals accepts missing content;
      // the error still shows the original aValue.
      if (val == null)
      {
        val = "";
      }
      if (possVals == null || possVals.Length == 0)
      {
        msg = "CXErr: No values defined for attribute";
      }
      else
      {
        bool okay = false;
        for (int i = 0; i < possVals.Length; i++)
        {
          if (possVals[i] == val)
          {
            okay = true;
            break;
          }
        }
        if (! okay)
        {
          msg = GetPossibleValsMessage (possVals);
        }
      }
      if (msg != null)
      {
        ThrowContentValExc (anInstrName, aValue, msg);
      }
    }
    #endregion

    #region Attributs: Support methods for subclasses
    /// Support method for subclasses.
    protected void ThrowInstrIsEmptyExc()
    {
      // Resource strings here take the instruction type name as their only format argument.
      string msg = CXResMan.RM.GetString("msgProcInstrIsEmptyError");
      msg = string.Format (msg, InstructionTypeName);
      throw new CXStnException (msg);
    }

    /// Support method for subclasses.
    protected void ThrowInstrIsNotEmptyExc()
    {
      string msg = CXResMan.RM.GetString("msgProcInstrIsNotEmptyError");
      msg = string.Format (msg, InstructionTypeName);
      throw new CXStnException (msg);
    }

    /// Support method for subclasses.
    protected void ThrowAttValExc (string anAttName, string errValue, string aMessage)
    {
      string msg = CXResMan.RM.GetString("msgProcInstrGenAttValError");
      // Format arguments: attribute name, instruction type, offending value; the detail follows
      // after a blank line.
      msg = string.Format (msg, anAttName, InstructionTypeName, errValue);
      msg = msg + "\n\n" + aMessage;
      throw new CXStnException(msg);
    }

    /// Support method for subclasses.
    protected void ThrowContentValExc (string anInstrName, string errValue, string aMessage)
    {
      string msg = CXResMan.RM.GetString("msgProcInstrGenContValError");
      msg = string.Format (msg, anInstrName, errValue);
      msg = msg + "\n\n" + aMessage;
      throw new CXStnException(msg);
    }

    /// <summary>
    /// Callers only reach this with a non-empty list; the output is the permitted-values prefix
    /// followed by the values joined by ", ".
    /// </summary>
    private string GetPossibleValsMessage (string[] aPossibleValsList)
    {
      StringBuilder sb = new StringBuilder();
      sb.Append (CXResMan.RM.GetString("msgProcInstrValsPermitted"));
      for (int i = 0; i < aPossibleValsList.Length; i++)
      {
        if (i > 0)
        {
          sb.Append (", ");
        }
        sb.Append (aPossibleValsList[i]);
      }
      return sb.ToString();
    }
    #endregion

  }
}
