// Stand-in for AxWMPLib, the Windows Forms host (ActiveX wrapper) of the Windows Media Player
// control, used by CYREZA/WinAPI/MMedia/CXWmpVideo.cs.
// AxWindowsMediaPlayer is a plain control around the WMPLib stand-in player: it shows an empty
// (black) area where the video would be and relays the player's events in the form of the
// ActiveX wrapper. Only the members the callers use are declared.
using System;
using System.Drawing;
using System.Windows.Forms;
using WMPLib;

namespace AxWMPLib
{
  public class _WMPOCXEvents_PlayStateChangeEvent
  {
    public int newState;

    public _WMPOCXEvents_PlayStateChangeEvent(int newState)
    {
      this.newState = newState;
    }
  }

  public class _WMPOCXEvents_PositionChangeEvent
  {
    public double oldPosition;
    public double newPosition;

    public _WMPOCXEvents_PositionChangeEvent(double oldPosition, double newPosition)
    {
      this.oldPosition = oldPosition;
      this.newPosition = newPosition;
    }
  }

  public class _WMPOCXEvents_MediaErrorEvent
  {
    public object pMediaObject;

    public _WMPOCXEvents_MediaErrorEvent(object pMediaObject)
    {
      this.pMediaObject = pMediaObject;
    }
  }

  public delegate void _WMPOCXEvents_PlayStateChangeEventHandler(object sender, _WMPOCXEvents_PlayStateChangeEvent e);
  public delegate void _WMPOCXEvents_PositionChangeEventHandler(object sender, _WMPOCXEvents_PositionChangeEvent e);
  public delegate void _WMPOCXEvents_MediaErrorEventHandler(object sender, _WMPOCXEvents_MediaErrorEvent e);

  public class AxWindowsMediaPlayer : Control
  {
    readonly WindowsMediaPlayer m_ocx = new WindowsMediaPlayer();

    public event _WMPOCXEvents_PlayStateChangeEventHandler PlayStateChange;
    public event _WMPOCXEvents_PositionChangeEventHandler PositionChange;
    public event _WMPOCXEvents_MediaErrorEventHandler MediaError;

    public AxWindowsMediaPlayer()
    {
      BackColor = Color.Black;
      m_ocx.PlayStateChange += delegate(int newState)
      {
        if (PlayStateChange != null) PlayStateChange(this, new _WMPOCXEvents_PlayStateChangeEvent(newState));
      };
      m_ocx.PositionChange += delegate(double oldPosition, double newPosition)
      {
        if (PositionChange != null) PositionChange(this, new _WMPOCXEvents_PositionChangeEvent(oldPosition, newPosition));
      };
      m_ocx.MediaError += delegate(object pMediaObject)
      {
        if (MediaError != null) MediaError(this, new _WMPOCXEvents_MediaErrorEvent(pMediaObject));
      };
    }

    public bool Ctlenabled { get; set; }

    public bool enableContextMenu { get; set; }

    public string uiMode { get; set; }

    public bool stretchToFit { get; set; }

    public IWMPSettings settings
    {
      get { return m_ocx.settings; }
    }

    public IWMPControls Ctlcontrols
    {
      get { return m_ocx.controls; }
    }

    public IWMPMedia currentMedia
    {
      get { return m_ocx.currentMedia; }
      set { m_ocx.currentMedia = value; }
    }

    public IWMPMedia newMedia(string bstrURL)
    {
      return m_ocx.newMedia(bstrURL);
    }

    public void close()
    {
      m_ocx.close();
    }
  }
}
