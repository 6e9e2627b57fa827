using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Utils;

namespace Valrozo.CYREZA.Ctls.Trackbar {
  #region CYREZA_Trackbar

  /// <summary>
  /// Trackbar-Control.
  /// </summary>
  public class CXTrackbar : System.Windows.Forms.Control {
    #region Constants

    // Border size.
    private const int CYREZA_TRACK_BORDERWIDTH = 1;

    #endregion // Constants

    #region Enums

    /// <summary>
    /// Alignment of the slider.
    /// </summary>
    public enum Align : int {
      /// <summary>
      /// Horizontal.
      /// </summary>
      Horizontal,
      /// <summary>
      /// Vertical.
      /// </summary>
      Vertical
    }; // Align

    #endregion // Enums

    #region Events

    /// <summary>
    /// An event at the time at which the present value was changed.
    /// </summary>
    public event System.EventHandler ValueChangedEvent;

    /// <summary>
    /// An event at the time at which the present value was changed by user input.
    /// </summary>
    public event System.EventHandler ValueChangedByInputEvent;

    #endregion // Events

    #region Local member variables

    // Indicates whether Dispose already called
    private bool m_disposed = false;  
 
    private System.ComponentModel.Container components = null;

    // The "value" that we refer to.
    private long m_value;
    // Minimum value.
    private long m_minValue;
    // The maximum value.
    private long m_maxValue;
    // Minimized at which a "value" changes with a cursor key.
    private long m_smallStep;
    // Maximization at which a "value" changes with a cursor key.
    private long m_largeStep;
    // Last value.
    private long m_oldValue;

    // Is the mouse pointer on a control?
    private bool m_isHot;
    // Is the mouse button pressed?
    private bool m_mouseIsDown;
    //  Alignment of slider.
    private Align m_align;
    // Space
    private int m_padWidth;
    // Dimensions of the slider button.
    private Size m_buttonSize;
    // Dimensions of track area.
    private Rectangle m_trackArea;
    // The tool-tip showing the present value graphically.
    private ToolTip m_ToolTip;

    // Border-Pen.
    private Pen m_trackBorderPen;
    // "FillRectangle" in a non-operational state.
    private Brush m_trackFillBrush;
    // "FillRectangle" in a non-operational state.
    private Brush m_trackFillBrushDisabled;
    // Depicting the present value as "FillRectangle".
    private Brush m_trackElapsedBrush;
    // Depicting the present value as "FillRectangle" in a non-operational state.
    private Brush m_trackElapsedBrushDisabled;

    // The picture which depicts "button".
    private Image m_btnImage;
    // The picture which depicts normal "button".
    private Image m_btnPressedImage;

    #endregion // Local member variables

    #region Initialization and termination

    /// <summary>
    /// Constructor.
    /// </summary>
    public CXTrackbar() {
      InitializeComponent();

      this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
      this.SetStyle(ControlStyles.UserPaint, true);
      this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
      this.SetStyle(ControlStyles.Selectable, true);

      L_Init();		// Do-first initialization.
    }


    /// <summary>
    ///  Releases all resources used by this CXTrackbar.
    /// </summary>
    /// <param name="disposing">True to release both managed and unmanaged resources;
    /// false to release only unmanaged resources.</param>
    protected override void Dispose(bool disposing) {
      if (disposing) {
        if (components != null) {
          components.Dispose();
        }

        L_Dispose();
      }

      base.Dispose(disposing);
    }


    /// <summary>
    /// "True" after calling "Dispose".
    /// </summary>
    protected bool L_Disposed {
      get { return m_disposed; }
    }


    /// <summary>
    /// Object release processing.
    /// </summary>
    public virtual void L_Dispose() {
      // Guarded so repeated calls dispose the drawing resources and tooltip only once.
      if ( !L_Disposed) {
        DisposePensAndBrushes();

        if (m_ToolTip != null) {
          m_ToolTip.RemoveAll();
          m_ToolTip.Dispose();
          m_ToolTip = null;
        }

        m_disposed = true;
      }
    }


    private void DisposePensAndBrushes() {
      if (m_trackBorderPen != null) {
        m_trackBorderPen.Dispose();
        m_trackBorderPen = null;
      }
      if (m_trackFillBrush != null) {
        m_trackFillBrush.Dispose();
        m_trackFillBrush = null;
      }
      if (m_trackFillBrushDisabled != null) {
        m_trackFillBrushDisabled.Dispose();
        m_trackFillBrushDisabled = null;
      }
      if (m_trackElapsedBrush != null) {
        m_trackElapsedBrush.Dispose();
        m_trackElapsedBrush = null;
      }
      if (m_trackElapsedBrushDisabled != null) {
        m_trackElapsedBrushDisabled.Dispose();
        m_trackElapsedBrushDisabled = null;
      }
    }


