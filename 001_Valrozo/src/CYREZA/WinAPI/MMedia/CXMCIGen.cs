/*
 * Drives an MCI media device by building command strings for mciSendString. Every command
 * addresses the device through a per-instance alias. Open sends "open" without the open-device
 * check and then switches the time format to milliseconds, so all positions and lengths are in
 * milliseconds. The other commands go through CallMCIFunction or GetMCIValue, which first require
 * IsOpen and turn non-zero MCI return codes into CXMCIException. While the device plays, the
 * position comes from the base class's timer estimate instead of a device query.
 */
using System;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;

namespace Valrozo.CYREZA.WinAPI.MMedia
{
  /// <summary>
  /// CXMCIGen: base class for any MCI media device control
  /// </summary>
  public class CXMCIGen : Valrozo.CYREZA.WinAPI.MMedia.CXMMediaGen
  {
    /// <summary>
    /// Unique per instance, so several players can have devices open at the same time without alias
    /// clashes.
    /// </summary>
    private string m_alias;

    public CXMCIGen(System.ComponentModel.ISynchronizeInvoke aSyncObject) : base(aSyncObject)
    {
      // Only this constructor creates the alias. The internal constructor leaves m_alias
      // unassigned.
      this.L_Init();
    }

    internal CXMCIGen() : base()
    {
    }

    /// <summary>
    /// Errors from "close" are ignored so that the state reset still runs. Without it, IsOpen would
    /// stay true after a failed close.
    /// </summary>
    private void DisconnectPlayer()
    {
      if (this.IsOpen)
      {
        string l_cmd = "close " + m_alias;
        try
        {
          CallMCIFunction(l_cmd, CXResMan.RTM.GetString("msgMCIErrCtxCloseCall"));
        }
        catch(Exception e)
        {
          CXWAUtil.L_Ignore(e);
        }

        this.ResetMembers();
      }
    }

    private void L_Init()
    {
      // create new alias
      m_alias = Guid.NewGuid().ToString("N");
    }

    public override void ClosePlayer()
    {
      this.DisconnectPlayer();
    }

    public override MediaInterfaceType InterfaceType
    {
      get
      {
        return MediaInterfaceType.MCI;
      }
    }

    public override string FileSpecsInfo
    {
      get
      {
        return null;
      }
    }

    public override int Volume
    {
      get
      {
        StringBuilder l_cmd = new StringBuilder();
        l_cmd.Append("status ");
        l_cmd.Append(m_alias);
        l_cmd.Append(" volume");
        return GetMCIValue(l_cmd.ToString(), CXResMan.RTM.GetString("msgMCIErrCtxReadVol"));
      }
      set
      {
        StringBuilder l_cmd = new StringBuilder();
        l_cmd.Append("setaudio ");
        l_cmd.Append(m_alias);
        l_cmd.Append(" volume to ");
        l_cmd.Append(value);
        CallMCIFunction(l_cmd.ToString(), CXResMan.RTM.GetString("msgMCIErrCtxCallSetVol"));
      }
    }

    /// <summary>
    /// A base value below zero is the "unknown" sentinel set by ResetMembers. The first read then
    /// queries "status &lt;alias&gt; length" and caches the answer, so later reads skip the device
    /// until the length is reset.
    /// </summary>
    public override int Length
    {
      get
      {
        int ml = base.Length;
        if (ml < 0)
        {
          StringBuilder l_cmd = new StringBuilder();
          l_cmd.Append("status ");
          l_cmd.Append(m_alias);
          l_cmd.Append(" length");
          ml = GetMCIValue(l_cmd.ToString(), CXResMan.RTM.GetString("msgMCIErrCtxReadLen"));
          this.Length = ml;
        }
        return ml;
      }
      protected set
      {
        base.Length = value;
      }
    }

    public override int Position
    {
      get
      {
        return this.GetPosition();
      }
      set
      {
        this.MovePosition(value);
      }
    }

