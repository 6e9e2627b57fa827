/*
 * Picks and builds the table-cell renderer, display renderer or cell editor for an XML schema
 * attribute or element, then binds it to that declaration's info from the wrapped XMLSchema. Each
 * public getter goes through CreateViewElement. That method tries a class named in the
 * declaration's lp_view appinfo entry and otherwise follows the declaration's schema type: each
 * simple type in a derivation chain is checked for its own lp_view entry or a cdt_ name before its
 * base is tried, and among built-in XSD types only dates and times are mapped. Whatever is found,
 * or a default renderer or editor when nothing is, is passed to ConnectViewElementToSchema, which
 * reads the shared schema reference. The getters therefore must not be called for attributes or
 * elements after L_Dispose.
 */
using System;

using System.Xml;
using System.Xml.Schema;
using Valrozo.TypeLib.XML.Renderer;
using Valrozo.CYREZA.Ctls.Table.UI.Renderer;
using Valrozo.TypeLib.XML.TypeEditor;
using Valrozo.CYREZA.Ctls.Table.UI.Editor;
using Valrozo.CYREZA;
using Valrozo.Main;


namespace Valrozo.TypeLib.XML
{
    /// <summary>
    /// XMLViewElementProvider supports Schema type based view
    /// elements like renderer or editor. It connects them to
    /// schema types and attributes.
    /// </summary>
    public class XMLViewElementProvider
    {
        /// <summary>
        /// Schema wrapper queried only in ConnectViewElementToSchema for the XMLSchemaObjectInfo of
        /// each attribute or element; set by the constructor and cleared by L_Dispose.
        /// </summary>
        private XMLSchema m_xmlSchema;

        /// <summary>
        /// Stores the schema as given without checking it; a null schema makes every later getter
        /// call on an attribute or element throw a NullReferenceException in
        /// ConnectViewElementToSchema.
        /// </summary>
        public XMLViewElementProvider(XMLSchema anXMLSchema)
        {
            m_xmlSchema = anXMLSchema;
        }

        /// <summary>
        /// Drops the schema reference. Afterwards the getters still return null for schema objects
        /// that are neither attributes nor elements, but throw for attributes and elements because
        /// ConnectViewElementToSchema dereferences m_xmlSchema, so this must be the last use of the
        /// provider for those.
        /// </summary>
        internal void L_Dispose()
        {
            if (m_xmlSchema != null)
            {
                m_xmlSchema = null;
            }
        }

        /// <summary>
        /// Kind of view element to build. The kind picks the appinfo attribute and default
        /// namespace in getCustomAnnotatedViewElement, the default class in
        /// ConnectViewElementToSchema, and the branch taken in each per-type switch; Renderer and
        /// DispRend differ only in the annotation lookup and in whether the schema relation is set.
        /// </summary>
        public enum ViewElementType
        {
            Renderer,
            DispRend,
            Editor
        }

        /// <summary>
        /// Returns the cell renderer for an attribute or element, bound with the attribute
        /// relation. Returns null for any other schema object, or when the built object does not
        /// implement ICXTableCellRenderer, since the as cast yields null instead of throwing.
        /// </summary>
        public ICXTableCellRenderer getRenderer(XmlSchemaObject anSObject)
        {
            Object viewEl = this.CreateViewElement(anSObject, ViewElementType.Renderer);
            return viewEl as ICXTableCellRenderer;
        }

        /// <summary>
        /// Same lookup as getRenderer, but reads dRendType from lp_view, uses the DispRenderer
        /// namespace for short class names, and binds without the attribute relation.
        /// </summary>
        public ICXTableCellRenderer getDisplayRenderer(XmlSchemaObject anSObject)
        {
            Object viewEl = this.CreateViewElement(anSObject, ViewElementType.DispRend);
            return viewEl as ICXTableCellRenderer;
        }

        /// <summary>
        /// Returns the cell editor for an attribute or element, read from editType in lp_view or
        /// derived from the schema type, with DefaultEditor as the fallback; null when the result
        /// does not implement ICXCellEditor.
        /// </summary>
        public ICXCellEditor getTypeEditor(XmlSchemaObject anSObject)
        {
            Object viewEl = this.CreateViewElement(anSObject, ViewElementType.Editor);
            return viewEl as ICXCellEditor;
        }

