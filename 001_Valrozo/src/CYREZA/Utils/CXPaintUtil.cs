/*
 * Static drawing helpers for WinForms painting: styled gradient fills, square and rounded bordered
 * rectangles, transparent band fills, mapping of StringFormat to text flags, and a few brush and
 * pen factories. A styled fill goes from StyleFillRectangleBordered or StyledFillRectangle into
 * GetStyledFillBrush, which takes the style's position and factor tables through GetColorBlend. It
 * then goes into DrawStandardRectangle or the DrawRoundedRectangle overloads, whose outline comes
 * from GetRoundedRectGraphicsPath and GetRectangleCornerRadius. The only shared state is the
 * static blend tables, which are only read. Graphics settings changed while drawing are put back
 * afterwards, and brushes and pens created internally are disposed here, while those returned by
 * the public factories belong to the caller.
 */
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing;
using Valrozo.CYREZA.Theme;

namespace Valrozo.CYREZA.Utils
{
  /// <summary>
  /// is an util class for drawing in style
  /// it contains a bunch of color brightness blend positions and factors
  /// for the specific color blend patterns you will find:
  /// 
  /// CYREZA_COLORBLEND_POS_SHADED,
  /// CYREZA_COLORBLEND_FACT_SHADED,
  /// 
  /// CYREZA_COLORBLEND_POS_WARPED,
  /// CYREZA_COLORBLEND_FACT_WARPED,
  /// 
  /// CYREZA_COLORBLEND_POS_CONTWARPED,
  /// CYREZA_COLORBLEND_FACT_CONTWARPED,
  /// 
  /// CYREZA_COLORBLEND_POS_XWARPED,
  /// CYREZA_COLORBLEND_FACT_XWARPED,
  /// 
  /// CYREZA_COLORBLEND_POS_SHINY,
  /// CYREZA_COLORBLEND_FACT_SHINY
  /// 
  /// </summary>
  public sealed class CXPaintUtil
  {
    #region Constructor

    #region Private Constructor

    /// <summary>
    /// Private, so the class, which has only static members, cannot be instantiated.
    /// </summary>
    private CXPaintUtil()
    {
    }

    #endregion

    #endregion

    #region Additional Paintings

    //==============================
    internal static void DrawSelectedStdTSButtonBack(Graphics grfx, Rectangle aBorderRect, Color aForeColor, Color aBackColor, bool pressed)
    {
      // Empty or negative sizes draw nothing, so the gradient brush below is never built on a
      // zero-sized rectangle.
      if (aBorderRect.Height <= 0 || aBorderRect.Width <= 0) return;
      //this.ForeColor ist vom User setzbar
      Color fillColor = Color.Empty;

      // Pressed buttons use 40 % of the fore colour's alpha, e.g. alpha 255 gives
      // Math.Round(102.0) = 102; unpressed ones get the fixed alpha 40.
      if (pressed)
      {
        int alpha = (int)Math.Round(aForeColor.A * .4);
        fillColor = Color.FromArgb(alpha, aForeColor);
      }
      else
      {
        int alpha = (int)Math.Round(aForeColor.A * .1);
        fillColor = Color.FromArgb(40, aForeColor);
      }

      //Richtung der LinearGradientBrush
      int foreBrightness = CXColorUtil.GetBrightness(aForeColor);
      int backBrightness = CXColorUtil.GetBrightness(aBackColor);
      // At 90 degrees the gradient runs downwards, from fillColor at the top to transparent at the
      // bottom; when the fore colour is brighter than the back colour, 270 turns it so the fill
      // sits at the bottom.
      float direction = 90.0f;
      if (foreBrightness > backBrightness)
      {
        direction = 270.0f;
      }

      // Same RGB with alpha 0, so the gradient fades out instead of turning into another colour.
      Color endColor = Color.FromArgb(0, fillColor);
      //the real fill with configured forecolor
      using (LinearGradientBrush aBrush = new LinearGradientBrush(aBorderRect, fillColor, endColor, direction))
      {
        //border maximal 60%
        int alpha = (int)Math.Round(aForeColor.A * .6);
        // Example: fore alpha 255 gives a border alpha of Math.Round(153.0) = 153.
        Color borderColor = Color.FromArgb(alpha, aForeColor);

        // The Rectangle overload shrinks width and height by one before building the path; the
        // brush stays owned by the using block and is disposed there.
        DrawRoundedRectangle(grfx, aBorderRect, aBrush, borderColor,
          CXStyledBordered.CXRoundedType.All, CXStyledBordered.CXRoundedIntens.Weak);
      }
    }

