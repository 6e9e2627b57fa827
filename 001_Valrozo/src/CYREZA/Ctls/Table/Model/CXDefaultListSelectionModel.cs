/*
 * Tracks which indices of a list are selected, using one bit per index plus cached lowest and
 * highest selected indices, an anchor and a lead. Public edits record anchor and lead through
 * ResetLeadAnchValues, then let ChangeRange set and clear bits through SetValue and UnsetValue.
 * Each bit change widens a pending dirty span, and one ListSelectionChangedEvent reports and
 * resets that span. While IsInProgress is true, dirty spans also build up an altered span, which
 * is sent as one event when the flag changes. CXPermittedListSelectionModel moves every anchor,
 * lead and range onto a fixed list of allowed indices.
 */
using System;
using System.Collections;

namespace Valrozo.CYREZA.Ctls.Table.Model {
	public class CXDefaultListSelectionModel : ICXListSelectionModel {

    public CXDefaultListSelectionModel()
		{
			InitVars();
			
			m_values = new BitArray(0);
			m_selectionMode = CXListSelectionMode.Single;
			m_inProgress = false;
			m_leadAnchChangeEvents = true;
		}

    /// <summary>
    /// MAX_VAL for the minimum and MIN_VAL for the maximum give an inverted span, so IsEmpty is
    /// true, and the first Math.Min/Max on a marker takes the real index.
    /// </summary>
    private void InitVars()
		{
			m_lastActor = CXSelectionActor.Other;

			m_minIndex = MAX_VAL;
			m_maxIndex = MIN_VAL;
			m_anch = -1;
			m_lead = -1;

			m_firstAltered = MAX_VAL;
			m_lastAltered = MIN_VAL;
			m_firstInProgress = MAX_VAL;
			m_lastInProgress = MIN_VAL;
		}

		public CXListSelectionMode SelectionMode{
			get{return m_selectionMode;}
      set { m_selectionMode = value; }
		}

		public CXSelectionActor SelectionActor{
			get{return m_lastActor;}
      set { m_lastActor = value; }
		}

		public int Length{
			get{return m_values.Length;}
			// A new length clears the selection first, firing an event if anything was selected;
			// the same length does nothing.
			set {
				if (m_values.Length == value) {
					return;
				}
				Clear();
				m_values.Length = value;
			}
		}

		/// <summary>
		/// MaxIndex returns the raw field, which is MIN_VAL (-1) when empty, so both report -1 on
		/// an empty selection.
		/// </summary>
		public int MinIndex{ 
			get{
				if (IsEmpty()) {
					return -1;
				} else {
					return m_minIndex;
				}
			}
		}

		public int MaxIndex{
			get{return m_maxIndex;}
		}

		public bool IsInProgress{
			get{return m_inProgress;}
			// Either change fires the altered span with the new flag; clearing it reports
			// everything changed during the gesture as one final event.
			set {
				if (m_inProgress == value) {
					return;
				}
				m_inProgress = value;
				FireListSelectionChanged(value);
			}
		}

		public virtual int LeadIndex{
			get{return m_lead;}

      set {
        int newLead = value;
        // oldAnchor ends up holding the anchor this call stores.
        int oldAnchor = m_anch;

        // if the anchor is not set, setting the lead will be ignored
        if (m_anch == -1 || newLead == -1) {
          return;
        }

				// With no lead yet, the old range runs from the anchor to the new lead.
				if (m_lead == -1) {
					m_lead = newLead;
				}

				// get the current state of the anchor
				bool anchorSelected = InnerGetState(m_anch);

				// special case for single selection mode
				if (m_selectionMode == CXListSelectionMode.Single) {
					// Single mode moves the anchor onto the lead, so the new range is that one
					// index and it is always selected.
					oldAnchor = newLead;
					anchorSelected = true;
				}

				// Defining the values in this way causes the first element of
				// oldR and the last element of newR to remain equal to 
				// leadAnchor

				int oldFirst = Math.Min(m_anch, m_lead);
				int oldLast = Math.Max(m_anch, m_lead);
				int newFirst = Math.Min(oldAnchor, newLead);
				int newLast = Math.Max(oldAnchor, newLead);

				ResetLeadAnchValues(oldAnchor, newLead);

				// Example: anchor 2, lead 5, anchor selected, new lead 3: ChangeRange(true, 2, 5,
				// 2, 3) keeps 2..3 and clears 4..5. If the anchor is unselected the ranges swap
				// roles, so 2..3 are cleared and 4..5 are set.
				if (anchorSelected) {
					ChangeRange(true, oldFirst, oldLast, newFirst, newLast);
				} else {
					ChangeRange(false, newFirst, newLast, oldFirst, oldLast);
				} 
			}
		}