    /// <summary>
    /// Creates the component container.
    /// </summary>
    private void InitializeComponent() {
      components = new System.ComponentModel.Container();
    }

    #endregion // Initialization and termination

    #region Member-Methods

    /// <summary>
    /// Initial processing.
    /// </summary>
    private void L_Init() {
      // parameter.
      m_minValue = 0;
      m_maxValue = 100;
      m_smallStep = 1;
      m_largeStep = 10;
      m_value = 0;

      m_align = Align.Horizontal;
      m_padWidth = 3;
      m_buttonSize = new Size(15, 10);
      m_ToolTip = new ToolTip();

      CalcTrackArea();

      InitPaintRsc();
    }
    #endregion // Member-Methods

    #region Initialize Drawing Resource

    private void InitPaintRsc() {
      // Old pens and brushes are disposed before new ones are made, so theme or system color
      // changes can rebuild them repeatedly.
      DisposePensAndBrushes();

      m_trackBorderPen = new Pen(CXUITheme.Colors.ControlTextTransparent);
      m_trackFillBrush = new SolidBrush(CXUITheme.Colors.Window.Value);
      m_trackFillBrushDisabled = new SolidBrush(CXUITheme.Colors.Control.Value);
      m_trackElapsedBrush = new SolidBrush(CXUITheme.Colors.WindowText.Value);
      m_trackElapsedBrushDisabled = new SolidBrush(CXUITheme.Colors.ControlTextTransparent);
    }

    #endregion

    #region Properties

    /// <summary>
    /// Get/Set present value.
    /// </summary>
    public long Value {
      get { return m_value; }

      set {
        // A value set from code is ignored while the mouse button is held, so a drag is not fought
        // by outside updates.
        if ( !m_mouseIsDown) {
          SetValue(value);
        }
      }
    }
    /// <summary>
    /// Set the current value.
    /// </summary>
    /// <param name="aValue">Present value.</param>
    private void SetValue(long aValue) {
      // An unchanged value raises no event; a value outside the limits is clamped first, so
      // ValueChangedEvent can fire with a value other than the one requested.
      if (m_value != aValue) {
        if (aValue < m_minValue) {
          m_value = m_minValue;
        } else if (aValue > m_maxValue) {
          m_value = m_maxValue;
        } else {
          m_value = aValue;
        }
        Invalidate();
        OnValueChanged();
      }
    }


    /// <summary>
    /// Get / set the lower limit.
    /// </summary>
    public long Minimum {
      get { return m_minValue; }

      set {
        if (m_minValue != value) {
          m_minValue = value;

          // Raising the minimum above the maximum drags the maximum along; the value is clamped
          // here without raising ValueChangedEvent.
          if (m_minValue > m_maxValue) {
            m_maxValue = m_minValue;
          }
          if (m_minValue > m_value) {
            m_value = m_minValue;
          }
          this.Invalidate();
        }
      }
    }
    /// <summary>
    /// Get / set the maximum value.
    /// </summary>
    public long Maximum {
      get { return m_maxValue; }

      set {
        if (m_maxValue != value) {
          m_maxValue = value;

          // Lowering the maximum below the minimum drags the minimum along; the value is clamped
          // here without raising ValueChangedEvent.
          if (m_maxValue < m_minValue) {
            m_minValue = m_maxValue;
          }
          if (m_maxValue < m_value) {
            m_value = m_maxValue;
          }
          this.Invalidate();
        }
      }
    }


    /// <summary>
    /// Acquires / sets the sensitivity of cursor (focus).
    /// </summary>
    public long SmallStep {
      get {
        return m_smallStep;
      }

      set {
        // Zero or negative steps are ignored, and the small step never exceeds the large step.
        if (m_smallStep != value &&
            value > 0) {
          m_smallStep = value;

          if (m_smallStep > m_largeStep) {
            m_largeStep = m_smallStep;
          }
        }
      }
    }
    /// <summary>
    /// Gets and sets the sensitivity of magnification of cursor key.
    /// </summary>
    public long LargeStep {
      get {
        return m_largeStep;
      }
      set {
        // Zero or negative steps are ignored; a smaller large step pulls the small step down with
        // it.
        if (m_largeStep != value &&
            value > 0) {
          m_largeStep = value;

          if (m_largeStep < m_smallStep) {
            m_smallStep = m_largeStep;
          }
        }
      }
    }


