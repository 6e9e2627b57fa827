/*
 * Resolves translations for string IDs from up to three XML dictionary documents taken from its
 * child dictionary components: a specific-culture one, a parent-culture one and a default one.
 * SetCurrentCulture chooses these documents by data path, and GetTranslation queries them in that
 * order. Dictionary add, remove and path changes, plus entry notifications through
 * FireEntryValueChanged, refresh display names across the current project's structural components
 * and schema files, then repaint the main window, as long as continuous refresh is on. The base
 * dictionary and the list of other dictionaries are cached. The list cache is switched off from
 * each before-add/remove event until the matching after-event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Schema;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Globalization;
using Valrozo.TypeLib;
using Valrozo.TypeLib.XML;
using Valrozo.Main;

namespace Valrozo.Model.Globalization {

  public class Globalizer : Component, ICXTranslator {

    /// <summary>
    /// Document of the specific culture's dictionary, for example the one under lang, en-US,
    /// DICT_NAME for en-US; it is null for neutral or invariant cultures.
    /// </summary>
    private XmlDocument m_subDoc;
    private XmlDocument m_neutralDoc;
    private XmlDocument m_defaultDoc;
    private bool m_doContinuousRefresh;
    private CultureInfo m_currentCulture;

    private GlobDictFile m_baseDictCache;
    private GlobDictFile[] m_translDictCache;
    /// <summary>
    /// False only between a before-add/remove event and its after-event, so that TranslDictionaries
    /// does not store a list built mid-change.
    /// </summary>
    private bool m_translDictCacheValid;

    /// <summary>
    /// Builds from an existing node and registers as the project globalizer only when this is not a
    /// deep copy.
    /// </summary>
    public Globalizer(XmlNode anXmlNode, XMLSchema aSchema, XMLTypeDict aTypeDict, bool isDeepCopy) : base(anXmlNode, aSchema, aTypeDict, isDeepCopy) {
      BaseInit(! isDeepCopy);
    }

    /// <summary>
    /// Builds from a schema element and never registers as the project globalizer.
    /// </summary>
    public Globalizer(XmlSchemaElement anXmlSchemaElement, XMLSchema aSchema, XmlDocument aTargetXmlDocument) : base(anXmlSchemaElement, aSchema, aTargetXmlDocument) {
      BaseInit(false);
    }

    public override void L_Dispose() {
      if (! L_IsDisposed) {
        L_Components.ComponentAddedEvent -= new ComponentAddedEventHandler(OnComponentAdded_L_Components);
        L_Components.ComponentRemovedEvent -= new ComponentRemovedEventHandler(OnComponentRemoved_L_Components);
        // Cleared only if it points at this instance, so disposing another Globalizer leaves the
        // registered one in place.
        if (ProjHandler.Inst.ProjectGlobalizer == this) ProjHandler.Inst.ProjectGlobalizer = null;
        m_subDoc = null;
        m_neutralDoc = null;
        m_defaultDoc = null;
        m_currentCulture = null;
        m_baseDictCache = null;
        m_translDictCacheValid = false;
        m_translDictCache = null;
        base.L_Dispose();
      }
    }

    private void BaseInit(bool setProjectGlobalizer) {
      m_subDoc = null;
      m_neutralDoc = null;
      m_defaultDoc = null;
      m_doContinuousRefresh = true;
      m_baseDictCache = null;
      m_translDictCache = null;
      m_translDictCacheValid = true;
      // Picks the lookup documents from whatever children already exist before the change events
      // are hooked up.
      SetCurrentCulture(System.Threading.Thread.CurrentThread.CurrentUICulture);
      if (setProjectGlobalizer) ProjHandler.Inst.ProjectGlobalizer = this;
      L_Components.ComponentBeforeAddEvent += new ComponentAddedEventHandler(OnComponentBeforeAddOrRemove_L_Components);
      L_Components.ComponentAddedEvent += new ComponentAddedEventHandler(OnComponentAdded_L_Components);
      L_Components.ComponentBeforeRemoveEvent += new ComponentRemovedEventHandler(OnComponentBeforeAddOrRemove_L_Components);
      L_Components.ComponentRemovedEvent += new ComponentRemovedEventHandler(OnComponentRemoved_L_Components);
    }

    protected override void InitCompFromScratch() {
      base.InitCompFromScratch();
    }

    public ICXTranslator CloneTranslator() {
      // Returns this same instance, not a copy.
      return this;
    }

    public void L_SafeDispose() {
    }

    public string GetTranslation(string aValue) {
      string translation = null;
      StringBuilder xpStr = new StringBuilder();
      xpStr.Append(CXTranslator.CYREZA_CXGLOBALDICTPREFIX);
      // Produces an expression such as prefix:entry[@id='key'], evaluated against the root's child
      // elements.
      xpStr.Append(":entry[@id=");
      xpStr.Append(ToXPathLiteral(aValue));
      xpStr.Append("]");
      string xpExpr = xpStr.ToString();
      // Falls back from specific to parent culture to default; returns null if no document has the
      // ID or all three are null.
      if (m_subDoc != null) translation = GetTranslationFromDoc(m_subDoc, xpExpr);
      if (translation == null && m_neutralDoc != null) translation = GetTranslationFromDoc(m_neutralDoc, xpExpr);
      if (translation == null && m_defaultDoc != null) translation = GetTranslationFromDoc(m_defaultDoc, xpExpr);
      return translation;
    }

    /// <summary>
    /// XPath 1.0 literals have no escape character, so the quote style is chosen to avoid the
    /// quotes in the value. When both kinds occur, concat joins pieces split at each apostrophe;
    /// for example, a'b"c becomes concat('a',"'",'b"c'). A null value yields the empty literal.
    /// </summary>
    private static string ToXPathLiteral(string aValue) {
      if (aValue == null) return "''";
      if (aValue.IndexOf('\'') < 0) return "'" + aValue + "'";
      if (aValue.IndexOf('"') < 0) return "\"" + aValue + "\"";
      return "concat('" + aValue.Replace("'", "',\"'\",'") + "')";
    }

    public string GetTranslationWithRemovedSortPrefix(string aValue) {
      string translation = GetTranslation(aValue);
      translation = GenMemberSpec.RemoveSortPrefix(translation);
      return translation;
    }

    public void FireEntryValueChanged(CXDictEntryValueChangedEventArgs aDea) {
      DictEntry theDictEntry = aDea.DictEntry as DictEntry;
      if (theDictEntry != null) {
        // Acts only when the entry's dictionary file is the default one, the current culture's or
        // its parent culture's; other cultures cannot affect what GetTranslation returns.
        if (m_doContinuousRefresh && DataPathContainsCurrentCulture(theDictEntry.DictFile.DataUri)) {
          switch(aDea.DictChangeType) {
            case CXDictEntryValueChangedEventArgs.ChangeType.Value:
              RefreshTranslation(aDea.DictEntry);
              break;
            case CXDictEntryValueChangedEventArgs.ChangeType.ID:
              // An ID change must update components bound to the old ID as well as the new one.
              RefreshTranslationID(aDea.DictEntry, aDea.OldValue);
              break;
          }
          // Any other change type skips the refresh but still repaints.
          InvalidateAppWins();
        }
      }
    }

    public bool DoContinuousRefresh {
      get { return m_doContinuousRefresh; }
      set {
        // Turning refresh back on rebuilds everything, because changes were ignored while it was
        // off; turning it off does nothing more.
        if (! (value == m_doContinuousRefresh)) {
          m_doContinuousRefresh = value;
          if (m_doContinuousRefresh) TotalTranslationRefresh();
        }
      }
    }

    public DictEntry CreateNewTranslation() {
      // Returns null when no base dictionary exists.
      return CreateNewDictEntry(BaseDictionary);
    }

    public DictEntry CreateDictEntry(GlobDictFile aDictFile) {
      return CreateNewDictEntry(aDictFile);
    }

    /// <summary>
    /// Gathers the matching entries from every dictionary except the base and deletes them in one
    /// call; the base entry is left as it is.
    /// </summary>
    public void RemoveFromTranslationDicts(string anID) {
      ComponentCollection compsToDel = new ComponentCollection();
      foreach (GlobDictFile dictFile in TranslDictionaries) {
        DictEntry dictEntry = dictFile.GetDictEntry(anID);
        if (dictEntry != null) compsToDel.Add(dictEntry);
     }
      if (compsToDel.Count > 0) ProjHandler.Inst.DeleteSelectedObjects(compsToDel);
    }

    /// <summary>
    /// The child whose dataPath attribute is exactly lang, separator, DICT_NAME. A null result is
    /// not cached, so the search is repeated on each access until such a child exists.
    /// </summary>
    internal GlobDictFile BaseDictionary {
      get {
        if (m_baseDictCache == null) {
          string prefix = "lang"+System.IO.Path.DirectorySeparatorChar + CXTranslator.DICT_NAME;
          foreach (Component aComp in L_Components) {
            string dPath = aComp.getXmlAttributeValue("dataPath");
            if (dPath != null && dPath.Length > 0 && dPath.Equals(prefix)) {
              m_baseDictCache = aComp as GlobDictFile;
              break;
            }
          }
        }
        return m_baseDictCache;
      }
    }

    internal GlobDictFile[] TranslDictionaries {
      get {
        // When caching is disabled mid-change, the list is rebuilt on each access and not kept.
        if (m_translDictCacheValid && m_translDictCache != null) return m_translDictCache;
        ArrayList tdl = new ArrayList();
        foreach (GlobDictFile dictFile in L_Components) if (dictFile != BaseDictionary) tdl.Add(dictFile);
        GlobDictFile[] retVal = (GlobDictFile[]) tdl.ToArray(typeof(GlobDictFile));
        if (m_translDictCacheValid) m_translDictCache = retVal;
        return retVal;
      }
    }

    /// <summary>
    /// A null or empty name matches the first dictionary whose CultureName is also null or empty.
    /// Otherwise the first exact, case-sensitive match is returned, or null if there is none.
    /// </summary>
    internal GlobDictFile GetDictionary(string aCultureName) {
      GlobDictFile retVal = null;
      foreach (GlobDictFile aDict in L_Components) {
        if ((string.IsNullOrEmpty(aCultureName) && string.IsNullOrEmpty(aDict.CultureName)) || (aCultureName != null && aCultureName.Equals(aDict.CultureName))) {
          retVal = aDict;
          break;
        }
      }
      return retVal;
    }

    /// <summary>
    /// Returns an empty list when no translation dictionary has the ID.
    /// </summary>
    internal List<DictEntry> GetAllTranslations(string aTranslID) {
      List<DictEntry> retVal = new List<DictEntry>();
      foreach (GlobDictFile dictFile in TranslDictionaries) {
        DictEntry aDictEnt = dictFile.GetDictEntry(aTranslID);
        if (aDictEnt != null) retVal.Add(aDictEnt);
      }
      return retVal;
    }

    private DictEntry CreateNewDictEntry(GlobDictFile aDictFile) {
      DictEntry retVal = null;
      if (aDictFile != null) {
        // Recording around the append makes creating the entry one undoable action named after the
        // new entry's ID. Recording is stopped with a null name when the append yields no
        // DictEntry.
        getProject().MementoHolder.StartRecording(this);
        Component aComp = aDictFile.AppendNewComponent();
        if (aComp != null) {
          retVal = aComp as DictEntry;
        }
        string actionName = null;
        if (retVal != null) {
          actionName = CXResMan.RM.GetString("msgDPGlobEditNewTransl");
          actionName = string.Format(actionName, retVal.ID);
        }
        getProject().MementoHolder.StopRecording(this, actionName);
      }
      return retVal;
    }

    private string GetTranslationFromDoc(XmlDocument aDoc, string anXPathExpr) {
      string retVal = null;
      // The prefix must be bound in a namespace manager, or the prefixed XPath cannot be resolved.
      XmlNamespaceManager nsmgr = new XmlNamespaceManager(aDoc.NameTable);
      nsmgr.AddNamespace(CXTranslator.CYREZA_CXGLOBALDICTPREFIX, CXTranslator.CYREZA_CXGLOBALDICTNAMESPACE);
      XmlNode retNode = aDoc.DocumentElement.SelectSingleNode(anXPathExpr,nsmgr);
      // The value is the first child node's value, normally the entry's text. An entry with no
      // children gives null, so the caller falls back to the next document.
      if (retNode != null && retNode.HasChildNodes) retVal = retNode.FirstChild.Value;
      return retVal;
    }

    private void SetCurrentCulture(CultureInfo aCultureInfo) {
      // Previous documents are dropped so the scan below can fill each slot afresh; on the first
      // call they are already null.
      if (m_currentCulture != null) {
        m_subDoc = null;
        m_neutralDoc = null;
        m_defaultDoc = null;
      }
      m_currentCulture = aCultureInfo;
      StringBuilder aSB = new StringBuilder();
      string prefix = "lang"+System.IO.Path.DirectorySeparatorChar;
      string subDataPath = null;
      string lrDataPath = null;
      string defDataPath = null;
      string cultureName;
      // For en-US, the paths become lang, en-US, DICT_NAME and lang, en, DICT_NAME; for the
      // neutral en, only the second. For the invariant culture with its empty name, both stay null
      // and only the default path below applies.
      if (m_currentCulture != null && m_currentCulture.Name.Length > 0) {
        cultureName = m_currentCulture.Name;
        if (! m_currentCulture.IsNeutralCulture) {
          aSB.Append(prefix);
          aSB.Append(cultureName);
          aSB.Append(System.IO.Path.DirectorySeparatorChar);
          aSB.Append(CXTranslator.DICT_NAME);
          subDataPath = aSB.ToString();
          cultureName = m_currentCulture.Parent.Name;
          aSB.Length = 0;
        }
        aSB.Append(prefix);
        aSB.Append(cultureName);
        aSB.Append(System.IO.Path.DirectorySeparatorChar);
        aSB.Append(CXTranslator.DICT_NAME);
        lrDataPath = aSB.ToString();
      }
      aSB.Length = 0;
      aSB.Append(prefix);
      aSB.Append(CXTranslator.DICT_NAME);
      defDataPath = aSB.ToString();
      // Matches on the dataPath attribute, keeping the first child per slot; children that are not
      // GlobDictFile have no document and are skipped.
      foreach (Component aComp in L_Components) {
        string dPath = aComp.getXmlAttributeValue("dataPath");
        if (dPath != null && dPath.Length > 0) {
          XmlDocument dataDoc = GetXmlDocData(aComp);
          if (dataDoc != null) {
            if (m_subDoc == null && dPath.Equals(subDataPath)) {
              m_subDoc = dataDoc;
            } else if (m_neutralDoc == null && dPath.Equals(lrDataPath)) {
              m_neutralDoc = dataDoc;
            } else if (m_defaultDoc == null && dPath.Equals(defDataPath)) {
              m_defaultDoc = dataDoc;
            }
          }
        }
      }
    }

    private XmlDocument GetXmlDocData(Component aComp) {
      XmlDocument retVal = null;
      GlobDictFile aDict = aComp as GlobDictFile;
      if (aDict != null) {
        retVal = aDict.XMLData;
      }
      return retVal;
    }
    
    /// <summary>
    /// Accepts a path whose file name is DICT_NAME and whose folder is lang, which is the default
    /// for every culture, or whose folder sits in lang and is named after the current or parent
    /// culture. For en-US, both …/lang/en-US/DICT_NAME and …/lang/en/DICT_NAME qualify. A null
    /// culture, or a path FileInfo cannot parse or walk, gives false.
    /// </summary>
    private bool DataPathContainsCurrentCulture(string aDataPath) {
      if (m_currentCulture != null) {
        try {
          System.IO.FileInfo fi = new System.IO.FileInfo(aDataPath);
          if (! fi.Name.Equals(CXTranslator.DICT_NAME)) return false;
          if (fi.Directory.Name.Equals("lang")) {
            return true; // Default culture
          } else if (fi.Directory.Parent.Name.Equals("lang")) {
            string aLangDir = fi.Directory.Name;
            return aLangDir.Equals(m_currentCulture.Name) || aLangDir.Equals(m_currentCulture.Parent.Name);
          }
        } catch (Exception e) {
          CXWAUtil.L_Ignore(e);
        }
      }
      return false;
    }

    /// <summary>
    /// Renames every translation dictionary's entry that uses anOldID to the base entry's current
    /// ID, keeping translations linked after the base ID changes.
    /// </summary>
    internal void ChangeTranslationID(DictEntry aBaseEntry, string anOldID) {
      if (aBaseEntry != null) {
        foreach (GlobDictFile dictFile in TranslDictionaries) {
          DictEntry entry = dictFile.GetDictEntry(anOldID);
          if (entry != null) entry.ID = aBaseEntry.ID;
        }
      }
    }

    internal void NewPathForDictFile(GlobDictFile aDictFile, string aNewPath, string anOldPath) {
      // Both caches are cleared because a changed path can change which file counts as the base
      // dictionary.
      m_baseDictCache = null;
      m_translDictCache = null;
      if (m_doContinuousRefresh) {
        // A file can leave and enter the current culture in one move, so both checks run
        // independently.
        if (DataPathContainsCurrentCulture(anOldPath)) CurrCultureDictFileRemoved(aDictFile);
        if (DataPathContainsCurrentCulture(aNewPath)) CurrCultureDictFileAdded(aDictFile);
      }
    }

    /// <summary>
    /// Either argument may be null: components and schemas matching the old ID and those matching
    /// the new entry's ID are reloaded.
    /// </summary>
    internal void RefreshTranslationID(ICXDictEntry aDictEntry, string anOldID) {
      if (m_doContinuousRefresh) {
        Project aProj = ProjHandler.Inst.CurrentProject;
        if (aProj != null) {
          RefreshStructCompTranslationID(aProj, aDictEntry, anOldID);
          foreach (SchemaFile schFile in aProj.SchemaFiles) {
            if (schFile.DataSchema != null) schFile.DataSchema.ReloadTranslationID(aDictEntry, anOldID);
          }
        }
      }
    }

    private void RefreshStructCompTranslationID(Component aComp, ICXDictEntry aDictEntry, string anOldID) {
      if (aComp != null) {
        // Only components whose type defines a translation attribute carry an ID; the rest are
        // just walked through.
        if (aComp.TypeDict.TranslAttributeName != null && aComp.TypeDict.TranslAttributeName.Length > 0) {
          string aTranslID = aComp.getXmlAttributeValue(aComp.TypeDict.TranslAttributeName);
          string aNewID = null;
          if (aDictEntry != null) aNewID = aDictEntry.ID;
          if (anOldID != null && anOldID.Length > 0 && anOldID.Equals(aTranslID)) {
            // The display name is looked up again, so it becomes null when the ID no longer
            // resolves in any document.
            aComp.CompDescription.SetDisplayName(GetTranslation(aTranslID));
          }
          if (aNewID != null && aNewID.Length > 0 && aNewID.Equals(aTranslID)) {
            aComp.CompDescription.SetDisplayName(GetTranslation(aTranslID));
          }
        }
        foreach (Component aCompChild in aComp.L_Components) {
          // Recursion follows structural children only.
          if (aCompChild.IsStructural) RefreshStructCompTranslationID(aCompChild, aDictEntry, anOldID);
        }
      }
    }
    
    /// <summary>
    /// Does not check DoContinuousRefresh itself; FireEntryValueChanged does that before calling.
    /// </summary>
    private void RefreshTranslation(ICXDictEntry aDictEntry) {
      Project aProj = ProjHandler.Inst.CurrentProject;
      if (aProj != null) {
        RefreshStructCompTranslation(aProj, aDictEntry);
        foreach (SchemaFile schFile in aProj.SchemaFiles) {
          if (schFile.DataSchema != null) schFile.DataSchema.ReloadTranslation(aDictEntry);
        }
      }
    }

    private void RefreshStructCompTranslation(Component aComp, ICXDictEntry aDictEntry) {
      if (aComp != null) {
        if (aComp.TypeDict.TranslAttributeName != null && aComp.TypeDict.TranslAttributeName.Length > 0) {
          string aTranslID = aComp.getXmlAttributeValue(aComp.TypeDict.TranslAttributeName);
          // aDictEntry must not be null here.
          string aNewID = aDictEntry.ID;
          if (aNewID != null && aNewID.Equals(aTranslID)) aComp.CompDescription.SetDisplayName(GetTranslation(aNewID));
        }
        foreach (Component aCompChild in aComp.L_Components) {
          if (aCompChild.IsStructural) RefreshStructCompTranslation(aCompChild, aDictEntry);
        }
      }
    }
    
    private void CurrCultureDictFileAdded(GlobDictFile aDict) {
      // The lookup documents are reselected first so the refreshes below already see the new file.
      SetCurrentCulture(m_currentCulture);
      foreach (DictEntry anEntry in aDict.L_Components) RefreshTranslationID(anEntry, null);
      InvalidateAppWins();
    }

    private void CurrCultureDictFileRemoved(GlobDictFile aDict) {
      SetCurrentCulture(m_currentCulture);
      // Only old IDs are passed, so each component bound to a removed entry re-resolves through
      // the remaining documents.
      foreach (DictEntry anEntry in aDict.L_Components) RefreshTranslationID(null, anEntry.ID);
      InvalidateAppWins();
    }
    
    private void TotalTranslationRefresh() {
      Form aMainWin = CXWinApplication.CurrentApplication.StartWindow;
      aMainWin.Cursor = Cursors.WaitCursor;
      try {
        SetCurrentCulture(m_currentCulture);
        foreach (GlobDictFile dictFile in L_Components) {
          if (DataPathContainsCurrentCulture(dictFile.DataUri)) {
            // Each entry is refreshed as removed and then as added, so components matching its ID
            // are reloaded from the current documents.
            foreach (DictEntry anEntry in dictFile.L_Components) {
              RefreshTranslationID(null, anEntry.ID);
              RefreshTranslationID(anEntry, null);
            }
          }
        }
        InvalidateAppWins();
      } finally {
        // The wait cursor is reset even when the refresh throws.
        aMainWin.Cursor = Cursors.Default;
      }
    }
    
    internal void InvalidateAppWins() {
      Main.MainForm aMainWin = CXWinApplication.CurrentApplication.StartWindow as Main.MainForm;
      if (aMainWin != null) aMainWin.InvalidateOnTranslationChanges();
    }

    private void OnComponentAdded_L_Components(object sender, CompCollChangedEventArgs e) {
      m_baseDictCache = null;
      // Re-enables the list cache that the before-event disabled; the list itself was cleared
      // there, so the next access rebuilds it.
      m_translDictCacheValid = true;
      if (m_doContinuousRefresh) {
        GlobDictFile aDict = e.Component as GlobDictFile;
        if (aDict != null && DataPathContainsCurrentCulture(aDict.DataUri)) CurrCultureDictFileAdded(aDict);
      }
    }
    
    private void OnComponentRemoved_L_Components(object sender, CompCollChangedEventArgs e) {
      m_baseDictCache = null;
      m_translDictCacheValid = true;
      if (m_doContinuousRefresh) {
        GlobDictFile aDict = e.Component as GlobDictFile;
        if (aDict != null && DataPathContainsCurrentCulture(aDict.DataUri)) CurrCultureDictFileRemoved(aDict);
      }
    }

    /// <summary>
    /// Disables list caching for the duration of the change so that a list read while the
    /// collection is being modified is not kept.
    /// </summary>
    private void OnComponentBeforeAddOrRemove_L_Components(object sender, CompCollChangedEventArgs e) {
      m_translDictCacheValid = false;
      m_translDictCache = null;
    }

  }

}
