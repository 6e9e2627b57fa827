/*
 * Keeps one integer extent per row, in order, and converts between indexes and positions.
 * getPosition walks the running sum of extents to find which index covers a coordinate, while
 * getTotalExtension and getMaxExtension aggregate the extents. The caller can add a fixed
 * correction to each entry. Several mutators silently ignore indexes past the end instead of
 * throwing.
 */
using System;
using System.Collections;

namespace Valrozo.CYREZA.Ctls.Table.UI
{
	public class CXExtensionList
	{
		private ArrayList eList;
		
		public CXExtensionList()
		{
			eList = new ArrayList ();
		}
		public CXExtensionList(int aRowCount, int anExtension)
		{
			Init (aRowCount, anExtension);
		}
		public void clear ()
		{
			eList.Clear ();
		}

		/// <summary>
		/// Replaces the list with aRowCount copies of anExtension; the two-argument constructor
		/// relies on this call to create the list.
		/// </summary>
		public void Init (int aRowCount, int anExtension)
		{
			eList = new ArrayList (aRowCount);
			for (int i=0; i<aRowCount; i++) eList.Add (anExtension);
		}
		
		/// <summary>
		/// Only the upper bound is checked: an index at or past the end yields -1.
		/// </summary>
		public int getExtension (int anIndex)
		{
			if (anIndex < eList.Count) return (int) eList [anIndex];
			else return -1;
		}
		public void setExtension (int anIndex, int anExtension)
		{
			if (anIndex < eList.Count) eList [anIndex] = anExtension;
		}
		public void insertExtension (int anIndex, int anExtension)
		{
			if (anIndex <= eList.Count) eList.Insert (anIndex, anExtension);
		}

		/// <summary>
		/// Inserts aCount copies at the same index; since they are all equal, the result is a run
		/// of aCount values starting at aStartIndex.
		/// </summary>
		public void insertExtensionRange (int aStartIndex, int aCount, int anExtension)
		{
			if (aStartIndex >= 0 && aStartIndex <= eList.Count)
			{
				for (int i=0; i<aCount; i++) eList.Insert (aStartIndex, anExtension);
			}
		}
		
		public void appendExtension (int anExtension)
		{
			insertExtension (eList.Count, anExtension);
		}
		public void removeExtension (int anIndex)
		{
			eList.RemoveAt (anIndex);
		}
		public void removeExtensionFrom (int anIndex)
		{
			if (anIndex < eList.Count) eList.RemoveRange (anIndex, eList.Count - anIndex);
		}

		/// <summary>
		/// Removes up to aCount entries at aStartIndex and stops early when the list runs short.
		/// </summary>
		public void removeExtensionRange (int aStartIndex, int aCount)
		{
			if (aStartIndex >= 0 && aStartIndex < eList.Count)
			{
				for (int i=0; i<aCount; i++ )
					if (aStartIndex < eList.Count) eList.RemoveAt (aStartIndex);
			}
		}

		/// <summary>
		/// The sum of all extents plus one correction per entry; e.g. extents 20 and 30 with
		/// anExtCorr 1 give 52.
		/// </summary>
		public int getTotalExtension (int anExtCorr)
		{
			int answer=0;
			foreach (int ext in eList) answer += ext;
			answer += eList.Count * anExtCorr;
			return answer;
		}

		/// <summary>
		/// Maximum over the inclusive range. An invalid range gives 0, and because retVal starts at
		/// 0 the result never drops below 0.
		/// </summary>
		public int getMaxExtension (int aStartIndex, int anEndIndex)
		{
			int retVal = 0;
			
			if (aStartIndex >= 0 && anEndIndex < eList.Count
				&& aStartIndex <= anEndIndex)
			{
				for (int i=aStartIndex; i<=anEndIndex; i++) retVal = Math.Max (retVal, (int) eList [i]);
			}
			return retVal;
		}
		
		/// <summary>
		/// Returns the index whose span contains aPosition, counting from aStartCorr. E.g. with
		/// extents 20 and 30, start 5 and correction 1, the spans end at 26 and 57, so position 30
		/// maps to 1 and 60 to -1. Negative positions also give -1.
		/// </summary>
		public int getPosition (int aPosition, int aStartCorr, int anExtCorr)
		{
			if (aPosition >= 0)
			{
				int ext=aStartCorr;
				for (int i=0; i<eList.Count; i++)
				{
					ext = ext + (int) eList [i] + anExtCorr;
					if (aPosition < ext) return i;
				}
			}
            return -1;
		}
	}
}
