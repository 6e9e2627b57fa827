/*
 * Keeps an undo/redo history as a list of CXMementoStep objects plus a cursor, m_currentStepIndex,
 * at the last step that was done. Mementos given to Add are grouped into steps by one of three
 * modes: a last-change step, a recording opened by one initiator, or one step per memento.
 * Finished steps go through the private Add, which drops the redo branch, appends and trims to
 * MaxSteps, moving the oldest step into m_emptyStepMarker. goBackward and goForward move the
 * cursor, and MementosChangedEvent reports each change.
 */
using System;
using System.Collections.Generic;

namespace Valrozo.CYREZA.Undo {
	/// <summary>Verwaltet die Undo-/Redo-Schritte.</summary>
	public class CXMementoHolder {

		#region Statische RWS-Eigenschaften
		/// <summary>
		/// MaxSteps accepts 1 to 999 and falls back to 100.
		/// </summary>
		internal const int STN_MAXSTEPS_MIN = 1;
		internal const int STN_MAXSTEPS_MAX = 999;
		internal const int STN_MAXSTEPS_STN = 100;

		/// <summary>
		/// StepsBlockSize accepts 10 to 500, default 100, and caps how many descriptions the
		/// Get...StepsDescriptions methods return.
		/// </summary>
		internal const int STN_STEPSBLOCKSIZE_MIN = 10;
		internal const int STN_STEPSBLOCKSIZE_MAX = 500;
		internal const int STN_STEPSBLOCKSIZE_STN = 100;

		/// <summary>
		/// Static, so shared by every holder; 0 means not set yet, and the getters then store the
		/// default.
		/// </summary>
		private static int sm_maxSteps;
		private static int sm_blockSize;
		#endregion // Statische RWS-Eigenschaften

		public event CXMementosChangedEventHandler MementosChangedEvent;

		#region Eigene Variablen / Eigenschaften
		private bool m_enabled;
		private List<CXMementoStep> m_mementoSteps;
		/// <summary>
		/// Index of the last done step: steps up to it can be undone, steps after it redone; -1
		/// means nothing to undo.
		/// </summary>
		private int m_currentStepIndex;
		private CXMementoStep m_recordingMementoStep;
		private CXMementoStep m_lastChangeMementoStep;
		private object m_recordingInitiator;		
		/// <summary>
		/// Stands for the state before the first kept step, so markers can be attached while the
		/// cursor is at -1; trimming replaces it with the step dropped from the front of the list.
		/// </summary>
		private CXMementoStep m_emptyStepMarker;
		#endregion // Variablen / Eigenschaften

		public CXMementoHolder() {
			L_Init();
		}

		internal void L_Dispose() {
			if (m_mementoSteps != null) {
				CoreReset();
                m_mementoSteps = null;
				m_emptyStepMarker = null;
			}
		}

		/// <summary>
		/// Disposes the steps from the end backwards, the marker and any open recording or
		/// last-change step, and forgets the initiator; it neither changes m_enabled nor creates a
		/// new marker, which callers handle.
		/// </summary>
		void CoreReset() {
			int i = m_mementoSteps.Count - 1;
			for (int n = i; n >= 0; n--) {
				m_mementoSteps[n].L_Dispose(DisposeType.None);
				m_mementoSteps.RemoveAt(n);
			}
			m_currentStepIndex = -1;
			if (m_emptyStepMarker != null) {
			    m_emptyStepMarker.L_Dispose(DisposeType.None);
			}
			if (m_recordingMementoStep != null) {
			    m_recordingMementoStep.L_Dispose(DisposeType.None);
                m_recordingMementoStep = null;
			}
			if (m_lastChangeMementoStep != null) {
			    m_lastChangeMementoStep.L_Dispose(DisposeType.None);
                m_lastChangeMementoStep = null;
			}
            m_recordingInitiator = null;
		}