    #endregion

    #region Style-coloured Shape Paintings

    /// <summary>
    /// zeichnet eine Rechteck-Fläche in der Farbe aColor, Vari1 abhängig vom Style.Light/Dark/Shaded/Shiny - grays
    /// </summary>
    /// <param name="aGrfx"></param>
    /// <param name="aVisualStyle"></param>
    /// <param name="aRectangle"></param>
    /// <param name="aFillColor"></param>
    /// <param name="aPercentage">120 - 150</param>
    internal static void StyleFillRectangleBordered(
      Graphics aGrfx,
      CXVisualControlStyle aVisualStyle,
      Rectangle aRectangle,
      Color aFillColor,
      int aPercentage,
      Color aBorderColor,
      CXStyledBordered.CXRoundedType aRndType,
      CXStyledBordered.CXRoundedIntens aRndIntens,
      float anAngle)
    {
      // Delegates with no composite painter, so the styled brush does the fill.
      StyleFillRectangleBordered(aGrfx, aVisualStyle, aRectangle, aFillColor, aPercentage,
        aBorderColor, aRndType, aRndIntens, anAngle, null);
    }

    internal static void StyleFillRectangleBordered(
      Graphics aGrfx,
      CXVisualControlStyle aVisualStyle,
      Rectangle aRectangle,
      Color aFillColor,
      int aPercentage,
      Color aBorderColor,
      CXStyledBordered.CXRoundedType aRndType,
      CXStyledBordered.CXRoundedIntens aRndIntens,
      float anAngle,
      CXCompositePaint aCompositePaint)
    {
      if (aRectangle.Height <= 0 || aRectangle.Width <= 0)
      {
        return;
      }

      Brush aFillBrush = null;
      try
      {
        // An empty fill colour leaves the brush null, so only the border, or a composite painter
        // if one is given, is drawn.
        if (!aFillColor.IsEmpty)
        {
          aFillBrush = GetStyledFillBrush(aVisualStyle, aRectangle, aFillColor, aPercentage, anAngle);
        }

        // None and OnlyCornered draw square corners; other rounding types go through the rounded
        // path builder.
        if (aRndType == CXStyledBordered.CXRoundedType.None || aRndType == CXStyledBordered.CXRoundedType.OnlyCornered)
        {
          DrawStandardRectangle(aGrfx, aRectangle, aFillBrush, aBorderColor, aCompositePaint);
        }
        else
        {
          DrawRoundedRectangle(aGrfx, aRectangle, aFillBrush, aBorderColor, aRndType, aRndIntens, aCompositePaint);
        }
      }
      finally
      {
        // The brush created here is disposed even if drawing throws.
        if (aFillBrush != null)
        {
          aFillBrush.Dispose();
        }
      }
    }

    /// <summary>
    /// zeichnet eine Rechteck-Fläche in der Farbe aColor, Vari1 ab Style.Light/Dark/Shaded/Shiny - grays
    /// </summary>
    /// <param name="grfx"></param>
    /// <param name="aVisualStyle"></param>
    /// <param name="aRectangle"></param>
    /// <param name="aColor"></param>
    /// <param name="aPercentage">120 - 150</param>
    internal static void StyledFillRectangle(
      Graphics grfx,
      CXVisualControlStyle aVisualStyle,
      Rectangle aRectangle,
      Color aColor,
      int aPercentage)
    {
      // Defaults to 90 degrees, so the style's blend runs from top to bottom.
      StyledFillRectangle(grfx, aVisualStyle, aRectangle, aColor, aPercentage, 90.0f);
    }

    internal static void StyledFillRectangle(
      Graphics grfx,
      CXVisualControlStyle aVisualStyle,
      Rectangle aRectangle,
      Color aColor,
      int aPercentage,
      float anAngle)
    {
      if (aRectangle.Height <= 0 || aRectangle.Width <= 0) return;

      using (Brush aBrush = GetStyledFillBrush(aVisualStyle, aRectangle, aColor, aPercentage, anAngle))
      {
        grfx.FillRectangle(aBrush, aRectangle);
      }
    }

