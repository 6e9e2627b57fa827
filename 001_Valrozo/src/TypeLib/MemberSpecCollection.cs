/*
 * Holds an ordered list of GenMemberSpec objects with lookup by instance, by name and by
 * similarity, and sorting by category or by name. Merge builds the members common to several
 * collections: the first merge adds every member, and each later merge keeps only MultiEdit
 * members that the incoming collection holds or has a similar member for. Clear empties the list
 * and starts a new merge sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Valrozo.TypeLib {
	public class MemberSpecCollection: IEnumerable {
		private ArrayList m_members;
		/// <summary>
		/// True until the first Merge after construction or Clear.
		/// </summary>
		private bool m_nextCollIsFirstMergeColl;
		public MemberSpecCollection()
		{
			m_nextCollIsFirstMergeColl=true;
			m_members = new ArrayList();
		}
        internal void L_Dispose()
        {
            // Disposes every member and drops the list, so the collection cannot be used
            // afterwards.
            if (m_members != null)
            {
                foreach (GenMemberSpec ms in m_members)
                    ms.L_Dispose();
                m_members.Clear();
                m_members = null;
            }
        }
		public IEnumerator GetEnumerator() {
			return m_members.GetEnumerator();
		}
		public int Count {
			get {return m_members.Count;}
		}
		public GenMemberSpec this[int anIndex] {
			get {return (GenMemberSpec) m_members[anIndex];}
		}
		public int IndexOf(GenMemberSpec aMemSpec) {
			return m_members.IndexOf(aMemSpec);
		}
		public void Add(GenMemberSpec aMemSpec) {
			m_members.Add(aMemSpec);
		}
		public void Add(MemberSpecCollection aMemSpecColl) {
			foreach (GenMemberSpec ms in aMemSpecColl) {
				Add(ms);
			}
		}
		public void Remove(GenMemberSpec aMemSpec) {
			m_members.Remove(aMemSpec);
		}
		public void Clear() {
			m_members.Clear();
			m_nextCollIsFirstMergeColl=true;
		}
		public bool Contains(GenMemberSpec aMemSpec) {
			return m_members.Contains(aMemSpec);
		}
		public bool ContainsSimilarMember(GenMemberSpec aMemSpec) {
			foreach (GenMemberSpec ms in this) {
				if (ms.IsSimilarMemberSpec(aMemSpec)) {
					return true;
				}
			}
			return false;
		}
		public bool Contains(string aName) {
			// Matches by exact, case-sensitive name through GetMember.
			return GetMember(aName) != null;
		}
		public GenMemberSpec GetMember(string aName) {
			for (int rIndex=0;rIndex<m_members.Count;rIndex++) {
				GenMemberSpec ms = m_members[rIndex] as GenMemberSpec;
				if (ms != null && ms.Name.Equals(aName)) {
					return ms;
				}
			}
			return null;
		}
        public MemberSpecCollection GetFlatCopy()
        {
            // The new collection shares the same member objects, and its merge sequence starts
            // fresh.
            MemberSpecCollection result = new MemberSpecCollection();
            foreach (GenMemberSpec ms in this)
                result.Add(ms);
            return result;
        }
		public void Merge(MemberSpecCollection aColl) {
			// The first merge appends to whatever is already held without checking for duplicates
			// or MultiEdit.
			if (m_nextCollIsFirstMergeColl) {
				foreach (Object o in aColl) {
					GenMemberSpec ms = (GenMemberSpec)o;
					this.Add(ms);
				}
				m_nextCollIsFirstMergeColl=false;
			}
			else {
				// Removals are collected first because removing from the ArrayList while
				// enumerating it would throw. Example: holding {A, B, C}, merging {B', C} with B'
				// similar to B keeps B and C if both are MultiEdit and drops A.
				List<GenMemberSpec> toRemove = new List<GenMemberSpec>();
				foreach (Object o in this) {
					GenMemberSpec ms = (GenMemberSpec)o;
					if (!ms.MultiEdit || (!aColl.Contains(ms) && !aColl.ContainsSimilarMember(ms))) {
						toRemove.Add(ms);
					}
				}
				foreach(GenMemberSpec ms in toRemove){
					this.Remove(ms);
				}
                toRemove.Clear();
			}
		}
		public void Sort(SortOrder aSOrder) {
			// Any order other than Category sorts by ClearedDisplayName.
			if(aSOrder==SortOrder.Category) m_members.Sort(new PropCatComparer());
			else m_members.Sort(new PropNameComparer());
		}

		private class PropCatComparer : IComparer {
			public PropCatComparer() {}
			public int Compare(object a, object b) {
				GenMemberSpec o1 = (GenMemberSpec) a;
				GenMemberSpec o2 = (GenMemberSpec) b;
				// Sorts by category, and by display name within the same category.
				if(o1.DisplayCategory.Equals(o2.DisplayCategory)) return o1.DisplayName.CompareTo(o2.DisplayName);
				else return o1.DisplayCategory.CompareTo(o2.DisplayCategory);
			}
		}
		private class PropNameComparer : IComparer {
			public PropNameComparer() {}
			public int Compare(object a, object b) {
				string o1 = ((GenMemberSpec) a).ClearedDisplayName;
				string o2 = ((GenMemberSpec) b).ClearedDisplayName;
				return o1.CompareTo(o2);
			}
		}
	}
}