    /// <summary>
    /// Toggles between paused and running. On resume, the state event fires and the timer restarts
    /// before the "resume" command is sent. On pause, the timer stops first. If "pause" fails with
    /// an MCI error, the error is swallowed and the flags stay unpaused.
    /// </summary>
    public override void Pause()
    {
      if (this.CanPause)
      {
        string l_cmd = null;
        if (this.Paused)
        {
          this.Paused = false;
          this.OnStateChangedEvent();
          this.RunTimer();

          l_cmd = "resume " + m_alias;
          CallMCIFunction(l_cmd, CXResMan.RTM.GetString("msgMCIErrCtxCallResume"));
        }
        else
        {
          this.StopTimer();
          l_cmd = "pause " + m_alias;
          try
          {
            CallMCIFunction(l_cmd, CXResMan.RTM.GetString("msgMCIErrCtxCallPause"));
            this.PauseCalled();
            this.FirePositionChangedEvent(this.CorePlayerPosition);
            this.Paused = true;
            this.OnStateChangedEvent();
          }
          catch (CXMCIException e)
          {
            CXWAUtil.L_Ignore(e);
          }
        }
      }
    }

    /// <summary>
    /// While running, stops the timer and device, clears the state flags and calls the StopCalled
    /// hook. It rewinds to the start (or start marker) only when StopToStart is set. When not
    /// running, Stop only rewinds.
    /// </summary>
    public override void Stop()
    {
      if (this.CanStop)
      {
        if (this.InRun)
        {
          this.StopTimer();
          string l_cmd = "stop " + m_alias;
          CallMCIFunction(l_cmd, CXResMan.RTM.GetString("msgMCIErrCtxCallStop"));
          this.Paused = false;
          this.Playing = false;
          this.InLoop = false;
          this.StopCalled();
          if (StopToStart)
          {
            this.Position = GetMinPos();
          }
        }
        else
        {
          this.Position = GetMinPos();
        }
        this.OnStateChangedEvent();
      }
    }

    /// <summary>
    /// The open command skips the open-device check because IsOpen is still false at that point.
    /// IsOpen is set only after a successful open, so the following "set ... time format ms" passes
    /// the check.
    /// </summary>
    protected override void Open(string aFileName)
    {
      string l_openCmd = this.GetOpenString(aFileName);

      CallMCIFunction(l_openCmd, CXResMan.RTM.GetString("msgMCIErrCtxMCIOpen"), false);

      this.IsOpen = true;
      this.SetFileName(aFileName);

      StringBuilder l_cmd = new StringBuilder();
      l_cmd.Append("set ");
      l_cmd.Append(m_alias);
      l_cmd.Append(" time format ms");
      CallMCIFunction(l_cmd.ToString(), CXResMan.RTM.GetString("msgMCIErrCtxSetTFmt"));
    }

    /// <summary>
    /// A device position outside [min, max) restarts playback from the minimum. The play command
    /// always runs to the full Length. An active end marker is enforced by the timer in the base
    /// class, not by this command.
    /// </summary>
    protected override void Play(bool repeat)
    {
      if (this.CanPlay)
      {
        int hPos = CorePlayerPosition;
        int min  = GetMinPos();
        int max  = GetMaxPos();

        if (hPos < min || (hPos >= max))
        {
          hPos = min;
          this.Position = hPos;
        }
        Play(hPos, this.Length, repeat);
      }
    }

    /// <summary>
    /// Clamps the target to [min, max]. For example, with min 0 and max 30000, -500 becomes 0 and
    /// 31000 becomes 30000. When playing, the device is stopped before the seek and restarted
    /// afterwards, which picks up the new position. A paused player is instead moved into the
    /// stopped state.
    /// </summary>
    protected override void MovePosition(int aPos)
    {
      int l_aMovePos = aPos;

      if (this.CanMovePosition)
      {
        int minPos = this.GetMinPos();
        int maxPos = this.GetMaxPos();
        if (l_aMovePos < minPos)
        {
          l_aMovePos = minPos;
        }
        else
        {
          if (l_aMovePos >= maxPos)
          {
            l_aMovePos = maxPos;
          }
        }

        string l_cmd;

        if (this.Playing)
        {
          // if playing: stop playing:
          this.StopTimer();
          l_cmd = "stop " + m_alias;
          CallMCIFunction(l_cmd, CXResMan.RTM.GetString("msgMCIErrCtxCallStopAt"));
        }
        SetPosition(l_aMovePos);

        if (this.Playing)
        {
          if (!this.Paused)
          {
            // RunTimer reads the device position, which the seek has already updated, so the timer
            // estimate restarts from the new position.
            this.RunTimer();

            l_cmd = "play " + m_alias;
            CallMCIFunction(l_cmd.ToString(), CXResMan.RTM.GetString("msgMCIErrCtxCallPlayAt"));
          }
          else
          {
            this.Paused = false;
            this.Playing = false;
            this.InLoop = false;
            this.OnStateChangedEvent();
          }
        }

        FirePositionChangedEvent(l_aMovePos);
      }
    }
    