    /// <summary>
    /// gibt den Brush für den Aufbau der Rechteck-Fläche in der Farbe aColor, zurück, Vari1 ab Style.Light/Dark/Shaded/Shiny - grays
    /// </summary>
    /// <param name="aVisualStyle"></param>
    /// <param name="aRectangle"></param>
    /// <param name="aColor"></param>
    /// <param name="aPercentage">120 - 150</param>
    internal static Brush GetStyledFillBrush(
      CXVisualControlStyle aVisualStyle,
      Rectangle aRectangle,
      Color aColor,
      int aPercentage,
      float anAngle)
    {
      // The returned brush belongs to the caller, who must dispose it; both fill methods above do
      // so with using or finally.
      Brush rVal = null;
      // None (plain) and Flat get a solid brush. Every other style gets a gradient whose colours come
      // from the style's blend table.
      if (aVisualStyle == CXVisualControlStyle.None ||
        aVisualStyle == CXVisualControlStyle.Flat)
      {
        rVal = new SolidBrush(aColor);
      }
      else
      {
        // Both end colours are aColor, so if GetColorBlend returns null the brush paints one
        // uniform colour.
        LinearGradientBrush aGradBrush = new LinearGradientBrush(aRectangle, aColor, aColor, anAngle);
        ColorBlend aColorBlend = GetColorBlend(aColor, aVisualStyle, aPercentage);
        if (aColorBlend != null)
        {
          // InterpolationColors replaces the two end colours with the multi-stop blend.
          aGradBrush.InterpolationColors = aColorBlend;
        }
        rVal = aGradBrush;
      }
      return rVal;
    }

    /// <summary>
    /// Returns null for any style with no table in the switch, None and Flat included.
    /// </summary>
    private static ColorBlend GetColorBlend(
      Color aColor,
      CXVisualControlStyle aVisualStyle,
      int aPercentage)
    {
      ColorBlend aColorBlend = null;
      // Empty arrays keep unmatched styles out of the blend-building block below.
      float[] aPositions = new float[0];
      Color[] aColorBlendColors = new Color[0];
      float[] aFactors = new float[0];

      switch (aVisualStyle)
      {
        case CXVisualControlStyle.Shaded:
          aPositions = CYREZA_COLORBLEND_POS_SHADED;
          aFactors = CYREZA_COLORBLEND_FACT_SHADED;
          break;
        case CXVisualControlStyle.Warped:
          aPositions = CYREZA_COLORBLEND_POS_WARPED;
          aFactors = CYREZA_COLORBLEND_FACT_WARPED;
          break;
        case CXVisualControlStyle.XWarped:
          aPositions = CYREZA_COLORBLEND_POS_XWARPED;
          aFactors = CYREZA_COLORBLEND_FACT_XWARPED;
          break;
        case CXVisualControlStyle.ContWarped:
          aPositions = CYREZA_COLORBLEND_POS_CONTWARPED;
          aFactors = CYREZA_COLORBLEND_FACT_CONTWARPED;
          break;
        case CXVisualControlStyle.Shiny:
          aPositions = CYREZA_COLORBLEND_POS_SHINY;
          aFactors = CYREZA_COLORBLEND_FACT_SHINY;
          break;
        case CXVisualControlStyle.LinearDarker:
          aPositions = CYREZA_COLORBLEND_POS_LINEARTODARK;
          aFactors = CYREZA_COLORBLEND_FACT_LINEARTODARK;
          break;
        case CXVisualControlStyle.LinearBrighter:
          aPositions = CYREZA_COLORBLEND_POS_LINEARTOBRIGHT;
          aFactors = CYREZA_COLORBLEND_FACT_LINEARTOBRIGHT;
          break;
      }
      if (aFactors.Length > 0)
      {
        aColorBlendColors = new Color[aFactors.Length];
        for (int i = 0; i < aFactors.Length; i++)
        {
          // Each factor scales aPercentage into the brightness step passed to
          // CXColorUtil.ChangeBrightness; e.g. Shaded with 120 gives 48, 0 and -120 for its three
          // stops.
          int aBrightness = (int)Math.Round(aPercentage * aFactors[i]);
          aColorBlendColors[i] = CXColorUtil.ChangeBrightness(aColor, aBrightness, 255);
        }
        aColorBlend = new ColorBlend(aColorBlendColors.Length);
        aColorBlend.Colors = aColorBlendColors;
        // A ColorBlend needs as many positions as colours, running from 0 to 1; each table pair
        // below has equal lengths and starts at 0.0 and ends at 1.0.
        aColorBlend.Positions = aPositions;
      }
      return aColorBlend;
    }

