namespace Valrozo.CYREZA.WinAPI
{
  /// <summary>
  /// The drive types an explorer node can refer to
  /// </summary>
  public enum DriveType : int
  {
    /// <summary>
    /// unknown type; can hardly happen
    /// </summary>
    UNKNOWN = 0,
    /// <summary>
    /// an invalid root path
    /// </summary>
    NOROOTDIR = 1,
    /// <summary>
    /// any removable drive like floppy disk, external HD, USB-Stick or mounted dvd or cd
    /// </summary>
    REMOVABLE = 2,
    /// <summary>
    /// a fixed local drive
    /// </summary>
    FIXED = 3,
    /// <summary>
    /// a network drive
    /// </summary>
    REMOTE = 4,
    /// <summary>
    /// a cd-drive
    /// </summary>
    CDROM = 5,
    /// <summary>
    /// a mounted ram-disk
    /// </summary>
    RAMDISK = 6
  }
}
