namespace Valrozo.CYREZA.WinAPI {
  /// <summary>
  /// Values must match the Windows message numbers exactly, since they are passed straight to
  /// window procedures; EM_ values above 1024 lie in the WM_USER range.
  /// </summary>
  public enum Msg {
    WM_KEYDOWN = 256,
    WM_MOUSEMOVE = 512,
    WM_VSCROLL = 277,
    WM_SETREDRAW = 11,
    WM_SETTEXT = 12,
    WM_USER = 1024,
    WM_APPCOMMAND = 793,
    WM_LBUTTONDBLCLK = 515,

    EM_FORMATRANGE = 1081,
    EM_GETEVENTMASK = 1083,
    EM_SETEVENTMASK = 1093,
    EM_REPLACESEL = 194,
    EM_SETTABSTOPS = 203,
  } // enum Msg

  /// <summary>
  /// Field order and int size must match the Win32 layout for interop.
  /// </summary>
  public struct POINT {
    public int x;
    public int y;
  }//struct POINT

  public struct RECT {
    public int left;
    public int top;
    public int right;
    public int bottom;
  }//struct RECT

  /// <summary>
  /// Scroll bar parameters for Get/SetScrollInfo; field order and sizes follow the Win32 layout.
  /// </summary>
  public struct SCROLLINFO {
    public uint cbSize;
    public uint fMask;
    public int nMin;
    public int nMax;
    public uint nPage;
    public int nPos;
    public int nTrackPos;
  }//struct SCROLLINFO

  public enum ScrollBarDirection {
    SB_HORZ = 0,
    SB_VERT = 1,
    SB_CTL = 2,
    SB_BOTH = 3
  }//enum ScrollBarDirection 

  /// <summary>
  /// Flags combine bitwise; SIF_ALL is 0x17 and leaves out SIF_DISABLENOSCROLL, which must be added
  /// separately.
  /// </summary>
  public enum ScrollInfoMask {
    SIF_RANGE      = 0x1,
    SIF_PAGE       = 0x2,
    SIF_POS        = 0x4,
    SIF_DISABLENOSCROLL = 0x8,    
    SIF_TRACKPOS   = 0x10,
    SIF_ALL        = (SIF_RANGE | SIF_PAGE | SIF_POS | SIF_TRACKPOS)
  } // enum ScrollInfoMask 

} // namespace Valrozo.CYREZA.WinAPI