    #region Style Colors, Colorblend Positioning

    /// <summary>
    /// Each POS array and its FACT array are paired index by index in GetColorBlend, so any edit
    /// must keep both the same length.
    /// </summary>
    private static float[] CYREZA_COLORBLEND_POS_SHADED
      = new float[] { 0.0f, 0.6f, 1.0f };
    private static float[] CYREZA_COLORBLEND_FACT_SHADED // [-1.00f..1.00f]
      = new float[] { 0.4f, 0.0f, -1.0f };

    private static float[] CYREZA_COLORBLEND_POS_WARPED
      = new float[] { 0.0f, 0.2f, 0.9f, 1.0f };
    private static float[] CYREZA_COLORBLEND_FACT_WARPED // [-1.00f..1.00f]
      = new float[] { 1.0f, 0.6f, 0.00f, -0.2f };

    private static float[] CYREZA_COLORBLEND_POS_CONTWARPED
      = new float[] { 0.0f, 0.1f, 0.15f, 0.6f, 0.85f, 1.0f };
    private static float[] CYREZA_COLORBLEND_FACT_CONTWARPED // [-1.00f..1.00f]
      = new float[] { .95f, -1.00f, -.9f, 0.00f, .9f, -.5f };

    private static float[] CYREZA_COLORBLEND_POS_XWARPED
      = new float[] { 0.0f, 0.05f, 0.2f, 0.4f, 0.85f, 1.0f };
    private static float[] CYREZA_COLORBLEND_FACT_XWARPED // [-1.00f..1.00f]
      = new float[] { 1.0f, .95f, .1f, 0.00f, .9f, .2f };

    /// <summary>
    /// Stops at 0.495 and 0.5 lie half a percent apart, giving an abrupt step in mid-gradient from
    /// factor 0 to -0.8.
    /// </summary>
    private static float[] CYREZA_COLORBLEND_POS_SHINY
      = new float[] { 0.0f, 0.495f, 0.5f, 0.8f, 1.0f };
    private static float[] CYREZA_COLORBLEND_FACT_SHINY // [-1.00f..1.00f]
      = new float[] { 1.0f, 0.0f, -0.8f, -1.0f, 0.6f };

    private static float[] CYREZA_COLORBLEND_POS_LINEARTODARK
      = new float[] { 0.0f, 0.1f, 1f };
    private static float[] CYREZA_COLORBLEND_FACT_LINEARTODARK // [-1.00f..1.00f]
      = new float[] { 0f, 0.00f, -1f };

    /// <summary>
    /// Two stops only: factor 0 at the start and the full aPercentage step at the end.
    /// </summary>
    private static float[] CYREZA_COLORBLEND_POS_LINEARTOBRIGHT
      = new float[] { 0.0f, 1.0f };
    private static float[] CYREZA_COLORBLEND_FACT_LINEARTOBRIGHT // [-1.00f..1.00f]
      = new float[] { 0f, 1f };

    #endregion

    #region Standard-Rectangle Drawing

    /// <summary>
    /// A composite painter, when given, replaces the brush fill; the border is drawn last so it
    /// lies on top of the fill.
    /// </summary>
    internal static void DrawStandardRectangle(Graphics aGrfx, Rectangle aRectangle, Brush aFillBrush, Color aBorderColor, CXCompositePaint aCompositePaint)
    {
      if (aRectangle.Width <= 0 || aRectangle.Height <= 0) return;
      Pen aPen = null;
      try
      {
        if (!aBorderColor.IsEmpty)
        {
          aPen = new Pen(aBorderColor);
        }

        if (aCompositePaint != null)
        {
          aCompositePaint.Paint(aGrfx, aRectangle);
        }
        else if (aFillBrush != null)
        {
          aGrfx.FillRectangle(aFillBrush, aRectangle);
        }

        if (aPen != null)
        {
          aGrfx.DrawRectangle(aPen, ReduceRect(aRectangle));
        }
      }
      finally
      {
        // The pen is disposed even if drawing throws.
        if (aPen != null)
        {
          aPen.Dispose();
        }
      }
    }

    #endregion

    #region Rounded Rectangle Drawing

