using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.IO;

using Valrozo.CYREZA.Theme;

namespace Valrozo.CYREZA.Utils
{
  /// <summary> a utility class to deal with images and the clipboard </summary>
  public class CXImageUtil
  {
    /// <summary>
    /// Name of the private clipboard format that carries PNG bytes. GetImageFormatName also returns
    /// it for PNG images, so changing it renames that result too.
    /// </summary>
    private const string CYREZA_CLPB_FORMAT = "PNG";


    #region Private Section

    // constructor
    private CXImageUtil()
    {
    }

    /// <summary>
    /// holds a bitmap together with a graphics drawing into it
    /// </summary>
    internal class ImageAndGraphics
    {
      /// <summary>
      /// The bitmap is owned by whoever takes it out before GraphicsDispose is called; FullDispose
      /// releases it here instead.
      /// </summary>
      internal Bitmap m_bitmap = null;
      internal Graphics m_grfx = null;

      internal ImageAndGraphics(Bitmap aBitmap, Graphics aGrfx)
      {
        m_bitmap = aBitmap;
        m_grfx = aGrfx;
      }

      /// <summary>
      /// Used on failure: releases both the graphics and the bitmap, so the bitmap must not have
      /// been handed out yet.
      /// </summary>
      internal void FullDispose()
      {
        m_grfx.Dispose();
        m_grfx = null;
        m_bitmap.Dispose();
        m_bitmap = null;
      }

      /// <summary>
      /// Used on success: releases only the graphics, because the bitmap has already been handed to
      /// the caller as the result.
      /// </summary>
      internal void GraphicsDispose()
      {
        m_grfx.Dispose();
        m_grfx = null;
        m_bitmap = null; // don't dispose!
      }
    }

    /// <summary>
    /// returns a new bitmap and a graphics to a bitmap with the desired size
    /// </summary>
    /// <param name="aPixelFmt">the desired pixel format</param>
    /// <param name="aWidth">width of bitmap</param>
    /// <param name="aHeight">height of bitmap</param>
    /// <returns>a "ImageAndGraphics" - object with a new bitmap and its graphics</returns>
    private static ImageAndGraphics GetImgAndGrfx(PixelFormat aPixelFmt, int aWidth, int aHeight)
    {
      // Returns null when either size is zero or negative, or when no bitmap with a usable
      // graphics could be made.
      ImageAndGraphics rtn = null;
      if (aWidth > 0 && aHeight > 0)
      {
        Bitmap bm = null;
        Graphics grfx = null;
        // Graphics.FromImage throws for indexed pixel formats, so those skip the first attempt and
        // go straight to the default format.
        if (!(aPixelFmt.ToString().Contains("Indexed"))) // exception cases with indexed pixelformats
        {
          try
          {
            bm = new Bitmap(aWidth, aHeight, aPixelFmt);
            try
            { // try to get graphics
              grfx = Graphics.FromImage(bm);
            }
            catch
            {
              if (bm != null)
              {
                bm.Dispose();
                bm = null;
              }
            }
          }
          catch
          {
          }
        }
        // Fallback to the default format, reached for indexed formats or when the requested format
        // failed in either step.
        if (bm == null)
        {
          try
          {
            bm = new Bitmap(aWidth, aHeight);
            try
            { // try to get graphics
              grfx = Graphics.FromImage(bm);
            }
            catch
            {
              if (bm != null)
              {
                bm.Dispose();
                bm = null;
              }
            }
          }
          catch
          {
          }
        }

        // Only a pair that has both a bitmap and a graphics is returned; a failure in either step
        // yields null.
        if (bm != null && grfx != null)
        {
          rtn = new ImageAndGraphics(bm, grfx);
        }
      }

      return rtn;
    }

    #endregion Private Section

