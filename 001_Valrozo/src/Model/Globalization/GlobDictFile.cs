/*
 * Project unit holding a translation dictionary whose components are dictionary entries, kept in
 * step with the Globalizer found by walking up the parent chain. Its culture is derived from the
 * folder in the dataPath attribute and is recomputed when that property changes; a change also
 * reports the new path to the Globalizer. BaseInit attaches collection handlers, from the XML-node
 * constructor and from InitCompFromScratch, and L_Dispose removes them. These handlers give
 * entries added to the base dictionary unique IDs, pass removals from a culture-less dictionary on
 * to the Globalizer, and refresh translation IDs and application windows after every add or
 * remove.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Globalization;

using Valrozo.Main;
using Valrozo.Model;
using Valrozo.Model.Globalization;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Globalization;
using Valrozo.TypeLib;
using Valrozo.TypeLib.XML;

namespace Valrozo.Model.Globalization {
	public class GlobDictFile : UnitFile{
		private CultureInfo m_cultureInfo;
	
		public GlobDictFile(XmlNode anXmlNode, XMLSchema aSchema, XMLTypeDict aTypeDict, bool isDeepCopy)
			 : base(anXmlNode, aSchema, aTypeDict, isDeepCopy){
			this.InitFromXmlNode(isDeepCopy);
		}
		public GlobDictFile(XmlSchemaElement anXmlSchemaElement, XMLSchema aSchema, XmlDocument aTargetXmlDocument) : base(anXmlSchemaElement, aSchema, aTargetXmlDocument) {}
		public override void L_Dispose() {
			if(!L_IsDisposed) {
				this.L_Components.ComponentBeforeAddEvent -= OnComponentBeforeAdd_L_Components;
				this.L_Components.ComponentAddedEvent -= OnComponentAdded_L_Components;
				this.L_Components.ComponentBeforeRemoveEvent -= OnComponentBeforeRemove_L_Components;
				this.L_Components.ComponentRemovedEvent -= OnComponentRemoved_L_Components;
				base.L_Dispose();
			}
		}

		private void InitFromXmlNode(bool isDeepCopy){
			this.BaseInit();
		}
		private void BaseInit(){
			this.L_Components.ComponentBeforeAddEvent += OnComponentBeforeAdd_L_Components;
			this.L_Components.ComponentAddedEvent += OnComponentAdded_L_Components;
			this.L_Components.ComponentBeforeRemoveEvent += OnComponentBeforeRemove_L_Components;
			this.L_Components.ComponentRemovedEvent += OnComponentRemoved_L_Components;
			this.SetCultureInfo();
		}

		protected override void InitInnerSchema(){}
		protected override void InitCompFromScratch() {
			base.InitCompFromScratch();
			BaseInit();
		}

		protected override void FillNewXmlDocument(XmlDocument anXDoc){
			// A new file starts as an empty "dict" root element in the translator's dictionary
			// namespace.
			XmlElement root = anXDoc.CreateElement(null, "dict", CXTranslator.CYREZA_CXGLOBALDICTNAMESPACE);
			anXDoc.AppendChild(root);
		}

		public CultureInfo Culture{get{return m_cultureInfo;}}
		public string CultureName{get{return (this.m_cultureInfo == null ? null : this.m_cultureInfo.Name);}}
		public string CultureFullName{get{return (this.m_cultureInfo == null ? null : this.m_cultureInfo.DisplayName);}}


		internal DictEntry GetDictEntry(string aTranslID){
			// Linear scan that returns the first entry with an equal ID, or null. A null ID
			// matches only a null argument.
			DictEntry retVal = null;
			foreach(DictEntry dictEntry in this.L_Components)
				if((dictEntry.ID == null && aTranslID == null) || (dictEntry.ID != null && dictEntry.ID.Equals(aTranslID))){
					retVal = dictEntry;
					break;
				}
			return retVal;
		}
		internal string GetNextFreeTranslID(string aTranslID){
			// A null or empty ID becomes "id". A taken ID gets "_1" to "_99" appended, and the
			// first free one wins; e.g. with "label" and "label_1" taken, the result is "label_2".
			// If all 99 are taken, the current tick count is appended to "label_" instead.
			string retVal = aTranslID;
			if(retVal == null || retVal.Length == 0)
				retVal = "id";
			if(GetDictEntry(retVal) != null){
				bool found = false;
				retVal += "_";
				for(int i = 1; i < 100; i++){
					string testId = retVal + i.ToString();
					if(GetDictEntry(testId) == null){
						retVal = testId;
						found = true;
						break;
					}
				}
				if(!found)
					retVal += DateTime.Now.Ticks.ToString();
			}
			return retVal;
		}
		////////////////////////////////////////////////////////////////////////////////
		// ProjectUnit overrides
		////////////////////////////////////////////////////////////////////////////////
		protected override string StnFullFileName { get { return Path.Combine("lang", CXTranslator.CyrezaFullFileName); } }
		internal override XMLSchema InnerSchema { get { return ProjHandler.Inst.SchemaForGlobDict; } }
		protected override ProjectUnit GetProjectUnitCopy(XmlNode anXmlNode) {
			GlobDictFile retVal = new GlobDictFile(anXmlNode, this.XMLSchema, this.TypeDict, true);
			return retVal;
		}
		internal Globalizer GetGlobalizer(Component aCmp){
			// Returns the nearest Globalizer, starting with the component itself and walking up
			// through its parents, or null if there is none.
			Globalizer retVal = aCmp as Globalizer;
			if(retVal == null && aCmp.Parent != null)
				retVal = GetGlobalizer(aCmp.Parent);
			return retVal;
		}

		private void SetCultureInfo(){
			CultureInfo newCultureInfo = null;
			string myFilePath = this.getXmlAttributeValue("dataPath");
			// A culture is set only when the path ends in DICT_NAME and its folder is not "lang"
			// but sits directly under "lang". For example, .../lang/de-DE/<dict> gives de-DE,
			// while .../lang/<dict> gives none.
			if(myFilePath.EndsWith(CXTranslator.DICT_NAME)){
				try{
					FileInfo myFileInfo = new FileInfo(myFilePath);
					string cultName = null;
					if(!myFileInfo.Directory.Name.Equals("lang") && myFileInfo.Directory.Parent.Name.Equals("lang"))
						cultName = myFileInfo.Directory.Name;
					if(cultName != null && cultName.Length > 0)
						newCultureInfo = new CultureInfo(cultName);
				}
				catch(Exception ex){
					// Any failure here, such as an unknown culture name or a missing parent
					// folder, is swallowed and leaves the culture null.
					CXWAUtil.L_Ignore(ex);
				}
			}
			this.m_cultureInfo = newCultureInfo;
		}
		protected override bool PropertyChanged(GenMemberSpec aMemberSpec, Object oldValue, Object newValue, Valrozo.CYREZA.Undo.ICXMemento aMemento) {
			bool retVal = base.PropertyChanged (aMemberSpec, oldValue, newValue, aMemento);
			// Acts only when the base class reports that the property change took effect.
			if(retVal) {
				if(aMemberSpec.Name.Equals("dataPath")) {
					SetCultureInfo();
					Globalizer myGlobalizer = this.GetGlobalizer(this);
					if(myGlobalizer != null)
						myGlobalizer.NewPathForDictFile(this, (string) newValue, (string) oldValue);
				}
			}
			return retVal;
		}

		private void OnComponentBeforeAdd_L_Components(object sender, CompCollChangedEventArgs e){
			Project project = this.getProject();
			// IDs are rewritten only while the project's MementoHolder is enabled.
			if(project != null && project.MementoHolder.Enabled){
				ICXDictEntry newDictEntry = e.Component as ICXDictEntry;
				if(newDictEntry != null){
					string myNewTranslID = newDictEntry.ID;
					Globalizer myGlobalizer = this.GetGlobalizer(this);
					// Only the Globalizer's base dictionary makes incoming IDs unique; other
					// dictionaries keep the ID unchanged.
					if(myGlobalizer != null && this == myGlobalizer.BaseDictionary)
						myNewTranslID = GetNextFreeTranslID(newDictEntry.ID);
					newDictEntry.ID = myNewTranslID;
				}
			}
		}
		private void OnComponentAdded_L_Components(object sender, CompCollChangedEventArgs e){
			ICXDictEntry newDictEntry = e.Component as ICXDictEntry;
			if(newDictEntry != null){
				Globalizer myGlobalizer = this.GetGlobalizer(this);
				if(myGlobalizer != null){
					myGlobalizer.RefreshTranslationID(newDictEntry, null);
					myGlobalizer.InvalidateAppWins();
				}
			}
		}
		private void OnComponentBeforeRemove_L_Components(object sender, CompCollChangedEventArgs e) {
			// Only a dictionary without a culture asks the Globalizer to remove the entry's ID
			// from the translation dictionaries.
			if(this.Culture == null) {
				Project project = this.getProject();
				if(project != null && project.MementoHolder.Enabled) {
					ICXDictEntry dictEntry = e.Component as ICXDictEntry;
					if(dictEntry != null) {
						Globalizer myGlobalizer = this.GetGlobalizer(this);
						if(myGlobalizer != null)
							myGlobalizer.RemoveFromTranslationDicts(dictEntry.ID);
					}
				}
			}
		}
		private void OnComponentRemoved_L_Components(object sender, CompCollChangedEventArgs e){
			ICXDictEntry removedDictEntry = e.Component as ICXDictEntry;
			if(removedDictEntry != null){
				Globalizer myGlobalizer = this.GetGlobalizer(this);
				if(myGlobalizer != null){
					myGlobalizer.RefreshTranslationID(null, removedDictEntry.ID);
					myGlobalizer.InvalidateAppWins();
				}
			}
		}
	}
}