    internal static void DrawRoundedRectangle(
      Graphics aGrfx,
      Rectangle aRect,
      Brush aFillBrush,
      Color aBorderColor,
      CXStyledBordered.CXRoundedType aRndType,
      CXStyledBordered.CXRoundedIntens aRndIntens)
    {
      // Subtracting one keeps the outline, which the path draws at X+Width and Y+Height, inside
      // the rectangle; e.g. a 20 x 10 rectangle at 0,0 gets its right and bottom edges at 19 and
      // 9.
      DrawRoundedRectangle(aGrfx, aRect.X, aRect.Y, aRect.Width - 1, aRect.Height - 1, aFillBrush, aBorderColor, aRndType, aRndIntens, null);
    }

    internal static void DrawRoundedRectangle(
      Graphics aGrfx,
      Rectangle aRect,
      Brush aFillBrush,
      Color aBorderColor,
      CXStyledBordered.CXRoundedType aRndType,
      CXStyledBordered.CXRoundedIntens aRndIntens,
      CXCompositePaint aCompositePaint)
    {
      DrawRoundedRectangle(aGrfx, aRect.X, aRect.Y, aRect.Width - 1, aRect.Height - 1, aFillBrush, aBorderColor, aRndType, aRndIntens, aCompositePaint);
    }

    internal static void DrawRoundedRectangle(
      Graphics aGrfx,
      int anXPos,
      int anYPos,
      int aWidth,
      int aHeight,
      Brush aFillBrush,
      Color aBorderColor,
      CXStyledBordered.CXRoundedType aRndType,
      CXStyledBordered.CXRoundedIntens aRndIntens,
      CXCompositePaint aCompositePaint)
    {
      // A pen is created only for a non-empty border colour and disposed here, since the Pen
      // overload called next leaves pen disposal to its caller.
      Pen aPen = null;
      {
        try
        {
          if (!aBorderColor.IsEmpty)
          {
            aPen = new Pen(aBorderColor);
          }
          DrawRoundedRectangle(aGrfx, anXPos, anYPos, aWidth, aHeight, aFillBrush, aPen, aRndType, aRndIntens, aCompositePaint);
        }
        finally
        {
          if (aPen != null)
          {
            aPen.Dispose();
          }
        }
      }
    }

    /// <summary>
    /// Draws with a caller-owned pen and brush, neither of which is disposed here.
    /// </summary>
    internal static void DrawRoundedRectangle(
      Graphics aGrfx,
      int anXPos,
      int anYPos,
      int aWidth,
      int aHeight,
      Brush aFillBrush,
      Pen aPen,
      CXStyledBordered.CXRoundedType aRndType,
      CXStyledBordered.CXRoundedIntens aRndIntens,
      CXCompositePaint aCompositePaint)
    {
      // After the one-pixel reduction above, a rectangle one pixel wide or high arrives with size
      // 0 and draws nothing.
      if (aHeight <= 0 || aWidth <= 0) return;

      bool setSmooth = false;
      SmoothingMode oldSmoothingMode = SmoothingMode.Default;
      // Anti-aliasing is switched on only if not already set, and the old mode is kept so the
      // caller's Graphics gets it back after drawing.
      if (aGrfx.SmoothingMode != SmoothingMode.HighQuality)
      {
        setSmooth = true;
        oldSmoothingMode = aGrfx.SmoothingMode;
        aGrfx.SmoothingMode = SmoothingMode.HighQuality;
      }

      bool setInterpolation = false;
      InterpolationMode oldInterpolationMode
        = System.Drawing.Drawing2D.InterpolationMode.Default;
      if (aGrfx.InterpolationMode != InterpolationMode.HighQualityBicubic)
      {
        setInterpolation = true;
        oldInterpolationMode = aGrfx.InterpolationMode;
        aGrfx.InterpolationMode = InterpolationMode.HighQualityBicubic;
      }

      using (GraphicsPath aGrPath = GetRoundedRectGraphicsPath(anXPos, anYPos, aWidth, aHeight, aRndType, aRndIntens))
      {
        if (aCompositePaint != null)
        {
          // A composite painter takes precedence over the brush and receives the path instead of a
          // rectangle.
          aCompositePaint.Paint(aGrfx, aGrPath);
        }
        else if (aFillBrush != null)
        {
          aGrfx.FillPath(aFillBrush, aGrPath);
        }

        if (aPen != null)
        {
          aGrfx.DrawPath(aPen, aGrPath);
        }
      }

      // Restores both modes in reverse order of setting them, only where they were changed.
      if (setInterpolation)
      {
        aGrfx.InterpolationMode = oldInterpolationMode;
      }

      if (setSmooth)
      {
        aGrfx.SmoothingMode = oldSmoothingMode;
      }
    }