    /// <summary>
    /// scales an image 
    /// </summary>
    /// <param name="aSourceBm"></param>
    /// <param name="aScaleFactor">scaling factor: 0.5 - half size, 2 - double the size</param>
    /// <param name="anInpolMode">set the interpolationmode for the scaling</param>
    /// <param name="aPixOffMode">set the pixeloffsetmode for the scaling</param>
    /// <param name="aSmoothMode">set the smoothingmode for the scaling</param>
    /// <returns>the scaled image or null</returns>
    public static Bitmap ScaleBitmap(Bitmap aSourceBm, double aScaleFactor, InterpolationMode anInpolMode, PixelOffsetMode aPixOffMode, SmoothingMode aSmoothMode)
    {
      // Rounds up so no dimension shrinks below its exact size, e.g. a 33x20 bitmap at 0.5 gives
      // 17x10.
      int width = (int)Math.Ceiling(aSourceBm.Width * aScaleFactor);
      int height = (int)Math.Ceiling(aSourceBm.Height * aScaleFactor);
      return ScaleBitmap(aSourceBm, width, height, anInpolMode, aPixOffMode, aSmoothMode);
    }

    /// <summary>
    /// scales an image 
    /// </summary>
    /// <param name="aSourceBm"></param>
    /// <param name="anInpolMode">set the interpolationmode for the scaling</param>
    /// <param name="aPixOffMode">set the pixeloffsetmode for the scaling</param>
    /// <param name="aSmoothMode">set the smoothingmode for the scaling</param>
    /// <returns>the scaled image or null</returns>
    public static Bitmap ScaleBitmap(Bitmap aSourceBm, int aWidth, int aHeight, InterpolationMode anInpolMode, PixelOffsetMode aPixOffMode, SmoothingMode aSmoothMode)
    {
      Bitmap rtn = null;
      if (aSourceBm != null)
      {
        ImageAndGraphics bitgrfx = null;
        try
        {
          // The result keeps the source pixel format where possible; indexed sources come back in
          // the default format.
          bitgrfx = GetImgAndGrfx(aSourceBm.PixelFormat, aWidth, aHeight);
          if (bitgrfx != null)
          {
            Graphics grfx = bitgrfx.m_grfx;
            grfx.InterpolationMode = anInpolMode;
            grfx.PixelOffsetMode = aPixOffMode;
            grfx.SmoothingMode = aSmoothMode;
            Rectangle drawRect = new Rectangle(0, 0, aWidth, aHeight);
            Rectangle copyRect = new Rectangle(0, 0, aSourceBm.Width, aSourceBm.Height);
            // Stretches the whole source onto the whole target, so the aspect ratio follows aWidth
            // and aHeight and is not kept.
            grfx.DrawImage(aSourceBm, drawRect, copyRect, GraphicsUnit.Pixel);
            grfx = null;
            // The bitmap must be taken before GraphicsDispose clears the reference to it.
            rtn = bitgrfx.m_bitmap;
            bitgrfx.GraphicsDispose();
          }
        }
        catch // ScaleBitmap()
        {
          if (bitgrfx != null)
            bitgrfx.FullDispose();
        }
      }

      return rtn;
    }

    /// <summary>
    /// cuts a part of the given image
    /// </summary>
    /// <param name="anImage">image to use</param>
    /// <param name="anXPos">X-offset</param>
    /// <param name="aYPos">Y-offset</param>
    /// <param name="aWidth">width to "cut"</param>
    /// <param name="aHeight">height to "cut" </param>
    /// <returns></returns>
    public static Bitmap CropImage(Image anImage, int anXPos, int aYPos, int aWidth, int aHeight)
    {
      Rectangle rect = new Rectangle(anXPos, aYPos, aWidth, aHeight);

      return CropImage(anImage, rect);
    }
    /// <summary>
    /// cuts a part of the given image
    /// </summary>
    /// <param name="anImage">image to use</param>
    /// <param name="aSourceRect">the source rectangle of the original image to use</param>
    /// <returns></returns>
    public static Bitmap CropImage(Image anImage, Rectangle aSourceRect)
    {
      Bitmap rtn = null;
      if (anImage != null)
      {
        ImageAndGraphics bitgrfx = null;
        try
        {
          // An empty or negative rectangle makes GetImgAndGrfx return null, so the result is then
          // null too.
          bitgrfx = GetImgAndGrfx(anImage.PixelFormat, aSourceRect.Width, aSourceRect.Height);
          if (bitgrfx != null)
          {
            Graphics grfx = bitgrfx.m_grfx;
            grfx.InterpolationMode = InterpolationMode.HighQualityBicubic;
            grfx.PixelOffsetMode = PixelOffsetMode.HighQuality;
            grfx.SmoothingMode = SmoothingMode.HighQuality;
            Rectangle drawRect = new Rectangle(0, 0, aSourceRect.Width, aSourceRect.Height);
            // Parts of aSourceRect outside the image come out blank, since the target keeps the
            // full rectangle size.
            grfx.DrawImage(anImage, drawRect, aSourceRect, GraphicsUnit.Pixel);
            grfx = null;
            rtn = bitgrfx.m_bitmap;
            bitgrfx.GraphicsDispose();
          }
        }
        catch // CropImage()
        {
          if (bitgrfx != null)
            bitgrfx.FullDispose();
        }
      }
      return rtn;
    }