		public virtual int AnchIndex{
			get{return m_anch;}
			// Moves the anchor and fires the marked positions without changing any selection bit.
			set {
				ResetLeadAnchValues(value, m_lead);
				m_anch = value;
				FireListSelectionChanged();
			}
		}

		public void Clear()
		{
			// InitVars also wipes the pending spans, so they are saved and put back; the old min
			// and max are then marked so the event covers the cleared block.
			bool fireEvent = !IsEmpty();
			int oldMin = m_minIndex, oldMax = m_maxIndex;
			int firstAltered = m_firstAltered, lastAltered = m_lastAltered;
			int firstInProgress = m_firstInProgress, lastInProgress = m_lastInProgress;
			m_values.SetAll(false);
			InitVars();
			m_firstAltered = firstAltered;
			m_lastAltered = lastAltered;
			m_firstInProgress = firstInProgress;
			m_lastInProgress = lastInProgress;
			if (fireEvent) {
				SetProgressMarker(oldMin);
				SetProgressMarker(oldMax);
				FireListSelectionChanged();
			}
		}

		/// <summary>
		/// Replaces the whole selection. Example: 1..4 selected, SetRange(3, 6) clears 1..2, keeps
		/// 3..4 and sets 5..6.
		/// </summary>
		public virtual void SetRange(int startIndex, int endIndex)
		{
			// if either index is -1, return
			if (startIndex == -1 || endIndex == -1) {
				return;
			}

			// if the mode is single, set the range only for one index
			if (m_selectionMode == CXListSelectionMode.Single) {
				// Single mode keeps only endIndex.
				startIndex = endIndex;
			}

			ResetLeadAnchValues(startIndex, endIndex);
			
			int oldFirst = Math.Min(startIndex, endIndex);
			int oldLast = Math.Max(startIndex, endIndex);
			
			ChangeRange(true, m_minIndex, m_maxIndex, oldFirst, oldLast);
		}

		/// <summary>
		/// Outside MultiRange this replaces the selection via SetRange.
		/// </summary>
		public void AddRange(int startIndex, int endIndex)
		{
			if (startIndex == -1 || endIndex == -1) {
				return;
			}

			if (m_selectionMode != CXListSelectionMode.MultiRange) {
				SetRange(startIndex, endIndex);
				return;
			}

			ResetLeadAnchValues(startIndex, endIndex);

			int oldFirst = Math.Min(startIndex, endIndex);
			int oldLast = Math.Max(startIndex, endIndex);

			// The MAX_VAL..MIN_VAL old range is empty, so nothing is cleared and ChangeRange's
			// loop spans just oldFirst..oldLast.
			ChangeRange(true, MAX_VAL, MIN_VAL, oldFirst, oldLast);
		}

    public void RemoveRange(int startIndex, int endIndex)
		{
			if (startIndex == -1 || endIndex == -1) {
				return;
			}

			ResetLeadAnchValues(startIndex, endIndex);

			int oldFirst = Math.Min(startIndex, endIndex);
			int oldLast = Math.Max(startIndex, endIndex);

			// Outside MultiRange a cut strictly inside the selection reaches to its end, so one
			// block remains. Example: 2..8 selected, RemoveRange(4, 5) clears 4..8, leaving 2..3.
			if (m_selectionMode != CXListSelectionMode.MultiRange
					&& oldFirst > m_minIndex && oldLast < m_maxIndex) {
				oldLast = m_maxIndex;
			}

			ChangeRange(true, oldFirst, oldLast, MAX_VAL, MIN_VAL);

			// Clear runs InitVars, which also resets anchor and lead to -1.
			if (IsEmpty()) Clear();
		}