    /// <summary>
    /// s1 to s4 are the radii of the top-left, top-right, bottom-right and bottom-left corners;
    /// rounding types not named in the switch, such as None and OnlyCornered, leave all four 0 and
    /// give a plain rectangle.
    /// </summary>
    private static GraphicsPath GetRoundedRectGraphicsPath(
      int anXPos,
      int anYPos,
      int aWidth,
      int aHeight,
      CXStyledBordered.CXRoundedType aRndType,
      CXStyledBordered.CXRoundedIntens aRndIntens)
    {
      // The radius follows the shorter side, e.g. width 40, height 14 with Medium gives (int)(14 /
      // 3.5) = 4.
      int aMinVal = Math.Min(aWidth, aHeight);

      int aRndValue = GetRectangleCornerRadius(aMinVal, aRndIntens);

      int s1 = 0;
      int s2 = 0;
      int s3 = 0;
      int s4 = 0;
      switch (aRndType)
      {
        case CXStyledBordered.CXRoundedType.All:
          s1 = aRndValue;
          s2 = aRndValue;
          s3 = aRndValue;
          s4 = aRndValue;
          break;
        case CXStyledBordered.CXRoundedType.Top:
          s1 = aRndValue;
          s2 = aRndValue;
          break;
        case CXStyledBordered.CXRoundedType.Bottom:
          s3 = aRndValue;
          s4 = aRndValue;
          break;
        case CXStyledBordered.CXRoundedType.Left:
          s1 = aRndValue;
          s4 = aRndValue;
          break;
        case CXStyledBordered.CXRoundedType.Right:
          s2 = aRndValue;
          s3 = aRndValue;
          break;
      }

      GraphicsPath aGrPath = new GraphicsPath();
      // Arcs use a bounding square of 2r - 1, so radius 4 gives 7-pixel squares; the path runs
      // clockwise from the top-left and GraphicsPath joins each segment to the next.
      int aCircleSize = (2 * aRndValue) - 1;

      // Top-Line
      aGrPath.AddLine(anXPos + s1, anYPos, anXPos + aWidth - s2, anYPos);
      // Top-Right Corner
      if (s2 != 0)
      {
        aGrPath.AddArc(anXPos + aWidth - aCircleSize, anYPos, aCircleSize, aCircleSize, 270.0f, 90.0F);
      }
      // Right-Line
      aGrPath.AddLine(anXPos + aWidth, anYPos + s2, anXPos + aWidth, anYPos + aHeight - s3);
      // Bottom-Right Corner
      if (s3 != 0)
      {
        aGrPath.AddArc(anXPos + aWidth - aCircleSize, anYPos + aHeight - aCircleSize, aCircleSize, aCircleSize, 0.0f, 90.0F);
      }
      // Bottom-Line
      aGrPath.AddLine(anXPos + aWidth - s3, anYPos + aHeight, anXPos + s4, anYPos + aHeight);
      // Bottom-Left Corner
      if (s4 != 0)
      {
        aGrPath.AddArc(anXPos, anYPos + aHeight - aCircleSize, aCircleSize, aCircleSize, 90.0f, 90.0F);
      }
      // Left-Line
      aGrPath.AddLine(anXPos, anYPos + aHeight - s4, anXPos, anYPos + s1);
      // Top-Left Corner
      if (s1 != 0)
      {
        aGrPath.AddArc(anXPos, anYPos, aCircleSize, aCircleSize, 180.0f, 90.0F);
      }
      // Closing joins the last segment back to the start of the top line, so the outline fills as
      // one shape.
      aGrPath.CloseFigure();
      // The caller disposes the path; DrawRoundedRectangle does so with using.
      return aGrPath;
    }