    /// <summary>
    /// clones the underlying source image
    /// </summary>
    /// <param name="aSourceImage"></param>
    /// <returns></returns>
    public static Image Clone(Image aSourceImage)
    {
      Image rtn = null;
      if (aSourceImage != null)
      {
        try
        {
          // Fails for indexed pixel formats because no graphics can be made for them; the catch
          // then falls back to the Bitmap copy constructor.
          rtn = new Bitmap(aSourceImage.Width, aSourceImage.Height, aSourceImage.PixelFormat);
          using (Graphics grfx = Graphics.FromImage(rtn))
          {
            grfx.InterpolationMode = InterpolationMode.HighQualityBicubic;
            grfx.PixelOffsetMode = PixelOffsetMode.HighQuality;
            grfx.SmoothingMode = SmoothingMode.HighQuality;
            Rectangle rect = new Rectangle(0, 0, aSourceImage.Width, aSourceImage.Height);
            grfx.DrawImage(aSourceImage, rect, rect, GraphicsUnit.Pixel);
          }
        }
        catch
        {
          if (rtn != null)
          {
            rtn.Dispose();
            rtn = null;
          }
        }
        // The copy constructor keeps the image content but may change the pixel format.
        if (rtn == null)
        {
          try
          {
            rtn = new Bitmap(aSourceImage);
          }
          catch
          {
          }

        }
      }
      return rtn;
    }

    /// <summary>
    /// copies the underlying image into the given image on the given position
    /// </summary>
    /// <param name="aDestImage">destination image</param>
    /// <param name="aCopyImage">source image</param>
    /// <param name="aDestRectangle">the copy rectangle target (the position for the source image)</param>
    /// <returns></returns>
    public static Bitmap InsertImage(Image aDestImage, Image aCopyImage, Rectangle aDestRectangle)
    {
      Bitmap rtn = null;
      if (aDestImage != null && aCopyImage != null)
      {
        ImageAndGraphics bitgrfx = null;
        try
        {
          // Draws a copy of the destination first, then the inserted image, so aDestImage itself
          // is never changed.
          bitgrfx = GetImgAndGrfx(aDestImage.PixelFormat, aDestImage.Width, aDestImage.Height);
          if (bitgrfx != null)
          {
            Graphics grfx = bitgrfx.m_grfx;
            grfx.InterpolationMode = InterpolationMode.HighQualityBicubic;
            grfx.PixelOffsetMode = PixelOffsetMode.HighQuality;
            grfx.SmoothingMode = SmoothingMode.HighQuality;
            Rectangle drawRect = new Rectangle(0, 0, aDestImage.Width, aDestImage.Height);
            grfx.DrawImage(aDestImage, drawRect, drawRect, GraphicsUnit.Pixel);
            drawRect = new Rectangle(0, 0, aCopyImage.Width, aCopyImage.Height);
            // The whole inserted image is stretched into aDestRectangle; anything outside the
            // destination bounds is clipped.
            grfx.DrawImage(aCopyImage, aDestRectangle, drawRect, GraphicsUnit.Pixel);
            grfx = null;
            rtn = bitgrfx.m_bitmap;
            bitgrfx.GraphicsDispose();
          }
        }
        catch // InsertImage()
        {
          if (bitgrfx != null)
            bitgrfx.FullDispose();
        }
      }
      return rtn;
    }

