/*
 * Builds a per-element dictionary of editor settings from one XML schema element and the appinfo
 * annotations collected for its schema type and for the element itself. The settings cover display
 * flags, icon, display-name source, component and designer-page editor types, title/detail display
 * builders and UI format specs. The constructor stores the element, schema and path, then runs
 * L_Init. L_Init splits the type's attribute member specs into public and internal sets and
 * applies each appinfo element in list order, so later values overwrite earlier ones. It then
 * merges the names used by the title and detail builders. InitSubElements can later add properties
 * from annotation elements, and the element collection resolver is created lazily on the first
 * call that delegates to it. Per-component format sets are cached by the component's XML node
 * path, and L_Dispose releases everything, guarded by the element reference.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Globalization;
using System.Drawing;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.Globalization;
using Valrozo.CYREZA.IO;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Ctls.Table.UI;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.Model;
using Valrozo.TypeLib.XML.Resolve;
using Valrozo.TypeLib.XML.Format;

namespace Valrozo.TypeLib.XML
{

    public class XMLTypeDict
    {

        //------------------------------------------------------------------------
        // private vars
        //------------------------------------------------------------------------

        private XmlSchemaElement xElement;
        /// <summary>
        /// Schema used to resolve types and to look up other elements' dictionaries by path.
        /// </summary>
        private XMLSchema l_XMLSchema;
        /// <summary>
        /// Created in the constructor before L_Init, because InitProps reads IsCXLink through it.
        /// </summary>
        private XMLElementSpec m_elementSpec;
        /// <summary>
        /// Besides being exposed as XmlElementPath, this path drives Equals and GetHashCode.
        /// </summary>
        private string m_Path;
        private bool isStructural;
        /// <summary>
        /// Defaults to true; only the literal "false" in an autoOpenEd attribute turns it off.
        /// </summary>
        private bool m_autoOpenEd;
        private bool hasDesPage;
        private bool hasDirtyState;
        private string m_imageName;
        /// <summary>
        /// Holds the descel value, but a descatt or translatt processed after the last descel sets
        /// this back to null.
        /// </summary>
        private string m_displayNameElement;
        private string m_displayNameAttribute;
        /// <summary>
        /// Stays 0 unless a parseable maxDescChars is seen; a parsed value is clamped to the range
        /// 1 to 500.
        /// </summary>
        private int m_maxDisplayNameChars;
        private string m_translAttributeName;
        private Type m_componentType;
        private Type m_desPageEditorType;
        private bool m_annotAsAttributes;
        /// <summary>
        /// Null until InitSubElements runs with annotations treated as attributes; it then holds
        /// the dictionaries whose public properties were merged into m_publicProps.
        /// </summary>
        private ArrayList m_annotDicts;
        /// <summary>
        /// Flat copy of m_publicProps taken before annotation properties are appended, so it keeps
        /// only the element's own public attributes.
        /// </summary>
        private MemberSpecCollection m_pubPropsExcAnnotations;
        private bool m_allowInNewCmpMnu;
        private bool m_allowInReplCmpMnu;
        /// <summary>
        /// Non-internal attribute specs of the element type; InitSubElements may append the public
        /// properties of annotation dictionaries.
        /// </summary>
        private MemberSpecCollection m_publicProps;
        private MemberSpecCollection m_internalProps;

        /// <summary>
        /// Set in InitProps to the first public XMLAttributeSpec flagged IsCXLink, and only when
        /// the element itself is not a CX link.
        /// </summary>
        private XMLAttributeSpec m_cxLinkAttribute; // lazy init'd

        /// <summary>
        /// Created on the first read of CollResolver and not before.
        /// </summary>
        private ElementCollectionResolver m_ElCollResolver;

        private ElementDisplayBuilder m_elTitleBuilder;
        private ElementDisplayBuilder m_elDetailBuilder;
        /// <summary>
        /// Union of the names used by the title and detail builders, in first-seen order.
        /// </summary>
        private string[] m_elTDBuilderAttributeNames;
        /// <summary>
        /// Specs for those names that exist in m_publicProps; names without a spec are left out, so
        /// this list can be shorter than the name array.
        /// </summary>
        private List<GenMemberSpec> m_elTDBuilderAttributes;
        private string[] m_elTDBuilderElementNames;

        private CompFormatSpecSet m_compFormatSpecSet;
        /// <summary>
        /// Keyed by a component's XmlNodePath; filled on demand by GetCompUIFormats.
        /// </summary>
        private Dictionary<string, CompFormatSet> m_compFormatSets;

        //------------------------------------------------------------------------
        // constructor/destructor
        //------------------------------------------------------------------------

        public XMLTypeDict(XmlSchemaElement anEl, XMLSchema aSchema, string aPath)
        {
            m_Path = aPath;

            xElement = anEl;
            l_XMLSchema = aSchema;
            m_elementSpec = new XMLElementSpec(xElement, aSchema);
            m_ElCollResolver = null; // lazy init'd

            // Runs last, because InitProps and the appinfo parsing need the schema, the element
            // and m_elementSpec to be set.
            L_Init();
        }
        //------------------------------------------------------------------------
        internal void L_Dispose()
        {
            // Testing and then nulling xElement makes a second call a no-op.
            if (xElement != null)
            {
                xElement = null;
                l_XMLSchema = null;
                if (m_elementSpec != null) m_elementSpec.L_Dispose();
                m_Path = null;
                m_imageName = null;
                m_displayNameElement = null;
                m_displayNameAttribute = null;
                m_translAttributeName = null;
                m_componentType = null;
                m_desPageEditorType = null;

                if (m_compFormatSets != null)
                {
                    // Each cached set is disposed before the dictionary is dropped.
                    foreach (CompFormatSet cfSt in m_compFormatSets.Values) cfSt.L_Dispose();
                    m_compFormatSets.Clear();
                    m_compFormatSets = null;
                }

                if (m_compFormatSpecSet != null)
                {
                    m_compFormatSpecSet.L_Dispose();
                    m_compFormatSpecSet = null;
                }

                if (m_elTDBuilderAttributes != null)
                {
                    m_elTDBuilderAttributes.Clear();
                    m_elTDBuilderAttributes = null;
                }

                if (m_elTitleBuilder != null)
                {
                    m_elTitleBuilder.L_Dispose();
                    m_elTitleBuilder = null;
                }

                if (m_elDetailBuilder != null)
                {
                    m_elDetailBuilder.L_Dispose();
                    m_elDetailBuilder = null;
                }

                if (m_ElCollResolver != null)
                {
                    m_ElCollResolver.L_Dispose();
                    m_ElCollResolver = null;
                }

                // Property-related collections are released last, after the builders and resolver
                // that were built from them.
                DisposePropRelated();
            }
        }
        //------------------------------------------------------------------------
        private void DisposePropRelated()
        {
            // The annotation dictionaries are only removed from the list here, not disposed; they
            // are other elements' dictionaries obtained from the schema.
            if (m_publicProps != null) m_publicProps.L_Dispose();
            if (m_internalProps != null) m_internalProps.L_Dispose();
            if (m_annotDicts != null)
            {
                m_annotDicts.Clear();
                m_annotDicts = null;
            }
            if (m_pubPropsExcAnnotations != null)
            {
                m_pubPropsExcAnnotations.Clear();
                m_pubPropsExcAnnotations = null;
            }
        }
        //------------------------------------------------------------------------

        #region XML to Dict init.

        private void L_Init()
        {
            //-- set defaults
            m_cxLinkAttribute = null;

            // Runs after m_cxLinkAttribute has been reset to null, because InitProps may assign
            // it.
            InitProps();
            // Defaults below hold unless an appinfo element in the loop further down overrides
            // them.
            isStructural = false;
            m_autoOpenEd = true;
            hasDesPage = false;
            hasDirtyState = false;
            m_imageName = null;
            m_displayNameElement = null;
            m_displayNameAttribute = null;
            m_maxDisplayNameChars = 0;
            m_translAttributeName = null;
            m_componentType = null;
            m_annotAsAttributes = false;
            m_annotDicts = null;
            m_allowInNewCmpMnu = true;
            m_allowInReplCmpMnu = true;
            m_desPageEditorType = null;
            // A fresh cache per instance; ResetCompFormats and L_Dispose work on this dictionary.
            m_compFormatSets = new Dictionary<string,CompFormatSet>();

            //-- init display format
            ArrayList elAppInfEls = new ArrayList();
            // The element's own appinfo elements are appended after those collected for its schema
            // type, so the loop applies them last and they win for any setting both define.
            XMLSchemaUtils.AddAllParentAppInfoElements(l_XMLSchema, xElement.SchemaTypeName, elAppInfEls);
            elAppInfEls.AddRange(XMLSchemaUtils.GetLAppInfoElements(xElement));
            // The builders and the spec set must exist before the loop, because
            // analyzeAppInfoElement writes format strings and styles into them.
            m_elTitleBuilder = new ElementDisplayBuilder();
            m_elDetailBuilder = new ElementDisplayBuilder();
            m_compFormatSpecSet = new CompFormatSpecSet();

            foreach (XmlElement appInfEl in elAppInfEls)
            {
                analyzeAppInfoElement(appInfEl);
            }

            // Must follow the loop so the builders already know their format strings. It runs
            // before InitSubElements can add annotation properties, so names that exist only on
            // annotation dictionaries get no spec.
            InitTDBuilderAttributeRefs();
            InitTDBuilderElementRefs();
        }

        //------------------------------------------------------------------------
        private void InitProps()
        {
            // Attribute member specs of the element's type as supplied by the schema; each goes to
            // exactly one of the two collections.
            MemberSpecCollection specs = l_XMLSchema.getElementTypeAttributeMemSpecs(xElement);
            m_publicProps = new MemberSpecCollection();
            m_internalProps = new MemberSpecCollection();
            foreach (GenMemberSpec spec in specs)
            {
                if (spec.L_Internal)
                {
                    m_internalProps.Add(spec);
                }
                else
                {
                    m_publicProps.Add(spec);
                    // The search stops at the first match and is skipped entirely when the element
                    // itself is a CX link.
                    if (!IsCXLink && m_cxLinkAttribute == null)
                    {
                        XMLAttributeSpec attrSpec = spec as XMLAttributeSpec;
                        if (attrSpec != null && attrSpec.IsCXLink) m_cxLinkAttribute = attrSpec;
                    }
                }
            }
        }
        //------------------------------------------------------------------------
        private void analyzeAppInfoElement(XmlElement anEl)
        {
            // Dispatches on the appinfo element's local name and ignores unknown names.
            // GetAttribute returns an empty string for a missing attribute, so every Length > 0
            // test means "present and non-empty" and otherwise keeps the earlier value.
            string val = null;
            int pos = -1;

            switch (anEl.LocalName)
            {
                case "lp_elm" :
                    //-- handling 'struct'
                    val = anEl.GetAttribute("struct");
                    // Only "true" sets the flag; any other non-empty value clears it.
                    if (val.Length > 0) isStructural = val == "true";

                    val = anEl.GetAttribute("autoOpenEd");
                    if (val.Length > 0)
                    {
                        // Unlike struct, any value other than "false" sets this flag to true, for
                        // example "no" enables it.
                        m_autoOpenEd = val != "false";
                    }

                    val = anEl.GetAttribute("despage");
                    if (val.Length > 0) hasDesPage = val == "true";

                    val = anEl.GetAttribute("iicon");
                    if (val.Length > 0) m_imageName = val;

                    val = anEl.GetAttribute("descel");
                    if (val.Length > 0)
                    {
                        m_displayNameElement = val;
                    }

                    val = anEl.GetAttribute("descatt");
                    // The attribute-based display name replaces an element-based one read earlier,
                    // including a descel in the same appinfo element.
                    if (val.Length > 0)
                    {
                        m_displayNameElement = null;
                        m_displayNameAttribute = val;
                    }

                    val = anEl.GetAttribute("maxDescChars");
                    if (val.Length > 0)
                    {
                        try
                        {
                            // Out-of-range values are clamped, for example "0" becomes 1 and "800"
                            // becomes 500. Text that does not parse throws and is ignored, keeping
                            // the previous value.
                            int maxDispNameChars = int.Parse(val, CultureInfo.InvariantCulture);
                            maxDispNameChars = Math.Max(1, maxDispNameChars);
                            maxDispNameChars = Math.Min(500, maxDispNameChars);
                            m_maxDisplayNameChars = maxDispNameChars;
                        }
                        catch (Exception ex)
                        {
                            CXWAUtil.L_Ignore(ex);
                        }
                    }

                    val = anEl.GetAttribute("translatt");
                    // translatt also clears the display-name element but leaves any descatt value
                    // in place.
                    if (val.Length > 0)
                    {
                        m_displayNameElement = null;
                        m_translAttributeName = val;
                    }

                    val = anEl.GetAttribute("elTitleFormat");
                    if (val.Length > 0)
                    {
                        m_elTitleBuilder.SetTitleFormat(val);
                    }

                    val = anEl.GetAttribute("elDetailFormat");
                    if (val.Length > 0)
                    {
                        // The detail builder receives its format through the same SetTitleFormat
                        // call as the title builder.
                        m_elDetailBuilder.SetTitleFormat(val);
                    }

                    val = anEl.GetAttribute("allowInNewCmpMnu");
                    // Only "false" changes this flag, so once an earlier appinfo element has
                    // cleared it, a later one cannot set it back.
                    if (val.Length > 0 && val.Equals("false"))
                        m_allowInNewCmpMnu = false;

                    val = anEl.GetAttribute("allowInReplCmpMnu");
                    if (val.Length > 0 && val.Equals("false"))
                        m_allowInReplCmpMnu = false;

                    break;
                case "lp_cmp" :
                    string typeName = anEl.InnerText;

                    // Empty inner text leaves any earlier component type unchanged.
                    if (typeName.Length > 0)
                    {
                        // A leading dot is appended to "Valrozo.Model", e.g. ".Doc" becomes
                        // "Valrozo.Model.Doc". A name with no dot gets "Valrozo.Model." in front,
                        // and a dotted name is used as written.
                        if (typeName[0] == '.')
                        {
                            typeName = "Valrozo.Model" + typeName;
                        }
                        else
                        {
                            pos = typeName.IndexOf('.');
                            if (pos < 0) typeName = "Valrozo.Model." + typeName;
                        }
                        // Type.GetType with a name that has no assembly part searches only the
                        // calling assembly and mscorlib, and returns null when nothing matches, so
                        // ComponentType can be null.
                        m_componentType = Type.GetType(typeName);
                    }

                    break;
                case "lp_dpEditor" :
                    String editType = anEl.InnerText;
                    // A name with no dot goes into the ".Edit.XML" namespace, a leading dot is
                    // appended to ".Edit", and any other dotted name is placed under
                    // "Valrozo.Ctls.DesPage.Edit.". An empty text fails the editType[0] check.
                    pos = editType.IndexOf('.');
                    // Empty text contains no dot, so it takes this branch with an empty suffix.
                    if (pos < 0)
                    {
                        editType = "Valrozo.Ctls.DesPage.Edit.XML." + editType;
                    }
                    else
                    {
                        if (editType[0] == '.')
                        {
                            editType = "Valrozo.Ctls.DesPage.Edit" + editType;
                        }
                        else
                        {
                            editType = "Valrozo.Ctls.DesPage.Edit." + editType;
                        }
                    }
                    m_desPageEditorType = Type.GetType(editType);
                    if (m_desPageEditorType == null)
                    {
                        // Reports the missing type but continues parsing; DesPageEditorType stays
                        // null.
                        CXMessageBox.ShowSysExceptionMessage("Type not found: " + editType);
                    }
                    break;
                case "lp_sch" :
                    val = anEl.GetAttribute("annasatt");
                    // Read later by InitSubElements and by the resolver, which receives this flag
                    // when it is first created.
                    if (val.Length > 0) m_annotAsAttributes = val == "true";

                    break;
                case "lp_sit" :
                    //-- handling 'iicon'
                    val = anEl.GetAttribute("iicon");
                    // Shares m_imageName with the iicon of lp_elm; whichever appinfo element is
                    // processed last decides the icon.
                    if (val.Length > 0) m_imageName = val;
                    break;
                case "lp_edf" :
                    //-- handling 'multiLine'
                    val = anEl.GetAttribute("multiLine");
                    if (val.Length > 0)
                    {
                        // Values other than "true" or "false" are ignored and keep the current
                        // multi-line setting.
                        if (val.Equals("true"))
                        {
                            m_compFormatSpecSet.DisplayMultiLine = CellIsMultiLine.yes;
                        }
                        else if (val.Equals("false"))
                        {
                            m_compFormatSpecSet.DisplayMultiLine = CellIsMultiLine.no;
                        }
                    }
                    break;
                case "lp_efm" :
                    //-- handling 'titleSubElFmt'
                    val = anEl.GetAttribute("titleSubElFmt");
                    if (val.Length > 0)
                    {
                        // As with multiLine, only the two exact literals change the setting.
                        if (val.Equals("true"))
                        {
                            m_compFormatSpecSet.TitleFormatSpec.ApplyToSubElements = true;
                        }
                        else if (val.Equals("false"))
                        {
                            m_compFormatSpecSet.TitleFormatSpec.ApplyToSubElements = false;
                        }
                    }
                    //-- handling 'detailSubElFmt'
                    val = anEl.GetAttribute("detailSubElFmt");
                    if (val.Length > 0)
                    {
                        if (val.Equals("true"))
                        {
                            m_compFormatSpecSet.DetailFormatSpec.ApplyToSubElements = true;
                        }
                        else if (val.Equals("false"))
                        {
                            m_compFormatSpecSet.DetailFormatSpec.ApplyToSubElements = false;
                        }
                    }
                    break;
                case "lp_scr" :
                    val = anEl.GetAttribute("fName");
                    if (val.Length > 0)
                    {
                        m_compFormatSpecSet.DisplayFormatSpec.FontName = val;
                    }
                    // A missing or unparsable size yields null and leaves the earlier font size in
                    // place.
                    FontSize displayFontSize = GetFontSize(anEl, "fSize");
                    if (displayFontSize != null)
                    {
                        m_compFormatSpecSet.DisplayFormatSpec.FontSize = displayFontSize;
                    }
                    val = anEl.GetAttribute("fStyle");
                    if (val.Length > 0)
                    {
                        try
                        {
                            // Enum.Parse accepts member names such as "Bold" or a comma-separated
                            // combination such as "Bold, Italic", and also numeric text. Unknown
                            // text throws and is ignored.
                            m_compFormatSpecSet.DisplayFormatSpec.FontStyle = (FontStyle)Enum.Parse(typeof(FontStyle), val);
                        }
                        catch (Exception ex)
                        {
                            CXWAUtil.L_Ignore(ex);
                        }
                    }
                    val = anEl.GetAttribute("backCol");
                    if (val.Length > 0)
                    {
                        Color displayBackColor = CXColorUtil.GetCxColor(val);
                        // An empty Color from GetCxColor is skipped here. The title and detail
                        // colours further down are passed on without this check.
                        if (!displayBackColor.IsEmpty)
                        {
                            m_compFormatSpecSet.DisplayFormatSpec.SetBackColor(displayBackColor);
                        }
                    }
                    val = anEl.GetAttribute("foreCol");
                    if (val.Length > 0)
                    {
                        Color displayForeColor = CXColorUtil.GetCxColor(val);
                        if (!displayForeColor.IsEmpty)
                        {
                            m_compFormatSpecSet.DisplayFormatSpec.SetForeColor(displayForeColor);
                        }
                    }
                    break;
                case "lp_etl" :
                    val = anEl.GetAttribute("elTitleForeCol");
                    if (val.Length > 0)
                    {
                        m_compFormatSpecSet.TitleFormatSpec.SetForeColor(CXColorUtil.GetCxColor(val));
                    }
                    val = anEl.GetAttribute("elTitleBackCol");
                    if (val.Length > 0)
                    {
                        m_compFormatSpecSet.TitleFormatSpec.SetBackColor(CXColorUtil.GetCxColor(val));
                    }
                    val = anEl.GetAttribute("elTitleFName");
                    if (val.Length > 0)
                    {
                        m_compFormatSpecSet.TitleFormatSpec.FontName = val;
                    }
                    FontSize titleFontSize = GetFontSize(anEl, "elTitleFSize");
                    if (titleFontSize != null)
                    {
                        m_compFormatSpecSet.TitleFormatSpec.FontSize = titleFontSize;                        
                    }
                    val = anEl.GetAttribute("elTitleFStyle");
                    if (val.Length > 0)
                    {
                        try
                        {
                            m_compFormatSpecSet.TitleFormatSpec.FontStyle = (FontStyle)Enum.Parse(typeof(FontStyle), val);
                        }
                        catch (Exception ex)
                        {
                            CXWAUtil.L_Ignore(ex);
                        }
                    }
                    val = anEl.GetAttribute("elDetailForeCol");
                    if (val.Length > 0)
                    {
                        m_compFormatSpecSet.DetailFormatSpec.SetForeColor(CXColorUtil.GetCxColor(val));
                    }
                    val = anEl.GetAttribute("elDetailBackCol");
                    if (val.Length > 0)
                    {
                        m_compFormatSpecSet.DetailFormatSpec.SetBackColor(CXColorUtil.GetCxColor(val));
                    }
                    val = anEl.GetAttribute("elDetailFName");
                    if (val.Length > 0)
                    {
                        m_compFormatSpecSet.DetailFormatSpec.FontName = val;
                    }
                    FontSize detailFontSize = GetFontSize(anEl, "elDetailFSize");
                    if (detailFontSize != null)
                    {
                        m_compFormatSpecSet.DetailFormatSpec.FontSize = detailFontSize;
                    }
                    val = anEl.GetAttribute("elDetailFStyle");
                    if (val.Length > 0)
                    {
                        try
                        {
                            m_compFormatSpecSet.DetailFormatSpec.FontStyle = (FontStyle)Enum.Parse(typeof(FontStyle), val);
                        }
                        catch (Exception ex)
                        {
                            CXWAUtil.L_Ignore(ex);
                        }
                    }
                    break;
                default :
                    break;
            }

        }
        //------------------------------------------------------------------------
        private FontSize GetFontSize(XmlElement anEl, String anAttName)
        {
            // Returns null when the attribute is missing or empty, or when FontSize.Parse throws,
            // so callers can keep their current size.
            FontSize fSize = null;
            String val = anEl.GetAttribute(anAttName);
            if (val.Length > 0)
            {
                try
                {
                    fSize = FontSize.Parse(val);
                }
                catch (Exception ex)
                {
                    CXWAUtil.L_Ignore(ex);
                }
            }
            return fSize;
        }
        //------------------------------------------------------------------------
        internal void InitSubElements()
        {
            // The null check on m_annotDicts makes repeated calls a no-op. Nothing happens unless
            // annasatt enabled annotations as attributes.
            if (m_annotAsAttributes && m_annotDicts == null)
            {
                m_annotDicts = new ArrayList();

                // The copy is taken before any annotation properties are appended below, which
                // keeps PubPropsExcAnnot limited to the element's own attributes.
                m_pubPropsExcAnnotations = m_publicProps.GetFlatCopy();
                XmlQualifiedName el_TypeName = xElement.SchemaTypeName;
                if (!el_TypeName.IsEmpty)
                {
                    // The walk follows a fixed shape: element type, then first sequence item as
                    // annotation, then its type's first item as appinfo, then that item's inline
                    // type sequence. Any mismatch at a step ends the walk silently.
                    XmlSchemaType t = Schema.GetXmlSchemaType(el_TypeName);
                    XmlSchemaComplexType cT = t as XmlSchemaComplexType;
                    if (cT != null)
                    {
                        XmlSchemaSequence s = cT.Particle as XmlSchemaSequence;
                        if (s != null && s.Items.Count > 0)
                        {
                            // Only the first sequence item is examined, so an annotation element
                            // in any other position is not found.
                            XmlSchemaElement annotEl = s.Items[0] as XmlSchemaElement; // ..._annotation
                            if (annotEl != null && XMLSchemaUtils.IsSchemaAnnotationName(annotEl.QualifiedName))
                            {
                                t = Schema.GetXmlSchemaType(annotEl.SchemaTypeName);
                                cT = t as XmlSchemaComplexType;
                                if (cT != null)
                                {
                                    s = cT.Particle as XmlSchemaSequence;
                                    if (s != null && s.Items.Count > 0)
                                    {
                                        XmlSchemaElement appInfoEl = s.Items[0] as XmlSchemaElement; // ..._appinfo
                                        if (appInfoEl != null && XMLSchemaUtils.IsSchemaAppInfoName(appInfoEl.QualifiedName))
                                        {
                                            // The appinfo element's type is read from its inline
                                            // SchemaType rather than a named type.
                                            XmlSchemaType nT = appInfoEl.SchemaType;
                                            XmlSchemaComplexType nCT = nT as XmlSchemaComplexType;
                                            if (nCT != null)
                                            {
                                                XmlSchemaSequence nS = nCT.Particle as XmlSchemaSequence;
                                                if (nS != null && nS.Items.Count > 0)
                                                {
                                                    foreach (XmlSchemaObject o in nS.Items)
                                                    {
                                                        XmlSchemaElement el = o as XmlSchemaElement;
                                                        // Only references into the application namespace
                                                        // count; inline elements and references to other
                                                        // namespaces are skipped.
                                                        if (el != null && !el.RefName.IsEmpty && el.RefName.Namespace.Equals(Valrozo.Model.SchemaFile.STN_CXAPPNAMESPACE))
                                                        {
                                                            // A reference named "foo" is looked up as the
                                                            // top-level path "/foo"; a path the schema cannot
                                                            // resolve is skipped.
                                                            String refPath = "/" + el.RefName.Name;
                                                            XMLTypeDict relRefDict = Schema.GetXMLElementTypeDict(refPath);
                                                            if (relRefDict != null)
                                                            {
                                                                m_annotDicts.Add(relRefDict);
                                                                // The referenced dictionary's public properties
                                                                // become part of this one, so PublicProperties,
                                                                // lookups by name and SetDefaultValues see them too.
                                                                m_publicProps.Add(relRefDict.m_publicProps);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        //------------------------------------------------------------------------
        private void InitTDBuilderAttributeRefs()
        {
            // merge used attributes of Title- and DetailBuilder
            m_elTDBuilderAttributeNames = MergeLists(m_elTitleBuilder.UsedAttributes, m_elDetailBuilder.UsedAttributes);
            m_elTDBuilderAttributes = new List<GenMemberSpec>(m_elTDBuilderAttributeNames.Length);

            foreach (string attrName in m_elTDBuilderAttributeNames)
            {
                GenMemberSpec spec = m_publicProps.GetMember(attrName);
                if (spec != null)
                {
                    m_elTDBuilderAttributes.Add(spec);
                }
            }
        }
        //------------------------------------------------------------------------
        private void InitTDBuilderElementRefs()
        {
            // Element names get no spec lookup; only the merged name array is kept.
            m_elTDBuilderElementNames = MergeLists(m_elTitleBuilder.UsedElements, m_elDetailBuilder.UsedElements);
        }
        //------------------------------------------------------------------------
        private String[] MergeLists(String[] strList1, String[] strList2)
        {
            // When both inputs are null, an empty array is returned. When only one is null, the
            // other array itself is returned, not a copy.
            if ((strList1 == null) && (strList2 == null))
            {
                return new String[0];
            }
            else if (strList1 == null)
            {
                return strList2;
            }
            else if (strList2 == null)
            {
                return strList1;
            }
            else
            {
                // Every entry of the first list is kept in order, even its own duplicates; entries
                // of the second list are added only if not already present, for example {a,b} and
                // {b,c} give {a,b,c}.
                List<String> mergedList = new List<String>(strList1.Length + strList2.Length);
                foreach (String str in strList1)
                {
                    mergedList.Add(str);
                }
                foreach (String str in strList2)
                {
                    if (!mergedList.Contains(str))
                    {
                        mergedList.Add(str);
                    }
                }
                return mergedList.ToArray();
            }
        }
        //------------------------------------------------------------------------
        private void InitResolver()
        {
            // The annotation flag is passed as it stands at the first resolver access.
            m_ElCollResolver = new ElementCollectionResolver(xElement, l_XMLSchema, m_annotAsAttributes);
        }
        //------------------------------------------------------------------------

        #endregion XML to Dict init.

        //-------------------------
        #region Format Handling

        /**
         * {@link CompFormatSet}s maybe stored somewhere (ProjView), thus being not
         * resetable viea the dispose mechanism. This method resets all sets to
         * default.
         */
        internal void ResetCompFormats()
        {
            if (m_compFormatSets != null)
            {
                // Sets are reset in place rather than replaced or removed, so objects already
                // handed out by GetCompUIFormats remain the ones held in the cache.
                foreach (CompFormatSet cfSt in m_compFormatSets.Values) cfSt.L_Reset();
            }
        }

        #endregion

        //------------------------------------------------------------------------
        // TYPEDICT INTERFACE - in: string/out: spec
        //------------------------------------------------------------------------

        //------------------------------
        #region Util Area

        internal void ReloadTranslation(ICXDictEntry aDictEntry)
        {
            // Updates the element spec, then every public property that is an XMLMemberSpec; other
            // spec kinds and the internal properties are not touched.
            m_elementSpec.ReloadTranslation(aDictEntry);
            foreach (GenMemberSpec memSpec in m_publicProps)
            {
                XMLMemberSpec xmlMemSpec = memSpec as XMLMemberSpec;
                if (xmlMemSpec != null) xmlMemSpec.ReloadTranslation(aDictEntry);
            }
        }
        //------------------------------------------------------------------------
        internal void ReloadTranslationID(ICXDictEntry aDictEntry, String anOldID)
        {
            // Same traversal as ReloadTranslation, passing the previous ID along to each spec.
            m_elementSpec.ReloadTranslationID(aDictEntry, anOldID);
            foreach (GenMemberSpec memSpec in m_publicProps)
            {
                XMLMemberSpec xmlMemSpec = memSpec as XMLMemberSpec;
                if (xmlMemSpec != null) xmlMemSpec.ReloadTranslationID(aDictEntry, anOldID);
            }
        }
        //------------------------------------------------------------------------
        public override bool Equals(object obj)
        {
            // When the other dictionary has a non-empty path, equality is path equality; otherwise
            // it falls back to reference equality. A dictionary whose own path is null never
            // equals one with a path.
            XMLTypeDict dict = obj as XMLTypeDict;
            if (dict == null) return false;
            else if (!String.IsNullOrEmpty(dict.XmlElementPath)) return dict.XmlElementPath.Equals(XmlElementPath);
            else return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            // Dictionaries with the same non-empty path hash alike, which matches Equals; without
            // a path the identity hash is used.
            if (!String.IsNullOrEmpty(XmlElementPath)) return XmlElementPath.GetHashCode();
            else return base.GetHashCode();
        }

        #endregion

        //------------------------------
        #region General Attribute/Getter Area

        public XmlSchemaElement Element
        {
            get { return xElement; }
        }
        //------------------------------------------------------------------------
        public XMLSchema Schema
        {
            get { return l_XMLSchema; }
        }
        //------------------------------------------------------------------------
        public XMLElementSpec ElementSpec
        {
            get { return m_elementSpec; }
        }
        //------------------------------------------------------------------------
        public String XmlElementPath
        {
            get { return m_Path; }
        }
        //------------------------------------------------------------------------
        public bool IsStructural
        {
            get { return isStructural; }
        }
        //------------------------------------------------------------------------
        public bool AutoOpenEditor
        {
            get { return m_autoOpenEd; }
        }
        //------------------------------------------------------------------------
        public bool HasDesPage
        {
            get { return hasDesPage; }
        }
        //------------------------------------------------------------------------
        public bool HasDirtyState
        {
            get { return hasDirtyState; }
        }
        //------------------------------------------------------------------------
        public String ImageName
        {
            get { return m_imageName; }
        }
        //------------------------------------------------------------------------
        public String DisplayNameElement
        {
            get { return m_displayNameElement; }
        }
        //------------------------------------------------------------------------
        public String DisplayNameAttribute
        {
            get { return m_displayNameAttribute; }
        }
        //------------------------------------------------------------------------
        public GenMemberSpec DisplayNameAttributeMemSpec
        {
            // Looked up by name on every read. It is null when no descatt was set or no public
            // property has that name; after InitSubElements it can find annotation properties.
            get
            {
                GenMemberSpec memSpec = null;
                if (!String.IsNullOrEmpty(m_displayNameAttribute))
                    memSpec = m_publicProps.GetMember(m_displayNameAttribute);
                return memSpec;
            }
        }
        //------------------------------------------------------------------------
        public int MaxDisplayNameChars
        {
            get { return m_maxDisplayNameChars; }
        }
        //------------------------------------------------------------------------
        public String TranslAttributeName
        {
            get { return m_translAttributeName; }
        }
        //------------------------------------------------------------------------
        public Type ComponentType
        {
            get { return m_componentType; }
        }
        //------------------------------------------------------------------------
        public Type DesPageEditorType
        {
            get { return m_desPageEditorType; }
        }
        //------------------------------------------------------------------------
        public bool IsSimpleType
        {
            get
            {
                // ElementSchemaType is filled when the schema is compiled; a null type gives
                // false. Types from the XSD namespace and other types with a Datatype are both
                // judged by XMLSchemaUtils.IsSimpleType, and a type without Datatype gives false.
                XmlSchemaType elType = xElement.ElementSchemaType;
                XmlQualifiedName typeName = elType != null ? elType.QualifiedName : XmlQualifiedName.Empty;
                if (!typeName.IsEmpty && typeName.Namespace.Equals("http://www.w3.org/2001/XMLSchema"))
                {
                    return XMLSchemaUtils.IsSimpleType(elType.Datatype);
                }
                else
                {
                    if (elType != null && elType.Datatype != null) return XMLSchemaUtils.IsSimpleType(elType.Datatype);
                    else
                    {
                        return false;
                    }
                }
            }
        }
        //------------------------------------------------------------------------
        public bool AnnotAsAttributes
        {
            get { return m_annotAsAttributes; }
        }
        //------------------------------------------------------------------------
        public bool CanHaveSubElements
        {
            // The first read creates the collection resolver.
            get { return CollResolver.ContainsElements; }
        }
        //------------------------------------------------------------------------

        #endregion

        //------------------------------
        #region CX-LINK Area

        public bool IsCXLink
        {
            get { return m_elementSpec.IsCXLink; }
        }
        //------------------------------------------------------------------------
        public XMLAttributeSpec CXLinkAttribute
        {
            // Null when the element itself is a CX link or no public attribute is flagged as one.
            get { return m_cxLinkAttribute; }
        }
        //------------------------------------------------------------------------

        #endregion        

        //------------------------------
        #region Properties Handling Area

        public MemberSpecCollection PublicProperties
        {
            get { return m_publicProps; }
        }

        public ElementDisplayBuilder TitelBuilder
        {
            get { return m_elTitleBuilder; }
        }

        public ElementDisplayBuilder DetailBuilder
        {
            get { return m_elDetailBuilder; }
        }

        public CompFormatSpecSet CompUIFormatSpecs
        {
            get { return m_compFormatSpecSet; }
        }

        public CompFormatSet GetCompUIFormats(Component aComp)
        {
            // One set per component node path: the first request creates and caches an empty set,
            // and later requests for the same path return that same object. A null path makes the
            // Dictionary throw ArgumentNullException.
            String xPath = aComp.XmlNodePath;
            CompFormatSet compFormats = null;
            if (!m_compFormatSets.TryGetValue(xPath, out compFormats))
            {
                compFormats = new CompFormatSet();
                m_compFormatSets.Add(xPath, compFormats);
            }
            return compFormats;
        }

        internal MemberSpecCollection InternalProperties
        {
            get { return m_internalProps; }
        }

        internal List<GenMemberSpec> TitleDetailAttributes
        {
            get { return m_elTDBuilderAttributes; }
        }

        internal String[] TitelDetailAttributeNames
        {
            get { return m_elTDBuilderAttributeNames; }
        }

        internal String[] TitelDetailElementNames
        {
            get { return m_elTDBuilderElementNames; }
        }

        internal void OnPathAliasChanges(String anID, String anOldVal, String aNewVal)
        {
            // Rewrites the icon path when the alias "<ID>" changes. If the path starts with the
            // alias and the new value is empty, the alias is expanded with the old value. If the
            // alias was just given a value and the path lies under it, the value is folded into
            // the alias.
            if (!String.IsNullOrEmpty(m_imageName))
            {
                String aliasName = '<' + anID + '>';
                String imgName = m_imageName;
                if (imgName.StartsWith(aliasName))
                {
                    if (String.IsNullOrEmpty(aNewVal))
                    {
                        imgName = imgName.Substring(aliasName.Length);
                        // Path.Combine returns its second argument alone when that argument is
                        // rooted, so a leading separator is removed first; "<IMG>\a.png" with old
                        // value "C:\pics" becomes "C:\pics\a.png".
                        if (CXIOUtils.PathStartsWithDirSeparator(imgName)) imgName = imgName.Substring(1);
                        imgName = System.IO.Path.Combine(anOldVal, imgName);
                        m_imageName = imgName;
                    }
                }
                else
                {
                    if (String.IsNullOrEmpty(anOldVal) && imgName[0] != '<' && !String.IsNullOrEmpty(aNewVal) && CXIOUtils.IsPathASubPathOf(imgName, aNewVal, true))
                    {
                        // String.Replace swaps every case-sensitive occurrence of the new value;
                        // "C:\pics\a.png" with new value "C:\pics" and ID "IMG" becomes
                        // "<IMG>\a.png".
                        imgName = imgName.Replace(aNewVal, aliasName);
                        m_imageName = imgName;
                    }
                }
            }
        }

        //------------------------------------------------------------------------
        internal ArrayList AnnotDicts
        {
            get { return m_annotDicts; }
        }
        //------------------------------------------------------------------------
        internal XMLTypeDict GetAnnotDict(GenMemberSpec aGenMemSpec)
        {
            // Returns the first annotation dictionary whose public properties contain the spec. It
            // returns null when none match or InitSubElements has not filled the list.
            XMLTypeDict typeDict = null;
            if (m_annotDicts != null)
            {
                foreach (XMLTypeDict dict in m_annotDicts)
                {
                    if (dict.PublicProperties.Contains(aGenMemSpec))
                    {
                        typeDict = dict;
                        break;
                    }
                }
            }
            return typeDict;
        }
        //------------------------------------------------------------------------
        internal MemberSpecCollection PubPropsExcAnnot
        {
            // Null unless annotations are treated as attributes and InitSubElements has run.
            get { return m_pubPropsExcAnnotations; }
        }
        //------------------------------------------------------------------------

        #endregion

        #region Context Menu Handling

        //------------------------------
        internal bool AllowInNewCmpMnu
        {
            get { return m_allowInNewCmpMnu; }
        }
        //------------------------------------------------------------------------
        internal bool AllowInReplCmpMnu
        {
            get { return m_allowInReplCmpMnu; }
        }
        //------------------------------------------------------------------------
        private ElementCollectionResolver CollResolver
        {
            get
            {
                // Lazy creation keeps the resolver from being built for dictionaries never used
                // for validation or menus.
                if (m_ElCollResolver == null) InitResolver();
                return m_ElCollResolver;
            }
        }
        //------------------------------------------------------------------------
        internal void L_Validate(ComponentCollection comps,
                               bool checkForSchemaTypeIdentity)
        {
            // This and the following component operations pass their arguments unchanged to the
            // resolver, creating it on first use.
            CollResolver.L_Validate(comps, checkForSchemaTypeIdentity);
        }
        //------------------------------------------------------------------------
        internal void GenerateRequiredComponents(Component aTargetComponent)
        {
            CollResolver.GenerateRequiredComponents(aTargetComponent);
        }
        //------------------------------------------------------------------------
        internal void GenerateRequiredComponents(Component aTargetComponent, ComponentCollection aTargetCompColl)
        {
            CollResolver.GenerateRequiredComponents(aTargetComponent, aTargetCompColl);
        }
        //------------------------------------------------------------------------
        internal void ValidatingInsertComps(ComponentCollection aTargetColl,
                                            ComponentCollection anInsertColl,
                                            int anInsertPos,
                                            String aTargCmpDisplayName)
        {
            CollResolver.ValidatingInsertComps(aTargetColl, anInsertColl, anInsertPos, 
                                               aTargCmpDisplayName);
        }
        //------------------------------------------------------------------------
        internal void AddNewCompsCmds(ComponentCollection aTargetColl,
                                      Component aTargetComp, 
                                      CXCommandGroup aTargetCmdGrp, 
                                      int anInsertPos, 
                                      bool aReplState, 
                                      bool aTestForAllowInMnuState)
        {
            CollResolver.AddNewCompsCmds(aTargetColl, aTargetComp, aTargetCmdGrp, anInsertPos, 
                                         aReplState, aTestForAllowInMnuState);
        }
        //------------------------------------------------------------------------
        internal int GetFirstPossiblePosition(ComponentCollection aTargetColl,
                                              Component aTargetComp)
        {
            return CollResolver.GetFirstPossiblePosition(aTargetColl, aTargetComp);
        }
        //------------------------------------------------------------------------
        internal void SetDefaultValues(Component aTargetComp)
        {
            // The element's own default is applied first, then the default of every public
            // XMLMemberSpec, which includes annotation properties once InitSubElements has merged
            // them.
            m_elementSpec.SetDefaultValue(aTargetComp);
            foreach (GenMemberSpec memSpec in m_publicProps)
            {
                XMLMemberSpec xmlMemSpec = memSpec as XMLMemberSpec;
                if (xmlMemSpec != null)
                {
                    xmlMemSpec.SetDefaultValue(aTargetComp);
                }
            }
        }
        #endregion

    }

}