    /// <summary>
    /// Sends only the device stop command and leaves every state flag and the timer unchanged. The
    /// caller must update those.
    /// </summary>
    protected override void CorePlayerStop()
    {
      if (this.IsOpen)
      {
        string l_cmd = "stop " + m_alias;
        CallMCIFunction(l_cmd, CXResMan.RTM.GetString("msgMCIErrCtxCallStop"));
      }
    }

    /// <summary>
    /// Asks the device itself, unlike Position, which prefers the timer estimate while playing.
    /// </summary>
    protected override int CorePlayerPosition
    {
      get
      {
        StringBuilder l_cmd = new StringBuilder();
        l_cmd.Append("status ");
        l_cmd.Append(m_alias);
        l_cmd.Append(" position");
        return GetMCIValue(l_cmd.ToString(), CXResMan.RTM.GetString("msgMCIErrCtxReadPos"));
      }
      set
      {
        this.SetPosition(value);
      }
    }
    
    /// <summary>
    /// False means the base timer detects the end by comparing its estimated position with the
    /// maximum.
    /// </summary>
    protected override bool GetsEndOfMediaEvent
    {
      get
      {
        return false;
      }
    }
    //--++++++++ przivate methods ####
    private int GetPosition()
    {
      if (this.CanPause)
      {
        return this.TimerPosition;
      }
      // else:
      return this.CorePlayerPosition;
    }

    private void SetPosition(int aValue)
    {
      StringBuilder l_cmd = new StringBuilder();
      l_cmd.Append("seek ");
      l_cmd.Append(m_alias);
      l_cmd.Append(" to ");
      l_cmd.Append(aValue);
      CallMCIFunction(l_cmd.ToString(), CXResMan.RTM.GetString("msgMCIErrCtxCallSeek"));
    }
    //--+++++++++ end of private methods ####

    protected virtual string GetOpenString(string aFileName)
    {
      return GetOpenString(aFileName, m_alias);
    }

    /// <summary>
    /// A non-empty file name must exist, otherwise FileNotFoundException is thrown. It is converted
    /// to its short form, and a zero return from GetShortPathName becomes an exception carrying the
    /// Win32 error code. With no file name the short path stays empty, and the command opens "new"
    /// instead of a quoted path, e.g. "open new type mpegvideo alias &lt;alias&gt;".
    /// </summary>
    internal string GetOpenString(string aFileName, string anMCIAlias)
    {
      StringBuilder l_ShortPath = new StringBuilder(261);
      if (aFileName != null && aFileName.Length > 0)
      {
        if (!System.IO.File.Exists(aFileName))
        {
          string l_expText = CXResMan.RTM.GetString("msgStnErrFileNotFound");
          l_expText = string.Format(l_expText, aFileName);
          throw new FileNotFoundException(l_expText, aFileName);
        }
        int size = NativeMethods.GetShortPathName(aFileName, l_ShortPath, l_ShortPath.Capacity);
        if (size == 0)
        {
          string l_msg = CXResMan.RTM.GetString("msgMCIExcErrCtxReadShFName");
          l_msg = String.Format(l_msg, aFileName);
          string l_winErr = CXResMan.RTM.GetString("msgMCIExcErrWinErr");
          l_winErr = String.Format(l_winErr, Marshal.GetLastWin32Error());
          throw new CXMCIException(l_msg, l_winErr);
        }
      }
      StringBuilder l_cmd = new StringBuilder();
      l_cmd.Append("open ");
      if (l_ShortPath.Length == 0)
      {
        l_cmd.Append("new");
      }
      else
      {
        l_cmd.Append('"');
        l_cmd.Append(l_ShortPath.ToString());
        l_cmd.Append('"');
      }
      l_cmd.Append(" type ");
      l_cmd.Append(this.MediaTypeName);
      l_cmd.Append(" alias ");
      l_cmd.Append(anMCIAlias);
      return l_cmd.ToString();
    }

    protected virtual string MediaTypeName
    {
      get
      {
        return "mpegvideo";
      }
    }

