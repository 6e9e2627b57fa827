/*
 * Derives and caches the texts shown for one component: a display name with an optionally
 * truncated form, and a title and a detail line built from configured attributes and child
 * elements. The component's type dictionary decides the source of the name: a translation-key
 * attribute, a display-name attribute, or the first child element with a configured name.
 * Construction computes all values. When a child element is involved, it subscribes to the child
 * collection's add and remove events and to property-change events of the chosen children, so the
 * texts are recomputed and the component fires change events. L_Dipose detaches these handlers
 * again.
 */
using System;
using System.Collections.Generic;
using Valrozo.Model;
using Valrozo.TypeLib;
using Valrozo.TypeLib.XML;

namespace Valrozo.Model
{
  public class ComponentDescription
  {
    private Component m_comp;
    private string m_displayName;
    private string m_shortenedDisplayName;
    /// <summary>
    /// Limit used by CoreSetDisplayName for ShortenedDisplayName; 0 or less means no shortening.
    /// </summary>
    private int m_maxDisplayNameChars;
    private string m_displayTitel;
    private string m_displayDetail;
    /// <summary>
    /// Configured child element name used as the display-name source; non-null only when the name
    /// comes from an element, and then it is one of the two conditions for subscribing to child
    /// collection events.
    /// </summary>
    private string m_dispNameElement;
    /// <summary>
    /// The child currently supplying the display name; its property-change event is subscribed
    /// through RegisterDispNameElement.
    /// </summary>
    private Component m_dispNameComp;
    /// <summary>
    /// Children feeding title and detail in configured order; kept as an empty array rather than
    /// null, so the foreach loops need no null check.
    /// </summary>
    private Component[] m_dispTitelComps;
    /// <summary>
    /// Result of InitDisplayTitelAndDetail at construction: true when title/detail element names
    /// are configured, which also requires the child collection subscription.
    /// </summary>
    private bool m_titelSubCompReg;

    /// <summary>
    /// Consstructor
    /// </summary>
    /// <param name="aCompToDescribe">Komponente die durch ein Objekt dieses Datentyps beschrieben werden soll</param>
    public ComponentDescription(Component aCompToDescribe)
    {
      m_comp = aCompToDescribe;
      L_Init();
    }
    #region Dispose
    /// <summary>
    /// Order matters: child-level handlers are detached first, then the collection handlers, which
    /// still read m_comp, and only then is m_comp dropped.
    /// </summary>
    internal void L_Dipose()
    {
      // Passing null only unsubscribes the current display-name child.
      RegisterDispNameElement(null);
      UnRegisterDispTitelComps();

      UnRegisterForSubCompEvents();

      m_comp = null;
    }

    private void UnRegisterDispTitelComps()
    {
      foreach (Component comp in m_dispTitelComps)
      {
        comp.ComponentPropertyChangedEvent -= OnPropCha_titleComp;
      }
      m_dispTitelComps = new Component[0]; // nicht NULL Kind-Liste sondern Feld leer
    }

    private void UnRegisterForSubCompEvents()
    {
      // Same condition that L_Init used to decide whether the handlers were attached.
      if (m_dispNameElement != null || m_titelSubCompReg)
      {
        m_comp.L_Components.ComponentAddedEvent -= new ComponentAddedEventHandler(OnCompAdd_comps);
        m_comp.L_Components.ComponentRemovedEvent -= new ComponentRemovedEventHandler(OnCompRemove_comps);
        m_dispNameElement = null;
      }
    }
    #endregion

    #region Init
    /// <summary>
    /// The display name is set first and the title/detail afterwards; the subscription check then
    /// uses both the element name set by InitDisplayName and the title result.
    /// </summary>
    private void L_Init()
    {
      m_dispNameElement = null;
      m_dispTitelComps = new Component[0]; // nicht NULL ins Feld ist KEIN Element
      InitDisplayName();
      m_titelSubCompReg = InitDisplayTitelAndDetail();
      if (m_dispNameElement != null || m_titelSubCompReg)
        RegisterForSubCompEvents();
    }

