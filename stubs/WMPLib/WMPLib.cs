// Stand-in for WMPLib, the Windows Media Player automation library (COM, wmp.dll), used by
// CYREZA/WinAPI/MMedia/CXWmpAudio.cs, CXWmpVideo.cs (through AxWMPLib) and
// Ctls/ImageDevice/ScreenshotCtlr.cs.
// Windows Media Player is not present here. This plain player decodes nothing: it keeps the
// current media and its position, lets play, pause and stop move the position on with the clock
// (the duration of WAV files is read from their header, other media have a duration of 0) and
// raises the PositionChange, PlayStateChange and MediaError events the callers listen to.
// Only the members the callers use are declared.
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace WMPLib
{
  /// <summary>
  /// WindowsMediaPlayer keeps the position without decoding anything: it is a start offset plus the
  /// running stopwatch, capped at the media duration, so pausing folds the elapsed time into the
  /// offset and stopping resets it to 0. A WinForms timer checks every 100 ms whether the end is
  /// reached and then reports MediaEnded followed by Stopped. The controls object only forwards to
  /// the player's private methods, and assigning currentMedia stops, reports Ready and, with
  /// autoStart on (the default), plays at once.
  /// </summary>
  public enum WMPPlayState
  {
    wmppsUndefined = 0,
    wmppsStopped = 1,
    wmppsPaused = 2,
    wmppsPlaying = 3,
    wmppsMediaEnded = 8,
    wmppsReady = 10
  }

  public delegate void _WMPOCXEvents_PlayStateChangeEventHandler(int NewState);
  public delegate void _WMPOCXEvents_PositionChangeEventHandler(double oldPosition, double newPosition);
  public delegate void _WMPOCXEvents_MediaErrorEventHandler(object pMediaObject);

  public interface IWMPErrorItem
  {
    int errorCode { get; }
  }

  public interface IWMPMedia
  {
    double duration { get; }
    string sourceURL { get; }
    string getItemInfo(string bstrItemName);
  }

  public interface IWMPMedia2 : IWMPMedia
  {
    IWMPErrorItem Error { get; }
  }

  public interface IWMPControls
  {
    double currentPosition { get; set; }
    void play();
    void stop();
    void pause();
  }

  public interface IWMPSettings
  {
    bool autoStart { get; set; }
    int volume { get; set; }
  }

  public class WindowsMediaPlayer
  {
    // NS_E_FILE_NOT_FOUND
    const int FILE_NOT_FOUND = unchecked((int)0xC00D1197);

    readonly PlayerControls m_controls;
    readonly PlayerSettings m_settings = new PlayerSettings();
    readonly Stopwatch m_clock = new Stopwatch();
    readonly Timer m_timer = new Timer();
    IWMPMedia m_media;
    double m_startPos;
    WMPPlayState m_state = WMPPlayState.wmppsUndefined;

    public event _WMPOCXEvents_PlayStateChangeEventHandler PlayStateChange;
    public event _WMPOCXEvents_PositionChangeEventHandler PositionChange;
    public event _WMPOCXEvents_MediaErrorEventHandler MediaError;

    public WindowsMediaPlayer()
    {
      m_controls = new PlayerControls(this);
      m_timer.Interval = 100;
      m_timer.Tick += OnTick;
    }

    public IWMPControls controls
    {
      get { return m_controls; }
    }

    public IWMPSettings settings
    {
      get { return m_settings; }
    }

    public IWMPMedia currentMedia
    {
      get { return m_media; }
      set
      {
        Stop();
        m_media = value;
        m_startPos = 0;
        SetState(WMPPlayState.wmppsReady);
        if (m_media != null && m_settings.autoStart)
        {
          Play();
        }
      }
    }

    public IWMPMedia newMedia(string bstrURL)
    {
      return new Media(bstrURL);
    }

    public void close()
    {
      Stop();
      m_timer.Dispose();
      m_media = null;
    }

    double Position
    {
      get
      {
        double pos = m_startPos + m_clock.Elapsed.TotalSeconds;
        return m_media != null ? Math.Min(pos, m_media.duration) : 0;
      }
      set
      {
        double old = Position;
        m_startPos = Math.Max(0, value);
        if (m_clock.IsRunning)
        {
          m_clock.Restart();
        }
        if (PositionChange != null)
        {
          PositionChange(old, m_startPos);
        }
      }
    }

    void Play()
    {
      if (m_media == null || m_clock.IsRunning)
      {
        return;
      }
      if (!File.Exists(m_media.sourceURL))
      {
        ((Media)m_media).ErrorCode = FILE_NOT_FOUND;
        if (MediaError != null)
        {
          MediaError(m_media);
        }
        return;
      }
      if (m_startPos >= m_media.duration)
      {
        m_startPos = 0;
      }
      m_clock.Restart();
      m_timer.Start();
      SetState(WMPPlayState.wmppsPlaying);
    }

    void Pause()
    {
      if (m_clock.IsRunning)
      {
        m_startPos = Position;
        m_clock.Reset();
        m_timer.Stop();
        SetState(WMPPlayState.wmppsPaused);
      }
    }

    void Stop()
    {
      if (m_state == WMPPlayState.wmppsPlaying || m_state == WMPPlayState.wmppsPaused)
      {
        m_clock.Reset();
        m_timer.Stop();
        m_startPos = 0;
        SetState(WMPPlayState.wmppsStopped);
      }
    }

    void OnTick(object sender, EventArgs e)
    {
      if (m_media != null && m_clock.IsRunning && Position >= m_media.duration)
      {
        m_startPos = m_media.duration;
        m_clock.Reset();
        m_timer.Stop();
        SetState(WMPPlayState.wmppsMediaEnded);
        SetState(WMPPlayState.wmppsStopped);
      }
    }

    void SetState(WMPPlayState aState)
    {
      m_state = aState;
      if (PlayStateChange != null)
      {
        PlayStateChange((int)aState);
      }
    }

    class PlayerControls : IWMPControls
    {
      readonly WindowsMediaPlayer m_owner;

      internal PlayerControls(WindowsMediaPlayer anOwner)
      {
        m_owner = anOwner;
      }

      public double currentPosition
      {
        get { return m_owner.Position; }
        set { m_owner.Position = value; }
      }

      public void play() { m_owner.Play(); }
      public void stop() { m_owner.Stop(); }
      public void pause() { m_owner.Pause(); }
    }

    class PlayerSettings : IWMPSettings
    {
      public bool autoStart { get; set; } = true;
      public int volume { get; set; } = 50;
    }

    class ErrorItem : IWMPErrorItem
    {
      public int errorCode { get; set; }
    }

    class Media : IWMPMedia2
    {
      readonly string m_url;
      readonly double m_duration;
      readonly string m_fileType;
      readonly int m_channels;
      readonly int m_bitRate;
      internal int ErrorCode;

      internal Media(string anURL)
      {
        m_url = anURL;
        m_fileType = Path.GetExtension(anURL ?? "").TrimStart('.').ToLowerInvariant();
        if (m_fileType == "wav" && File.Exists(anURL))
        {
          ReadWaveHeader(anURL, out m_duration, out m_channels, out m_bitRate);
        }
      }

      static void ReadWaveHeader(string aFileName, out double aDuration, out int aChannels, out int aBitRate)
      {
        aDuration = 0; aChannels = 0; aBitRate = 0;
        using (BinaryReader r = new BinaryReader(File.OpenRead(aFileName)))
        {
          if (r.BaseStream.Length < 12) return;
          r.ReadBytes(12);
          int bytesPerSec = 0;
          while (r.BaseStream.Position + 8 <= r.BaseStream.Length)
          {
            string id = new string(r.ReadChars(4));
            int size = r.ReadInt32();
            long next = r.BaseStream.Position + size + (size & 1);
            if (id == "fmt ")
            {
              r.ReadInt16();
              aChannels = r.ReadInt16();
              r.ReadInt32();
              bytesPerSec = r.ReadInt32();
              aBitRate = bytesPerSec * 8;
            }
            else if (id == "data" && bytesPerSec > 0)
            {
              aDuration = (double)size / bytesPerSec;
            }
            r.BaseStream.Position = Math.Min(next, r.BaseStream.Length);
          }
        }
      }

      public double duration
      {
        get { return m_duration; }
      }

      public string sourceURL
      {
        get { return m_url; }
      }

      public IWMPErrorItem Error
      {
        get { return ErrorCode != 0 ? new ErrorItem { errorCode = ErrorCode } : null; }
      }

      public string getItemInfo(string bstrItemName)
      {
        switch (bstrItemName)
        {
          case "FileType": return m_fileType;
          // For any file other than WAV, Bitrate and Channels give "0" here, unlike Windows Media
          // Player, which reads them from the media.
          case "Bitrate": return m_bitRate.ToString();
          case "isVBR": return "false";
          case "Channels": return m_channels.ToString();
        }
        return string.Empty;
      }
    }
  }
}