    /// <summary>
    /// glues two images together in horizontal or vertical fashion depending upon their 
    /// form. they must be either
    /// 1. landscape shaped images
    /// 2. portrait shaped images
    /// if there are not equal in orientation, then the first image must be landscape
    /// shaped and the second portrait shaped...
    /// </summary>
    public static Image GlueImages(Image aFirstImage, Image aSecondImage)
    {
      Image rtn = null;
      if (aFirstImage != null)
      {
        if (aSecondImage == null)
        {
          rtn = Clone(aFirstImage);
        }
        else
        {
          int maxWidth = 0;
          int maxHeight = 0;
          // first determine the glueMode
          Point pnt = Point.Empty; ;
          // Orientation is decided by the first image only: wider than tall stacks the second one
          // below it, otherwise it goes to its right. E.g. 100x40 and 80x30 give 100x70 with the
          // second image at (0,40).
          if (aFirstImage.Width > aFirstImage.Height)
          {
            // 1st glueMode
            maxWidth = Math.Max(aFirstImage.Width, aSecondImage.Width);
            maxHeight = aFirstImage.Height + aSecondImage.Height;
            pnt = new Point(0, aFirstImage.Height);
          }
          else
          {
            // 2nd glueMode
            maxWidth = aFirstImage.Width + aSecondImage.Width;
            maxHeight = Math.Max(aFirstImage.Height, aSecondImage.Height);
            pnt = new Point(aFirstImage.Width, 0);
          }
          ImageAndGraphics bitgrfx = null;
          try
          {
            // Areas not covered by either image stay at the bitmap's initial fill.
            bitgrfx = GetImgAndGrfx(aFirstImage.PixelFormat, maxWidth, maxHeight);
            if (bitgrfx != null)
            {
              Graphics grfx = bitgrfx.m_grfx;
              grfx.InterpolationMode = InterpolationMode.HighQualityBicubic;
              grfx.PixelOffsetMode = PixelOffsetMode.HighQuality;
              grfx.SmoothingMode = SmoothingMode.HighQuality;
              grfx.DrawImage(aFirstImage, 0, 0);
              // Drawn at its physical size from its resolution, not its pixel size, so a second
              // image with a different DPI lands scaled.
              grfx.DrawImage(aSecondImage, pnt);
              grfx = null;
              rtn = bitgrfx.m_bitmap;
              bitgrfx.GraphicsDispose();
            }
          }
          catch // GlueImages()
          {
            if (bitgrfx != null)
              bitgrfx.FullDispose();
          }
        }
      }
      else
      {
        if (aSecondImage != null)
        {
          rtn = Clone(aSecondImage);
        }
      }

      return rtn;
    }

    /// <summary>
    /// draws a unscaled image at the given position
    /// </summary>
    /// <param name="aGrfx"></param>
    /// <param name="anImage"></param>
    /// <param name="anXPos"></param>
    /// <param name="aYPos"></param>
    public static void DrawUnscaledImage(Graphics aGrfx, Image anImage, int anXPos, int aYPos)
    {
      if (anImage != null)
      {
        Rectangle rect = new Rectangle(anXPos, aYPos, anImage.Width, anImage.Height);
        aGrfx.DrawImage(anImage, rect);
      }
    }

    public static void DrawUnscaledWeakImage(Graphics aGrfx, Image anImage, Rectangle aRect)
    {
      // The three points are the upper-left, upper-right and lower-left corners, the form
      // DrawImage takes for a parallelogram target.
      Point[] points = new Point[3] 
        {
			    aRect.Location,
			    new Point(aRect.Right, aRect.Top),
          new Point(aRect.Left, aRect.Bottom)
        };
      Rectangle rect = new Rectangle(0, 0, anImage.Width, anImage.Height);

      // Draws the image at 65% of its own alpha by way of the shared attributes.
      aGrfx.DrawImage(anImage, points, rect, GraphicsUnit.Pixel, ImageAtts);
    }