    /// <summary>
    /// None and Corner leave the divisor 0, which the &lt; 2 check turns into radius 0; Full's
    /// divisor 2 makes the radius half the shorter side. The cast truncates: 20 with Weak gives
    /// (int)(20 / 6.2) = 3.
    /// </summary>
    private static int GetRectangleCornerRadius(int anExt, CXStyledBordered.CXRoundedIntens aRndIntens)
    {
      float aDivFactor = 0;
      switch (aRndIntens)
      {
        case CXStyledBordered.CXRoundedIntens.None:
        case CXStyledBordered.CXRoundedIntens.Corner:
          break;
        case CXStyledBordered.CXRoundedIntens.Minimal:
          aDivFactor = 8.0f;
          break;
        case CXStyledBordered.CXRoundedIntens.Weak:
          aDivFactor = 6.2f;
          break;
        case CXStyledBordered.CXRoundedIntens.Light:
          aDivFactor = 4.7f;
          break;
        case CXStyledBordered.CXRoundedIntens.Medium:
          aDivFactor = 3.5f;
          break;
        case CXStyledBordered.CXRoundedIntens.Heavy:
          aDivFactor = 2.6f;
          break;
        case CXStyledBordered.CXRoundedIntens.Full:
          aDivFactor = 2.0f;
          break;
      }
      if (aDivFactor < 2.0f) return 0;

      return (int)(anExt / aDivFactor);
    }

    #endregion

    #region Transparency-Brush

    /// <summary>
    /// Paints a band of aColor along anAngle that fades to transparent at both ends.
    /// </summary>
    internal static void TransparentFilledRectangle(Graphics grfx, Rectangle aRectangle, Color aColor, float anAngle)
    {
      if (aRectangle.Height <= 0 || aRectangle.Width <= 0) return;

      using (Brush aBrush = GetTranspFillBrush(aRectangle, aColor, anAngle))
      {
        grfx.FillRectangle(aBrush, aRectangle);
      }
    }

    private static Brush GetTranspFillBrush(Rectangle aRectangle, Color aColor, float anAngle)
    {
      LinearGradientBrush aBrush = new LinearGradientBrush(aRectangle, aColor, aColor, anAngle);
      ColorBlend aColorBlend = GetTransparentColorBlend(aColor);
      aBrush.InterpolationColors = aColorBlend;
      return aBrush;
    }

    private static ColorBlend GetTransparentColorBlend(Color aColor)
    {
      // Colour is at full strength between 30 % and 70 % of the gradient and fades linearly to
      // transparent over the outer 30 % on each side.
      float[] aPositions = new float[] { 0.0f, .30f, .70f, 1f };

      Color[] aColorBlendColors = new Color[]{
        Color.Transparent, aColor, aColor, Color.Transparent
              };
      ColorBlend aColorBlend = new ColorBlend(aColorBlendColors.Length);
      aColorBlend.Colors = aColorBlendColors;
      aColorBlend.Positions = aPositions;
      return aColorBlend;
    }

    #endregion

    #endregion

    #region Text Drawing

    /// <summary>
    /// Maps a StringFormat to TextRenderer flags; TextBoxControl is always set and NoPadding only
    /// when forDrawing is true.
    /// </summary>
    public static TextFormatFlags GetTextBoxFormatFlags(bool forDrawing, StringFormat aTextFormat, bool multiLine)
    {
      TextFormatFlags theFlags = TextFormatFlags.TextBoxControl;

      if (forDrawing)
      {
        theFlags |= TextFormatFlags.NoPadding;
      }

      // HotkeyPrefix.Show adds no flag, leaving the default prefix handling.
      switch (aTextFormat.HotkeyPrefix)
      {
        case System.Drawing.Text.HotkeyPrefix.None:
          theFlags |= TextFormatFlags.NoPrefix;
          break;
        case System.Drawing.Text.HotkeyPrefix.Hide:
          theFlags |= TextFormatFlags.HidePrefix;
          break;
      }

      // Near adds nothing because Left and Top are the zero-valued defaults of TextFormatFlags.
      switch (aTextFormat.Alignment)
      {
        case System.Drawing.StringAlignment.Center:
          theFlags |= TextFormatFlags.HorizontalCenter;
          break;
        case System.Drawing.StringAlignment.Near:
          break;
        case System.Drawing.StringAlignment.Far:
          theFlags |= TextFormatFlags.Right;
          break;
      }

      switch (aTextFormat.LineAlignment)
      {
        case System.Drawing.StringAlignment.Center:
          theFlags |= TextFormatFlags.VerticalCenter;
          break;
        case System.Drawing.StringAlignment.Near:
          break;
        case System.Drawing.StringAlignment.Far:
          theFlags |= TextFormatFlags.Bottom;
          break;
      }

      // Multi-line text wraps and expands tabs but never gets ellipsis flags; single-line text
      // gets one only when drawing, and StringTrimming None, Character and Word add nothing.
      if (multiLine)
      {
        theFlags |= TextFormatFlags.WordBreak | TextFormatFlags.ExpandTabs;
      }
      else
      {
        if (forDrawing)
        {
          switch (aTextFormat.Trimming)
          {
            case System.Drawing.StringTrimming.EllipsisPath:
              theFlags |= TextFormatFlags.PathEllipsis;
              break;
            case System.Drawing.StringTrimming.EllipsisWord:
              theFlags |= TextFormatFlags.WordEllipsis;
              break;
            case System.Drawing.StringTrimming.EllipsisCharacter:
              theFlags |= TextFormatFlags.EndEllipsis;
              break;
          }
        }
        theFlags |= TextFormatFlags.SingleLine;
      }
      return theFlags;
    }