        /// <summary>
        /// Dispatches on the runtime class of the schema object. Attributes and elements are
        /// resolved and then always passed through ConnectViewElementToSchema, so their result is
        /// never null here; any other XmlSchemaObject, such as a complex type or a group, skips
        /// both steps and yields null.
        /// </summary>
        private Object CreateViewElement(XmlSchemaObject anSObject, ViewElementType anElType)
        {
            I_XMLViewElement viewEl = null;

            if (anSObject is XmlSchemaAttribute)
            {
                viewEl = createAttributeViewElement((XmlSchemaAttribute)anSObject, anElType);
                viewEl = ConnectViewElementToSchema(anSObject, viewEl, anElType);
            }
            else if (anSObject is XmlSchemaElement)
            {
                viewEl = createElementViewElement((XmlSchemaElement)anSObject, anElType);
                viewEl = ConnectViewElementToSchema(anSObject, viewEl, anElType);
            }

            return viewEl;
        }

        /// <summary>
        /// Fills in a default when the lookup found nothing and binds the result to the schema. For
        /// example, getTypeEditor on an attribute of type xs:int with no lp_view entry finds
        /// nothing, because only date and time built-ins are mapped, so a DefaultEditor built with
        /// typeof(XmlSchemaAttribute) is returned, bound with doAttRelation false.
        /// </summary>
        private I_XMLViewElement ConnectViewElementToSchema(XmlSchemaObject anSObject,
            I_XMLViewElement aViewEl, ViewElementType anElType)
        {
            I_XMLViewElement viewEl = aViewEl;
            bool doAttRelation = false;

            // Each of the three kinds leaves viewEl non-null, which the SetSchemaObject call below
            // depends on; the default classes receive the CLR class of the schema object, for
            // example XmlSchemaElement, not its XSD type.
            switch (anElType)
            {
                case ViewElementType.Renderer:
                    if (viewEl == null) viewEl = new DefaultRenderer(anSObject.GetType());
                    doAttRelation = true; //connect renderer always to shema element
                    break;

                case ViewElementType.DispRend:
                    if (viewEl == null) viewEl = new DefaultRenderer(anSObject.GetType());
                    doAttRelation = false; //don't connect disp renderer to schema element
                    break;

                case ViewElementType.Editor:
                    if (viewEl == null) viewEl = new DefaultEditor(anSObject.GetType());
                    doAttRelation = false; //don't connect editor to schema element
                    break;
            }

            // Looks up the info for the attribute or element itself, not for its type, so a
            // renderer or editor found through a base type is still bound to the declaration it
            // was requested for.
            XMLSchemaObjectInfo soInfo = m_xmlSchema.GetSchemaObjectInfo(anSObject);
            viewEl.SetSchemaObject(soInfo, doAttRelation);

            return viewEl;
        }

        /// <summary>
        /// Tries the lp_view annotation first, then the cdt_ table. The cdt_ table is only reached
        /// when the object is itself a simple type: the as cast yields null for attributes and
        /// elements, and getCustomSimpleTypeViewElement returns null for null, so for declarations
        /// only their own annotation counts here.
        /// </summary>
        private I_XMLViewElement getCustomViewElement(XmlSchemaAnnotated anSAnnObject,
            ViewElementType anElType)
        {
            I_XMLViewElement viewEl = getCustomAnnotatedViewElement(anSAnnObject, anElType);

            if (viewEl == null)
            {
                XmlSchemaSimpleType simpleType = anSAnnObject as XmlSchemaSimpleType;
                viewEl = getCustomSimpleTypeViewElement(simpleType, anElType);
            }

            return viewEl;
        }

