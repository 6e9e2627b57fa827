/*
 * Base description of a member whose virtual members return neutral defaults for subclasses to
 * override: an empty Name, no base type, null values, defaults and conversions, and SetValue
 * reporting true. It keeps a display name, a display category and their IDs. Subclasses fill the
 * IDs and flags through the protected setters. The display getters fall back to Name and to a
 * shared category text that the first constructor call loads from resources. ResetValue simply
 * writes null through SetValue. L_Dispose clears the strings once and marks the instance disposed.
 */
using System;
using System.Text;
using System.Xml.Schema;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Ctls;
using Valrozo.CYREZA.Globalization;
using Valrozo.CYREZA.Help;
using Valrozo.Main;
using Valrozo.Exc;
using Valrozo.Model;
using Valrozo.Model.Exc;

namespace Valrozo.TypeLib{
    // =============================================================
    // Base class
    // -------------------------------------------------------------
    public class GenMemberSpec {
        // ----------------------------------------------
        private static String STN_CATEGORY_DISPLAYNAME = null;
        // ----------------------------------------------
        private bool m_disposed;
        private String m_displayName;
        private String m_nameID;
        private String m_displayCategory;
        private String m_categoryID;
        /// <summary>
        /// These flags are changed only through the protected setters setL_Internal and
        /// setMultiEdit.
        /// </summary>
        private bool m_internal;
        private bool m_multiEdit;

        // -------------------------------------------------------------
        public GenMemberSpec() {
            // The shared fallback category text is fetched from the resources only while it is
            // still null, so the first instance loads it and later instances reuse it.
            if (STN_CATEGORY_DISPLAYNAME == null)
                STN_CATEGORY_DISPLAYNAME = Valrozo.CYREZA.CXResMan.RM.GetString("moCSAttCatDispName");
            m_disposed = false;
            m_displayName = null;
            m_nameID = null;
            m_displayCategory = null;
            m_categoryID = null;
            m_internal = false;
            // Multi-edit is on by default; only setMultiEdit(false) turns it off.
            m_multiEdit = true;
        }

        // -------------------------------------------------------------
        protected bool L_IsDisposed { get { return m_disposed; } }

        /// <summary>
        /// Clears the name and category strings once; later calls do nothing because m_disposed is
        /// set. The m_internal and m_multiEdit flags keep their values.
        /// </summary>
        internal virtual void L_Dispose() {
            if (!L_IsDisposed) {
                m_displayName = null;
                m_nameID = null;
                m_displayCategory = null;
                m_categoryID = null;
                m_disposed = true;
            }
        }
        // -------------------------------------------------------------
        public static String RemoveSortPrefix(String aValue) {
            String tmpValStr = aValue;
            // Strips a two-character sort prefix that is followed by ';' at index 2. For example,
            // "01;Size" becomes "Size". Null, strings of length 3 or less such as "01;", and
            // strings without ';' at index 2 come back unchanged.
            if (tmpValStr != null && tmpValStr.Length > 3 && tmpValStr[2] == ';') {
                tmpValStr = tmpValStr.Substring(3);
            }
            return tmpValStr;
        }

        // -------------------------------------------------------------
        public virtual String Name { get { return ""; } }

        // -------------------------------------------------------------
        public virtual String ClearedDisplayName { get { return this.DisplayName; } }

        // -------------------------------------------------------------
        public virtual bool IsReadOnly { get { return false; } }
        
        // -------------------------------------------------------------
        public virtual Type BaseType { get { return null; } }
        
        // -------------------------------------------------------------
        public virtual object GetValue(object obj) { return null; }

        // -------------------------------------------------------------
        public virtual bool SetValue(object obj, object aValue) { return true; }
        
        // -------------------------------------------------------------
        /// <summary>
        /// True if the membertype knows a default value.
        /// </summary>
        public virtual bool HasDefaultValue { get { return false; } }

        // -------------------------------------------------------------
        public virtual object GetDefaultNetValue() { return null; }

        // -------------------------------------------------------------
        public virtual String GetDefaultSchemaValueString() { return null; }

        // -------------------------------------------------------------
        public virtual void ResetValue(Object obj) { this.SetValue(obj, null); }

        // -------------------------------------------------------------
        public String DisplayName {
            // A null or empty display name falls back to Name, so assigning null or "" restores
            // the default; in this base class that default is "".
            get { 
                if (!String.IsNullOrEmpty(m_displayName)) {
                    return m_displayName;
                }
                return Name;
            }
            set { m_displayName = value; }
        }
        // -------------------------------------------------------------
        public String NameID { get { return m_nameID; } }

        // -------------------------------------------------------------
        public String DisplayCategory {
            get { 
                // An unset or empty category shows the shared resource text loaded by the
                // constructor.
                if (m_displayCategory == null || m_displayCategory.Length == 0)
                    return STN_CATEGORY_DISPLAYNAME;
                return m_displayCategory; 
            }
            set { m_displayCategory = value; }
        }
        // -------------------------------------------------------------
        public String CategoryID { get { return m_categoryID; } }

        // -------------------------------------------------------------
        public bool L_Internal { get { return this.m_internal; } } 

        // -------------------------------------------------------------
        public bool MultiEdit { get { return this.m_multiEdit; } }

        // -------------------------------------------------------------
        public virtual XmlSchemaObject XMLSchemaObject { get { return null; } }

        //-----------------------------------------------
        public virtual object ConvertSchemaValueStringToNetValue(String aStringVal) {
            // All four conversions return null here; XMLMemberSpec overrides them with
            // schema-based conversions.
            return null;
        }
        //-----------------------------------------------
        public virtual String ConvertNetValueToSchemaValueString(object anObject) {
            return null;
        }
        //-----------------------------------------------
        public virtual String ConvertSchemaValueStringToUIString(String aSchemaStringVal) {
            return null;
        }
        //-----------------------------------------------
        public virtual String ConvertNetValueToUIString(object anObject) {
            return null;
        }
        // -------------------------------------------------------------
        internal virtual bool IsSimilarMemberSpec(GenMemberSpec aGenMemSpec) {
            // Specs match only by equal, non-empty names, so two specs that are both named "" are
            // never similar; a null argument gives false.
            if (aGenMemSpec != null && !String.IsNullOrEmpty(aGenMemSpec.Name) && !String.IsNullOrEmpty(this.Name)) {
                return this.Name.Equals(aGenMemSpec.Name);
            }
           return false;
        }
        // -------------------------------------------------------------
        protected void setNameID(String aNameID) { m_nameID = aNameID; }
        // -------------------------------------------------------------
        protected void setCategoryID(String aCategoryID) {
            m_categoryID = aCategoryID; 
        }
        // -------------------------------------------------------------
        protected void setL_Internal(bool aVal) { m_internal = aVal; }

        // -------------------------------------------------------------
        protected void setMultiEdit(bool aBool) { m_multiEdit = aBool; }
    }
}