		private void L_Init() {
			m_enabled = false;			
			m_mementoSteps = new List<CXMementoStep>();
			m_currentStepIndex = -1;
			m_recordingMementoStep = null;
			m_lastChangeMementoStep = null;
			m_recordingInitiator = null;
			m_emptyStepMarker = new CXMementoStep(this);
		}

		public void Reset() {
			m_enabled = false;
			// The event is raised only if there were steps to clear.
			bool snd_evt = m_mementoSteps.Count > 0;
			CoreReset();
			m_currentStepIndex = -1;
			m_emptyStepMarker = new CXMementoStep(this);
			if (snd_evt) {
				OnMementosChangedEvent(new EventArgs());
			}
		}
		

		#region Statische Eigenschaften

		/// <summary>
		/// Vorbelegung war bei .NET 2003 = 10
		/// Vorbelegung ist bei .NET 2005 = 100
		/// </summary>
		/// <value>The max steps.</value>
		internal static int MaxSteps {
			get {
				if (sm_maxSteps == 0) 
					sm_maxSteps = STN_MAXSTEPS_STN;
				return sm_maxSteps;
			}
			set {
				// An out-of-range value resets to the default instead of clamping: 0 and 1000 both
				// give 100.
				if (value != sm_maxSteps)  { 
					if ((value < STN_MAXSTEPS_MIN) 
						|| (value > STN_MAXSTEPS_MAX)) 
						sm_maxSteps = STN_MAXSTEPS_STN;
					else sm_maxSteps = value;
				}
			}
		}

		internal static int StepsBlockSize {
			get {
				if (sm_blockSize == 0) 
					sm_blockSize = STN_STEPSBLOCKSIZE_STN;
				return sm_blockSize;
			}
			set {
				if (value != sm_blockSize) 
				{   if ((value < STN_STEPSBLOCKSIZE_MIN) 
						|| (value > STN_STEPSBLOCKSIZE_MAX)) 
						sm_blockSize = STN_STEPSBLOCKSIZE_STN;
				else sm_blockSize = value;
                }
			}
		}
		#endregion // Statische Eigenschaften
		#region Eigenschaften

		public bool Enabled {
			get {return m_enabled;}
			set {m_enabled = value;}
		}
		#endregion // Eigenschaften;
		#region Step-Marker Management

		public bool HasEqualStepMarker(ICXStepMarkerRequest aReq) {
			bool is_zero = false;
			if (m_emptyStepMarker.HasEqualRequestor(aReq)) {
				is_zero = true;
			}
			else {
				foreach (CXMementoStep step in m_mementoSteps)
					if (step.HasEqualRequestor(aReq)) {
						is_zero = true;
						break;
					}
			}
			return is_zero;
		}

		/// <summary>
		/// The requestor goes onto the current step, or onto the marker while nothing can be
		/// undone.
		/// </summary>
		public void AddStepMarkerEqual(ICXStepMarkerRequest aReq) {
			if (m_currentStepIndex < 0)
				m_emptyStepMarker.AddRequestor(aReq);
			else m_mementoSteps[m_currentStepIndex].AddRequestor(aReq);
		}

		/// <summary>Nach RemoveStepMarkerEqual auch AddStepMarkerEqual ausuehren.</summary>
		/// <param name="aReq"></param>
		public void SetSingleStepMarkerEqual(ICXStepMarkerRequest aReq) {
			// Removes the first equal requestor found in the marker or a step, then attaches aReq
			// to the current step.
			RemoveStepMarkerEqual(aReq);
			AddStepMarkerEqual(aReq);
		}

		private void RemoveStepMarkerEqual(ICXStepMarkerRequest aReq) {
			if (m_emptyStepMarker.RemoveRequestorEqual(aReq) == false) {
				foreach (CXMementoStep step in m_mementoSteps)
					if (step.RemoveRequestorEqual(aReq)) {
						break;
					}
			}
		}

