/*
 * Provides the shared state machine for media playback: open, playing, paused and looping flags,
 * start and end markers, a cached length and a 100 ms System.Timers.Timer. Subclasses supply the
 * device actions (Open, Play, MovePosition, CorePlayerStop, CorePlayerPosition). RunTimer seeds
 * the estimated position from the device. Each tick then adds the elapsed wall-clock time, checks
 * the start and end bounds, runs the end-of-media handling and raises the position event. The
 * timer's SynchronizingObject marshals these ticks onto the thread of the object passed to the
 * public constructor.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Timers;

namespace Valrozo.CYREZA.WinAPI.MMedia
{
  /// <summary>
  /// memo: abstract class CXMMediaGen implements an abstract interface to playback a media file
  /// </summary>
  public abstract class CXMMediaGen : ICXMMGen, IDisposable
  {
    #region member fields

    /// <summary>
    /// Backing delegates for the three events. The add and remove accessors below are synchronized
    /// on this instance.
    /// </summary>
    private PositionChangedEventHandler           m_PositionChangedEvent;
    private LengthChangedEventHandler             m_LengthChangedEvent;
    private StateChangedEventHandler              m_StateChangedEvent;

    private bool                                  m_stopToStart;

    private int                                   m_shortStep;
    private int                                   m_longStep;

    private string                                m_fileName;

    private bool                                  m_isOpen;
    private bool                                  m_isPaused;
    private bool                                  m_isPlaying;

    private bool                                  m_hasGotToEnd;
    private bool                                  m_inLoop;

    // markers:
    private bool                                  m_markersActive;
    /// <summary>
    /// -1 means "no marker". GetMinPos and GetMaxPos fall back to 0 and Length in that case.
    /// </summary>
    private int                                   m_markerStart;
    private int                                   m_markerEnd;

    /// <summary>
    /// -1 means the length is still unknown, which lets a subclass's Length getter know it must
    /// query the device.
    /// </summary>
    private int                                   m_length;

    private System.Timers.Timer                   m_timer;
    /// <summary>
    /// Estimated playback position in milliseconds. RunTimer seeds it from the device, and each
    /// tick advances it.
    /// </summary>
    private int                                   m_timerPosition;
    /// <summary>
    /// Time of the previous tick or of RunTimer, used to measure how much time has passed.
    /// </summary>
    private DateTime                              m_lastTimeStamp;

    private bool                                  m_disposed;
    #endregion
                
                
                
    public abstract MediaInterfaceType InterfaceType{get;}

    public abstract string FileSpecsInfo{get;}

    public abstract int Volume{get;set;}

    public abstract int Position{get;set;}
              
    public abstract void Pause();
    
    public abstract void Stop();

    protected abstract void Open(string aFileName);

    protected abstract void Play(bool repeat);

    protected abstract void MovePosition(int aPos);

    protected abstract void CorePlayerStop();

    protected abstract int CorePlayerPosition
    {
      get;
      set;
    }

    protected abstract bool GetsEndOfMediaEvent
    {
      get;
    }

    public abstract void ClosePlayer();

    #region Events

    public event PositionChangedEventHandler PositionChangedEvent
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        m_PositionChangedEvent = (PositionChangedEventHandler)Delegate.Combine(m_PositionChangedEvent, value);
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        m_PositionChangedEvent = (PositionChangedEventHandler)Delegate.Remove(m_PositionChangedEvent, value);
      }
    }

    public event LengthChangedEventHandler LengthChangedEvent
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        m_LengthChangedEvent = (LengthChangedEventHandler)Delegate.Combine(m_LengthChangedEvent, value);
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        m_LengthChangedEvent = (LengthChangedEventHandler)Delegate.Remove(m_LengthChangedEvent, value);
      }
    }

    public event StateChangedEventHandler StateChangedEvent
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        m_StateChangedEvent = (StateChangedEventHandler)Delegate.Combine(m_StateChangedEvent, value);
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        m_StateChangedEvent = (StateChangedEventHandler)Delegate.Remove(m_StateChangedEvent, value);
      }
    }

    #endregion

    #region init

    /// <summary>
    /// A null sync object is rejected with an exception. The timer is created in L_Init and only
    /// then attached to the sync object.
    /// </summary>
    public CXMMediaGen(ISynchronizeInvoke aSyncObject)
    {
      // throw an exception when aSyncObject is null
      if (aSyncObject == null)
      {
        throw new CXMCIException(CXResMan.RTM.GetString("msgMCIExcErrCtxOnOpen"), CXResMan.RTM.GetString("msgMCIExcErrCtxNoFrm"));
      }
      this.L_Init();

      m_timer.SynchronizingObject = aSyncObject;
    }

    /// <summary>
    /// internal constructor intended to be used by successor classes for special purposes,
    /// especially by CXAudioRecorder-base implementations
    /// </summary>
    internal CXMMediaGen()
    {
    }

    protected bool Disposed
    {
      get
      {
        return m_disposed;
      }
    }

    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The m_disposed flag makes repeated calls do nothing. ClosePlayer runs both from Dispose and
    /// from the finalizer, while the timer is disposed only on the Dispose path.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (!m_disposed)
      {
        this.ClosePlayer(); //  close eventually opened player
        // If disposing equals true, dispose all managed
        // and unmanaged resources.

        if (disposing)
        {
          // Dispose managed resources.
          if (m_timer != null)
          {
            m_timer.Dispose();
            m_timer = null;
          }
        }
        m_disposed = true;
      }
    }

    // Use C# destructor syntax for finalization code.
    // This destructor will run only if the Dispose method 
    // is not called explicitly. It gives your base class the opportunity to 
    // finalize.
    ~CXMMediaGen() 
    {      
        this.Dispose(false);
    }

    /// <summary>
    /// Sets the default steps of 500 and 2000 ms and creates the 100 ms timer. It throws a
    /// CXMediaException when no sound card is detected, after the timer has already been created.
    /// </summary>
    private void L_Init()
    {
      m_shortStep = 500;
      m_longStep = 2000;

      m_stopToStart = true;

      this.ResetMembers();

      m_timer = new System.Timers.Timer(100.0);
      m_timer.Elapsed += new ElapsedEventHandler(this.OnElapsed_Timer);

      if (!CXMediaUtil.HasSoundcard())
      {
        throw new CXMediaException(CXResMan.RTM.GetString("msgMMediaErrCtxDevChk"), CXResMan.RTM.GetString("msgMMediaErrCtxNoSoundC"));
      }
    }

    /// <summary>
    /// Does not touch the file name, the step sizes or StopToStart. Length and markers go back to
    /// their -1 "unknown/unset" sentinel.
    /// </summary>
    protected virtual void ResetMembers()
    {
      m_isOpen = false;
      m_isPaused = false;
      m_isPlaying = false;
      m_inLoop = false;
      m_markersActive = false;
      m_timerPosition = 0;

      m_length = -1;
      m_markerStart = -1;
      m_markerEnd = -1;
    }

    protected void ResetLength()
    {
      m_length = -1;
    }
    #endregion

    #region basic properties and methods
    /// <summary>
    /// TimerInterval: gets / sets the timer interval 
    /// </summary>
    public int TimerInterval
    {
      get
      {
        return (int)m_timer.Interval;
      }
      set
      {
        m_timer.Interval = (double)value;
      }
    }

    /// <summary>
    /// ShortStep: gets / sets the step length in case of one short skip
    /// </summary>
    public int ShortStep
    {
      get
      {
        return m_shortStep;
      }
      // Values that are zero or less, or not below LongStep, are silently ignored. With LongStep
      // 2000, setting 2500 leaves ShortStep unchanged.
      set
      {
        if ((value > 0) && (value < m_longStep)) m_shortStep = value;
      }
    }

    /// <summary>
    /// LongStep: gets / sets the step length in case of one long skip
    /// </summary>
    public int LongStep
    {
      get
      {
        return m_longStep;
      }
      set
      {
        // Must exceed ShortStep and stay below 1000000; otherwise the value is ignored.
        if ((value > m_shortStep) && (value < 1000000)) m_longStep = value;
      }
    }

    /// <summary>
    /// StopToStart: gets / sets a boolean value which determines if the current position is set to the
    /// starting point when stopping playback of the current media file
    /// </summary>
    public bool StopToStart
    {
      get
      {
        return m_stopToStart;
      }
      set
      {
        m_stopToStart = value;
      }
    }

    /// <summary>
    /// IsOpen: gets a boolean value indicating if the current media file is open
    /// </summary>
    public bool IsOpen
    {
      get
      {
        return m_isOpen;
      }
      protected set
      {
        m_isOpen = value;
      }
    }

    /// <summary>
    /// FileName: establish a new current media file; setting null or an empty string raises a nothing-to-play-state
    /// </summary>
    public string FileName
    {
      get
      {
        return m_fileName;
      }
      // Always closes the current player first. A non-empty name is opened, and the resulting
      // Length is reported. An empty name reports length 0. The position event with 0 and the
      // state event fire in both cases.
      set
      {
        this.ClosePlayer();

        if (!string.IsNullOrEmpty(value))
        {
          this.Open(value); // zuweisung findet auch im call des abgeleiteten methodenaufrufs statt

          this.FireLengthChangedEvent(this.Length);
        }
        else
        {
          // specified fileName is invalid, so force length = 0
          this.FireLengthChangedEvent(0);
        }
        // reset position in any case to zero
        this.FirePositionChangedEvent(0);
        this.OnStateChangedEvent();
      }
    }

    /// <summary>
    /// Length: gets the length of the current media file (setting is intended to be used by successor classes)
    /// </summary>
    public virtual int Length
    {
      get
      {
        return m_length;
      }
      protected set
      {
        m_length = value;
      }
    }
    #endregion

    #region markers
    public bool MarkersActive
    {
      get
      {
        return m_markersActive;
      }
      set
      {
        m_markersActive = value;
        this.OnStateChangedEvent();
      }
    }

    /// <summary>
    /// MarkerStart: gets / sets exact millisecond value for starting marker
    /// </summary>
    public int MarkerStart
    {
      get
      {
        return m_markerStart;
      }
      // Zero or less clears the marker. Otherwise it is clamped to Length - 100, or cleared when
      // that is not positive. If it ends up within 100 ms of the end marker, the end is pushed to
      // start + 100, or cleared if that reaches Length. With Length 10000 and end 3000, setting
      // 2950 moves the end to 3050.
      set
      {
        if (m_markerStart != value)
        {
          int l_value2Set = value;

          if (l_value2Set <= 0)
          {
            l_value2Set = -1;
          }
          else
          {
            int l_maxLpos = this.Length - 100;
            if (l_maxLpos <= 0)
            {
              l_value2Set = -1;
            }
            else
            {
              if (l_value2Set > l_maxLpos) l_value2Set = l_maxLpos;
            }
          }
          m_markerStart = l_value2Set;
          if ((m_markerEnd != -1) && (m_markerStart != -1) && (m_markerStart > m_markerEnd - 100))
          {
            int l_maxValEnd = m_markerStart + 100;
            if (l_maxValEnd >= this.Length) l_maxValEnd = -1;
            m_markerEnd = l_maxValEnd;
          }
        }
      }
    }

    /// <summary>
    /// MarkerEnd: gets / sets exact millisecond value for ending marker
    /// </summary>
    public int MarkerEnd
    {
      get
      {
        return m_markerEnd;
      }
      // Values that are negative, at or beyond Length, or any value when Length is 100 or less
      // clear the marker. Values below 100 become 100. A start marker closer than 100 ms is pulled
      // back to end - 100, or cleared if that is not positive. With start 5000, setting 5050 moves
      // the start to 4950.
      set
      {
        if (m_markerEnd != value)
        {
          int l_value2Set = value;
          int l_hLength = this.Length;

          if (l_value2Set <= -1 || l_value2Set >= l_hLength || l_hLength <= 100)
          {
            l_value2Set = -1;
          }
          else
          {
            if (l_value2Set < 100) l_value2Set = 100;
          }
          m_markerEnd = l_value2Set;

          if ((m_markerEnd != -1) && (m_markerStart != -1) && (m_markerStart > m_markerEnd - 100))
          {
            int l_minValSt = m_markerEnd - 100;
            if (l_minValSt <= 0) l_minValSt = -1;
            m_markerStart = l_minValSt;
          }
        }
      }
    }
    #endregion

    #region 'status' properties
    public bool Paused
    {
      get
      {
        return m_isPaused;
      }
      protected set
      {
        m_isPaused = value;
      }
    }

    public bool Playing
    {
      get
      {
        return m_isPlaying;
      }
      protected set
      {
        m_isPlaying = value;
      }
    }

    public bool InLoop
    {
      get
      {
        return m_inLoop;
      }
      protected set
      {
        m_inLoop = value;
      }
    }

    public virtual bool InRun
    {
      get
      {
        return m_isPlaying;
      }
    }

    public virtual bool CanPlay
    {
      get
      {
        return m_isOpen && !m_isPlaying;
      }
    }

    public virtual bool CanPause
    {
      get
      {
        return m_isPlaying;
      }
    }

    /// <summary>
    /// With StopToStart off, Stop is also allowed while stopped away from the start, so that it can
    /// rewind.
    /// </summary>
    public virtual bool CanStop
    {
      get
      {
        if (m_stopToStart)
        {
          return m_isPlaying;
        }
        else
        {
          return (m_isPlaying || !(this.Position == GetMinPos()));
        }
      }
    }

    public virtual bool CanWind
    {
      get
      {
        return m_isOpen && !m_isPaused;
      }
    }

    public virtual bool CanMovePosition
    {
      get
      {
        return m_isOpen;
      }
    }

    public virtual bool CanLoop
    {
      get
      {
        return this.CanPlay;
      }
    }
    #endregion

    #region public playerstate transitions

    public void Play()
    {
      this.Play(false);
    }

    /// <summary>
    /// Moves by the short or long step from the current position, backwards when forward is false.
    /// MovePosition clamps the target, so from 1000 a fast backward wind (-2000) lands on the start
    /// position.
    /// </summary>
    public void Wind(bool forward, bool fast)
    {
      if (this.CanWind)
      {
        int jumpStep = m_shortStep;
        if (fast)
        {
          jumpStep = m_longStep;
        }
        if (!forward) 
        {
          jumpStep *= -1;
        }
        this.MovePosition(this.Position + jumpStep);
      }
    }

    public void MoveToStart()
    {
      if (this.CanWind)
      {
        this.MovePosition(GetMinPos());
      }
    }

    public void MoveToEnd()
    {
      if (this.CanWind)
      {
        this.MovePosition(GetMaxPos());
      }
    }

    public void PlayLoop()
    {
      if (this.CanLoop)
      {
        this.Play(true);
      }
    }
    #endregion

    #region Logical################# subclass support #######

    /// <summary>
    /// The timer's bound and end checks run only while this is true.
    /// </summary>
    protected virtual bool HasFixedEnd
    {
      get
      {
        return m_isOpen;
      }
    }

    protected void SetFileName(string aFileName)
    {
      m_fileName = aFileName;
    }

    /// <summary>
    /// Returns the start marker only when markers are active and a start marker is set; otherwise
    /// 0.
    /// </summary>
    protected int GetMinPos()
    {
      int tmpMin = 0;
      // determine start playing position
      if (m_markersActive && (m_markerStart != -1))
      {
        tmpMin = m_markerStart;
      }
      return tmpMin;
    }

    /// <summary>
    /// Returns the end marker only when markers are active and an end marker is set; otherwise the
    /// full Length.
    /// </summary>
    protected int GetMaxPos()
    {
      int tmpMax = 0;

      if (m_markersActive && (m_markerEnd != -1))
      {
        tmpMax = m_markerEnd;
      }
      else
      {
        tmpMax = this.Length;
      }
      return tmpMax;
    }

    /// <summary>
    /// Clears the end flag and reseeds the estimate and timestamp before starting. Without this,
    /// the first tick would add the time spent since the previous run.
    /// </summary>
    protected void RunTimer()
    {
      m_hasGotToEnd = false;
      m_timerPosition = this.CorePlayerPosition;
      m_lastTimeStamp = DateTime.Now;
      m_timer.Start();
    }

    protected void StopTimer()
    {
      m_timer.Stop();
    }

    protected int TimerPosition
    {
      get
      {
        return m_timerPosition;
      }
    }

    protected bool TimerIsRunning
    {
      get
      {
        bool l_TimerRuns = false;
        if (m_timer != null)
        {
          l_TimerRuns = m_timer.Enabled;
        }
        return l_TimerRuns;
      }
    }

    /// <summary>
    /// Used by subclasses that report GetsEndOfMediaEvent, so the next tick treats the media as
    /// finished.
    /// </summary>
    protected void GotToEndOfMedia()
    {
      m_hasGotToEnd = true;
    }

    /// <summary>
    /// When looping, jumps back to the minimum and MovePosition restarts playback. Otherwise it
    /// stops the timer and device and parks the estimate at the minimum, or at the maximum for
    /// audio recorders. It clears m_isPlaying before MovePosition so that the move does not restart
    /// playback.
    /// </summary>
    private void DoEndOfMediaHandling(int aMinPos, int aMaxPos)
    {
      if (m_inLoop)
      {
        this.MovePosition(aMinPos);
      }
      else
      {
        this.StopTimer();
        this.CorePlayerStop();

        int tmpNewTimerPos = aMinPos;

        if (this is ICXAudioRecorder)
        {
          tmpNewTimerPos = aMaxPos;
        }

        m_timerPosition = tmpNewTimerPos;
        m_isPlaying = false;
        this.MovePosition(tmpNewTimerPos);

        this.OnStateChangedEvent();
      }
    }
    #endregion

    //--+++++++++++++++++ ####### private loop timer method ####

    private void OnElapsed_Timer(Object sender, ElapsedEventArgs e)
    {
      DateTime l_currentTimeStamp  = DateTime.Now;
      TimeSpan l_spanSinceLastCall = l_currentTimeStamp.Subtract(m_lastTimeStamp);
      m_lastTimeStamp = l_currentTimeStamp;

      // Builds the elapsed milliseconds from the span's Seconds and Milliseconds parts. Ticks 100
      // ms apart move the estimate from, say, 5000 to 5100.
      int l_millisec = (l_spanSinceLastCall.Seconds * 1000) + l_spanSinceLastCall.Milliseconds;

      m_timerPosition += l_millisec;
      
      // detect eventually standing media file:
      if (this.HasFixedEnd)
      {
        int l_minPos = GetMinPos();
        int l_maxPos = GetMaxPos();

        if (m_timerPosition < l_minPos)
        {
          this.MovePosition(l_minPos);
        }
        else
        {
            // The end is detected either from the subclass's end-of-media signal or by the
            // estimate reaching the maximum, depending on GetsEndOfMediaEvent.
            if ((this.GetsEndOfMediaEvent && m_hasGotToEnd) || (!this.GetsEndOfMediaEvent && (m_timerPosition >= l_maxPos)))
            {
              this.DoEndOfMediaHandling(l_minPos, l_maxPos);
            }
        }
      }

      // Fires on every tick, including after end handling, with the current estimate.
      this.FirePositionChangedEvent(m_timerPosition);
    }
    //--+++++++++++ end of method ####

    protected void FirePositionChangedEvent(int aPos)
    {
      PositionChangedEventArgs l_tmpArgs = new PositionChangedEventArgs(aPos);
      this.OnPositionChangedEvent(l_tmpArgs);
    }

    protected void FireLengthChangedEvent(int aLen)
    {
      LengthChangedEventArgs l_tmpArgs = new LengthChangedEventArgs(aLen);
      this.OnLengthChangedEvent(l_tmpArgs);
    }

    #region event-invoker
    /// <summary>
    /// Invokes the handlers only when at least one is subscribed. The same holds for the two
    /// invokers below.
    /// </summary>
    protected virtual void OnPositionChangedEvent(PositionChangedEventArgs e)
    {
      if (m_PositionChangedEvent != null)
        m_PositionChangedEvent(this, e);
    }

    protected virtual void OnLengthChangedEvent(LengthChangedEventArgs e)
    {
      if (m_LengthChangedEvent != null)
        m_LengthChangedEvent(this, e);
    }

    protected virtual void OnStateChangedEvent()
    {
      if (m_StateChangedEvent != null)
      {
        EventArgs l_EventArgs = EventArgs.Empty;
        m_StateChangedEvent(this, l_EventArgs);
      }
    }
    #endregion
  }
}
