using System;

namespace Valrozo.CYREZA.WinAPI
{
  /// <summary>Defines a range of characters in a RichTextBox control and the output device for formatting.</summary>
  public struct FORMATRANGE
  {
    /// <summary>Handle to the device context used for formatting. (IntPtr)</summary>
    public IntPtr hdc;
    /// <summary>Handle to the device context used for rendering. (IntPtr)</summary>
    public IntPtr hdcTarget;
    /// <summary>RECT structure that specifies the area of a page on hdc to use when rendering. (RECT structure)</summary>
    public RECT rc;
    /// <summary>RECT structure that specifies the entire area of a page on hdc. (RECT structure)</summary>
    public RECT rcPage;
    /// <summary>CHARRANGE structure that specifies the range of text to format in the control's text stream. (CHARRANGE structure)</summary>
    public CHARRANGE chrg;
  }
}