		public void RemoveStepMarkerExact(ICXStepMarkerRequest aReq) {
			if (m_emptyStepMarker.RemoveRequestorExact(aReq) == false) {
				foreach (CXMementoStep step in m_mementoSteps)
					if (step.RemoveRequestorExact(aReq)) {
						break;
					}
			}
		}

		public void RemoveAllStepMarkers(Type aType) {
			m_emptyStepMarker.ClearRequestors(aType);
			foreach (CXMementoStep step in m_mementoSteps)
				step.ClearRequestors(aType);
		}

		#endregion // Step-Marker Management
		#region Aufzeichnung starten / beenden

		public void StartRecording(object aRecordingInitiator) {
			StartRecording(aRecordingInitiator, null);
		}

		public void StartRecording(object aRecordingInitiator, string aDescription) {
			// Ignored while undo is disabled, for a null initiator, or while another recording is
			// open; only the initiator that started it can stop it.
			if (aRecordingInitiator != null 
				&& m_recordingInitiator == null 
				&& m_enabled) {
				m_recordingMementoStep = new CXMementoStep(this);
				if (!string.IsNullOrEmpty(aDescription))
					m_recordingMementoStep.SetDescription(aDescription);
				m_recordingInitiator = aRecordingInitiator;
			}
		}

		public void StopRecording(object aRecordingInitiator) {
			StopRecording(aRecordingInitiator, null);
		}

		public void StopRecording(object aRecordingInitiator, string aDescription) {
			if (aRecordingInitiator != null && m_recordingInitiator == aRecordingInitiator) {
				// A recording that caught no memento is disposed instead of becoming a step.
				if (m_recordingMementoStep.Count > 0) {
					if (!string.IsNullOrEmpty(aDescription))
						m_recordingMementoStep.SetDescription(aDescription);
					Add(m_recordingMementoStep);
				}
				else { m_recordingMementoStep.L_Dispose(DisposeType.None); }
				m_recordingMementoStep = null;
				m_recordingInitiator = null;
			}
		}

		#endregion // Aufzeichnung starten / beenden
		#region Aufzeichnung nur letzte Aenderung

		/// <summary>
		/// While this step exists, Add routes every memento to its ChangeLastMemento, ahead of any
		/// open recording.
		/// </summary>
		public void StartRecordOnlyLastChange() {
			if (m_enabled)
				m_lastChangeMementoStep = new CXMementoStep(this);
		}

		/// <summary>
		/// The step is stored only if it holds a memento, since the private Add skips empty steps.
		/// </summary>
		public void StopRecordOnlyLastChange() {
			if (m_lastChangeMementoStep != null)
				Add(m_lastChangeMementoStep);
			m_lastChangeMementoStep = null;
		}

		#endregion // Aufzeichnung nur letzte Aenderung
		#region HouseKeeping

		public object goBackward() {
			object retVal = null;
			if (hasBackwardSteps()) {
				// Undo is switched off during the undo so that changes it causes are ignored by
				// Add instead of becoming new steps; the old setting is restored afterwards.
				bool enable_tmp = m_enabled;
				m_enabled = false;
				retVal = m_mementoSteps[m_currentStepIndex].Undo();
				m_currentStepIndex--;
				m_enabled = enable_tmp;
				OnMementosChangedEvent(new EventArgs());
				// The step now current, or the marker once the cursor reaches -1, is told it
				// became current through an undo.
				if (m_currentStepIndex < 0)
					m_emptyStepMarker.stepGetsCurrentStep(StepDoingMode.Undo);
				else m_mementoSteps[m_currentStepIndex].stepGetsCurrentStep(StepDoingMode.Undo);
			}
			return retVal;
		}

		public void goBackward(int noOfSteps) {
			for (int i = 0; i < noOfSteps; i++)
				goBackward();
		}