    /// <summary>
    /// Integer division runs before Math.Round, so odd heights round down: a reference at Y 10 with
    /// height 21 has centre 20, and a 15-high control then gets top 20 - 7 + 1 = 14.
    /// </summary>
    public static int GetCenteredAlignedTop(Control aRefCtl, Control anAlignControl)
    {
      int refLocCenterY = aRefCtl.Location.Y + (int)Math.Round((double)(aRefCtl.Height / 2));
      return refLocCenterY - (int)Math.Round((double)(anAlignControl.Height / 2)) + 1;
    }

    #endregion

    #region Paintings

    /// <summary>
    /// Checkerboard of aColor and a variant shifted by 5, made with CXColorUtil.Darker when
    /// brightness exceeds 90 and Brighter otherwise; the caller disposes the brush.
    /// </summary>
    public static HatchBrush GetUnEditableBGHatchBrush(Color aColor)
    {
      Color aBackColor = Color.Empty;
      int aBright = CXColorUtil.GetBrightness(aColor);
      if (aBright > 90)
      {
        aBackColor = CXColorUtil.Darker(aColor, 5, 255);
      }
      else
      {
        aBackColor = CXColorUtil.Brighter(aColor, 5, 255);
      }
      return new HatchBrush(System.Drawing.Drawing2D.HatchStyle.SmallCheckerBoard, aColor, aBackColor);
    }

    public static HatchBrush GetUnEditableBGHatchBrush(Color aForeColor, Color aBackColor)
    {
      return new HatchBrush(System.Drawing.Drawing2D.HatchStyle.SmallCheckerBoard, aForeColor, aBackColor);
    }

    /// <summary>
    /// fills the rectangle with the brush, using aRendOrigin as rendering origin if it is set
    /// </summary>
    /// <param name="aGraphics"></param>
    /// <param name="aRendOrigin"></param>
    /// <param name="aBrush"></param>
    /// <param name="aRectangle"></param>
    public static void PaintWithRendOrigin(Graphics aGraphics, Point aRendOrigin, Brush aBrush, Rectangle aRectangle)
    {
      // Point.IsEmpty is true for 0,0, so that origin counts as unset and the current one is used;
      // otherwise the origin is set for this fill only and then restored, which aligns hatch
      // brushes to aRendOrigin.
      if (aRendOrigin.IsEmpty)
      {
        aGraphics.FillRectangle(aBrush, aRectangle);
      }
      else
      {
        Point aOldRendOrigin = aGraphics.RenderingOrigin;

        aGraphics.RenderingOrigin = aRendOrigin;
        aGraphics.FillRectangle(aBrush, aRectangle);
        aGraphics.RenderingOrigin = aOldRendOrigin;
      }
    }

    /// <summary>
    /// Each call returns a new one-pixel pen that the caller owns and must dispose.
    /// </summary>
    public static Pen GetNewSelectionLineBackground()
    {
      return new Pen(Color.FromArgb(40, 40, 40), 1.0f);
    }

    public static Pen GetNewSelectionLineForeground()
    {
      // Near-white dotted pen, also new on each call and owned by the caller.
      Pen aRefPen = new Pen(Color.FromArgb(250, 250, 250), 1.0f);
      aRefPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
      return aRefPen;
    }

    #endregion

    #region Helper Methodes

    // DrawRectangle draws one pixel wider and higher than the given size,
    // so the rectangle is reduced by one in width and height
    private static Rectangle ReduceRect(Rectangle aRect)
    {
      return new Rectangle(aRect.X, aRect.Y, aRect.Width - 1, aRect.Height - 1);
    }
    #endregion
  }
}
