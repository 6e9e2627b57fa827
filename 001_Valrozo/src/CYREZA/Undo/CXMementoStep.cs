/*
 * Groups one or more undoable changes into a single undo/redo step. Undo runs the changes newest
 * first and Redo oldest first. The step also keeps a set of step-marker requestors that are told
 * when the step becomes the current one. Its description is either an explicit text or is derived
 * from the contained mementos. L_Dispose releases everything, and the instance must not be used
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Valrozo.CYREZA.Undo
{
  /// <summary>
  /// internal use only: represents a memento step (may contain multiple mementos)
  /// </summary>
  public class CXMementoStep
  {
    // member fields ====================

    private CXMementoHolder                m_memHolder;

    /// <summary>
    /// Kept in the order they were added. Redo walks this list forward and Undo walks it backward.
    /// </summary>
    private List<ICXMemento>               m_mementos;

    /// <summary>
    /// Kept free of duplicates by AddRequestor, using the requestors' own EqualsRequest comparison.
    /// </summary>
    private List<ICXStepMarkerRequest>     m_stepMarkerRequestors;

    private CXMementoDescription           m_description;
    /// <summary>
    /// Static, so the resource lookup happens once and is then shared by every step.
    /// </summary>
    static private string                  sm_multipleChangeText = null;

    // functions/methods ================

    public CXMementoStep(CXMementoHolder aMemHolder)
    {
      m_memHolder             = aMemHolder;
      m_mementos              = new List<ICXMemento>();
      m_stepMarkerRequestors  = new List<ICXStepMarkerRequest>();
      m_description           = null;
    }

    public CXMementoStep(CXMementoHolder aMemHolder, ICXMemento aMemento)
    : this(aMemHolder)
    {
      this.Add(aMemento);
    }

    /// <summary>
    /// Disposes mementos and requestors from the end of each list, then nulls all references.
    /// Because of the null check on m_mementos, a second call does nothing. Count and the other
    /// members dereference the lists, so they must not be called after this.
    /// </summary>
    internal void L_Dispose(DisposeType aDisposeType)
    {
      if (m_mementos != null)
      {
        int l_lastIndex = m_mementos.Count - 1;
        for (int i = l_lastIndex; i >= 0; i--)
        {
          m_mementos[i].L_Dispose(aDisposeType);
          m_mementos.RemoveAt(i);
        }
        m_mementos = null;

        l_lastIndex = m_stepMarkerRequestors.Count - 1;
        for (int i = l_lastIndex; i >= 0; i--)
        {
          m_stepMarkerRequestors[i].L_Dispose();
          m_stepMarkerRequestors.RemoveAt(i);
        }
        m_stepMarkerRequestors = null;

        m_memHolder  = null;
        m_description = null;
      }
    }

    /// <summary>
    /// The memento count is passed as the first format argument of the cached resource text.
    /// </summary>
    private string GetMultipleChangeText()
    {
      if (sm_multipleChangeText == null)
      {
        sm_multipleChangeText = CXResMan.RTM.GetString("cmdUnRedoMultipleChange");
      }
      return String.Format(sm_multipleChangeText, m_mementos.Count);
    }

    public int Count
    {
      get
      {
        return m_mementos.Count;
      }
    }

    /// <summary>
    /// An explicit text set through SetDescription wins. Otherwise a new description is built on
    /// each read and not stored: "noMemento" with a zero timestamp for an empty step, the single
    /// memento's own description for one, or a combined text for several.
    /// </summary>
    public CXMementoDescription Description
    {
      get
      {
        if (m_description != null) return m_description;
        else
        {
          CXMementoDescription l_memDescr = null;

          if (m_mementos.Count == 0)
          {
            l_memDescr = new CXMementoDescription(new DateTime(0), "noMemento");
          }
          else
          {
            if (m_mementos.Count == 1) l_memDescr = m_mementos[0].Description;
            else l_memDescr = this.GetMultiMementoDescription();
          }
          return l_memDescr;
        }
      }
    }

    /// <summary>
    /// Passing null or an empty string drops the explicit text, so the getter falls back to the
    /// derived description.
    /// </summary>
    public void SetDescription(string aText)
    {
      if (String.IsNullOrEmpty(aText)) m_description = null;
      else m_description = new CXMementoDescription(DateTime.Now, aText);
    }

    /// <summary>
    /// Runs newest first so that later changes are undone before the ones they built on. The result
    /// is the first non-null response met. With mementos A, B, C, where C returns null and B
    /// returns x, the result is x.
    /// </summary>
    public object Undo()
    {
      object l_result = null;
      for (int i=m_mementos.Count; i > 0; i--)
      {
        object l_respons = m_mementos[i-1].Undo();
        if (l_result == null) l_result = l_respons;
      }
      return l_result;
    }

    /// <summary>
    /// Runs oldest first, the reverse of Undo. The result is the earliest memento's non-null
    /// response.
    /// </summary>
    public object Redo()
    {
      object l_result = null;
      foreach (ICXMemento l_mem in m_mementos)
      {
        object l_respons = l_mem.Redo();
        if (l_result == null) l_result = l_respons;
      }
      return l_result;
    }

    public void Add(ICXMemento aMemento)
    {
      m_mementos.Add(aMemento);
    }

    /// <summary>
    /// Replaces the first memento that refers to the same item and copies the old one's saved state
    /// into the new one. That way one undo still returns to the state before both changes. The
    /// replaced memento is disposed as a Redo. If no memento matches, the new one is simply
    /// appended.
    /// </summary>
    public void ChangeLastMemento(ICXMemento aMemento)
    {
      bool l_found = false;
      for (int i=0; i<m_mementos.Count; i++) if (m_mementos[i].IsSameMementoItem(aMemento))
      {
        ICXMemento l_oldMemento = m_mementos[i];
        aMemento.SetOldStateFrom(l_oldMemento);
        m_mementos[i] = aMemento;
        l_oldMemento.L_Dispose(DisposeType.Redo);
        l_found = true;
        break;
      }
      if (!l_found) this.Add(aMemento);
    }

    internal bool HasEqualRequestor(ICXStepMarkerRequest aReq)
    {
      bool l_result = false;
      foreach (ICXStepMarkerRequest r in m_stepMarkerRequestors)
      {
        if (r.EqualsRequest(aReq))
        {
          l_result = true;
          break;
        }
      }
      return l_result;
    }

    internal void AddRequestor(ICXStepMarkerRequest aReq)
    {
      // A requestor equal by EqualsRequest to one already held is silently ignored.
      if (!this.HasEqualRequestor(aReq)) m_stepMarkerRequestors.Add(aReq);
    }

    /// <summary>
    /// Matches the given instance through the list's default equality. Compare
    /// RemoveRequestorEqual, which matches by EqualsRequest.
    /// </summary>
    internal bool RemoveRequestorExact(ICXStepMarkerRequest aReq)
    {
      bool l_result = false;
      int l_ind = m_stepMarkerRequestors.IndexOf(aReq);
      if (l_ind >= 0)
      {
        m_stepMarkerRequestors.RemoveAt(l_ind);
        l_result = true;
      }
      return l_result;
    }

    /// <summary>
    /// Finds the first held requestor that EqualsRequest the argument, then removes that held
    /// instance, not the argument itself.
    /// </summary>
    internal bool RemoveRequestorEqual(ICXStepMarkerRequest aReq)
    {
      ICXStepMarkerRequest l_toDelReq = null;
      foreach (ICXStepMarkerRequest r in m_stepMarkerRequestors)
      {
        if (r.EqualsRequest(aReq))
        {
          l_toDelReq = r;
          break;
        }
      }
      if (l_toDelReq != null) this.RemoveRequestorExact(l_toDelReq);
      return (l_toDelReq != null);
    }

    internal void stepGetsCurrentStep(StepDoingMode aStepDoingMode)
    {
      // save old requestor-stack, because during the calling instance could clear the stack
      List<ICXStepMarkerRequest> l_oldStack = new List<ICXStepMarkerRequest>(m_stepMarkerRequestors);
      foreach (ICXStepMarkerRequest req in l_oldStack)
        req.OnGotMarkerPosition_memHolder(m_memHolder, aStepDoingMode);
    }

    /// <summary>
    /// Removes only requestors whose runtime type is exactly aType, so subclasses of it are kept.
    /// Every memento is then notified, even when nothing was removed.
    /// </summary>
    internal void ClearRequestors(Type aType)
    {
      for (int i=m_stepMarkerRequestors.Count - 1; i>=0; i--)
      {
        if (m_stepMarkerRequestors[i].GetType() == aType)
        {
          m_stepMarkerRequestors.RemoveAt(i);
        }
      }
      foreach (ICXMemento memenos in m_mementos) memenos.StepRequestsCleared_memHolder();
    }

    /// <summary>
    /// Starts with the count text, then adds three spaces before the first memento's text and " ; "
    /// before each following one. The first memento's creation time becomes the timestamp. This is
    /// only called with two or more mementos.
    /// </summary>
    private CXMementoDescription GetMultiMementoDescription()
    {
      StringBuilder l_txtDescr = new StringBuilder(this.GetMultipleChangeText());
      for (int i = 0; i < m_mementos.Count; i++)
      {
        if (i > 0) l_txtDescr.Append(" ; ");
        else l_txtDescr.Append("   ");
        l_txtDescr.Append(m_mementos[i].Description.Text);
      }
      return new CXMementoDescription(m_mementos[0].CreationTimeStamp, l_txtDescr.ToString());
    }
  }
}