		public object goForward() {
			object retVal = null;
			if (hasForwardSteps()) {
				bool enable_tmp = m_enabled;
				m_enabled = false;
				retVal = m_mementoSteps[m_currentStepIndex + 1].Redo();
				m_currentStepIndex++;
				m_enabled = enable_tmp;
				OnMementosChangedEvent(new EventArgs());
				m_mementoSteps[m_currentStepIndex].stepGetsCurrentStep(StepDoingMode.Redo);
			}
			return retVal;
		}

		public void goForward(int noOfSteps) {
			for (int i = 0; i < noOfSteps; i++)
				goForward();
		}

		public void Add(ICXMemento aMemento) {
			// Precedence: last-change step, then open recording, else the memento becomes a step
			// of its own.
			if (m_enabled) {// undo an / ausgeschaltet ignorieren
				if (m_lastChangeMementoStep != null)
					m_lastChangeMementoStep.ChangeLastMemento(aMemento);
				else {
					if (m_recordingMementoStep != null)
						m_recordingMementoStep.Add(aMemento);
					else
						Add(new CXMementoStep(this, aMemento));
				}
			}
		}

		public bool hasBackwardSteps() {
			return (m_currentStepIndex >= 0);
		}

		public bool hasForwardSteps() {
			// True while the cursor is left of the last step; with an empty list -1 equals Count -
			// 1, so false.
			return !(m_currentStepIndex == m_mementoSteps.Count - 1);
		}

		public int BackwardStepCount {
			get { 
				if (m_currentStepIndex < 0) return 0;
				else return m_currentStepIndex + 1;
			}
		}

		public int ForwardStepCount {
			get { return m_mementoSteps.Count - BackwardStepCount; }
		}

		public List<CXMementoDescription> GetBackwardStepsDescriptions() {
			List<CXMementoDescription> descriptions = new List<CXMementoDescription>();
			for (int i = m_currentStepIndex; i >= 0; i--) {
				if (descriptions.Count >= StepsBlockSize) { break; }
				descriptions.Add(m_mementoSteps[i].Description);
			}
			return descriptions;
		}

		public List<CXMementoDescription> GetForwardStepsDescriptions() {
			List<CXMementoDescription> descriptions = new List<CXMementoDescription>();
			for (int i = m_currentStepIndex + 1; i < m_mementoSteps.Count; i++) {
				if (descriptions.Count >= StepsBlockSize) { break; }
				descriptions.Add(m_mementoSteps[i].Description);
			}
			return descriptions;
		}
		#endregion // HouseKeeping

		private void Add(CXMementoStep aMemStep) {
			if (aMemStep.Count > 0) {
				// redo Verzweigung abschneiden
				int i;
				// Drops the redo branch: with 5 steps and the cursor at 2, steps 4 and 3 are
				// disposed as Redo and removed before the new step is appended at index 3.
				if (!(m_currentStepIndex == m_mementoSteps.Count - 1)) {
					i = m_mementoSteps.Count - 1;
					for (; i > m_currentStepIndex; i--) {
						m_mementoSteps[i].L_Dispose(DisposeType.Redo);
						m_mementoSteps.RemoveAt(i);
					}
				}
				m_mementoSteps.Add(aMemStep);
				m_currentStepIndex++;				
				// auf max. Maximum Memento Steps beschneiden
				i = 1;
				// Trims from the front while over MaxSteps: the old marker is disposed as Undo and
				// the oldest step becomes the marker, so with MaxSteps 100 and 101 steps the
				// cursor moves from 100 to 99.
				for (; m_mementoSteps.Count - MaxSteps > 0; i++) {
					m_emptyStepMarker.L_Dispose(DisposeType.Undo);
					m_emptyStepMarker = m_mementoSteps[0];
					m_mementoSteps.RemoveAt(0);
					m_currentStepIndex--;
				}
				OnMementosChangedEvent(new EventArgs());
			}

		}

		protected virtual void OnMementosChangedEvent(EventArgs e) {
			if (MementosChangedEvent != null)
				MementosChangedEvent(this, e);
        }

    }
}