    /// <summary>
    /// The picture which depicts a slider button is acquired / set.
    /// </summary>
    public Image ButtonImage {
      get { return m_btnImage; }

      set {
        if (m_btnImage != value) {
          m_btnImage = value;

          this.Invalidate();
        }
      }
    }
    /// <summary>
    /// I acquire the picture of which a slider button depicts at the time of pressing / set.
    /// </summary>
    public Image ButtonPressedImage {
      get { return m_btnPressedImage; }

      set {
        if (m_btnPressedImage != value) {
          m_btnPressedImage = value;

          this.Invalidate();
        }
      }
    }
    /// <summary>
    /// Get / set the text displayed in the tooltip.
    /// </summary>
    public string ToolTipText {
      get {
        string text = null;
        if (m_ToolTip != null) {
          text = m_ToolTip.GetToolTip(this);
        }
        return text;
      }

      set {
        if (m_ToolTip != null) {
          // All tooltips of this ToolTip are cleared first, so null or empty leaves the control
          // with no tooltip.
          m_ToolTip.RemoveAll();

          if ( !string.IsNullOrEmpty(value) ) {
            m_ToolTip.SetToolTip(this, value);
          }
        }
      }
    }


    #endregion // Properties

    #region Public Methods -----------------------------------

    /// <summary>
    /// Refresh Design.
    /// </summary>
    public void RefreshDesign() {
      InitPaintRsc();
    }

    #endregion // Public Methods -----------------------------


    #region Private Methods ----------------------------------

    /// <summary>
    /// Acquire the location of the bar of the present value.
    /// </summary>
    /// <returns>Present position.</returns>
    private int GetCurrentPosFromValue() {
      int cpos = 0;

      // At the minimum the position stays 0, which also keeps the scaling below from dividing by a
      // zero span when minimum equals maximum.
      if (m_value != m_minValue) {
        Rectangle rcElapsed = GetElapsedArea();

        int range = rcElapsed.Width;
        if (m_align == Align.Vertical) {
          range = rcElapsed.Height;
        }


        // Reaching the maximum maps straight to the full range, so the filled bar and the button
        // end exactly at the track's far edge.
        if (m_value == m_maxValue) {
          cpos = range;
        } else {
          // It is the position of the present value in a track.
          long mmrange = m_maxValue - m_minValue;
          long pos = m_value - m_minValue;

          // The product pos * range is computed in long and divided in long before the cast, so
          // the result is already truncated and Math.Round has nothing to round; for example min
          // 0, max 100, value 33 and range 150 give 4950 / 100 = 49.
          cpos = (int)Math.Round((decimal)(pos * range / mmrange));
        }
      }

      return cpos;
    }


    /// <summary>
    /// I acquire a value from mouse coordinates.
    /// </summary>
    /// <param name="aPoint">mouse coordinates.</param>
    /// <returns>Position in value.</returns>
    private long GetValueFromMousePosition(System.Drawing.Point aPoint) {
      long retVal = m_minValue;

      Rectangle rcElapsed = GetElapsedArea();
      if (m_align == Align.Horizontal) {
        //--- At the time of horizontal alignment ---
        if (aPoint.X > rcElapsed.Right) {
          retVal = m_maxValue;
        } else if (aPoint.X > rcElapsed.Left) {
          long mmrange = m_maxValue - m_minValue;
          int pos = aPoint.X - rcElapsed.Left;

          // Scaling is done in double and then rounded, so with a track 150 pixels wide and a span
          // of 100 a click 75 pixels in gives 50; if the span is 0 the result is 0 and the value
          // stays at the minimum.
          long value = ((long)Math.Round((double)pos * mmrange / (double)rcElapsed.Width));
          retVal = value + m_minValue;
        }
      } else {
        //--- At the time of a longitudinal position ---
        if (aPoint.Y > rcElapsed.Bottom) {
          retVal = m_maxValue;
        } else if (aPoint.Y > rcElapsed.Top) {
          long mmrange = m_maxValue - m_minValue;
          int pos = aPoint.Y - rcElapsed.Top;

          long value = ((long)Math.Round((double)pos * mmrange / (double)rcElapsed.Height));
          retVal = value + m_minValue;
        }
      }

      return retVal;
    }

