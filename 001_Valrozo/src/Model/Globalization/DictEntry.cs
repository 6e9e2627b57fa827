/*
 * Represents one entry of a globalization dictionary, with its id in the "id" attribute and its
 * text as the node's value. Entries sit under a GlobDictFile, through which they reach the
 * Globalizer. Every property change is reported to it as an id or value change, and an id change
 * in the base dictionary also renames the translation id while undo recording is enabled. Deep
 * copies remember the culture of the dictionary they were copied from.
 */
using System;
using System.Xml;

using Valrozo.Main;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Globalization;
using Valrozo.CYREZA.Undo;
using Valrozo.TypeLib;
using Valrozo.TypeLib.XML;
using Valrozo.TypeLib.XML.Format;

namespace Valrozo.Model.Globalization
{
    public class DictEntry:
            Model.Component,
            ICXDictEntry
    {
        /// <summary>
        /// Set only on deep copies; for other entries it stays null.
        /// </summary>
        private string m_assignedCultureName;

        public DictEntry(XmlNode anXmlNode, XMLSchema aSchema, XMLTypeDict aTypeDict, bool isDeepCopy):
            base(anXmlNode, aSchema, aTypeDict, isDeepCopy)
        {
        }
        public DictEntry(System.Xml.Schema.XmlSchemaElement anXmlSchemaElement, XMLSchema aSchema, XmlDocument aTargetXmlDocument)
            :base(anXmlSchemaElement, aSchema, aTargetXmlDocument)
        {
        }
        //----------------------------------------------------------------------
        public override void L_Dispose()
        {   if (!L_IsDisposed)
            {
                base.L_Dispose();
            }
        }
        //---------------------------------------------------------------------
        public string ID
        {
            get
            {   return getXmlAttributeValue("id");
            }
            // Writes only when the id differs, so assigning the same id again leaves the XML
            // untouched.
            set
            {   if (ID != value) setXmlAttributeValue("id", value);
            }
        }
        //---------------------------------------------------------------------
        public string Value
        {
            get
            {   return getXmlValue();
            }
            set
            {   setXmlValue(value);
            }
        }
        //---------------------------------------------------------------------
        internal string AssignedCultureName
        {   get
            {   return m_assignedCultureName;
            }
        }
        //---------------------------------------------------------------------
        internal GlobDictFile DictFile
        {
            // Null when there is no parent or the parent is not a GlobDictFile, which also makes
            // GetGlobalizer return null.
            get
            {   return Parent as GlobDictFile;
            }
        }
        //---------------------------------------------------------------------
        internal override Model.Component GetDeepCopy()
        {
            Model.Component aDeepCopyOfThis = base.GetDeepCopy();

            // The base copy is extended only when it is a DictEntry. The culture comes from the
            // current dictionary file, or is passed on from this entry when it has none, so a copy
            // of a detached copy keeps it.
            DictEntry aThisDeepCopy = aDeepCopyOfThis as DictEntry;
            if (aThisDeepCopy != null)
            {   if (DictFile != null) aThisDeepCopy.m_assignedCultureName = DictFile.CultureName;
                else aThisDeepCopy.m_assignedCultureName = m_assignedCultureName;
            }

            return aDeepCopyOfThis;
        }
        //---------------------------------------------------------------------
		private ICXTranslator GetTranslator(Model.Component aCmp)
		{   ICXTranslator aTranslator = aCmp as ICXTranslator;
			
			// Walks up the parent chain until a component implements ICXTranslator; the result is
			// null when none does.
			if (aTranslator == null && aCmp.Parent != null) aTranslator = GetTranslator(aCmp.Parent);
			
			return aTranslator;
		}
        //---------------------------------------------------------------------
        private Globalizer GetGlobalizer()
        {   GlobDictFile aDictFile = DictFile;
            if (aDictFile != null) return aDictFile.GetGlobalizer(aDictFile);
            else return null;
        }

        //---------------------------------------------------------------------
		protected override bool PropertyChanged(GenMemberSpec aMemberSpec, object oldValue, object newValue, ICXMemento aMemento)
        {
            // Base handling runs first and its result is returned unchanged; the globalizer
            // notification below does not affect it.
            bool noException=base.PropertyChanged(aMemberSpec, oldValue, newValue, aMemento);

            Globalizer aGlobalizer = GetGlobalizer();
            if (aGlobalizer != null)
            {   CXDictEntryValueChangedEventArgs.ChangeType aChangeType = CXDictEntryValueChangedEventArgs.ChangeType.ID;

                // Only an XMLElementSpec named "entry" counts as a value change; every other
                // member, including the id attribute, is reported as an ID change.
                if (aMemberSpec is XMLElementSpec && aMemberSpec.Name.Equals("entry"))
                {   aChangeType = CXDictEntryValueChangedEventArgs.ChangeType.Value;
                }
                else
                {   Project aProject = getProject();
                    // The translation id is renamed from the old id only while the memento holder
                    // is enabled, and only when this entry belongs to the globalizer's base
                    // dictionary.
                    if (aProject!= null && aProject.MementoHolder.Enabled)
                    {   if (aGlobalizer.BaseDictionary == DictFile) aGlobalizer.ChangeTranslationID(this, (string)oldValue);
                    }
                }

                // oldValue is cast to string for both the rename and the event, so it must be a
                // string or null.
                CXDictEntryValueChangedEventArgs aDictEntryValueChangedEventArgs = new CXDictEntryValueChangedEventArgs(this, aChangeType, (string)oldValue);
                aGlobalizer.FireEntryValueChanged(aDictEntryValueChangedEventArgs);
            }

            return noException;
        }
    }
}