		public virtual bool IsSelected(int anIndex)
		{
			// The min/max bounds answer most indices without reading the bits.
			if ((anIndex < m_minIndex) || (anIndex > m_maxIndex)) {
				return false;
			} else {
				return InnerGetState(anIndex);
			}
		}

		public bool IsEmpty()
		{
			return m_minIndex > m_maxIndex;
		}

		public int GetSelectedCount()
		{
			if ((MinIndex == -1) || (MaxIndex == -1)) {
				return 0;
			}

			int rtValue = 0;
			for (int i = m_minIndex; i <= m_maxIndex; i++) {
				if (InnerGetState(i)) {
					rtValue++;
				}
			}

			return rtValue;
		}

		public int[] GetSelectedIndices()
		{
			// Collects into a span-sized array, then copies the j hits into one of exact size.
			// Example: {2, 5} selected fills 2 of 4 slots and returns {2, 5}.
			int iCount = MinIndex;
			int iMaxCount = MaxIndex;

			if (iCount == -1 || iMaxCount == -1) {
				return new int[0];;
			}

			int[] rtArray = new int[iMaxCount - iCount + 1];
			int j = 0;
			for (int i = iCount; i <= iMaxCount; i++) {
				if (InnerGetState(i)) {
					rtArray[j] = i;
					j++;
				}
			}

			int[] tArray = new int[j];
			for (int i = 0; i < j; i++) {
				tArray[i] = rtArray[i];
			}

			return tArray;
		}

		public bool SelectNext()
		{
			// Starts after the anchor, or at 0 with no anchor; looping is off, so at the last
			// index this returns false.
			int iCurrent = m_anch + 1;

			if (iCurrent < 0) iCurrent = 0;
			int iStart = GetNextSelectableIndexIncl(iCurrent, false);

			if (iStart >= 0) {
				// iStart is an potentially a selected row
				// Now, move to the next selectable row, selecting it
				int i = iStart;
				SetRange(i, i);
				return true;
			}

			return false;
		}

		public bool SelectPrevious()
		{
			int iCurrent = m_anch - 1;
			
			// An anchor of -1 or 0 wraps to the last index.
			if (iCurrent < 0) {
				iCurrent = Length - 1;
			}

			int iStart = GetPreviousSelectableIndexIncl(iCurrent, false);
			if (iStart >= 0) {
				// iStart is an potentially a selected row
				// Now, move to the previous row, selecting it
				int i = iStart;
				SetRange(i, i);
				return true;
			}
			return false;
		}

		/// <summary>
		/// The base treats every in-range index as selectable; with looping on, an out-of-range
		/// start gives 0.
		/// </summary>
		public virtual int GetNextSelectableIndexIncl(int aStartIndex, bool isLoopAllowed)
		{
			int rtValue = -1;
			if (Length > 0) {
				if (aStartIndex >= 0 && aStartIndex < Length) {
					rtValue = aStartIndex;
				} else if (isLoopAllowed) {
					rtValue = 0;
				}
			}
			return rtValue;
		}

		public virtual int GetPreviousSelectableIndexIncl(int aStartIndex, bool isLoopAllowed)
		{
			int rtValue = -1;
			if (Length > 0) {
				if (aStartIndex >= 0 && aStartIndex < Length) {
					rtValue = aStartIndex;
				} else if (isLoopAllowed) {
					rtValue = Length - 1;
				}
			}
			return rtValue;
		}

		public void InsertIndexRange(int startIndex, int length)
		{
			int last = startIndex + length - 1;
			m_values.Length += length;
			// Copies run from the top down so no state is overwritten before it is moved. Example:
			// {3} selected, insert at 1 with length 2: 3 moves to 5, index 3 takes index 1's
			// cleared state, and 1..2 are cleared, giving {5}.
			int i = m_maxIndex;
      for (; i >= startIndex; i--) {
        SetValue(i + length, InnerGetState(i));
      }

      bool val = false;
      for (i = startIndex; i <= last; i++) {
        SetValue(i, val);
      }

      m_anch = -1;
      m_lead = -1;
      FireListSelectionChanged();
    }