        /// <summary>
        /// Reads the class to instantiate from the object's appinfo; the attribute read depends on
        /// the kind: rendType, dRendType or editType. Only the first lp_view element is considered,
        /// because the loop breaks after it even when its attribute is missing or the class cannot
        /// be created, so a later lp_view entry is never read.
        /// </summary>
        private I_XMLViewElement getCustomAnnotatedViewElement(XmlSchemaAnnotated anSAnnObject,
            ViewElementType anElType)
        {
            I_XMLViewElement viewEl = null;

            if (anSAnnObject != null)
            {
                string rendAttName = null;
                string nameSpaceString = null;

                switch (anElType)
                {
                    case ViewElementType.Renderer:
                        rendAttName = "rendType";
                        nameSpaceString = "Valrozo.TypeLib.XML.Renderer.";
                        break;

                    case ViewElementType.DispRend:
                        rendAttName = "dRendType";
                        nameSpaceString = "Valrozo.TypeLib.XML.DispRenderer.";
                        break;

                    case ViewElementType.Editor:
                        rendAttName = "editType";
                        nameSpaceString = "Valrozo.TypeLib.XML.TypeEditor.";
                        break;
                }

                // Appinfo elements are matched by local name only, so any namespace on lp_view is
                // accepted.
                foreach (XmlElement appInfoEl in XMLSchemaUtils.GetLAppInfoElements(anSAnnObject))
                {
                    if (appInfoEl.LocalName == "lp_view")
                    {
                        //read the renderer or editor entry
                        String viewElName = null;
                        // XmlElement.GetAttribute returns an empty string, not null, when the
                        // attribute is absent, so the Length test below is what skips an lp_view
                        // entry that names no class for this kind.
                        viewElName = appInfoEl.GetAttribute(rendAttName);
                        if (viewElName.Length > 0)
                        {
                            String namespaceEl = viewElName;
                            // A name with no dot is taken as a short class name and gets the
                            // kind's default namespace. For example, "CxColorRenderer" for a
                            // renderer becomes "Valrozo.TypeLib.XML.Renderer.CxColorRenderer". A
                            // name with any dot is used as given.
                            int colIdx = viewElName.IndexOf('.');
                            if (colIdx < 0) namespaceEl = nameSpaceString + viewElName;

                            // Any failure ends in the catch with viewEl still null: an
                            // unresolvable name, no matching constructor, a constructor that
                            // throws, or a class that does not implement I_XMLViewElement. The
                            // callers then go on with their other lookups.
                            try
                            {
                                // With throwOnError true, a name that cannot be resolved throws
                                // instead of returning null. A name without an assembly part is
                                // searched for only in the calling assembly and the core library,
                                // so a class from another assembly needs an assembly-qualified
                                // name; such a name contains a dot and skips the prefixing above.
                                Type viewElClass = System.Type.GetType(namespaceEl, true);
                                Object[] argArr = new Object[1];
                                // The single constructor argument is the CLR class of the schema
                                // object, for example typeof(XmlSchemaAttribute) for an attribute
                                // declaration, so the named class needs a public constructor
                                // taking one Type.
                                argArr[0] = anSAnnObject.GetType();
                                viewEl = (I_XMLViewElement)Activator.CreateInstance(viewElClass, argArr);
                            }
                            catch (Exception ex)
                            {
                                CXWAUtil.L_Ignore(ex);
                            }
                        }
                        break;
                    }
                }
            }

            return viewEl;
        }

        /// <summary>
        /// Only named simple types whose qualified name is set and starts with cdt_ go to the fixed
        /// table; anonymous types have a null Name and are skipped.
        /// </summary>
        private I_XMLViewElement getCustomSimpleTypeViewElement(XmlSchemaSimpleType aSimpleType,
            ViewElementType anElType)
        {
            I_XMLViewElement viewEl = null;

            if (aSimpleType != null && aSimpleType.Name != null)
            {
                // A cdt_ name that matches no case in the table yields null, so the simple-type
                // walk goes on to the base type.
                if (!aSimpleType.QualifiedName.IsEmpty &&
                    aSimpleType.QualifiedName.Name.StartsWith("cdt_"))
                {
                    viewEl = GetAppDataSimpleTypeViewElement(aSimpleType, anElType);
                }
            }
            return viewEl;
        }

