/*
 * Holds a list of clipboard elements, one CmpClipListElement per component of a component
 * collection. The list can be deep-copied, summarised for display, disposed element by element and
 * checked against a schema change. When that change is applied for real, the affected elements are
 * removed and disposed; otherwise they are only reported.
 */
using System.Text;
using System.Collections;
using Valrozo.Model;
using Valrozo.TypeLib.XML;

namespace Valrozo.Basics.ClipBoardUtils {
	////////
	// Class CmpClipList
	//
	public class CmpClipList: I_ClipBoardItem {
		/// <summary>
		/// Holds only CmpClipListElement items, and every loop in the class casts its entries to
		/// that type.
		/// </summary>
		private ArrayList m_cmpList;


		////////
		// Constuctors
		//
		public CmpClipList() {
			m_cmpList= new ArrayList();
		}//CmpClipList()
		
		
		public CmpClipList( ComponentCollection aCmpColl) {
			m_cmpList= new ArrayList();
			InitWith( aCmpColl);
		}//CmpClipList( ComponentCollection)
		

		////
		// InitWith
		//
		private void InitWith( ComponentCollection aCmpColl) {
			foreach( Component aCmp in aCmpColl) m_cmpList.Add( new CmpClipListElement( aCmp));
		}//InitWith
		

		////
		// ClipElements
		//
		internal ArrayList ClipElements { get { return m_cmpList;}}
			
		
		////
		// Dispose
		//
		public void L_Dispose() {
			// After disposal the list field is null, so no other member may be called on this
			// instance.
			foreach( CmpClipListElement aClpEl in m_cmpList) aClpEl.L_Dispose();
			m_cmpList.Clear();
			m_cmpList=null;
		}//Dispose
	
	
	
		////
		// GetShortDescription
		//
		public string GetShortDescription() {
			StringBuilder aSB= new StringBuilder();
			
			int idx=0;
			// Lists at most ten descriptions, each after a leading newline; an eleventh element
			// adds a final "..." line instead. With exactly ten elements no "..." is written, and
			// an empty list gives an empty string.
			foreach (CmpClipListElement aCmpEl in m_cmpList) {
				if (idx<10) {
					aSB.Append( '\n');
					aSB.Append( aCmpEl.GetShortDescription());
					idx++;
				}
				else {
					aSB.Append( '\n');
					aSB.Append("...");
					break; //foreach
				}
			}
			return aSB.ToString();
		}//GetShortDescription
		
	
		////
		// GetDeepCopy
		//
		public I_ClipBoardItem GetDeepCopy() {
			CmpClipList newClpLst= new CmpClipList();
			foreach( CmpClipListElement aCmpEl in m_cmpList) newClpLst.Add( ((CmpClipListElement)aCmpEl.GetDeepCopy()));
			return newClpLst;
		}//GetDeepCopy
		
		
		////
		// Add
		//
		public  void Add( CmpClipListElement tEl) {
			m_cmpList.Add( tEl);
		}//Add
		
		
		
		////
		// ConnectClpListToSchema
		//
		internal ArrayList ConnectClpListToSchema( XMLSchema anOldXMLSchema, XMLSchema aNewXMLSchema, bool isRealConnect) {
			ArrayList affectedClpList= new ArrayList();
			bool isAffected;
			
			foreach ( CmpClipListElement aClpEl in m_cmpList) {
				isAffected=aClpEl.IsAffectedBySchemaChange(anOldXMLSchema,aNewXMLSchema,isRealConnect);
				if (isAffected) affectedClpList.Add(aClpEl);
			}
			
			// Removal happens in a second loop because an ArrayList cannot be changed while
			// foreach walks it. After a real connect the returned list is empty, so callers get
			// elements back only for a trial run.
			if (isRealConnect) {
				foreach (CmpClipListElement aCLpEl in affectedClpList) {
					m_cmpList.Remove( aCLpEl);
					aCLpEl.L_Dispose();
				}
				
				affectedClpList.Clear();
			}
			
			return affectedClpList;
		}//ConnectClpListToSchema
		
	
	}//CmpClipList
}
