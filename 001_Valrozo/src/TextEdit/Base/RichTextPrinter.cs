/*
 * Prints a RichTextBox's contents page by page by sending EM_FORMATRANGE to the control's window
 * with a FORMATRANGE structure that describes the target area and page in twips. Print resumes
 * from the character offset held in the last-printed marker, formats as much as fits and reports
 * the next offset and whether the end of the text was reached. FormatRangeDone sends the message
 * with a null lParam so the control can release its cached formatting data; L_Dispose calls it
 * before dropping the box.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Globalization;
using Valrozo.CYREZA.Print;
using Valrozo.CYREZA.WinAPI;

namespace Valrozo.TextEdit.Base {
  public class RichTextPrinter : ICXPrintableObject {

    private const int EM_FORMATRANGE = 1081;

    private RichTextBox m_richTextBox;

    public RichTextPrinter(RichTextBox aRichTextBox) {
      if (aRichTextBox == null) throw new ArgumentNullException("RichTextBox");
      m_richTextBox = aRichTextBox;
    }

    public void L_Dispose() {
      FormatRangeDone();
      m_richTextBox = null;
    }

    public float GetRequiredMinHeight(Graphics pgrfx, int aWidth, CXPrintController aPrtCtl, object aLastPrintedMarker) {
      // One line of the box's font on this Graphics; aWidth plays no part.
      return m_richTextBox.Font.GetHeight(pgrfx);
    }

    public CXPrintReturnValues Print(PrintPageEventArgs pea, RectangleF aRect, CXPrintController aPrtCtl, object aLastPrintedMarker, bool isLoopPage) {

      // The marker is the boxed offset returned by the previous call; null starts at the first
      // character.
      int currCharOffset = 0;
      if (aLastPrintedMarker != null) {
        currCharOffset = (int) aLastPrintedMarker;
      }
      // Truncated to integers and passed as the margin bounds, so text is laid out inside aRect;
      // for example, (10.8, 20.5, 300.9, 400.2) becomes (10, 20, 300, 400).
      Rectangle castedRect = new Rectangle((int) aRect.X, (int) aRect.Y, (int) aRect.Width, (int)aRect.Height);
      PrintPageEventArgs castedPEA = new PrintPageEventArgs(pea.Graphics, castedRect, pea.PageBounds, pea.PageSettings);
      // isLoopPage is passed as measureOnly, so in that case the offset advances without drawing.
      currCharOffset = FormatRange(isLoopPage, castedPEA, currCharOffset, m_richTextBox.TextLength);
      bool isAllPrinted = (currCharOffset >= m_richTextBox.TextLength);
      // The reported y offset is always the bottom of aRect, however much text fitted.
      float yOffset = aRect.Y + aRect.Height;
      CXPrintReturnValues retval = new CXPrintReturnValues(isAllPrinted, currCharOffset, yOffset);
      return retval;
    }

    //#   TWIP measurement

    public int FormatRange(bool measureOnly, PrintPageEventArgs e, int charFrom, int charTo) {
      // Specify which characters to print
      CHARRANGE cr;
      cr.cpMin = charFrom;
      cr.cpMax = charTo;

      // Specify the area inside page margins
      RECT rc;
      rc.top    = HundredthInchToTwips(e.MarginBounds.Top);
      rc.bottom = HundredthInchToTwips(e.MarginBounds.Bottom);
      rc.left   = HundredthInchToTwips(e.MarginBounds.Left);
      rc.right  = HundredthInchToTwips(e.MarginBounds.Right);

      // Specify the area for the whole page
      RECT rcPage;
      rcPage.top    = HundredthInchToTwips(e.PageBounds.Top);
      rcPage.bottom = HundredthInchToTwips(e.PageBounds.Bottom);
      rcPage.left   = HundredthInchToTwips(e.PageBounds.Left);
      rcPage.right  = HundredthInchToTwips(e.PageBounds.Right);

      IntPtr hdc = e.Graphics.GetHdc();

      FORMATRANGE fr;
      fr.chrg = cr;
      fr.hdc = hdc;
      fr.hdcTarget = hdc;
      fr.rc = rc;
      fr.rcPage = rcPage;

      // With wParam 0 the control only measures the range; any nonzero value also renders it into
      // hdc.
      int wParam = (measureOnly ? 0 : 1);

      // Allocate memory for the FORMATRANGE struct and
      // copy the contents of our struct to this memory
      IntPtr lParam = Marshal.AllocCoTaskMem(Marshal.SizeOf(fr));
      Marshal.StructureToPtr(fr, lParam, false);

      // Send the actual Win32 message
      IntPtr res = NativeMethods.SendMessage(m_richTextBox.Handle, EM_FORMATRANGE,
        (int) wParam, lParam);

      // Free allocated memory
      Marshal.FreeCoTaskMem(lParam);
      // GetHdc locks the Graphics, so it must be released before any further drawing on it.
      e.Graphics.ReleaseHdc(hdc);
      // Return last + 1 character printed
      return res.ToInt32();
    }

    //#  Called once page formatting is done

    public void FormatRangeDone() {
      IntPtr lParam = new IntPtr(0);
      NativeMethods.SendMessage(m_richTextBox.Handle, EM_FORMATRANGE, 0, lParam);
    }

    private int HundredthInchToTwips(int n) {
      // At 1440 twips per inch, one hundredth of an inch is 14.4 twips; for example, a 100 bound
      // (one inch) becomes 1440, and fractions are truncated.
      return (int) (n * 14.4);
    }

  }

}