        /// <summary>
        /// Fixed mapping from cdt_ simple type names to classes. In every case Renderer and
        /// DispRend get the same renderer class, so those two kinds differ here only in how they
        /// are later bound, and the editor is chosen separately. Classes built here get the runtime
        /// class of the simple type object as their constructor argument.
        /// </summary>
        private I_XMLViewElement GetAppDataSimpleTypeViewElement(XmlSchemaSimpleType aSimpleType,
            ViewElementType anElType)
        {
            I_XMLViewElement viewEl = null;

            switch (aSimpleType.Name)
            {
                case "cdt_Link":
                    switch (anElType)
                    {
                        case ViewElementType.Renderer:
                        case ViewElementType.DispRend:
                            CxPathRenderer linkRend = new CxPathRenderer(aSimpleType.GetType());
                            // cdt_Link, cdt_FilePath and cdt_DirPath all use CxPathRenderer, but
                            // only the link renderer is switched to the combo button; the path
                            // renderers keep whatever button CxPathRenderer starts with.
                            linkRend.ButtonType = EditButtonType.Combo;
                            viewEl = linkRend;
                            break;

                        case ViewElementType.Editor:
                            viewEl = new CxLinkEditor(aSimpleType.GetType());
                            break;
                    }
                    break;

                case "cdt_FilePath":
                    switch (anElType)
                    {
                        case ViewElementType.Renderer:
                        case ViewElementType.DispRend:
                            CxPathRenderer fpathRend = new CxPathRenderer(aSimpleType.GetType());
                            viewEl = fpathRend;
                            break;
                        case ViewElementType.Editor:
                            viewEl = new FilePathEditor(aSimpleType.GetType());
                            break;
                    }
                    break;

                case "cdt_DirPath":
                    switch (anElType)
                    {
                        case ViewElementType.Renderer:
                        case ViewElementType.DispRend:
                            CxPathRenderer dpathRend = new CxPathRenderer(aSimpleType.GetType());
                            viewEl = dpathRend;
                            break;
                        case ViewElementType.Editor:
                            viewEl = new DirPathEditor(aSimpleType.GetType());
                            break;
                    }
                    break;

                case "cdt_FontName":
                    switch (anElType)
                    {
                        case ViewElementType.Renderer:
                        case ViewElementType.DispRend:
                            DefaultRenderer fnameRend
                                = new DefaultRenderer(aSimpleType.GetType());
                            fnameRend.ButtonType = EditButtonType.Combo;
                            viewEl = fnameRend;
                            break;
                        case ViewElementType.Editor:
                            // The font name, font size and color editors are read from
                            // ProjHandler.Inst instead of being built here. If that property
                            // returns one shared instance, ConnectViewElementToSchema rebinds it
                            // to the schema object of the latest request each time.
                            viewEl = ProjHandler.Inst.FontNameEditor;
                            break;
                    }
                    break;

                case "cdt_FontSize":
                    switch (anElType)
                    {
                        case ViewElementType.Renderer:
                        case ViewElementType.DispRend:
                            DefaultRenderer fSizeRend
                                = new DefaultRenderer(aSimpleType.GetType());
                            fSizeRend.ButtonType = EditButtonType.Combo;
                            viewEl = fSizeRend;
                            break;
                        case ViewElementType.Editor:
                            viewEl = ProjHandler.Inst.FontSizeEditor;
                            break;
                    }
                    break;

                case "cdt_Color":
                    switch (anElType)
                    {
                        case ViewElementType.Renderer:
                        case ViewElementType.DispRend:
                            viewEl = new CxColorRenderer(aSimpleType.GetType());
                            break;
                        case ViewElementType.Editor:
                            viewEl = ProjHandler.Inst.ColorEditor;
                            break;
                    }
                    break;

                case "cdt_DataTypeSimple":
                    switch (anElType)
                    {
                        case ViewElementType.Renderer:
                        case ViewElementType.DispRend:
                            SchemaDataTypeRenderer dataTypeRend
                                = new SchemaDataTypeRenderer(aSimpleType.GetType());
                            viewEl = dataTypeRend;
                            break;
                        case ViewElementType.Editor:
                            // The three cdt_DataType cases share SchemaDataTypeRenderer and differ
                            // only in the EditorType passed to the editor: Simple, ComplexSCont or
                            // Complex.
                            viewEl = new SchemaDataTypeEditor(aSimpleType.GetType(),
                                SchemaDataTypeEditor.EditorType.Simple);
                            break;
                    }
                    break;

                case "cdt_DataTypeComplexSCont":
                    switch (anElType)
                    {
                        case ViewElementType.Renderer:
                        case ViewElementType.DispRend:
                            SchemaDataTypeRenderer dataTypeRend
                                = new SchemaDataTypeRenderer(aSimpleType.GetType());
                            viewEl = dataTypeRend;
                            break;
                        case ViewElementType.Editor:
                            viewEl = new SchemaDataTypeEditor(aSimpleType.GetType(),
                                SchemaDataTypeEditor.EditorType.ComplexSCont);
                            break;
                    }
                    break;

                case "cdt_DataTypeComplex":
                    switch (anElType)
                    {
                        case ViewElementType.Renderer:
                        case ViewElementType.DispRend:
                            SchemaDataTypeRenderer dataTypeRend
                                = new SchemaDataTypeRenderer(aSimpleType.GetType());
                            viewEl = dataTypeRend;
                            break;
                        case ViewElementType.Editor:
                            viewEl = new SchemaDataTypeEditor(aSimpleType.GetType(),
                                SchemaDataTypeEditor.EditorType.Complex);
                            break;
                    }
                    break;


                // The name cases for elements, attributes, element groups, attribute groups,
                // simple types and complex types all pair a plain DefaultRenderer with a
                // CxSchemaNameEditor; the SchemaNameType value is the only difference.
                case "cdt_ElementName":
                    switch (anElType)
                    {
                        case ViewElementType.Renderer:
                        case ViewElementType.DispRend:
                            DefaultRenderer elNameRend
                                = new DefaultRenderer(aSimpleType.GetType());
                            viewEl = elNameRend;
                            break;
                        case ViewElementType.Editor:
                            viewEl = new CxSchemaNameEditor(aSimpleType.GetType(),
                                SchemaNameType.Element);
                            break;
                    }
                    break;

                case "cdt_AttributeName":
                    switch (anElType)
                    {
                        case ViewElementType.Renderer:
                        case ViewElementType.DispRend:
                            DefaultRenderer attrNameRend
                                = new DefaultRenderer(aSimpleType.GetType());
                            viewEl = attrNameRend;
                            break;
                        case ViewElementType.Editor:
                            viewEl = new CxSchemaNameEditor(aSimpleType.GetType(),
                                SchemaNameType.Attribute);
                            break;
                    }
                    break;

                case "cdt_ElementGroupName":
                    switch (anElType)
                    {
                        case ViewElementType.Renderer:
                        case ViewElementType.DispRend:
                            DefaultRenderer elementGroupNameRend
                                = new DefaultRenderer(aSimpleType.GetType());
                            viewEl = elementGroupNameRend;
                            break;
                        
                        case ViewElementType.Editor:
                            viewEl = new CxSchemaNameEditor(aSimpleType.GetType(),
                                SchemaNameType.ElementGroup);
                            break;
                    }
                    break;

                case "cdt_AttributeGroupName":
                    switch (anElType)
                    {
                        case ViewElementType.Renderer:
                        case ViewElementType.DispRend:
                            DefaultRenderer attrGroupNameRend
                                = new DefaultRenderer(aSimpleType.GetType());
                            viewEl = attrGroupNameRend;
                            break;
                        case ViewElementType.Editor:
                            viewEl = new CxSchemaNameEditor(aSimpleType.GetType(),
                                SchemaNameType.AttributeGroup);
                            break;
                    }
                    break;

                // Group references pair SchemaGroupRefRenderer with SchemaGroupRefEditor;
                // GroupType picks element or attribute groups.
                case "cdt_ElmGroupRef":
                    switch (anElType)
                    {
                        case ViewElementType.Renderer:
                        case ViewElementType.DispRend:
                            SchemaGroupRefRenderer schGroupRefScalarRend =
                                new SchemaGroupRefRenderer(aSimpleType.GetType());
                            viewEl = schGroupRefScalarRend;
                            break;
                        case ViewElementType.Editor:
                            viewEl = new SchemaGroupRefEditor(aSimpleType.GetType(),
                                SchemaGroupRefEditor.GroupType.Element);
                            break;
                    }
                    break;

                case "cdt_AttGroupRef":
                    switch (anElType)
                    {
                        case ViewElementType.Renderer:
                        case ViewElementType.DispRend:
                            SchemaGroupRefRenderer schGroupRefScalarRend =
                                new SchemaGroupRefRenderer(aSimpleType.GetType());
                            viewEl = schGroupRefScalarRend;
                            break;
                        case ViewElementType.Editor:
                            viewEl = new SchemaGroupRefEditor(aSimpleType.GetType(),
                                SchemaGroupRefEditor.GroupType.Attribute);
                            break;
                    }
                    break;

                // Display references use a combo-button DefaultRenderer; DisplayCompType tells the
                // editor whether the reference is to an element or an attribute.
                case "cdt_DisplayElmRef":
                    switch (anElType)
                    {
                        case ViewElementType.Renderer:
                        case ViewElementType.DispRend:
                            DefaultRenderer dispCompRefRend =
                                new DefaultRenderer(aSimpleType.GetType());
                            dispCompRefRend.ButtonType = EditButtonType.Combo;
                            viewEl = dispCompRefRend;
                            break;
                        case ViewElementType.Editor:
                            viewEl = new SchemaDisplayCompRefEditor(aSimpleType.GetType(),
                                DisplayCompType.Element);
                            break;
                    }
                    break;

                case "cdt_DisplayAttRef":
                    switch (anElType)
                    {
                        case ViewElementType.Renderer:
                        case ViewElementType.DispRend:
                            DefaultRenderer dispCompRefRend =
                                new DefaultRenderer(aSimpleType.GetType());
                            dispCompRefRend.ButtonType = EditButtonType.Combo;
                            viewEl = dispCompRefRend;
                            break;
                        case ViewElementType.Editor:
                            viewEl = new SchemaDisplayCompRefEditor(aSimpleType.GetType(),
                                DisplayCompType.Attribute);
                            break;
                    }
                    break;

                case "cdt_SimpleTypeName":
                    switch (anElType)
                    {
                        case ViewElementType.Renderer:
                        case ViewElementType.DispRend:
                            DefaultRenderer simpleTypeName =
                                new DefaultRenderer(aSimpleType.GetType());
                            viewEl = simpleTypeName;
                            break;
                        case ViewElementType.Editor:
                            viewEl = new CxSchemaNameEditor(aSimpleType.GetType(),
                                SchemaNameType.SimpleType);
                            break;
                    }
                    break;

                case "cdt_ComplexTypeName":
                    switch (anElType)
                    {
                        case ViewElementType.Renderer:
                        case ViewElementType.DispRend:
                            DefaultRenderer complexTypeName =
                                new DefaultRenderer(aSimpleType.GetType());
                            viewEl = complexTypeName;
                            break;
                        case ViewElementType.Editor:
                            viewEl = new CxSchemaNameEditor(aSimpleType.GetType(),
                                SchemaNameType.ComplexType);
                            break;
                    }
                    break;

                // Occurrence counts share CxOccCountRenderer; the editor's CountType tells minimum
                // from maximum.
                case "cdt_OccMinCount":
                    switch (anElType)
                    {
                        case ViewElementType.Renderer:
                        case ViewElementType.DispRend:
                            CxOccCountRenderer minCountRend
                                = new CxOccCountRenderer(aSimpleType.GetType());
                            viewEl = minCountRend;
                            break;
                        case ViewElementType.Editor:
                            viewEl = new CxOccCountEditor(aSimpleType.GetType(),
                                CxOccCountEditor.CountType.Min);
                            break;
                    }
                    break;

                case "cdt_OccMaxCount":
                    switch (anElType)
                    {
                        case ViewElementType.Renderer:
                        case ViewElementType.DispRend:
                            CxOccCountRenderer maxCountRend
                                = new CxOccCountRenderer(aSimpleType.GetType());
                            viewEl = maxCountRend;
                            break;
                        case ViewElementType.Editor:
                            viewEl = new CxOccCountEditor(aSimpleType.GetType(),
                                CxOccCountEditor.CountType.Max);
                            break;
                    }
                    break;

                case "cdt_IconPath":
                    switch (anElType)
                    {
                        case ViewElementType.Renderer:
                        case ViewElementType.DispRend:
                            CxImageRefRenderer iconRefRend =
                                new CxImageRefRenderer(aSimpleType.GetType());
                            viewEl = iconRefRend;
                            break;
                        case ViewElementType.Editor:
                            viewEl = new CxImageRefEditor(aSimpleType.GetType());
                            break;
                    }
                    break;

                case "cdt_HelpPath":
                    switch (anElType)
                    {
                        case ViewElementType.Renderer:
                        case ViewElementType.DispRend:
                            DefaultRenderer helpRefRend =
                                new DefaultRenderer(aSimpleType.GetType());
                            viewEl = helpRefRend;
                            break;
                        case ViewElementType.Editor:
                            viewEl = new CxHelpRefEditor(aSimpleType.GetType());
                            break;
                    }
                    break;

                // Both globalize ID names take the same path: a DefaultRenderer with a dialog
                // button and a CxTranslEditor.
                case "cdt_GlobalizeID":
                case "cdt_NCGlobalizeID":
                    switch (anElType)
                    {
                        case ViewElementType.Renderer:
                        case ViewElementType.DispRend:
                            DefaultRenderer globIdRend =
                                new DefaultRenderer(aSimpleType.GetType());
                            globIdRend.ButtonType = EditButtonType.Dialog;
                            viewEl = globIdRend;
                            break;

                        case ViewElementType.Editor:
                            viewEl = new CxTranslEditor(aSimpleType.GetType());
                            break;
                    }
                    break;

                case "cdt_DefaultValue":
                    switch (anElType)
                    {
                        case ViewElementType.Renderer:
                        case ViewElementType.DispRend:
                            SchemaDefaultValRenderer defValRend =
                                new SchemaDefaultValRenderer(aSimpleType.GetType());
                            viewEl = defValRend;
                            break;

                        case ViewElementType.Editor:
                            viewEl = new SchemaDefaultValEditor(aSimpleType.GetType());
                            break;
                    }
                    break;

                case "cdt_ElementFormat":
                    switch (anElType)
                    {
                        case ViewElementType.Renderer:
                        case ViewElementType.DispRend:
                            DefaultRenderer efType =
                                new DefaultRenderer(aSimpleType.GetType());
                            efType.ButtonType = EditButtonType.Combo;
                            viewEl = efType;
                            break;

                        case ViewElementType.Editor:
                            viewEl = new CxElementFormatEditor(aSimpleType.GetType());
                            break;
                    }
                    break;

            }

            return viewEl;
        }

