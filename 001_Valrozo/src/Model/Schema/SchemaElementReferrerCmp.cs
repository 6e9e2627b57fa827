/*
 * Models an element or attribute declaration in a schema that either refers to another declaration
 * through "ref" or defines its own "name", "type" or inline simple or complex type child.
 * Validation checks for a name unless the declaration refers, for some source of type, and for a
 * default value that fits the type, and throws one SchemaCompValException with the first error
 * found. PropertyChanged and OnCompAdded_CompColl keep ref and the local definition apart: setting
 * one clears the other, and a message may tell the user. DisplayName and RefName both read "ref".
 */
using System;
using System.Windows.Forms;
using System.Xml;

using Valrozo.Main;
using Valrozo.TypeLib;
using Valrozo.TypeLib.XML;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Undo;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA.Help;

namespace Valrozo.Model.Schema
{
    public class SchemaElementReferrerCmp:
            SchemaAnnotatedCmp
    {   
        /// <summary>
        /// True while this component makes its own follow-up changes inside a recording.
        /// PropertyChanged skips its checks then, so nested attribute writes that come back through
        /// it start no second recording.
        /// </summary>
        private bool m_isInComplexPropChaMode;
        //----------------------------------------------------------------------
        public SchemaElementReferrerCmp(XmlNode anXmlNode, XMLSchema aSchema, XMLTypeDict aTypeDict, bool isDeepCopy):
            base(anXmlNode, aSchema, aTypeDict, isDeepCopy)
        {
            BaseInit();
        }
        //----------------------------------------------------------------------
        public SchemaElementReferrerCmp(System.Xml.Schema.XmlSchemaElement anXmlSchemaElement, XMLSchema aSchema, XmlDocument aTargetXmlDocument)
            :base(anXmlSchemaElement, aSchema, aTargetXmlDocument)
        {
            BaseInit();
        }
        //----------------------------------------------------------------------
        public override void L_Dispose()
        {   if (!L_IsDisposed)
            {
                base.L_Dispose();
            }
        }
        //----------------------------------------------------------------------
        private void BaseInit()
        {
            // Both constructors start outside that mode.
            m_isInComplexPropChaMode=false;
        }

        //----------------------------------------------------------------------
        public override void ValidateSchemaSettings()
        {
            // The first error found wins; later checks run only while aErrorMsg is still null.
            string aErrorMsg = null;

            string aType = getXmlAttributeValue("type");
            string aRef = getXmlAttributeValue("ref");

            switch(SchemaComponentType)
            {
                case(SchemaCmpType.Element):
                    // An element with a ref needs no name; otherwise TestForEmptyAtt's result
                    // becomes the error, and null means the check passed.
                    if (string.IsNullOrEmpty(aRef)) aErrorMsg = TestForEmptyAtt("name", "msgErrSValNoNameForEl");
                    // Without type or ref, an element still passes when any child is a simple or
                    // complex type definition. For example, name="a" with neither type nor such a
                    // child yields msgErrSValNoTypeOrDefForEl.
                    if (aErrorMsg == null && string.IsNullOrEmpty(aType) && string.IsNullOrEmpty(aRef))
                    {
                        bool aTypeExists = false;
                        foreach (object aCmp in L_Components)
                        {
                            Component aComponent = (Component) aCmp;
                            GenSchemaCmp aGenSchemaComponent = aComponent as GenSchemaCmp;
                            if (aGenSchemaComponent != null)
                            {
                                if ((aGenSchemaComponent.SchemaComponentType == SchemaCmpType.SimpleType)
                                    || (aGenSchemaComponent.SchemaComponentType == SchemaCmpType.ComplexType))
                                {
                                    aTypeExists = true;
                                    break;
                                }
                            }
                        }

                        if (!aTypeExists) aErrorMsg = CXResMan.RM.GetString("msgErrSValNoTypeOrDefForEl");
                    }
                    break;
                case(SchemaCmpType.Attribute):
                    if (string.IsNullOrEmpty(aRef)) aErrorMsg = TestForEmptyAtt("name", "msgErrSValNoNameForAtt");
                    // Attributes follow the same rule, except that only a simple type child
                    // counts.
                    if (aErrorMsg == null && string.IsNullOrEmpty(aType) && string.IsNullOrEmpty(aRef))
                    {
                        bool aTypeExists = false;
                        foreach (object aCmp in L_Components)
                        {
                            Component aComponent = (Component) aCmp;
                            GenSchemaCmp aGenSchemaComponent = aComponent as GenSchemaCmp;
                            if (aGenSchemaComponent != null)
                            {
                                if ((aGenSchemaComponent.SchemaComponentType == SchemaCmpType.SimpleType))
                                {
                                    aTypeExists = true;
                                    break;
                                }
                            }
                        }

                        if (!aTypeExists) aErrorMsg = CXResMan.RM.GetString("msgErrSValNoTypeOrDefForAtt");
                    }
                    break;
            }

            // The default value is checked only when the structural checks passed.
            if (aErrorMsg==null)
            {
                aErrorMsg = ValidateDefaultValue();
            }

            if (aErrorMsg != null)
            {
                // The exception carries a general message, the specific error text, a help topic
                // and this component; base validation runs only when nothing was thrown.
                throw new SchemaCompValException(CXResMan.RM.GetString("msgErrSValM")
                    , aErrorMsg
                    , new CXHelpAttribute("hdlgErrSVal")
                    , this);
            }

            base.ValidateSchemaSettings();
        }
        //----------------------------------------------------------------------
        private string ValidateDefaultValue()
        {
            string aErrorMsg = null;

            // Nothing is checked when the type dictionary has no defaultValue member, when that
            // member is not an attribute spec, or when the value is empty.
            GenMemberSpec aMemberSpec=TypeDict.PublicProperties.GetMember("defaultValue");
            
            if(aMemberSpec != null)
            {
                XMLAttributeSpec aXMLAttributeSpec = aMemberSpec as XMLAttributeSpec;
                
                if (aXMLAttributeSpec != null)
                {
                    string aValue = getXmlAttributeValue(aXMLAttributeSpec);
                    if (!string.IsNullOrEmpty(aValue))
                    {
                        string aType = getXmlAttributeValue("type");

                        XMLValueController aController = new XMLValueController();
                        try
                        {
                            // The default is checked against the raw "type" attribute text.
                            aController.ValidateDefaultValueDef(aValue, aType, this);
                        }
                        catch (Valrozo.TypeLib.XML.Exc.XmlValidationException aException)
                        {
                            // Only XmlValidationException becomes an error message, with the
                            // exception text after a blank line; any other exception propagates.
                            aErrorMsg = CXResMan.RM.GetString("msgErrSValDefValue");
                            aErrorMsg = aErrorMsg + "\n\n" + aException.Message;
                        }
                   }
                }
            }

            return aErrorMsg;
        }
        //----------------------------------------------------------------------
        public override string DisplayName
        {
            get
            {   string aRef = getXmlAttributeValue("ref");
                // A non-empty ref is shown as the name, so a reference displays the name it points
                // to.
                if (aRef != null && aRef.Length > 0) return aRef;
                else return base.DisplayName;
            }
        }
        //----------------------------------------------------------------------
		protected override bool PropertyChanged(GenMemberSpec aMemberSpec, object oldValue, object newValue, ICXMemento aMemento)
        {
            bool aNotSpecError = false;
            bool isSyncMsgNeeded = false;
            // Marks that this call opened the recording and so must close it in finally.
            bool m_newRecordingStarted = false;
            Project aProject = getProject();

            try
            {
                // The clean-up runs only for a component inside a project, outside complex mode
                // and while recording is enabled; otherwise the change goes straight to the base.
                if (aProject != null && !m_isInComplexPropChaMode)
                {
                    CXMementoHolder aMementoHolder = aProject.MementoHolder;

                    if (aMementoHolder.Enabled)
                    {
                        string aRef = getXmlAttributeValue("ref");
                        string aType = getXmlAttributeValue("type");
                        string aName = getXmlAttributeValue("name");
                        // Setting a non-empty ref while a name, type or child exists clears name
                        // and type and removes an inline type child if there is one.
                        if (aMemberSpec.Name.Equals("ref") )
                        {
                            string xSElRef = newValue as string;
                            if (xSElRef!=null && xSElRef.Length > 0)
                            {
                                if ( ( (aType != null && aType.Length>0)
                                            || (aName != null && aName.Length>0)
                                            || this.L_Components.Count>0)
                                    )
                                {
                                    // Recording starts before the clean-up writes, so these writes
                                    // and the base change are recorded together.
                                    aMementoHolder.StartRecording(this);
                                    m_isInComplexPropChaMode=true;
                                    m_newRecordingStarted = true;

                                    //komplexe Schemaelemente zu This SElReferrer müssen gelöscht werden
                                    if (aName != null && aName.Length>0) setXmlAttributeValue("name", null);
                                    if (aType != null && aType.Length>0) setXmlAttributeValue("type", null);
                                    // An inline type definition child is removed; an annotation stays.
                                    int aTypeIdx = GetInlineTypeIndex();
                                    if (aTypeIdx >= 0) this.L_Components.RemoveAt(aTypeIdx);
                                    
                                    isSyncMsgNeeded = true;
                                }
                            }
                        }
                        else if (aMemberSpec.Name.Equals("name") || aMemberSpec.Name.Equals("type"))
                        {
                            string xSElVal = newValue as string;
                            if (xSElVal!=null && xSElVal.Length > 0)
                            {
                                // A non-empty name or type drops an existing ref.
                                if (aRef != null && aRef.Length>0)
                                {
                                    aMementoHolder.StartRecording(this);
                                    m_isInComplexPropChaMode=true;
                                    m_newRecordingStarted = true;
                                    //ref muß gelöscht werden
                                    setXmlAttributeValue("ref", null);
                                    isSyncMsgNeeded = true;
                                }

                                // An inline type child is removed within the same recording as the
                                // other changes.
                                int aTypeIdx = GetInlineTypeIndex();
                                // Only setting type removes an inline type child, and it opens the
                                // recording here if the ref branch did not; setting name keeps the
                                // child.
                                if (aMemberSpec.Name.Equals("type") && aTypeIdx >= 0){
                                    if (!m_newRecordingStarted)
                                    {
                                        aMementoHolder.StartRecording(this);
                                        m_isInComplexPropChaMode=true;
                                        m_newRecordingStarted = true;
                                    }
                                    this.L_Components.RemoveAt(aTypeIdx);
                                    isSyncMsgNeeded = true;
                                }
                            }
                        }
                    }
                }

                // Base handling runs after the clean-up and still inside the recording, so the
                // original change is part of it.
                aNotSpecError = base.PropertyChanged(aMemberSpec, oldValue, newValue, aMemento);
            }
            finally
            {
                // The recording is closed only by the call that opened it, even if the base
                // throws, and complex mode ends with it.
                if (aProject != null && m_newRecordingStarted)
                {
                    aProject.MementoHolder.StopRecording(this);
                    m_isInComplexPropChaMode=false;
                }
            }

            // DisplayName depends on ref, so a ref change fires the display name event with the
            // old value, after the recording is closed.
            if (aMemberSpec.Name.Equals("ref")) FireDisplayNameChanged((string)oldValue);
            // The message comes last, after all changes are done.
            if (isSyncMsgNeeded) ShowSElPropsSyncMsg();
            
            return aNotSpecError;
        }
        //---------------------------------------------------------------------
        protected override void OnCompAdded_CompColl(object sender, CompCollChangedEventArgs e)
		{   
            // Adding an inline type child overrides "ref" and "type", so both are cleared; any
            // other child, such as an annotation, leaves them as they are.
            bool isSyncMsgNeeded = false;
            
            Project aProject = getProject();
            // Only the first type definition child triggers this, because GetInlineTypeIndex finds
            // the first simple or complex type child; adding a second one clears nothing.
            if (aProject!=null && aProject.MementoHolder.Enabled
                && GetInlineTypeIndex() == L_Components.IndexOf(e.Component))
            {
                string aRef = getXmlAttributeValue("ref");
                string aType = getXmlAttributeValue("type");
                
                if (aRef != null && aRef.Length>0)
                {   setXmlAttributeValue("ref", null);
                    isSyncMsgNeeded = true;
                }
            
                if (aType != null && aType.Length>0)
                {   setXmlAttributeValue("type", null);
                    isSyncMsgNeeded = true;
                }
            }
            
            if (isSyncMsgNeeded) ShowSElPropsSyncMsg();
            // The base handler runs after the clearing and the message.
            base.OnCompAdded_CompColl(sender, e);
		}
        //---------------------------------------------------------------------
        public System.Xml.XmlQualifiedName RefName
        {
            get
            {
                // Stays empty when ref is missing or empty.
                XmlQualifiedName aName = XmlQualifiedName.Empty;

                string xRef = getXmlAttributeValue("ref");
                if (xRef != null && xRef.Length>0)
                {
                    // Splits at the first colon and stores the prefix text as the Namespace of the
                    // result. For example, "xs:string" gives Name "string" and Namespace "xs", and
                    // a ref without a colon gets an empty Namespace.
                    int aPos=xRef.IndexOf(':');
                    if (aPos >=0)
                    {
                        string aPrefix = xRef.Substring(0, aPos);
                        string aLocalName = xRef.Substring(aPos+1);

                        aName = new XmlQualifiedName(aLocalName, aPrefix);
                    }
                    else
                    {
                        aName = new XmlQualifiedName(xRef);
                    }
                }
                
                return aName;
            }
        }
        //---------------------------------------------------------------------
        private int GetInlineTypeIndex()
        {
            // Returns the index of the first child that is a simple or complex type definition, or
            // -1 when there is none.
            for (int i = 0; i < L_Components.Count; i++)
            {
                GenSchemaCmp aGenSchemaComponent = L_Components[i] as GenSchemaCmp;
                if (aGenSchemaComponent != null
                    && (aGenSchemaComponent.SchemaComponentType == SchemaCmpType.SimpleType
                        || aGenSchemaComponent.SchemaComponentType == SchemaCmpType.ComplexType)) return i;
            }
            return -1;
        }
        //---------------------------------------------------------------------
        private void ShowSElPropsSyncMsg()
        {
            // Shown only while the project handler's flag is set; when the dialog reports
            // UserReqState true, the flag is cleared and later sync messages are skipped.
            if (ProjHandler.Inst.ShowSElPropsSyncMsg)
            {
                CXDialogResult aMsgDialogResult = CXMessageBox.ShowMessage(CXIconType.None
                    , CXResMan.RM.GetString("msgDlgSElPropsSyncMnTxt")
                    , CXResMan.RM.GetString("msgDlgSElPropsSyncExTxt")
                    , CXMessageType.Close
                    , true
                    , null
                    , new CXHelpAttribute("hdlgSElPropsSync"));

                ProjHandler.Inst.ShowSElPropsSyncMsg = !aMsgDialogResult.UserReqState;
            }
        }
      
    }
}