    private void RegisterForSubCompEvents()
    {
      m_comp.L_Components.ComponentAddedEvent += new ComponentAddedEventHandler(OnCompAdd_comps);
      m_comp.L_Components.ComponentRemovedEvent += new ComponentRemovedEventHandler(OnCompRemove_comps);

    }
    #endregion
    #region DisplayNameElement
    /// <summary>
    /// Moves the property-change subscription from the previous display-name child to aComp; null
    /// only detaches.
    /// </summary>
    private void RegisterDispNameElement(Component aComp)
    {
      if (m_dispNameComp != null)
      {
        m_dispNameComp.ComponentPropertyChangedEvent -= OnPropCha_displComp;
      }
      m_dispNameComp = aComp;
      if (m_dispNameComp != null)
      {
        m_dispNameComp.ComponentPropertyChangedEvent += OnPropCha_displComp;
      }
    }
    #endregion
    #region Get-Properties

    public string DisplayName
    {
      get { return m_displayName; }
    }
    /// <summary>
    /// Returnn m_shortenedDisplayName falls Länge der Anzeigetext länger als
    /// Vorgabe, ansonsten m_displayName
    /// </summary>
    public string ShortenedDisplayName
    {
      get
      {
        // The shortened text is only set when truncation happened, so otherwise the full name is
        // returned.
        if (string.IsNullOrEmpty(m_shortenedDisplayName))
          return m_displayName;
        else
          return m_shortenedDisplayName;
      }
    }

    public string DisplayTitel
    {
      get { return m_displayTitel; }
    }
    public string DisplayDetail
    {
      get { return m_displayDetail; }
    }
    #endregion

    #region DispName
    /// <summary>
    /// Without a type dictionary the display name stays null and m_maxDisplayNameChars stays 0.
    /// </summary>
    private void InitDisplayName()
    {
      XMLTypeDict typeDict = m_comp.TypeDict;
      if (typeDict != null)
      {
        m_maxDisplayNameChars = typeDict.MaxDisplayNameChars;

        // Attributes take precedence: the element lookup runs only when neither a translation
        // attribute nor a display-name attribute is configured.
        if (string.IsNullOrEmpty(typeDict.TranslAttributeName)
          && string.IsNullOrEmpty(typeDict.DisplayNameAttribute))
        {
          // keine Attribute für DisplayName konfiguriert -> im anderen Element suchen
          InitDisplayNameFromElement();
        }
        else
        {
          InitDisplayNameFromAttribute();
        }
      }
    }

    /// <summary>
    /// A non-empty translation key is looked up in the project globalizer, and a missing
    /// translation yields "NoTrans_" plus the key, e.g. key "pump" gives "NoTrans_pump"; only
    /// without a key is the display-name attribute used.
    /// </summary>
    private void InitDisplayNameFromAttribute()
    {
      string newDisplayName = null;
      XMLTypeDict typeDict = m_comp.TypeDict;
      if (typeDict != null)
      {
        string translAttributeName = typeDict.TranslAttributeName;
        if (translAttributeName != null)
        {
          string translKey = m_comp.getXmlAttributeValue(translAttributeName);
          if (translKey != null && translKey.Length > 0)
          {
            string translation = null;
            // A missing globalizer is treated the same as a missing translation.
            if (Main.ProjHandler.Inst.ProjectGlobalizer != null)
            {
              translation = Main.ProjHandler.Inst.ProjectGlobalizer.GetTranslation(translKey);
            }
            if (string.IsNullOrEmpty(translation))
            {
              translation = "NoTrans_" + translKey;
            }
            newDisplayName = translation;
          }
        }
        if (newDisplayName == null)
        {
          newDisplayName = GetDisplayNameFromDisplNameAttribute();
        }
      }
      // Also called with null, which clears both the name and its shortened form.
      CoreSetDisplayName(newDisplayName);
    }