        /// <summary>
        /// Lookup order for an attribute: first its own lp_view entry; then, for a built-in XSD
        /// type name, the date and time mapping; otherwise its compiled simple type, walked through
        /// its base types. For example, an attribute typed xs:time with no annotation gets a
        /// DateTimeEditor in Time mode.
        /// </summary>
        private I_XMLViewElement createAttributeViewElement(XmlSchemaAttribute anSAtt, ViewElementType anElType)
        {
            I_XMLViewElement viewEl = null;

            viewEl = getCustomViewElement(anSAtt, anElType);
            if (viewEl == null)
            {
                XmlQualifiedName qName = anSAtt.SchemaTypeName;
            
                // The declared type name is tested first because built-in types are matched here
                // only by qualified name. An inline type leaves SchemaTypeName empty, and a
                // user-defined type has another namespace; both are resolved through
                // AttributeSchemaType, which is filled in when the schema is compiled.
                if (!qName.IsEmpty && qName.Namespace.Equals(XmlSchema.Namespace))
                {
                    viewEl = getBaseTypeViewElement(qName, anElType);
                }
                else
                {
                    viewEl = getSimpleTypeViewElement(anSAtt.AttributeSchemaType, anElType);
                }
            }

            return viewEl;
        }

        /// <summary>
        /// Same order as for attributes, but the type comes from the compiled ElementSchemaType and
        /// may be complex. A built-in type is detected by the compiled type's name, and the lookup
        /// then uses the declared SchemaTypeName; for a declaration typed xs:dateTime both name the
        /// same type, and the dateTime mapping applies.
        /// </summary>
        private I_XMLViewElement createElementViewElement(XmlSchemaElement anSEl, ViewElementType anElType)
        {
            I_XMLViewElement viewEl = null;

            viewEl = getCustomViewElement(anSEl, anElType);
            if (viewEl == null)
            {
                XmlSchemaType schType = anSEl.ElementSchemaType;
                XmlQualifiedName qName = schType.QualifiedName;
            
                if (!qName.IsEmpty && qName.Namespace.Equals(XmlSchema.Namespace))
                {
                    viewEl = getBaseTypeViewElement(anSEl.SchemaTypeName, anElType);
                }
                else if (schType is XmlSchemaSimpleType)
                {
                    viewEl = getSimpleTypeViewElement((XmlSchemaSimpleType)schType, anElType);
                }
                else if (schType is XmlSchemaComplexType)
                {
                    viewEl = getComplexTypeViewElement((XmlSchemaComplexType)schType, anElType);
                }
            }

            return viewEl;
        }