    /// <summary>
    /// Calculate the depiction area of a track.
    /// </summary>
    private void CalcTrackArea() {
      // It is the reference to the alignment.
      if (Width >= Height) {
        m_align = Align.Horizontal;
      } else {
        m_align = Align.Vertical;
      }

      // Calculate the width of the sufficient button.
      if (m_align == Align.Horizontal) {
        // The button spans the full height across the track and is inset by the padding along it;
        // with height 20 and padding 3 it is 20 by 14.
        m_buttonSize.Width = ClientRectangle.Height;
        m_buttonSize.Height = ClientRectangle.Height - 2 * m_padWidth;
      } else {
        m_buttonSize.Width = ClientRectangle.Width - 2 * m_padWidth;
        m_buttonSize.Height = ClientRectangle.Width;
      }


      // We calculate the depiction area of a track from a button width.
      int track_width = 0;
      int track_height = 0;
      int track_left = 0;
      int track_top = 0;
      if (m_align == Align.Horizontal) {
        // Half a button is reserved at each end so the button centre can reach both track ends;
        // with width 200, padding 3 and button 20 the track is 174 wide starting at x 13.
        track_width = ClientRectangle.Width - 2 * m_padWidth - m_buttonSize.Width;
        // The track is a quarter of the thickness but never thinner than 5 pixels.
        track_height = ClientRectangle.Height / 4;
        track_height = System.Math.Max(track_height, 5);
        track_left = m_padWidth + (m_buttonSize.Width / 2);
        track_top = (ClientRectangle.Height - track_height) / 2;
      } else {
        track_height = ClientRectangle.Height - 2 * m_padWidth - m_buttonSize.Height;
        track_width = ClientRectangle.Width / 4;
        track_width = System.Math.Max(track_width, 5);
        track_left = (ClientRectangle.Width - track_width) / 2;
        track_top = m_padWidth + (m_buttonSize.Height / 2);
      }
      m_trackArea = new Rectangle(track_left, track_top, track_width, track_height);
    }


    /// <summary>
    /// Returns the position of the bar of the present value.
    /// </summary>
    /// <returns>Bar ares of the present value.</returns>
    private Rectangle GetElapsedArea() {
      // Only the leading edge is shifted by the border, so the inner area is one pixel smaller
      // than the track in each dimension.
      return new Rectangle(m_trackArea.X + CYREZA_TRACK_BORDERWIDTH,
                           m_trackArea.Y + CYREZA_TRACK_BORDERWIDTH,
                           m_trackArea.Width - CYREZA_TRACK_BORDERWIDTH,
                           m_trackArea.Height - CYREZA_TRACK_BORDERWIDTH);
    }

    /// <summary>
    /// A button is depicted.
    /// </summary>
    /// <param name="grfx">Graphics.</param>
    private void PaintButton(Graphics grfx) {
      Rectangle rcElapsed = GetElapsedArea();
      Point btnPoint = Point.Empty;

      int cpos = GetCurrentPosFromValue();

      if (m_align == Align.Horizontal) {
        // The button is centred on the current position along the track and centred across the
        // control.
        btnPoint.X = cpos + rcElapsed.Left - (m_buttonSize.Width / 2);
        btnPoint.Y = (ClientRectangle.Height - m_buttonSize.Height) / 2;
      } else {
        btnPoint.Y = cpos + rcElapsed.Top - (m_buttonSize.Height / 2);
        btnPoint.X = (ClientRectangle.Width - m_buttonSize.Width) / 2;
      }

      var btnRect = new Rectangle(btnPoint, m_buttonSize);

      if (m_btnImage == null) {
        // If bitmap image was not given, we draw a circle.
        grfx.FillEllipse(m_trackElapsedBrush, btnRect);
      } else {
        if (m_mouseIsDown &&
            m_btnPressedImage != null) {
          grfx.DrawImage(m_btnPressedImage, btnRect);
        } else {
          grfx.DrawImage(m_btnImage, btnRect);
        }
      }
    }

    #endregion // Private Methods -----------------------------

    #region Event processing