    protected virtual void PauseCalled()
    {
    }

    protected virtual void StopCalled()
    {
    }

    protected string MCIAlias
    {
      get
      {
        return m_alias;
      }
    }

    protected void ResetPaused()
    {
      this.Paused = false;
    }

    private void Play(int from, bool repeat)
    {
      if (CanPlay)
      {
        Play(from, this.Length, repeat);
      }
    }

    private void Play(int from, int to, bool repeat)
    {
      if (CanPlay)
      {
        StringBuilder l_cmd = new StringBuilder();
        l_cmd.Append("play ");
        l_cmd.Append(this.m_alias);
        l_cmd.Append(" from ");
        l_cmd.Append(from);
        l_cmd.Append(" to ");
        l_cmd.Append(to);
        string cmdStr = l_cmd.ToString();

        this.Paused  = false;
        this.Playing = true;
        this.InLoop  = repeat;
        this.OnStateChangedEvent();
        this.RunTimer();
        CallMCIFunction(cmdStr, CXResMan.RTM.GetString("msgMCIErrCtxCallPlay"));
      }
    }

    protected void CallMCIFunction(string anMCICommand, string anErrorContext)
    {
      CallMCIFunction(anMCICommand, anErrorContext, true);
    }

    /// <summary>
    /// Sends the command without a return buffer. Any non-zero result is thrown as CXMCIException,
    /// with the text taken from GetMciError.
    /// </summary>
    protected void CallMCIFunction(string anMCICommand, string anErrorContext, bool check)
    {
      if (check)
        CheckOnOpenDevice();
      int hMCIErrVal = NativeMethods.mciSendString(anMCICommand, null, 0, IntPtr.Zero);
      if (hMCIErrVal != 0)
      {
        throw new CXMCIException(anErrorContext, GetMciError(hMCIErrVal));
      }
    }

    protected int GetMCIValue(string anMCICommand, string anErrorContext)
    {
      return GetMCIValue(anMCICommand, anErrorContext, true);
    }

    /// <summary>
    /// The device's reply is parsed as a whole number, so a non-numeric reply throws a
    /// FormatException rather than an MCI exception.
    /// </summary>
    protected int GetMCIValue(string anMCICommand, string anErrorContext, bool check)
    {
      if (check)
        CheckOnOpenDevice();
      StringBuilder temp = new StringBuilder(261);
      int hMCIErrVal = (int)NativeMethods.mciSendString(anMCICommand, temp, temp.Capacity, IntPtr.Zero);
      if (hMCIErrVal != 0) throw new CXMCIException(anErrorContext, GetMciError(hMCIErrVal));
      return int.Parse(temp.ToString());
    }

    protected string GetMCIStringValue(string anMCICommand, string anErrorContext)
    {
      return GetMCIStringValue(anMCICommand, anErrorContext, true);
    }

    protected string GetMCIStringValue(string anMCICommand, string anErrorContext, bool check)
    {
      if (check)
      {
        CheckOnOpenDevice();
      }
      StringBuilder temp = new StringBuilder(261);
      int hMCIErrVal = (int)NativeMethods.mciSendString(anMCICommand, temp, temp.Capacity, IntPtr.Zero);
      if (hMCIErrVal != 0)
        throw new CXMCIException(anErrorContext, GetMciError(hMCIErrVal));
      return temp.ToString();
    }

    /// <summary>
    /// Guards the command helpers. It throws as long as Open has not succeeded or after close has
    /// reset the members.
    /// </summary>
    private void CheckOnOpenDevice()
    {
      if (!IsOpen)
      {
        throw new CXMCIException(CXResMan.RTM.GetString("msgMCIExcErrCtxAccess"), CXResMan.RTM.GetString("msgMCIExcErrNoOpenDev"));
      }
    }

    /// <summary>
    /// A zero return from mciGetErrorString means no text was found, so a resource message
    /// formatted with the raw code is returned instead.
    /// </summary>
    private string GetMciError(int anErrorCode)
    {
        StringBuilder temp = new StringBuilder(255);
        int retval = (int)NativeMethods.mciGetErrorString(anErrorCode, temp, temp.Capacity);
        if (retval == 0)
        {
          string l_format = CXResMan.RTM.GetString("msgMCIErrGenMsg");
          return String.Format(l_format, anErrorCode);
        }
        // else:
        return temp.ToString();
    }
  }
}