        /// <summary>
        /// Walks up the derivation chain of a complex type: a simple base hands over to the
        /// simple-type walk, and a complex base recurses. Unlike the simple-type walk, no lp_view
        /// or cdt_ lookup is made on the complex types themselves.
        /// </summary>
        private I_XMLViewElement getComplexTypeViewElement(XmlSchemaComplexType aComplexType, ViewElementType anElType)
        {
            I_XMLViewElement viewEl = null;

            XmlSchemaType parentType = aComplexType.BaseXmlSchemaType;
            if (parentType is XmlSchemaSimpleType)
            {
                viewEl = getSimpleTypeViewElement((XmlSchemaSimpleType)parentType, anElType);
            }
            else if (parentType is XmlSchemaComplexType)
            {
                viewEl = getComplexTypeViewElement((XmlSchemaComplexType)parentType, anElType);
            }
            else
            {
                // Reached when the base is neither a simple nor a complex type, for example null
                // at the top of the chain; a non-null base name from GetComplexTypeSBaseType goes
                // to the built-in mapping.
                XmlQualifiedName baseQName = XMLSchemaUtils.GetComplexTypeSBaseType(aComplexType);
                if (baseQName != null)
                {
                    viewEl = getBaseTypeViewElement(baseQName, anElType);
                }
                else
                {
                    // With no base name, renderers become an ElementHeaderRenderer for String
                    // values, while an editor stays null and ConnectViewElementToSchema then
                    // supplies a DefaultEditor.
                    if (anElType == ViewElementType.Renderer ||
                        anElType == ViewElementType.DispRend)
                    {
                        viewEl = new ElementHeaderRenderer(typeof(String));
                    }
                }
            }

            return viewEl;
        }