    /// <summary>
    /// Processing when size is changed.
    /// </summary>
    /// <param name="ea">A kind about event.</param>
    protected override void OnResize(EventArgs ea) {
      //--- Call the original processing ---
      base.OnResize(ea);

      //--- Since it recalculates and depicts the depiction area ---
      CalcTrackArea();

      //--- Redraw ---
      Invalidate();
    }
    /// <summary>
    /// Processing of redraw.
    /// </summary>
    /// <param name="pea">A kind about event.</param>
    protected override void OnPaint(PaintEventArgs pea) {
      //--- Call the original processing ---
      base.OnPaint(pea);

      // Nothing is drawn when the control is too small to leave a positive track area.
      if (m_trackArea.Width > 0 &&
         m_trackArea.Height > 0) {
        Graphics grfx = pea.Graphics;

        //--- A border of a track is depicted ---
        grfx.DrawRectangle(m_trackBorderPen, m_trackArea);

        //--- A present value part is depicted ---
        // Fill of background of a track.
        Rectangle rcElapsed = GetElapsedArea();
        if (Enabled) {
          grfx.FillRectangle(m_trackFillBrush, rcElapsed);
        } else {
          grfx.FillRectangle(m_trackFillBrushDisabled, rcElapsed);
        }

        // Fill of background of a present value part.
        int cpos = GetCurrentPosFromValue();
        if (cpos > 0) {
          // Coordinate of alignment change.
          if (m_align == Align.Horizontal) {
            // The filled part is inset one more border width on each side across the track so it
            // sits inside the background fill.
            rcElapsed.Y += CYREZA_TRACK_BORDERWIDTH;
            rcElapsed.Height -= (2 * CYREZA_TRACK_BORDERWIDTH);
            rcElapsed.Width = cpos;
          } else {
            rcElapsed.X += CYREZA_TRACK_BORDERWIDTH;
            rcElapsed.Width -= (2 * CYREZA_TRACK_BORDERWIDTH);
            rcElapsed.Height = cpos;
          }

          // FillRectangle.
          if (Enabled) {
            grfx.FillRectangle(m_trackElapsedBrush, rcElapsed);
          } else {
            grfx.FillRectangle(m_trackElapsedBrushDisabled, rcElapsed);
          }
        }

        //--- Button is depicted only case of being able to be operated ---
        if (Enabled &&
            ( (m_isHot == true) || Focused) ) {
          PaintButton(grfx);
        }
      }
    }  // OnPaint method

    // When the mouse pointer enters the control, "hot flag" is set.
    protected override void OnMouseEnter(EventArgs e) {
      base.OnMouseEnter(e);

      m_isHot = true;
      Invalidate();
    }
    /// <summary>
    /// When a mouse pointer goes out out of control, "hot flag" is cleared.
    /// </summary>
    /// <param name="e">A kind about event.</param>
    protected override void OnMouseLeave(EventArgs e) {
      base.OnMouseLeave(e);

      m_isHot = false;
      Invalidate();
    }

    /// <summary>
    /// Do processing which operates an operation result with mouse.
    /// </summary>
    /// <param name="e">A kind about event.</param>
    protected override void OnMouseDown(MouseEventArgs e) {
      base.OnMouseDown(e);

      // In order to acquire an input including the key addition key at the time of change afterwards, we get "focus" to a control generically.
      Focus();

      // Is it OK when operation (or changing) is enabled ?
      if (Enabled) {
        // The value before the drag is kept so the mouse-up can tell whether the user changed it.
        m_oldValue = Value;
        m_mouseIsDown = true;

        long newValue = GetValueFromMousePosition(e.Location);
        if (newValue != Value) {
          SetValue(newValue);
        } else {
          // Clicking on the current value still repaints so the pressed button image appears.
          Invalidate();
        }
      }
    }

    /// <summary>
    /// Do processing when mouse button is release.
    /// </summary>
    /// <param name="e">A kind about event.</param>
    protected override void OnMouseUp(MouseEventArgs e) {
      base.OnMouseUp(e);

      // The flag is cleared before comparing, and ValueChangedByInputEvent fires once per drag,
      // not per move.
      m_mouseIsDown = false;
      Invalidate();

      if (m_oldValue != Value) {
        OnValueChangedByInput();
      }
    }

    /// <summary>
    /// Do processing when mouse is moved.
    /// </summary>
    /// <param name="e">A kind about event.</param>
    protected override void OnMouseMove(MouseEventArgs e) {
      base.OnMouseMove(e);

      if (m_mouseIsDown) {
        long newValue = GetValueFromMousePosition(e.Location);
        SetValue(newValue);
      }
    }

    /// <summary>
    /// Even if focus was possessed, warm operation is eased.
    /// </summary>
    /// <param name="e">A kind about event.</param>
    protected override void OnGotFocus(EventArgs e) {
      base.OnGotFocus(e);

      // Redraw is carried out because "focus" was put.
      Invalidate();
    }