		public void RemoveIndexRange(int startIndex, int endIndex)
		{
			int first = Math.Min(startIndex, endIndex);
			int last = Math.Max(startIndex, endIndex);
			int length = last - first + 1;

			// Each state at i + length moves to i; beyond Length InnerGetState gives false, so the
			// tail clears. Example: {5} selected, remove 1..2: 3 is set and 5 cleared, giving {3}.
			for (int i = first; i <= m_maxIndex; i++) {
				SetValue(i, InnerGetState(i + length));
			}

			m_values.Length -= length;

			m_anch = -1;
			m_lead = -1;
			FireListSelectionChanged();
		}

		public bool LeadAnchChangeEvents{
      get { return m_leadAnchChangeEvents; }
      set { m_leadAnchChangeEvents = value; }
    }

		/// <summary>
		/// With LeadAnchChangeEvents on, old and new anchor and lead positions join the dirty span
		/// so the next event covers them; the values are stored either way.
		/// </summary>
		private void ResetLeadAnchValues(int anchValue, int leadValue)
		{
			if (m_leadAnchChangeEvents) {

				if (m_anch != anchValue) {
					if (m_anch != -1) {
						SetProgressMarker(m_anch);
					}
					SetProgressMarker(anchValue);
				}

				if (m_lead != leadValue) {
					if (m_lead != -1) {
						SetProgressMarker(m_lead);
					}
					SetProgressMarker(leadValue);
				}
			}
			m_anch = anchValue;
			m_lead = leadValue;
		}

		// The range of indicies represented by oldStart and oldEnd inclusive
		// is unselected unselecting may cause the state for indecies in the
		// range of index represented by newStart and newEnd (also inclusive)
		// to be true.  That is to say that if the state of any index in inside
		// (oldStart < oldEnd) or (newStart < newEnd) then that index is to be
		// unselected, and left unselected.
		//
		// If unsetFirst is true then values between oldStart and oldEnd will
		// becomel unselected before they are selected if they are in the
		// selection range represented by newStart and newEnd.  This means
		// that if the values are in both ranges they will remain selected.  If
		// this is not desired then the value shold be false.

		private void ChangeRange(bool unsetFirst, int oldStart, int oldEnd, int newStart, int newEnd)
		{
			// An empty range (MAX_VAL..MIN_VAL) leaves the other range to set the loop bounds.
			int first = Math.Min(oldStart, newStart);
			int last = Math.Max(oldEnd, newEnd);

			for (int i = first; i <= last; i++) {
				bool oldOn = (i >= oldStart) && (i <= oldEnd);
				bool newOn = (i >= newStart) && (i <= newEnd);

				if (oldOn && newOn) {
					if (unsetFirst) {
						oldOn = false;
					} else {
					  newOn = false;
					}
				}

				if (newOn) {
				  SetValue(i);
				}

				if (oldOn) {
					UnsetValue(i);
				}
			}

			// One event follows all bit changes of the call.
			FireListSelectionChanged();
		}

		private void SetValue(int index, bool val)
		{
			if (val) {
				SetValue(index);
			} else {
				UnsetValue(index);
			}
		}

    private void SetValue(int index)
    {
      // Already-set bits return early, so markers and bounds move only on real changes.
      if (InnerGetState(index)) {
        return;
      }

      InnerSetState(index, true);
      SetProgressMarker(index);

      m_minIndex = Math.Min(m_minIndex, index);
      m_maxIndex = Math.Max(m_maxIndex, index);
    }

    private void UnsetValue(int index)
    {
      if (!InnerGetState(index)) {
        return;
      }

      InnerSetState(index, false);
      SetProgressMarker(index);

      // A cleared boundary bit makes the bound scan inward to the next set bit; if none is left,
      // min passes max and both return to their sentinels.
      if (index == m_minIndex) {
        m_minIndex++;
        for (; m_minIndex <= m_maxIndex; m_minIndex++) {
          if (InnerGetState(m_minIndex)) {
            break;
          }
        }
      }

      if (index == m_maxIndex) {
        m_maxIndex--;
        for (; m_maxIndex >= m_minIndex; m_maxIndex--) {
          if (InnerGetState(m_maxIndex)) {
            break;
          }
        }
      }

      if (IsEmpty()){
        m_minIndex = MAX_VAL;
        m_maxIndex = MIN_VAL;
      }
    }