        /// <summary>
        /// Tries each simple type's own custom lookup before its base, so the nearest lp_view or
        /// cdt_ entry in the derivation chain wins. For example, a type derived by restriction from
        /// cdt_Color with no entry of its own gets the cdt_Color mapping from the recursive call on
        /// its base.
        /// </summary>
        private I_XMLViewElement getSimpleTypeViewElement(XmlSchemaSimpleType aSimpleType,
            ViewElementType anElType)
        {
            I_XMLViewElement viewEl = null;

            viewEl = getCustomViewElement(aSimpleType, anElType);
            if (viewEl == null)
            {
                XmlSchemaType parentType = aSimpleType.BaseXmlSchemaType;
                if (parentType is XmlSchemaSimpleType)
                {
                    viewEl = getSimpleTypeViewElement((XmlSchemaSimpleType)parentType, anElType);
                }
                else
                {
                    // Once the base is no longer a simple type, a restriction's BaseTypeName is
                    // tried against the built-in mapping. List and union content yields null,
                    // which leaves the default to ConnectViewElementToSchema.
                    XmlSchemaSimpleTypeContent content = aSimpleType.Content;
                    if (content is XmlSchemaSimpleTypeRestriction)
                    {
                        XmlSchemaSimpleTypeRestriction resType =
                            (XmlSchemaSimpleTypeRestriction)content;
                    
                        viewEl = getBaseTypeViewElement(resType.BaseTypeName, anElType);
                    }
                }
            }

            return viewEl;
        }