    /// <summary>
    /// Converts the stored attribute value to its UI form through the attribute's member spec; an
    /// empty result counts as no name and returns null.
    /// </summary>
    private string GetDisplayNameFromDisplNameAttribute()
    {
      string newDisplayName = null;
      XMLTypeDict typeDict = m_comp.TypeDict;
      if (typeDict != null)
      {
        GenMemberSpec displNameAttribSpec = typeDict.DisplayNameAttributeMemSpec;
        if (displNameAttribSpec != null)
        {
          string translAltDispValue = displNameAttribSpec.ConvertSchemaValueStringToUIString(m_comp.getXmlAttributeValue(typeDict.DisplayNameAttribute));
          if (!string.IsNullOrEmpty(translAltDispValue))
            newDisplayName = translAltDispValue;
        }
      }
      return newDisplayName;
    }

    private void InitDisplayNameFromElement()
    {
      XMLTypeDict typeDict = m_comp.TypeDict;
      // Only runs while no name is set yet.
      if (m_displayName == null && typeDict != null)
      {
        string dispNameElement = typeDict.DisplayNameElement;
        if (dispNameElement != null)
        {
          m_dispNameElement = dispNameElement;
          RegisterFirstMatchingDisplayNameElement(false);
        }
      }
    }

    /// <summary>
    /// Picks the first child whose XML node name equals m_dispNameElement and rebinds only when it
    /// differs from the current one; the name is then recomputed, and with withEvent the component
    /// fires DisplayNameChanged only if the text actually changed. Initialization passes false, the
    /// collection handlers pass true.
    /// </summary>
    private void RegisterFirstMatchingDisplayNameElement(bool withEvent) // Wird auch benötigt, wenn Kind-SubComp hinzugefügt wird, daher GetSub differnzieren!!! beim Löschen
    {
      Component newChild = null;
      foreach (Component child in m_comp.L_Components)
      {
        // First match wins; later children with the same name are ignored until this one is
        // removed.
        if (child.OriXmlNode.Name.Equals(m_dispNameElement))
        {
          newChild = child;
          break;
        }
      }
      if (newChild != m_dispNameComp)
      {
        RegisterDispNameElement(newChild);

        string oldDisplayName = m_displayName;
        CoreSetDisplayName(GetDisplayNameFromDispNameElement());

        if (withEvent && oldDisplayName != m_displayName)
        {
          m_comp.FireDisplayNameChanged(oldDisplayName);
        }
      }
    }

    private string GetDisplayNameFromDispNameElement()
    {
      string newDisplayName = null;
      if (m_dispNameComp != null)
      {
        string dispNameVal = m_dispNameComp.getXmlValue();
        string translAltDispValue = dispNameVal;
        // Without a type dictionary the raw XML value is used unconverted.
        if (m_dispNameComp.TypeDict != null)
        {
          XMLElementSpec elemSpec = m_dispNameComp.TypeDict.ElementSpec;
          translAltDispValue = elemSpec.ConvertSchemaValueStringToUIString(dispNameVal);
        }
        if (!string.IsNullOrEmpty(translAltDispValue))
          newDisplayName = translAltDispValue;
      }
      return newDisplayName;
    }

    /// <summary>
    /// Unlike CoreSetDisplayName, this always fires DisplayNameChanged with the previous name, even
    /// when the value did not change.
    /// </summary>
    internal void SetDisplayName(string aNewDisplayName)
    {
      string oldDisplName = m_displayName;
      CoreSetDisplayName(aNewDisplayName);
      m_comp.FireDisplayNameChanged(oldDisplName);
    }

    /// <summary>
    /// Truncation example: limit 5 and name "Conveyor" give "Conve..."; a name of exactly 5
    /// characters, a null name or a limit of 0 leaves the shortened text null.
    /// </summary>
    private void CoreSetDisplayName(string aNewDisplayName)
    {
      m_displayName = aNewDisplayName;
      if (m_displayName != null && m_maxDisplayNameChars > 0 && m_displayName.Length > m_maxDisplayNameChars)
      {
        string shortendDisplayName = m_displayName.Substring(0, m_maxDisplayNameChars);
        m_shortenedDisplayName = shortendDisplayName + "...";
      }
      else
      {
        m_shortenedDisplayName = null;
      }
    }