    private void SetProgressMarker(int index)
    {
      m_firstInProgress = Math.Min(m_firstInProgress, index);
      m_lastInProgress = Math.Max(m_lastInProgress, index);
    }

    private bool InnerGetState(int anIndex)
    {
      if (anIndex < m_values.Length) {
        return m_values[anIndex];
      } else {
        return false;
      }
    }
    
    private void InnerSetState(int anIndex, bool aVal)
    {
      // Only setting true grows the array; clearing past its end does nothing.
      if (anIndex < m_values.Length) {
        m_values[anIndex] = aVal;
      } else {
        if (aVal) {
          m_values.Length = anIndex + 1;
          m_values[anIndex] = aVal;
        }
      }
    }

    protected void FireListSelectionChanged(bool inProgress)
    {
      // MIN_VAL as last altered means nothing built up, so no event fires.
      if (m_lastAltered == MIN_VAL) {
        return;
      }

      int firstAltered = m_firstAltered;
      int lastAltered = m_lastAltered;

      m_firstAltered = MAX_VAL;
      m_lastAltered = MIN_VAL;

      FireListSelectionChanged(firstAltered, lastAltered, inProgress);
    }

    protected void FireListSelectionChanged()
    {
      if (m_lastInProgress == MIN_VAL) {
        return;
      }
      
      // In progress, the dirty span is also merged into the altered span for the closing event.
      if (m_inProgress) {
        m_firstAltered = Math.Min(m_firstAltered, m_firstInProgress);
        m_lastAltered = Math.Max(m_lastAltered, m_lastInProgress);
      }

      int firstInProgress = m_firstInProgress;
      int lastInProgress = m_lastInProgress;
      m_firstInProgress = MAX_VAL;
      m_lastInProgress = MIN_VAL;

      FireListSelectionChanged(firstInProgress, lastInProgress); 
    }

    protected void FireListSelectionChanged(int startIndex, int endIndex)
    {
      FireListSelectionChanged(startIndex, endIndex, m_inProgress); 
    }

    protected void FireListSelectionChanged(int startIndex, int endIndex,
                                            bool inProgress)
    {
      CXListSelectionChangedEventArgs firstIndex = new CXListSelectionChangedEventArgs(startIndex, endIndex, inProgress, m_lastActor);

      OnListSelectionChangedEvent(firstIndex);
      // The actor is sent with one event, then falls back to Other.
      m_lastActor = CXSelectionActor.Other;;
    }

    #region ListSelectionChangedEvent

		public event CXListSelectionChangedEventHandler ListSelectionChangedEvent
		{
			// Synchronized accessors lock while handlers are added or removed.
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add {cb += value;}
			
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove {cb -= value;}

		}

    private void OnListSelectionChangedEvent(CXListSelectionChangedEventArgs e)
    {
      if (cb != null) cb(this, e);
    }

		#endregion

		static private int MIN_VAL = -1;
		static private int MAX_VAL = Int32.MaxValue;

		#region Privates
		private CXListSelectionChangedEventHandler cb;
		private CXListSelectionMode m_selectionMode;
		private CXSelectionActor m_lastActor;
		/// <summary>
		/// Lowest and highest selected bits, or MAX_VAL and MIN_VAL when nothing is selected.
		/// </summary>
		private int m_minIndex, m_maxIndex;
		private int m_anch, m_lead;
		/// <summary>
		/// Span gathered while IsInProgress is true, sent when the flag changes.
		/// </summary>
		private int m_firstAltered, m_lastAltered;
		/// <summary>
		/// Span touched since the last event.
		/// </summary>
		private int m_firstInProgress, m_lastInProgress;
		private bool m_inProgress;
		private bool m_leadAnchChangeEvents;
		private BitArray m_values;
		#endregion
	}

	// A Kludge to limit the number of values (e.g. for a row list it
	// will be equal to the number of rows available. This cuts down on
	// memory usage due to the update method and accounts for a little more
	// effeciency.

	public class CXPermittedListSelectionModel : CXDefaultListSelectionModel {
    public CXPermittedListSelectionModel(int aFirstIndex) 
     : this(new int[] {aFirstIndex})
		{}