    /// <summary>
    /// Created once and shared by every call, so it must not be disposed or changed by a caller.
    /// </summary>
    private static ImageAttributes sm_imageAtts = null;

    private static ImageAttributes ImageAtts
    {
      get
      {
        if (sm_imageAtts == null)
        {
          ColorMatrix myMatrix = new ColorMatrix();
          myMatrix.Matrix00 = 1.0f;
          myMatrix.Matrix11 = 1.0f;
          myMatrix.Matrix22 = 1.0f;
          // Scales alpha to 65% while the colour channels pass through unchanged.
          myMatrix.Matrix33 = 0.65f;
          myMatrix.Matrix44 = 1.0f;
          sm_imageAtts = new ImageAttributes();
          sm_imageAtts.SetColorMatrix(myMatrix);
        }
        return sm_imageAtts;
      }
    }

    /// <summary>
    /// creates a opacity image from the given image with the given opacity (from 0.0 to 1.0)
    /// </summary>
    /// <param name="anImage"></param>
    /// <param name="anOpacity">between 0.0 and 1.0</param>
    /// <returns></returns>
    public static Bitmap ChangeOpacity(Image anImage, float anOpacity)
    {
      Bitmap rtn = null;
      if (anImage != null)
      {
        float fOpacity = Math.Max(0.0f, anOpacity);
        fOpacity = Math.Min(1.0f, anOpacity);
        // Always a 32bpp ARGB result, whatever the source format, so the reduced alpha can be
        // stored.
        rtn = new Bitmap(anImage.Width, anImage.Height);
        using (Graphics grfx = Graphics.FromImage(rtn))
        {
          ColorMatrix cm = new ColorMatrix();
          // Multiplies each pixel's alpha by the opacity, e.g. 0.5 turns alpha 200 into 100.
          cm.Matrix33 = fOpacity;
          ImageAttributes attrs = new ImageAttributes();
          attrs.SetColorMatrix(cm, ColorMatrixFlag.Default, System.Drawing.Imaging.ColorAdjustType.Bitmap);
          grfx.DrawImage(anImage,
            new Rectangle(0, 0, rtn.Width, rtn.Height),
            0,
            0,
            anImage.Width,
            anImage.Height,
            GraphicsUnit.Pixel,
            attrs);
        }
      }
      return rtn;
    }


    /// <summary>
    /// puts a given image in png format with transparency into the clipboard
    /// </summary>
    public static void PutImageToClipboard(Image anImage)
    {
      if (anImage != null)
      {
        using (MemoryStream stream = new MemoryStream())
        {
          // Two formats are offered: the PNG bytes keep transparency for readers of this format,
          // and SetImage gives other programs a plain bitmap.
          anImage.Save(stream, ImageFormat.Png);
          // Own copies: Mono's clipboard keeps the objects and reads them only when asked, after
          // the stream and the caller's image are disposed.
          DataObject dataObject = new DataObject(CYREZA_CLPB_FORMAT, new MemoryStream(stream.ToArray()));
          dataObject.SetImage(new Bitmap(anImage));
          // true keeps the data on the clipboard after the application exits.
          Clipboard.SetDataObject(dataObject, true);
        }
      }
    }

    /// <summary>
    /// returns true, if the image in the clipboard is either an image or is in CYREZA_CLPB_FORMAT
    /// </summary>
    /// <returns></returns>
    public static bool ClipboardHasImage()
    {
      bool rtn = false;
      IDataObject dataObject = Clipboard.GetDataObject();
      // Mono gives no data object for an empty clipboard.
      string[] formats = dataObject != null ? dataObject.GetFormats() : new string[0];
      foreach (string s in formats)
      {
        if (s == CYREZA_CLPB_FORMAT)
        {
          rtn = true;
          break;
        }
      }
      // True if the private PNG format or any standard bitmap is present.
      return rtn || Clipboard.ContainsImage();
    }