    /// <summary>
    /// Prüft auf evtl. beschreibende Attribute/Elemente und ändert diese gegebenenfalls
    /// </summary>
    /// <param name="aMemberSpec">Objekt der Spezifikation des geänderten Attributs</param>
    /// <param name="newValue">Neuer Wert des geänderten Attributs</param>
    /// <returns>true, wenn ein Typ-Dictionary vorhanden ist</returns>
    internal bool CheckComponentPropertyChanged(GenMemberSpec aMemberSpec, object newValue)
    {
      bool ret = false;

      // The display-name check and the title/detail check are independent, so one changed
      // attribute can update both.
      XMLTypeDict typeDict = m_comp.TypeDict;
      if (typeDict != null)
      {
        // DisplayText
        if (typeDict.DisplayNameAttribute != null && aMemberSpec.Name.Equals(typeDict.DisplayNameAttribute))
        {
          // ändert sich voraussetzend auf Translate-Text
          bool callSet = false;
          // The display-name attribute only drives the name when there is no non-empty translation
          // key, because a translation takes precedence.
          if (typeDict.TranslAttributeName != null)
          {
            string translKey = m_comp.getXmlAttributeValue(typeDict.TranslAttributeName);
            if (translKey == null || translKey.Length == 0)
              callSet = true;
          }
          else
          {
            callSet = true;
          }
          if (callSet)
          {
            if (newValue == null)
            {
              SetDisplayName(null);
            }
            else
            {
              // Formats the new .NET value through the member spec instead of reading the XML
              // back.
              SetDisplayName(aMemberSpec.ConvertNetValueToUIString(newValue));
            }
          }
        }
        // Translate aktualisieren, wenn der Key geändert wird
        else if (typeDict.TranslAttributeName != null && aMemberSpec.Name.Equals(typeDict.TranslAttributeName))
        {
          // Reads the key as currently stored: if it is empty the name falls back to the
          // display-name attribute, otherwise the new value is translated with the same "NoTrans_"
          // fallback as at initialization.
          string translKey = m_comp.getXmlAttributeValue(typeDict.TranslAttributeName);
          if (translKey != null && translKey.Length > 0)
          {
            string translate = newValue.ToString();
            string transTranslate = null;
            if (Main.ProjHandler.Inst.ProjectGlobalizer != null)
              transTranslate = Main.ProjHandler.Inst.ProjectGlobalizer.GetTranslation(translate);
            if (transTranslate == null || transTranslate.Length == 0)
              transTranslate = "NoTrans_" + translate;
            SetDisplayName(transTranslate);
          }
          else
          {
            SetDisplayName(GetDisplayNameFromDisplNameAttribute());
          }
        }

        // DisplayTitel / DisplayDetail
        if (typeDict.TitleDetailAttributes.Contains(aMemberSpec))
        {
          // Any change of a title/detail attribute rebuilds both texts and fires
          // DisplayTitelChanged.
          SetDisplayValues();
          m_comp.FireDisplayTitelChanged(null);
        }

        // True whenever a type dictionary exists, whether or not anything changed.
        ret = true;
      }
      return ret;
    }
    #endregion
    #region DisplayTitel DisplayDetail
    /// <summary>
    /// Rebinds the title children, then rebuilds the texts; returns whether title/detail element
    /// names are configured.
    /// </summary>
    private bool InitDisplayTitelAndDetail()
    {
      bool ret = RegisterFirstMatchingTitleElements();
      SetDisplayValues();
      return ret;
    }

