using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Utils;

namespace Valrozo.CYREZA.Ctls.TabC
{

/// <summary>
/// Class <c>CXGenTabStyleController</c> is the default implementation and at the same
/// time the base class of tab style controllers
/// </summary>
public class CXGenTabStyleController : ICXTabStyleController
{
    
// ---- constants ----

// Tab label
private const int STN_ICON_HEIGHT = 16;
private const int STN_ICON_WIDTH = 16;
private const int STN_GAP_TEXT_TO_ClOSEIMAGE = 2;
private const int STN_GAP_TABIMAGE_TO_TEXT = 2;
private const int STN_SPAC_CLOSEIM_TO_BTNRECT = 2;

// background of close button
private const int STN_CLOSEBTNRECT_BORDWIDTH = 1;



// ---- events ----

/// <summary>
/// Event for signaling the start of the control box image loading.
/// This allows forms and controls interested in the color settings
/// of the control box images being informed of recreating the toolbar
/// control box colors for instance.
/// </summary>
public event EventHandler ControlBoxImageInitStart;

/// <summary>
/// Event for signaling the finish of the control box image loading.
/// see <c>ControlBoxImageInitStart</c> event.
/// </summary>
public event EventHandler ControlBoxImageInitEnd;


// ---- private stuff ----

// instance attributes from theme

// - constant ..label positions and sizes
// - - l
int    m_stnTabLabelStartPosition;
// - - b
int m_tabLabelToTabCtlMargin;
// - - s
int m_tabLabelGap;


// - dynamic def by class extensions
// - - s
Padding m_tabLabelPadding;


// instance attributes as references to system resources
// - colors depending on theme changes, a DrawingsController is capable to 
// - - s,l,b
List<Image>  m_controlBoxImages;

// row<->col width divider texts
// - s
StringFormat m_txtFormat;

// ---


// instance attributes

// controller's initialisation state
bool m_isDisposed;


// class attributes
// - - s, l
static Size sm_closeImageSize = Size.Empty;




// ----- constructor stuff ------

// constructor stuff

/// <summary>
/// Default constructor of the default tab style controller.
/// </summary>
public CXGenTabStyleController()
{
   L_Init();
}


protected bool L_IsDisposed
   { get { return m_isDisposed; } }
   


private void L_Init()
{
   m_isDisposed = false;

   // - Malausrichtung anlegen
   if (m_txtFormat == null)
   {
      m_txtFormat = new StringFormat(StringFormat.GenericTypographic);
      m_txtFormat.Alignment = StringAlignment.Near;
      m_txtFormat.LineAlignment = StringAlignment.Center;
      m_txtFormat.Trimming = StringTrimming.EllipsisCharacter;
      m_txtFormat.FormatFlags = StringFormatFlags.NoWrap;
      m_txtFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
   }

   // - init style
   if (sm_closeImageSize == Size.Empty)
   {
       sm_closeImageSize = CXUITheme.Images.TabLabelCloseSize;
   }

   // init system color dependent stuff
   m_controlBoxImages = new List<Image>();

   InitSysColorDependents();


   // subscribe UI colorsChanged event
   CXUITheme.SInst.ColorsChangedEvent += OnColorsChanged_Theme;
}



protected virtual void InitSysColorDependents()
{
   InitControlBoxImagesWithEvents();
}


/// <summary>
/// Reloads the control box images by calling <c>InitControlBoxImages</c>,
/// surrounded by the <c>ControlBoxImageInitStart</c> and
/// <c>ControlBoxImageInitEnd</c> events.
/// 
/// <para>
/// If theme changes, it will be refreshed/recreated by event.
/// </para>
/// </summary>
private void InitControlBoxImagesWithEvents()
{
   // fire control box image load start event
   FireControlBoxImageInitStart();

   InitControlBoxImages();

   // fire control box image load end event
   FireControlBoxImageInitEnd();
}


protected virtual void InitControlBoxImages()
{
}




public virtual void L_Dispose()
{
if (! m_isDisposed)
{
    // Escape from observing system appearance change
    CXUITheme.SInst.ColorsChangedEvent -= OnColorsChanged_Theme;

    // Dispose images
    foreach (Image img in m_controlBoxImages)
        img.Dispose();
    m_controlBoxImages.Clear();
    

   m_txtFormat.Dispose();
   m_txtFormat = null;
   

   m_isDisposed = true;
}
}



// This methods return the specification of the 
// desired standard sizes.

/// <summary>
/// Accessing the standard position of the tab labels.
/// </summary>
public int StnTabLabelStartPosition
{
    get { return m_stnTabLabelStartPosition; }
    protected set { m_stnTabLabelStartPosition = value; }
}



/// <summary>
/// Accessing the spacing around the tab labels.
/// </summary>
public int TabLabelToTabCtlMargin
{
    get { return m_tabLabelToTabCtlMargin; }
    protected set { m_tabLabelToTabCtlMargin = value; }
}



/// <summary>
/// Accessing the spacing between the tab labels.
/// </summary>
public int TabLabelGap
{
    get { return m_tabLabelGap; }
    protected set { m_tabLabelGap = value; }
}



/// <summary>
/// Accessing the padding area around the tab label content.
/// </summary>
public Padding TabLabelPadding
{
    get { return m_tabLabelPadding; }
    protected set { m_tabLabelPadding = value; }
}



// ----- business logic methods ------

/// <summary>
/// Realizes the <c>ICXTabStyleController.GetPreferredSize</c> method.
/// Calculates and returns the preferred tab label size.
/// <para>
/// Particularly it should be used if the total client area of the containing
/// tab control is less than the total width of all the tab labels.
/// </para>
/// <para>
/// Call in init part of the tab page creation.
/// </para>
/// </summary>
/// <param name="aTabLabel">The concerned tab label.</param>
/// <returns>Preferred size of the label considering its content. If this could
/// not be calculated, an empty size.</returns>
public Size GetPreferredSize(CXTabLabel aTabLabel)
{
   return InnerGetPreferredSize(aTabLabel);
}



/// <summary>
/// Gives the rectangle of the close button.
/// </summary>
/// <param name="aTabLabel">Concerned tab label.</param>
/// <returns>close button rectangle</returns>
public Rectangle GetCloseButtonRectangle(CXTabLabel aTabLabel)
{
   return InnerGetCloseButtonRectangle(aTabLabel);
}



/// <summary>
/// Getter method for control box images.
/// </summary>
/// <param name="anIndex">Index of wanted image.</param>
/// <returns>The current control box image of specified type.
/// If index is out of range, <c>null</c>.</returns>
public Image GetControlBoxImage(int anIndex)
{
   if (anIndex >= 0 && anIndex < m_controlBoxImages.Count)
      return m_controlBoxImages[anIndex];
   else
      return null;
}




/// <summary>
/// Paints the background of the tab label panel
/// </summary>
/// <param name="pea">Triggering paint event.</param>
/// <param name="aTabCtl">Concerned tab control.</param>
public virtual void PaintTabLabelPnl(PaintEventArgs pea, CXGenTabControl aTabCtl)
{
}



/// <summary>
/// Paints the background of the toolbar panel
/// </summary>
/// <param name="pea">Triggering paint event</param>
/// <param name="aTabCtl">Concerned tab control</param>
public virtual void PaintToolbarPnl(PaintEventArgs pea, CXGenTabControl aTabCtl)
{
}




/// <summary>
/// Realization of the tab label painting.
/// </summary>
/// <param name="pea">Triggering paint event.</param>
/// <param name="aTabLabel">Concerned tab label.</param>
public void PaintTabLabel(PaintEventArgs pea, CXTabLabel aTabLabel)
{
    Graphics grfx = pea.Graphics;
    bool isCurrPage = aTabLabel.TabPage.isCurrentPage();

    DrawTabLabelBackground(grfx, aTabLabel, isCurrPage);
    DrawTabLabelBorder(grfx, aTabLabel, isCurrPage);
    DrawTabLabelForeground(grfx, aTabLabel, isCurrPage);

    // focus handling
    if (isCurrPage && aTabLabel.TabControl.ContainsFocus && CXSystemDesign.DrawFocusMarker)
    {
        DrawTabLabelFocused(grfx, aTabLabel, isCurrPage);
    }
}



// ----- private methods ------

/// <summary>
/// Realization of the interface method.
/// </summary>
/// <param name="aTabLabel">The concerned tab label.</param>
/// <returns>Preferred size of the label considering its content. If this could
/// not be calculated, an empty size.</returns>
protected virtual Size InnerGetPreferredSize(CXTabLabel aTabLabel)
{
   // Berechnung in voraussichtlichem BackgroundBild
   SizeF txtSize = new SizeF(4.0F, 4.0F);
   if (! String.IsNullOrEmpty(aTabLabel.Text))
   {
      Font txtFnt = TabControlStyle.CurrTabLabelFont;
      
      using (Graphics grfx = aTabLabel.CreateGraphics())
      {
        txtSize = grfx.MeasureString(aTabLabel.Text, txtFnt, 1000, m_txtFormat);
        }

#if !PocketPC
      // -------------
      // garantierter Zwischenraum zwischen Enden des Beschriftungstextstrings
      // -------------
      txtSize.Width  += 2.0F;
      txtSize.Height += 2.0F;
      // -------------
#endif
   }

   int width  = (int)Math.Ceiling(txtSize.Width);
   int height = (int)Math.Ceiling(txtSize.Height);

   // Bildbreite beruecksichtigen
   if (TabControlStyle.ShowTabImages && aTabLabel.HasTabImage)
   {
      width  += STN_ICON_WIDTH + STN_GAP_TABIMAGE_TO_TEXT;
      height  = Math.Max(height, STN_ICON_HEIGHT);
   }

   // Mindestbreite beruecksichtigen
   if (width < 10)
      width = 10;

   // close rectangle (if available)
   if (aTabLabel.TabControl != null && aTabLabel.TabControl.TabLabelClosingAllowed)
   {
      int spac_close = STN_SPAC_CLOSEIM_TO_BTNRECT;
      height = Math.Max(height, sm_closeImageSize.Height + spac_close);
      width  = width + STN_GAP_TEXT_TO_ClOSEIMAGE + sm_closeImageSize.Width + spac_close*2
                     + spac_close;
   }

   height += m_tabLabelPadding.Vertical;
   width  += m_tabLabelPadding.Horizontal;

   return new Size(width, height);
}



protected virtual Rectangle InnerGetCloseButtonRectangle(CXTabLabel aTabLabel)
{
   Rectangle rect = Rectangle.Empty;
   if (aTabLabel.TabControl != null && aTabLabel.TabControl.TabLabelClosingAllowed)
   {
      // Spacer around image, but not within inner line of close button rect
      int spac_close = STN_SPAC_CLOSEIM_TO_BTNRECT;
      // Width of border of close button rect
      int spac_closeframe = STN_CLOSEBTNRECT_BORDWIDTH * 2;

      int width = sm_closeImageSize.Width + spac_close*2 + spac_closeframe;
      int x = aTabLabel.ClientRectangle.Width - spac_close - width;
      int height = aTabLabel.ClientRectangle.Height - spac_close*2;
      int y = spac_close;  // top

      rect = new Rectangle(x, y, width, height);
   }
   return rect;
}




protected virtual void DrawTabLabelBackground(Graphics grfx, CXTabLabel aTabLabel, bool isCurrPage)
{
}



protected virtual void DrawTabLabelBorder(Graphics grfx, CXTabLabel aTabLabel, bool isCurrPage)
{
}




protected virtual void DrawTabLabelForeground(Graphics grfx, CXTabLabel aTabLabel, bool isCurrPage)
{
}



protected virtual void DrawTabLabelFocused(Graphics grfx, CXTabLabel aTabLabel, bool isCurrPage)
{
}



/// <summary>
/// Called by <c>DrawText</c> to standardise and accelarate adjusting the text format's mnemonic settings.
/// Overrides may also change the string alignment of the text format in which case it should call the base <c>PrepareTextFormat()</c> implementation.
/// </summary>
protected virtual void PrepareTextFormat()
{
    CXSystemDesign.SetMnemonicStringFormat(m_txtFormat);
}



/// <summary>
/// Draws image of given label or empty rectangle if no image.
/// </summary>
/// <param name="grfx">Graphics object.</param>
/// <param name="aTabLabel">Concerned tab label.</param>
/// <param name="isCurrPage">current/standard representation.</param>
/// <returns>image rectangle. empty if no image has been drawn.</returns>
protected Rectangle DrawTabLabelImage(Graphics grfx, CXTabLabel aTabLabel, bool isCurrPage)
{
   Image tabImage = CXSystemDesign.GetStandardSizeImage(aTabLabel.TabPage.TabImageName);

   Rectangle imgRect = GetImageRect(aTabLabel, tabImage);
   if (! imgRect.IsEmpty)
   {
      // draw image already here to avoid extraordinary pos calculations for text

      if (isCurrPage)
      {
         CXImageUtil.DrawUnscaledImage(grfx, tabImage, imgRect.Left, imgRect.Top);
      }
      else
      {
         CXImageUtil.DrawUnscaledWeakImage(grfx, tabImage, imgRect);
      }
   }
   return imgRect;
}




/// <summary>
/// Draws the label's text.
/// </summary>
/// <param name="grfx">Concerned graphics object.</param>
/// <param name="aTabLabel">Concerned tab label.</param>
/// <param name="isCurrPage">True iff the label text is from active tab label.</param>
/// <param name="aTabImageRect">Rectangle in which the tab image has been drawn. If none it is an empty rectangle.</param>
protected void DrawText(Graphics grfx, CXTabLabel aTabLabel, bool isCurrPage, Rectangle aTabImageRect)
{
   // -------------------
   // default params / spacing
   // -------------------
   Color txtColor = Color.Empty;
   if (isCurrPage) 
   {
      txtColor = TabControlStyle.TabLabelStyleCurr.ForeColor;
   }
   else
   {
      txtColor = TabControlStyle.TabLabelStyle.ForeColor;
   }

   // render the text
   DrawText(grfx, aTabLabel, isCurrPage, aTabImageRect, txtColor);
}



protected void DrawText(Graphics grfx, CXTabLabel aTabLabel, 
                        bool isCurrPage, Rectangle aTabImageRect,
                        Color aColor)
{
   Rectangle txtRect = GetTextRectangle(aTabLabel, aTabImageRect);
   if (!txtRect.IsEmpty)
   {
      using (SolidBrush b = new SolidBrush(aColor))
      {
         Font f = TabControlStyle.StandardTabLabelFont;
         if (isCurrPage)
            f = TabControlStyle.CurrTabLabelFont;

         PrepareTextFormat();
      
         grfx.DrawString(aTabLabel.Text, f, b, txtRect, m_txtFormat);
      }
   }
}


   
protected void DrawTabLabelFocusRect(Graphics grfx, CXTabLabel aTabLabel, 
                                     Color aColor, Padding aPadding)
{
    Rectangle rect = aTabLabel.ClientRectangle;
    int left   = rect.Left + aPadding.Left;
    int top    = rect.Top + aPadding.Top;
    int width  = rect.Width - 1 - aPadding.Horizontal;
    int height = rect.Height - 1 - aPadding.Vertical;

    rect = new Rectangle(left, top, width, height);
    using (Pen focusPen = new Pen(aColor))
    {
        focusPen.DashStyle = DashStyle.Dot;
        grfx.DrawRectangle(focusPen, rect);
    }
}


/// <summary>
/// Getter method for current <c>CXTabControlStyle</c>.
/// </summary>
protected virtual CXTabControlStyle TabControlStyle
    { get { return null; } }






/// <summary>
/// Accessing the control box images.
/// </summary>
protected List<Image> ControlBoxImages
{
    get { return m_controlBoxImages; }
}



/// <summary>
/// Returns the image rectangle relative to the label's client area.
/// </summary>
/// <param name="aTabLabel">The concerned tab label.</param>
/// <param name="aTabImage">Concerned tab image.</param>
/// <returns>Ractangle for tab image including its position relative to label.</returns>
protected Rectangle GetImageRect(CXTabLabel aTabLabel, Image aTabImage)
{
   Rectangle result = Rectangle.Empty;
    
   // image defined and area available?
   if (TabControlStyle.ShowTabImages && aTabImage != null)
   {
      int leftInset = m_tabLabelPadding.Left;

      // img posn rel. to tablabel
      int pos_img_y = aTabLabel.ClientRectangle.Height / 2 -  // vertical center of client area
                      aTabImage.Height / 2;                   // minus vertical center of image

      // If there is not closeButton, always show the image
      // if close button is nessecary, the image can only get shown, 
      // if it can be shown without overlapping with the closeButton
      if (! aTabLabel.TabControl.TabLabelClosingAllowed 
              || ! aTabLabel.InHoverState
              || aTabLabel.CloseButtonRectangle.Left > leftInset + aTabImage.Width)
      {
         result = new Rectangle (leftInset, pos_img_y, aTabImage.Width, aTabImage.Height);
      }
   }
   
   return result;
}



/// <summary>
/// Calculates the text area.
/// </summary>
/// <param name="aTabLabel">Concerned tab label.</param>
/// <param name="aTabImageRect">Rectangle in which the tab image has been drawn. If none it is an empty rectangle.</param>
/// <returns>Not-nil rectangle if text is defined. otherwise an empty rectangle.</returns>
protected Rectangle GetTextRectangle(CXTabLabel aTabLabel, Rectangle aTabImageRect)
{
   Rectangle result = Rectangle.Empty;

   if (!String.IsNullOrEmpty(aTabLabel.Text))
   {
       // Start: horizontal padding as offset
       int xstart = 0;
       if (aTabImageRect.IsEmpty)
           xstart = m_tabLabelPadding.Left;
       else
           xstart = aTabImageRect.Right + 1 + STN_GAP_TABIMAGE_TO_TEXT;

       // Width: uses empty image rect as indicator
       int wrep = 0;
       if (aTabLabel.CloseButtonRectangle.IsEmpty)
           wrep = m_tabLabelPadding.Right;
       else
           wrep = aTabLabel.ClientRectangle.Width - aTabLabel.CloseButtonRectangle.Left + STN_GAP_TEXT_TO_ClOSEIMAGE;

       // Height
       Rectangle availTxtRect = aTabLabel.ClientRectangle;
       availTxtRect.Width = availTxtRect.Width - xstart - wrep;
       availTxtRect.X += xstart;

       if (availTxtRect.Width > 0)
           result = availTxtRect;
    }
    return result;
}



// ---------------------
// event methods
// ---------------------

/// <summary>
/// Reacts on a change of the colors of the operation system.
/// If the color of the operation system will be changed during the
/// execution of the application STN, the internal used colors of the stn-application will
/// be modified accordingly (refreshing stored colors recreating images).
/// </summary>
private void OnColorsChanged_Theme(object sender, EventArgs e)
{
   InitSysColorDependents();
}



private void FireControlBoxImageInitStart()
    { OnControlBoxImageInitStart(EventArgs.Empty); }



private void FireControlBoxImageInitEnd()
    { OnControlBoxImageInitEnd(EventArgs.Empty); }



/// <summary>
/// Raises the <c>ControlBoxImageInitStart</c> event.
/// </summary> <param name="e">EventArgs, currently <c>EventArgs.Empty</c>.</param>
private void OnControlBoxImageInitStart(EventArgs e)
{
   if (ControlBoxImageInitStart != null) ControlBoxImageInitStart(this, e);
}



/// <summary>
/// Raises the <c>ControlBoxImageInitEnd</c> event.
/// </summary>
/// <param name="e">EventArgs, currently <c>EventArgs.Empty</c>.</param>
private void OnControlBoxImageInitEnd(EventArgs e)
{
   if (ControlBoxImageInitEnd != null) ControlBoxImageInitEnd(this, e);
}

} // public class CXGenTabStyleController
} // namespace Valrozo.STN.Ctls.TabC