        /// <summary>
        /// Only the XSD namespace is mapped, and within it only dateTime, date and time. Every
        /// other built-in type, and any name from another namespace, returns null, so
        /// ConnectViewElementToSchema supplies the default.
        /// </summary>
        private I_XMLViewElement getBaseTypeViewElement(XmlQualifiedName aQName,
            ViewElementType anElType)
        {
            I_XMLViewElement viewEl = null;

            if (aQName.Namespace.Equals(XmlSchema.Namespace))
            {
                switch (aQName.Name)
                {
                    case "dateTime" :
                    case "date" :
                    case "time" :
                        viewEl = this.getBaseTypeViewElementDateTime(anElType, aQName.Name);
                        break;
                }
            }
            return viewEl;
        }

        /// <summary>
        /// All three date kinds get the same renderer: a DefaultRenderer for String values with a
        /// combo button. The editor is always a DateTimeEditor built with
        /// typeof(XmlSchemaSimpleType), whatever the schema object was, and only its EditMode
        /// follows aDTType.
        /// </summary>
        private I_XMLViewElement getBaseTypeViewElementDateTime(ViewElementType anElType,
            string aDTType)
        {
            I_XMLViewElement viewEl = null;
            switch (anElType)
            {
                case ViewElementType.Renderer:
                case ViewElementType.DispRend:
                    DefaultRenderer dateTimeRend = new DefaultRenderer(typeof(String));
                    dateTimeRend.ButtonType = EditButtonType.Combo;
                    viewEl = dateTimeRend;
                    break;

                case ViewElementType.Editor:
                    DateTimeEditor dateTimeEditor = new DateTimeEditor(typeof(XmlSchemaSimpleType));
                    switch (aDTType)
                    {
                        case "dateTime":
                            dateTimeEditor.EditMode = Valrozo.CYREZA.Ctls.TimeEditor.CXTimeEditor.TimeEditMode.DateTime;
                            break;
                        case "date":
                            dateTimeEditor.EditMode = Valrozo.CYREZA.Ctls.TimeEditor.CXTimeEditor.TimeEditMode.Date;
                            break;
                        case "time":
                            dateTimeEditor.EditMode = Valrozo.CYREZA.Ctls.TimeEditor.CXTimeEditor.TimeEditMode.Time;
                            break;
                    }
                    viewEl = dateTimeEditor;
                    break;
            }
            return viewEl;
        }
    }
}