    public static Image GetImageFromClipboard()
    {
      Image rtn = null;
      IDataObject dataObject = Clipboard.GetDataObject();
      string[] formats = dataObject.GetFormats();
      bool isIn = false;
      foreach (string s in formats)
      {
        if (s == CYREZA_CLPB_FORMAT)
        {
          isIn = true;
          break;
        }
      }
      // The PNG format is preferred because it keeps the alpha channel that the standard bitmap
      // format loses.
      if (isIn)
      {
        Image tempImage = null;
        try
        {
          // first special png-Images
          MemoryStream stream = (MemoryStream)dataObject.GetData(CYREZA_CLPB_FORMAT);
          // The image is cloned and the stream-bound one disposed, so the result does not depend
          // on the clipboard stream staying open.
          tempImage = Image.FromStream(stream, true);
          rtn = Clone(tempImage);
        }
        catch
        {
        }
        finally
        {
          if (tempImage != null)
            tempImage.Dispose();
        }
      }
      else if (Clipboard.ContainsImage())
      {
        try
        {
          // ok, try normal images
          rtn = Clipboard.GetImage();
        }
        catch
        {
        }
      }

      return rtn;
    }

    /// <summary>
    /// returns the image formats name as string
    /// </summary>
    /// <param name="anImage"></param>
    /// <returns></returns>
    public static string GetImageFormatName(Image anImage)
    {
      // Returns null for any format not listed here. PNG maps to the clipboard format name.
      if (anImage.RawFormat.Equals(ImageFormat.Bmp))
        return "BMP";
      if (anImage.RawFormat.Equals(ImageFormat.Png))
        return CYREZA_CLPB_FORMAT;
      if (anImage.RawFormat.Equals(ImageFormat.Jpeg))
        return "JPEG";
      if (anImage.RawFormat.Equals(ImageFormat.Gif))
        return "GIF";
      if (anImage.RawFormat.Equals(ImageFormat.Emf))
        return "EMF";
      if (anImage.RawFormat.Equals(ImageFormat.Tiff))
        return "TIFF";
      if (anImage.RawFormat.Equals(ImageFormat.Wmf))
        return "WMF";
      if (anImage.RawFormat.Equals(ImageFormat.Exif))
        return "EXIF";
      if (anImage.RawFormat.Equals(ImageFormat.Icon))
        return "ICON";
      if (anImage.RawFormat.Equals(ImageFormat.MemoryBmp))
        return "MEM";
      return null;
    }

    public static Image GetClassicControlShadowImage(Image anImage)
    {
      return GetSingleColoredImage(anImage, CXUITheme.Colors.ControlDark.Value);
    }

    /// <summary>
    /// Works on a copy and keeps each pixel's alpha while giving it the new colour; fully
    /// transparent pixels are left as they are. GetPixel and SetPixel make this slow for large
    /// images.
    /// </summary>
    public static Image GetSingleColoredImage(Image anImage, Color aColor)
    {
      Bitmap anImageCopy = new Bitmap(anImage);
      Color color = Color.Empty;
      for (int i = 0; i < anImageCopy.Width; i++)
      {
        for (int j = 0; j < anImageCopy.Height; j++)
        {
          int alpha = (int)anImageCopy.GetPixel(i, j).A;
          if (alpha > 0)
          {
            color = Color.FromArgb(alpha, aColor);
            anImageCopy.SetPixel(i, j, color);
          }
        }
      }
      return anImageCopy;
    }


    public static Image ConvertBlackColorInImage(Image anImage, Color aColor)
    {
      Bitmap anImageCopy = new Bitmap(anImage);
      Color color = Color.Empty;
      for (int i = 0; i < anImageCopy.Width; i++)
      {
        for (int j = 0; j < anImageCopy.Height; j++)
        {
          // Only exact opaque black (255,0,0,0) matches; near-black or semi-transparent black is
          // left unchanged.
          if (anImageCopy.GetPixel(i, j).ToArgb() == Color.Black.ToArgb())
          {
            anImageCopy.SetPixel(i, j, aColor);
          }
        }
      }
      return anImageCopy;
    }
  }
}