    /// <summary>
    ///  Even if it lost from focus, warm operation is eased.
    /// </summary>
    /// <param name="e">A kind about event.</param>
    protected override void OnLostFocus(EventArgs e) {
      base.OnLostFocus(e);

      // Redraw is carried out because "focus" was released.
      Invalidate();
    }

    /// <summary>
    /// Change of effective mode.
    /// </summary>
    /// <param name="e">A kind about event.</param>
    protected override void OnEnabledChanged(EventArgs e) {
      base.OnEnabledChanged(e);

      Invalidate();
    }

    /// <summary>
    /// It changes in term colors.
    /// </summary>
    /// <param name="e">A kind about event.</param>
    protected override void OnSystemColorsChanged(EventArgs e) {
      base.OnSystemColorsChanged(e);

      InitPaintRsc();
    }

    /// <summary>
    /// A cursor key is input.
    /// </summary>
    /// <param name="keyData">I input a key.</param>
    protected override bool IsInputKey(Keys keyData) {
      bool isInput = false;

      switch (keyData) {
        case Keys.Up:
        case Keys.Down:
        // Arrow keys are claimed as input keys so the form does not use them for focus navigation.
        case (Keys.Shift | Keys.Space | Keys.Up):
        case (Keys.Shift | Keys.Space | Keys.Down):
        case (Keys.Control | Keys.Space | Keys.Up):
        case (Keys.Control | Keys.Space | Keys.Down):
        case Keys.Left:
        case Keys.Right:
        case (Keys.Shift | Keys.Space | Keys.Left):
        case (Keys.Shift | Keys.Space | Keys.Right):
        case (Keys.Control | Keys.Space | Keys.Left):
        case (Keys.Control | Keys.Space | Keys.Right):
          isInput = true;
          break;

        default:
          isInput = base.IsInputKey(keyData);
          break;
      }

      return isInput;
    }

    /// <summary>
    /// Input is done from the keyboard.
    /// </summary>
    /// <param name="e">A kind about event.</param>
    protected override void OnKeyDown(KeyEventArgs e) {
      base.OnKeyDown(e);

      // It sets present value in the accordance with input.
      if (Enabled) {   // If input is effective, a value is changed.
        // I reserve the current value for comparison afterwards.
        m_oldValue = Value;

        switch (e.KeyCode) {
          case Keys.Left:
            if (m_align == Align.Horizontal) {
              if (e.Shift) {
                Value -= m_largeStep;
              } else if (e.Control) {
                Value = m_minValue;
              } else {
                Value -= m_smallStep;
              }
            }
            break;

          case Keys.Right:
            if (m_align == Align.Horizontal) {
              if (e.Shift) {
                Value += m_largeStep;
              } else if (e.Control) {
                Value = m_maxValue;
              } else {
                Value += m_smallStep;
              }
            }
            break;

          case Keys.Up:
            if (m_align == Align.Vertical) {
              if (e.Shift) {
                Value -= m_largeStep;
              } else if (e.Control) {
                Value = m_minValue;
              } else {
                Value -= m_smallStep;
              }
            }
            break;

          case Keys.Down:
            if (m_align == Align.Vertical) {
              if (e.Shift) {
                Value += m_largeStep;
              } else if (e.Control) {
                Value = m_maxValue;
              } else {
                Value += m_smallStep;
              }
            }
            break;

          default:
            break;
        } // State -switch

        // ValueChangedByInputEvent is raised only when a key actually moved the value, after
        // ValueChangedEvent.
        if (m_oldValue != Value) {
          OnValueChangedByInput();
        }
      } // State -if
    }
    #endregion // Event processing

    #region Occurrence processing (of event)


    /// <summary>
    /// An event "ValueChanged" is occurred.
    /// </summary>
    private void OnValueChanged() {
      if (ValueChangedEvent != null) {
        ValueChangedEvent(this, EventArgs.Empty);
      }
    }


    /// <summary>
    /// An event "ValueChangedByInput" is occurred.
    /// </summary>
    private void OnValueChangedByInput() {
      if (ValueChangedByInputEvent != null) {
        ValueChangedByInputEvent(this, EventArgs.Empty);
      }
    }

    #endregion // Occurrence processing (of event)
  } // End of CYREZA_Trackbar class

  #endregion // CYREZA_Trackbar
}//namespace