    /// <summary>
    /// For each configured name in order, takes the first child with that local name not already
    /// chosen, e.g. names [A, B, A] with children A1, A2, B1 select A1, B1, A2. It then compares
    /// with the previous list: new children get the property handler, dropped ones lose it, and
    /// kept ones keep their single subscription.
    /// </summary>
    private bool RegisterFirstMatchingTitleElements() // für Titel -> 1 true und Kind-Comp geändert 
    {
      bool ret = false;
      XMLTypeDict typeDict = m_comp.TypeDict;
      if (typeDict != null)
      {
        string[] titElWithOrder = typeDict.TitelDetailElementNames;
        // With no configured names, the previous children and their subscriptions are left
        // unchanged and false is returned.
        if (titElWithOrder != null &&  titElWithOrder.Length > 0)
        {
          ret = true;
          // Die Kind-Komponenten ermittelb, die für die Anzeige ausgewählt werden sollen
          List<Component> comps = new List<Component>(titElWithOrder.Length);
          foreach (string titelElName in titElWithOrder)
          {
            foreach (Object o in m_comp.L_Components)
            {
              Component child = (Component)o;
              if (child.XmlElementLocalName == titelElName && !comps.Contains(child))
              {
                comps.Add(child);
                break; // weiter zum nächsten nächsten Element
              }
            }
          }
          // Die für Anzeige ausgwählten Kind-Komponenten mit den bisher verwendeten vergleichen
          List<Component> oldComps = new List<Component>(m_dispTitelComps);
          foreach (Component child in comps)
          {
            if (oldComps.Contains(child))
            {
              // an den bisher verwendeten EventHandler angebunden
              oldComps.Remove(child);
            }
            else
            {
              // alle neu hinzugekommen EventHandler anbinden
              child.ComponentPropertyChangedEvent += new ComponentPropertyChangedEventHandler(OnPropCha_titleComp);
            }
          }
          // alle nun übrigen alten von den bisherigen EventHandlern abkoppeln
          foreach (Component child in oldComps)
          {
            child.ComponentPropertyChangedEvent -= OnPropCha_titleComp;
          }
          oldComps.Clear();
          // Verwendet für Anzeige die ermittelten Komponenten
          m_dispTitelComps = comps.ToArray();
        }
      }
      return ret;
    }

    /// <summary>
    /// Both builders receive the same two dictionaries; without a type dictionary, title and detail
    /// are cleared.
    /// </summary>
    private void SetDisplayValues()
    {
      XMLTypeDict typeDict = m_comp.TypeDict;
      if (typeDict != null)
      {
        Dictionary<string, string> attribNamsValDict = GetAttributeDict(typeDict);
        Dictionary<string, string> elemNamsValDict = GetElementDict(typeDict);
        m_displayTitel = typeDict.TitelBuilder.GetTitle(attribNamsValDict, elemNamsValDict);
        m_displayDetail = typeDict.DetailBuilder.GetTitle(attribNamsValDict, elemNamsValDict);
      }
      else
      {
        m_displayTitel = null;
        m_displayDetail = null;
      }
    }

