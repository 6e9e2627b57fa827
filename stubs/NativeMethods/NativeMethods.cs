// Stand-in for the Windows DLL calls (user32, kernel32, winmm) the program makes through
// NativeMethods: SendMessage and its variants, Get/SetScrollInfo, ScrollWindowEx, MessageBeep,
// GetDriveType, GetShortPathName, mciSendString and mciGetErrorString.
// Plain managed code, so the program runs where those DLLs are not present. The MCI part keeps
// the opened devices in memory: wave audio can be opened, played, recorded and saved as a valid
// WAV file; other media open with an unknown length of 0.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace Valrozo.CYREZA.WinAPI
{
  /// <summary>
  /// Imitates the Windows calls in managed code. Of the messages, only EM_FORMATRANGE,
  /// EM_REPLACESEL and EM_SETTABSTOPS do anything, and they act on the WinForms control behind the
  /// handle. MCI command strings are split into words, and opened devices are kept in a
  /// case-insensitive dictionary by alias. Each wave device measures play and record time with a
  /// stopwatch.
  /// </summary>
  internal static class NativeMethods
  {
    internal const int WM_SETREDRAW = 11;
    internal const int EM_SETEVENTMASK = 1093;
    internal const int EM_REPLACESEL = 194;
    internal const int EM_SETTABSTOPS = 203;
    const int EM_FORMATRANGE = 1081;

    #region user32

    internal static IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, IntPtr lParam)
    {
      if (msg == EM_FORMATRANGE && lParam != IntPtr.Zero)
      {
        // The whole requested range counts as formatted; when asked to draw, the text is drawn
        // into the page rectangle (given in twips).
        FORMATRANGE fr = (FORMATRANGE)Marshal.PtrToStructure(lParam, typeof(FORMATRANGE));
        TextBoxBase box = Control.FromHandle(hWnd) as TextBoxBase;
        if (box != null && wParam != 0 && fr.hdc != IntPtr.Zero)
        {
          int from = Math.Max(0, Math.Min(fr.chrg.cpMin, box.TextLength));
          int to = fr.chrg.cpMax < 0 ? box.TextLength : Math.Min(fr.chrg.cpMax, box.TextLength);
          using (Graphics g = Graphics.FromHdc(fr.hdc))
          {
            RectangleF r = new RectangleF(fr.rc.left * g.DpiX / 1440f, fr.rc.top * g.DpiY / 1440f,
              (fr.rc.right - fr.rc.left) * g.DpiX / 1440f, (fr.rc.bottom - fr.rc.top) * g.DpiY / 1440f);
            g.DrawString(box.Text.Substring(from, Math.Max(0, to - from)), box.Font, Brushes.Black, r);
          }
        }
        return new IntPtr(fr.chrg.cpMax < 0 && box != null ? box.TextLength : fr.chrg.cpMax);
      }
      // Every other message, WM_SETREDRAW and EM_SETEVENTMASK included, has no effect and returns
      // zero, whereas Windows would deliver it to the window.
      return IntPtr.Zero;
    }

    internal static IntPtr SendMsgPtr(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam)
    {
      // Nothing is sent, and zero always comes back.
      return IntPtr.Zero;
    }

    internal static IntPtr SendMsgString(IntPtr hWnd, int msg, int wParam, string lParam)
    {
      if (msg == EM_REPLACESEL)
      {
        TextBoxBase box = Control.FromHandle(hWnd) as TextBoxBase;
        if (box != null)
        {
          box.SelectedText = lParam;
        }
      }
      return IntPtr.Zero;
    }

    internal static IntPtr SendMsgIntArray(IntPtr hWnd, int msg, int wParam, int[] lParam)
    {
      if (msg == EM_SETTABSTOPS)
      {
        // tab stops come in dialog units, about four to an average character
        RichTextBox box = Control.FromHandle(hWnd) as RichTextBox;
        if (box != null && lParam != null && lParam.Length > 0)
        {
          int charWidth = TextRenderer.MeasureText("x", box.Font).Width;
          int[] tabs = new int[32];
          for (int i = 0; i < tabs.Length; i++)
          {
            tabs[i] = (i + 1) * lParam[0] * charWidth / 4;
          }
          box.SelectionTabs = tabs;
        }
      }
      return IntPtr.Zero;
    }

    internal static bool GetScrollInfo(IntPtr hWnd, int nBar, ref SCROLLINFO lpsi)
    {
      // Reports success but leaves lpsi as it was passed, whereas Windows fills in the requested
      // fields.
      return true;
    }

    internal static int SetScrollInfo(IntPtr hWnd, int nBar, ref SCROLLINFO lpsi, bool redraw)
    {
      // Nothing is stored, and the requested nPos comes back as given, whereas Windows returns the
      // position after clamping it to the range.
      return lpsi.nPos;
    }

    internal static int ScrollWindowEx(IntPtr hWnd, int dx, int dy, ref RECT prcScroll, ref RECT prcClip,
      IntPtr hrgnUpdate, ref RECT prcUpdate, int flags)
    {
      // the scrolled area is repainted as a whole
      Control ctl = Control.FromHandle(hWnd);
      if (ctl != null)
      {
        // dx, dy and the rectangles are ignored and no pixels are moved, unlike Windows, which
        // scrolls the window's contents.
        ctl.Invalidate(true);
      }
      return 1;
    }

    internal static bool MessageBeep(uint uType)
    {
      // No sound is made.
      return true;
    }

    #endregion

    #region kernel32

    internal static DriveType GetDriveType(string lpRootPathName)
    {
      DriveInfo info = new DriveInfo(lpRootPathName);
      switch (info.DriveType)
      {
        case System.IO.DriveType.Fixed: return DriveType.FIXED;
        case System.IO.DriveType.CDRom: return DriveType.CDROM;
        case System.IO.DriveType.Network: return DriveType.REMOTE;
        case System.IO.DriveType.Removable: return DriveType.REMOVABLE;
        case System.IO.DriveType.Ram: return DriveType.RAMDISK;
        case System.IO.DriveType.NoRootDirectory: return DriveType.NOROOTDIR;
      }
      return DriveType.UNKNOWN;
    }

    /// <summary>
    /// There are no short (8.3) names here: the path is handed back as it is.
    /// </summary>
    internal static int GetShortPathName(string lpszLongPath, StringBuilder lpszShortPath, int cchBuffer)
    {
      if (string.IsNullOrEmpty(lpszLongPath) || lpszLongPath.Length >= cchBuffer)
      {
        return string.IsNullOrEmpty(lpszLongPath) ? 0 : lpszLongPath.Length + 1;
      }
      lpszShortPath.Length = 0;
      lpszShortPath.Append(lpszLongPath);
      return lpszLongPath.Length;
    }

    #endregion

    #region winmm

    const int MCIERR_INVALID_DEVICE_NAME = 263;
    const int MCIERR_UNRECOGNIZED_COMMAND = 261;
    const int MCIERR_FILE_NOT_FOUND = 275;
    const int MCIERR_MISSING_PARAMETER = 273;
    const int MCIERR_UNSUPPORTED_FUNCTION = 274;
    const int MCIERR_FILE_NOT_SAVED = 286;

    static readonly Dictionary<string, MciDevice> sm_devices = new Dictionary<string, MciDevice>(StringComparer.OrdinalIgnoreCase);

    internal static int mciGetErrorString(int fdwError, StringBuilder lpszErrorText, int cchErrorText)
    {
      string text;
      switch (fdwError)
      {
        case MCIERR_INVALID_DEVICE_NAME: text = "The specified device is not open or is not recognized by MCI."; break;
        case MCIERR_UNRECOGNIZED_COMMAND: text = "The driver cannot recognize the specified command."; break;
        case MCIERR_FILE_NOT_FOUND: text = "The specified file cannot be found."; break;
        case MCIERR_MISSING_PARAMETER: text = "The specified command requires a parameter."; break;
        case MCIERR_UNSUPPORTED_FUNCTION: text = "The MCI device driver does not support this function."; break;
        case MCIERR_FILE_NOT_SAVED: text = "The file was not saved."; break;
        default: return 0;
      }
      lpszErrorText.Length = 0;
      lpszErrorText.Append(text.Length < cchErrorText ? text : text.Substring(0, cchErrorText - 1));
      return 1;
    }

    internal static int mciSendString(string lpstrCommand, StringBuilder lpstrReturnString, int uReturnLength, IntPtr hwndCallback)
    {
      List<string> args = SplitMciCommand(lpstrCommand);
      if (args.Count < 2)
      {
        return MCIERR_MISSING_PARAMETER;
      }
      string cmd = args[0].ToLowerInvariant();
      if (cmd == "open")
      {
        return MciOpen(args);
      }
      MciDevice dev;
      if (!sm_devices.TryGetValue(args[1], out dev))
      {
        return MCIERR_INVALID_DEVICE_NAME;
      }
      string result = null;
      int err = 0;
      switch (cmd)
      {
        case "close":
          dev.Stop();
          sm_devices.Remove(args[1]);
          break;
        case "set":
        case "put":
        case "window":
        case "setaudio":
          if (cmd == "setaudio" && args.Count > 4 && args[2].ToLowerInvariant() == "volume")
          {
            int.TryParse(args[4], out dev.Volume);
          }
          break;
        case "status":
          err = dev.Status(args.Count > 2 ? string.Join(" ", args.GetRange(2, args.Count - 2)).ToLowerInvariant() : "", out result);
          break;
        case "play":
          // Play only starts a clock and outputs no sound. "wait" is ignored, so the call returns
          // at once rather than when playback ends, and hwndCallback is unused, so "notify" sends
          // no notification.
          dev.Play(IntArg(args, "from", -1), IntArg(args, "to", -1));
          break;
        case "record":
          dev.Record(args.Contains("insert"));
          break;
        case "pause":
          dev.Pause();
          break;
        case "resume":
          dev.Resume();
          break;
        case "stop":
          dev.Stop();
          break;
        case "seek":
          dev.Stop();
          dev.PositionMs = Math.Max(0, Math.Min(IntArg(args, "to", 0), dev.LengthMs));
          break;
        case "save":
          err = dev.Save(args.Count > 2 && args[2] != "wait" && args[2] != "notify" ? args[2] : dev.FileName);
          break;
        default:
          err = MCIERR_UNRECOGNIZED_COMMAND;
          break;
      }
      if (result != null && lpstrReturnString != null)
      {
        lpstrReturnString.Length = 0;
        // The result is not cut to uReturnLength.
        lpstrReturnString.Append(result);
      }
      return err;
    }

    static int MciOpen(List<string> args)
    {
      string alias = ArgAfter(args, "alias");
      string type = ArgAfter(args, "type") ?? "";
      if (alias == null)
      {
        return MCIERR_MISSING_PARAMETER;
      }
      MciDevice dev = new MciDevice();
      dev.IsWave = type.ToLowerInvariant() == "waveaudio";
      if (!string.Equals(args[1], "new", StringComparison.OrdinalIgnoreCase))
      {
        if (!File.Exists(args[1]))
        {
          return MCIERR_FILE_NOT_FOUND;
        }
        dev.FileName = args[1];
        dev.IsWave = dev.IsWave || args[1].EndsWith(".wav", StringComparison.OrdinalIgnoreCase);
        if (dev.IsWave)
        {
          dev.ReadWave(args[1]);
        }
      }
      sm_devices[alias] = dev;
      return 0;
    }

    static List<string> SplitMciCommand(string aCommand)
    {
      List<string> args = new List<string>();
      StringBuilder curr = new StringBuilder();
      bool quoted = false;
      foreach (char c in aCommand ?? "")
      {
        if (c == '"')
        {
          quoted = !quoted;
        }
        else if (char.IsWhiteSpace(c) && !quoted)
        {
          if (curr.Length > 0) { args.Add(curr.ToString()); curr.Length = 0; }
        }
        else
        {
          curr.Append(c);
        }
      }
      if (curr.Length > 0) args.Add(curr.ToString());
      return args;
    }

    static string ArgAfter(List<string> args, string aKey)
    {
      for (int i = 1; i < args.Count - 1; i++)
      {
        if (string.Equals(args[i], aKey, StringComparison.OrdinalIgnoreCase)) return args[i + 1];
      }
      return null;
    }

    static int IntArg(List<string> args, string aKey, int aDefault)
    {
      int val;
      string s = ArgAfter(args, aKey);
      return s != null && int.TryParse(s, out val) ? val : aDefault;
    }

    /// <summary>
    /// One opened MCI device. Times are in milliseconds; wave data are kept as PCM bytes.
    /// </summary>
    class MciDevice
    {
      internal string FileName;
      internal bool IsWave;
      internal int Volume = 1000;
      internal short Channels = 1;
      internal int SamplesPerSec = 11025;
      internal short BitsPerSample = 8;
      internal List<byte> Data = new List<byte>();
      int m_length;
      int m_pos;
      int m_playTo;
      string m_mode = "stopped";
      bool m_insert;
      readonly Stopwatch m_clock = new Stopwatch();

      int BlockAlign { get { return Math.Max(1, Channels * BitsPerSample / 8); } }
      int BytesPerSec { get { return SamplesPerSec * BlockAlign; } }

      internal int LengthMs
      {
        get { return IsWave ? (int)(Data.Count * 1000L / BytesPerSec) : m_length; }
      }

      internal int PositionMs
      {
        get
        {
          if (m_mode == "playing")
          {
            int p = m_pos + (int)m_clock.ElapsedMilliseconds;
            if (p >= m_playTo) { p = m_playTo; m_clock.Reset(); m_pos = p; m_mode = "stopped"; }
            return p;
          }
          if (m_mode == "recording") return m_pos + (int)m_clock.ElapsedMilliseconds;
          return m_pos;
        }
        set { m_pos = value; }
      }

      internal void ReadWave(string aFileName)
      {
        using (BinaryReader r = new BinaryReader(File.OpenRead(aFileName)))
        {
          if (new string(r.ReadChars(4)) != "RIFF") return;
          r.ReadInt32();
          if (new string(r.ReadChars(4)) != "WAVE") return;
          while (r.BaseStream.Position + 8 <= r.BaseStream.Length)
          {
            string id = new string(r.ReadChars(4));
            int size = r.ReadInt32();
            long next = r.BaseStream.Position + size + (size & 1);
            if (id == "fmt ")
            {
              r.ReadInt16();
              Channels = r.ReadInt16();
              SamplesPerSec = r.ReadInt32();
              r.ReadInt32();
              r.ReadInt16();
              BitsPerSample = r.ReadInt16();
            }
            else if (id == "data")
            {
              Data = new List<byte>(r.ReadBytes(size));
            }
            r.BaseStream.Position = Math.Min(next, r.BaseStream.Length);
          }
        }
      }

      internal int Status(string anItem, out string aResult)
      {
        aResult = null;
        switch (anItem)
        {
          case "length": aResult = LengthMs.ToString(); break;
          case "position": aResult = PositionMs.ToString(); break;
          case "mode": PositionMs.ToString(); aResult = m_mode; break;
          case "volume": aResult = Volume.ToString(); break;
          case "ready": aResult = "true"; break;
          case "format tag": aResult = "pcm"; break;
          case "bytespersec": aResult = BytesPerSec.ToString(); break;
          case "samplespersec": aResult = SamplesPerSec.ToString(); break;
          case "bitspersample": aResult = BitsPerSample.ToString(); break;
          case "channels": aResult = Channels.ToString(); break;
          case "alignment": aResult = BlockAlign.ToString(); break;
          default: return MCIERR_UNSUPPORTED_FUNCTION;
        }
        return 0;
      }

      internal void Play(int aFrom, int aTo)
      {
        Stop();
        if (aFrom >= 0) m_pos = aFrom;
        m_playTo = aTo >= 0 ? aTo : LengthMs;
        m_mode = "playing";
        m_clock.Restart();
      }

      internal void Record(bool anInsert)
      {
        Stop();
        m_insert = anInsert;
        m_mode = "recording";
        m_clock.Restart();
      }

      internal void Pause()
      {
        if (m_mode == "playing" || m_mode == "recording")
        {
          string mode = m_mode;
          Stop();
          m_mode = mode == "playing" ? "paused" : "paused-rec";
        }
      }

      internal void Resume()
      {
        if (m_mode == "paused") { m_mode = "playing"; m_clock.Restart(); }
        else if (m_mode == "paused-rec") { m_mode = "recording"; m_clock.Restart(); }
      }

      internal void Stop()
      {
        int p = PositionMs;
        if (m_mode == "recording")
        {
          // no sound input here: the recorded span is silence
          int recMs = (int)m_clock.ElapsedMilliseconds;
          int start = (int)Math.Min(Data.Count, (long)m_pos * BytesPerSec / 1000 / BlockAlign * BlockAlign);
          int count = (int)((long)recMs * BytesPerSec / 1000 / BlockAlign * BlockAlign);
          byte silence = (byte)(BitsPerSample == 8 ? 128 : 0);
          byte[] block = new byte[count];
          for (int i = 0; i < count; i++) block[i] = silence;
          if (!m_insert)
          {
            Data.RemoveRange(start, Math.Min(count, Data.Count - start));
          }
          Data.InsertRange(start, block);
          m_length = LengthMs;
        }
        m_clock.Reset();
        m_pos = p;
        m_mode = "stopped";
      }

      internal int Save(string aFileName)
      {
        if (string.IsNullOrEmpty(aFileName))
        {
          return MCIERR_FILE_NOT_SAVED;
        }
        using (BinaryWriter w = new BinaryWriter(File.Create(aFileName)))
        {
          w.Write(Encoding.ASCII.GetBytes("RIFF"));
          w.Write(36 + Data.Count);
          w.Write(Encoding.ASCII.GetBytes("WAVE"));
          w.Write(Encoding.ASCII.GetBytes("fmt "));
          w.Write(16);
          w.Write((short)1);
          w.Write(Channels);
          w.Write(SamplesPerSec);
          w.Write(BytesPerSec);
          w.Write((short)BlockAlign);
          w.Write(BitsPerSample);
          w.Write(Encoding.ASCII.GetBytes("data"));
          w.Write(Data.Count);
          w.Write(Data.ToArray());
        }
        FileName = aFileName;
        return 0;
      }
    }

    #endregion
  }
}