		/// <summary>
		/// The scans take the first match from either end, so the nearest allowed index is found
		/// only if the array is in ascending order.
		/// </summary>
		public CXPermittedListSelectionModel(int[] anIndexList)
		{
			m_permittedIndices = (int[]) anIndexList.Clone();
		}

		public override bool IsSelected(int anIndex)
		{
			// A set bit at an index not in the list still reads as unselected.
			return(IsPermitted(anIndex)) ? base.IsSelected(anIndex) : false;
		}

		public override int LeadIndex{
			get{return base.LeadIndex;}
			set	{
				int permLead = value;
				// A lead past the anchor moves to the next allowed index at or after it, one
				// before it to the previous one. Example: allowed {0, 2, 5, 9}, anchor 2, lead 4
				// becomes 5; -1 (none found) is then ignored by the base.
				if (value > AnchIndex) {
					permLead = GetNextPermittedIndex(value, false);
				} else if (value < AnchIndex) {
					permLead = GetPreviousPermittedIndex(value, false);
				}
				// else m_anch == lead; does nothing...
				base.LeadIndex = permLead;
			}
		}

		public override int AnchIndex{
			get{return base.AnchIndex;}
			set	{
				// Moves to the next allowed index, wrapping to the first one in the list.
				base.AnchIndex = GetNextPermittedIndex(value, true);
			}
		}
 
    public override void SetRange(int startIndex, int endIndex)
    {
      int iRealStart = -1;
      int iRealEnd = -1;

      // Both ends move inward onto allowed indices. Example: allowed {1, 4, 6}: SetRange(2, 5)
      // selects 4..4, while SetRange(2, 3) gets start 4 and end 1, which crossed, so nothing
      // changes.
      if(startIndex == endIndex)
      {
        iRealStart = GetNextPermittedIndex(startIndex, false);
        if (iRealStart < 0) iRealStart = GetPreviousPermittedIndex(startIndex, false);

        iRealEnd = iRealStart;
      }
      else if (startIndex < endIndex)
      {
        iRealStart = GetNextPermittedIndex(startIndex, false);
        iRealEnd = GetPreviousPermittedIndex(endIndex, false);
      }
      else
      {
        iRealStart = GetPreviousPermittedIndex(startIndex, false);
        iRealEnd = GetNextPermittedIndex(endIndex, false);
      }
      
      if (iRealStart >= 0 && iRealEnd >= 0 && (startIndex < endIndex ? iRealEnd >= iRealStart : iRealStart >= iRealEnd)) base.SetRange(iRealStart, iRealEnd);
    }
 
		public override int GetNextSelectableIndexIncl(int aStartIndex, bool isLoopAllowed)
		{
			return GetNextPermittedIndex(aStartIndex, isLoopAllowed);
		}

		public override int GetPreviousSelectableIndexIncl(int aStartIndex, bool isLoopAllowed)
		{
			return GetPreviousPermittedIndex(aStartIndex, isLoopAllowed);
		}

		private bool IsPermitted(int anIndex)
		{
			bool answer = false;
			foreach (int i in m_permittedIndices) {
				if (i == anIndex) {
					answer = true;
					break;
				}
			}
			return answer;
		}

		private int GetNextPermittedIndex(int anIndex, bool loopFlag)
		{
			int rtValue = -1;
			for (int i = 0; i < m_permittedIndices.Length; i++) {
				if (m_permittedIndices[i] >= anIndex) {
					rtValue = m_permittedIndices[i];
					break;
				}
			}
			// Looping searches from 0, returning the first allowed index.
			if (loopFlag && (rtValue < 0)) rtValue = GetNextPermittedIndex(0, false);
			return rtValue;
		}

		private int GetPreviousPermittedIndex(int anIndex, bool loopFlag)
		{
			int rtValue = -1;
			for (int i = m_permittedIndices.Length - 1 ; i >= 0; i--) {
				if (m_permittedIndices[i] <= anIndex) {
					rtValue = m_permittedIndices[i];
					break;
				}
			}
			// Looping searches from the last allowed index, returning it.
			if (loopFlag && (rtValue < 0)) rtValue = GetPreviousPermittedIndex(m_permittedIndices[m_permittedIndices.Length - 1], false);
			return rtValue;
		}

		#region Privates
		private int[] m_permittedIndices;
		#endregion
	}

}