    /// <summary>
    /// Maps attribute names to UI values; only XMLAttributeSpec entries are used, and a duplicated
    /// name keeps its first value.
    /// </summary>
    private Dictionary<string, string> GetAttributeDict(XMLTypeDict aTypeDict)
    {
      List<GenMemberSpec> gSpecs = aTypeDict.TitleDetailAttributes;
      Dictionary<string, string> attribNamsValDict = new Dictionary<string, string>(gSpecs.Count);
      foreach (GenMemberSpec gSpec in gSpecs)
      {
        XMLAttributeSpec attribSpec = gSpec as XMLAttributeSpec;
        if (attribSpec != null) // Attribute
        {
          if (!attribNamsValDict.ContainsKey(attribSpec.Name))
          {
            string attribValue = attribSpec.ConvertSchemaValueStringToUIString(m_comp.getXmlAttributeValue(attribSpec));
            attribNamsValDict.Add(attribSpec.Name, attribValue);
          }
        }
      }
      return attribNamsValDict;
    }
    /// <summary>
    /// Maps the local element names of the chosen children to converted values, first child per
    /// name; each configured name without a child is added with null, so the builders find every
    /// configured key.
    /// </summary>
    private Dictionary<string, string> GetElementDict(XMLTypeDict aTypeDict)
    {
      string[] titElWithOrder = aTypeDict.TitelDetailElementNames;
      Dictionary<string, string> elemNamsValDict = new Dictionary<string, string>(titElWithOrder.Length);
      foreach (Component child in m_dispTitelComps)
      {
        string name = child.XmlElementLocalName;
        if (!elemNamsValDict.ContainsKey(name))
        {
          string val = child.getXmlValue();
          if (child.TypeDict != null)
          {
            val = child.TypeDict.ElementSpec.ConvertSchemaValueStringToUIString(val);
          }
          elemNamsValDict.Add(name, val);
        }
      }
      // Namen ohne Werte
      foreach (string s in titElWithOrder)
      {
        if (!elemNamsValDict.ContainsKey(s))
        {
          elemNamsValDict.Add(s, null);
        }
      }
      return elemNamsValDict;
    }

    #endregion
    /// <summary>
    /// Only element value changes of the display-name child update the name, and DisplayNameChanged
    /// is fired with the old name even if the text stays the same.
    /// </summary>
    private void OnPropCha_displComp(object sender, ComponentPropertyChangedEventArgs e)
    {
      if (e.MemberSpec is XMLElementSpec)
      // Element Ändert sich der Anzeige-Name
      {
        string oldDisplayName = m_displayName;
        if (e.NewValue == null)
        {
          CoreSetDisplayName(null);
        }
        else
        {
          CoreSetDisplayName(e.MemberSpec.ConvertNetValueToUIString(e.NewValue));
        }
        m_comp.FireDisplayNameChanged(oldDisplayName);
      }
    }
    /// <summary>
    /// An added child matching the display-name element triggers a new first-match search, which
    /// can replace the current child if the new one comes first; an added child with a title
    /// element name rebuilds the title children and fires DisplayTitelChanged.
    /// </summary>
    private void OnCompAdd_comps(object sender, CompCollChangedEventArgs e)
    {
      string name = e.Component.XmlElementLocalName;
      if (name == m_comp.TypeDict.DisplayNameElement)
      {
        RegisterFirstMatchingDisplayNameElement(true);
      }
      if (m_dispTitelComps != null)
      {
        bool evt = false;
        string[] titElWithOrder = m_comp.TypeDict.TitelDetailElementNames;
        foreach (string titElem in titElWithOrder)
        {
          if (name == titElem)
          {
            evt = true;
            break;
          }
        }
        if (evt)
        {
          InitDisplayTitelAndDetail();
          m_comp.FireDisplayTitelChanged(null);
        }
      }
    }
    /// <summary>
    /// Only removing the current display-name child or a selected title child causes recomputation;
    /// the search then moves to the next matching child, or to null if none is left.
    /// </summary>
    private void OnCompRemove_comps(object sender, CompCollChangedEventArgs e)
    {
      if (e.Component == m_dispNameComp)
        RegisterFirstMatchingDisplayNameElement(true);
      if (m_dispTitelComps != null)
      {
        bool evt = false;
        foreach (Component elem in m_dispTitelComps)
        {
          if (e.Component == elem)
          {
            evt = true;
            break;
          }
        }
        if (evt)
        {
          InitDisplayTitelAndDetail();
          m_comp.FireDisplayTitelChanged(null);
        }
      }
    }
    /// <summary>
    /// Element value changes of any selected title child rebuild title and detail and notify the
    /// owning component.
    /// </summary>
    private void OnPropCha_titleComp(object sender, ComponentPropertyChangedEventArgs e)
    {
      if (e.MemberSpec is XMLElementSpec)
      // Element Ändert sich der Titel und die Details
      {
        SetDisplayValues();
        m_comp.FireDisplayTitelChanged(null);
      }
    }
  }
}
