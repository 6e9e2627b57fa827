/*
 * Shows a bitmap fitted to a requested size and lets the user draw, resize and move a rectangular
 * selection on it with eight grab handles. An optional inset image can be laid into that selection
 * and later merged into the base bitmap. The unscaled original is kept in m_oriImage, while
 * PictureBox.Image shows either that same object (factor 1) or a scaled copy; ScaleFactor converts
 * selections between original pixels and client pixels. During a drag, the mouse handlers edit
 * only the scaled selection and raise ContinuousSelectionChanged on each step. On mouse-up the
 * unscaled selection is recomputed and SelectionChanged is raised. RotateFlip, Deselect, a new
 * inset and a click outside the selection first merge any pending inset through InsertInsetImage.
 */
#region Using

using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Threading;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

using Valrozo.CYREZA.Utils;

#endregion

namespace Valrozo.CYREZA.Ctls.PicturePanel
{
    /// <summary>
    /// Images passed to SetUnscaledImage and SetUnscaledInsetImage become the control's own: they
    /// are disposed when replaced or in L_Dispose, so callers must not dispose or reuse them. Both
    /// are cast to Bitmap, so any other Image type throws InvalidCastException.
    /// </summary>
    public class CXExtPictureBox : System.Windows.Forms.PictureBox
    {
        #region Ereignisse

        /// <summary>
        /// Raised for committed changes only: from SetUnscaledSelection when the unscaled rectangle
        /// really changed, and from OnMouseUp after a drag; the new selection in the args is read
        /// from m_unscaledSelection at the moment of firing.
        /// </summary>
        public event SelectionChangedEventHandler SelectionChanged;
        public event EventHandler SelectionSizeChanged;
        public event EventHandler ScaleFactorChanged;
        /// <summary>
        /// Raised on every drag step and whenever the image is re-fitted; the scaled rectangle is
        /// passed as Empty when ScaleFactor is 1, because then both rectangles coincide.
        /// </summary>
        public event ContinuousSelectionChangedEventHandler ContinuousSelectionChanged;
        /// <summary>
        /// Carries cloned images for the Set, Unset and Insert actions; unless a handler sets
        /// Consumed, FireInsetImageActionDoneEvent disposes those clones right after the handlers
        /// return.
        /// </summary>
        public event InsetImageActionDoneEventHandler InsetImageActionDone;
        #endregion

        #region private Konstanten
        /// <summary>
        /// Shared 1x1 sentinel meaning "no image"; it is never disposed, and UnscaledImage reports
        /// it as null, so every disposal path compares against it by reference first.
        /// </summary>
        private static Bitmap NULL_IMAGE = new Bitmap(1, 1);
        /// <summary>
        /// Smallest width and height, in client pixels, that a non-empty scaled selection may have;
        /// SetScaledSelection and the resize cases in OnMouseMove both enforce it.
        /// </summary>
        private static int sm_minSelExt = 14;
        /// <summary>
        /// Side length of each square grab handle; with GRABHANDLE_DELTA of 5 the handle spans 5
        /// pixels, its centre pixel and 5 more pixels, which is 11.
        /// </summary>
        private const int GRABHANDLE_EXT = 11;
        /// <summary>
        /// Offset from a handle's top-left corner to its centre pixel; it also serves as the dead
        /// zone in OnMouseMove before a new selection appears.
        /// </summary>
        private const int GRABHANDLE_DELTA = 5;
        #endregion
        #region private Konstanten Enum

        #region Enumeration der Selektionsaenderungsmodi
        /// <summary>
        /// None means idle; the compass values name the handle being dragged, Move drags the whole
        /// box, and Create draws a new box from m_newSelStart.
        /// </summary>
        private enum SelectionChangeMode
        {
            None = 0, NW = 1, N = 2, NE = 3, E = 4, SE = 5, S = 6, SW = 7, W = 8, Move = 9, Create = 10
        }
        #endregion

        #endregion
        #region private Member
        /// <summary>
        /// Two pens stroke the same frame, background first and foreground on top, so the outline
        /// shows on both light and dark pixels.
        /// </summary>
        private Pen m_selLineBack;
        private Pen m_selLineFore;
        /// <summary>
        /// Unscaled base bitmap or NULL_IMAGE; it is either identical to Image (factor 1) or the
        /// source from which the displayed scaled copy was made.
        /// </summary>
        private Bitmap m_oriImage;
        /// <summary>
        /// Displayed pixels per original pixel; it is 0 until an image has been fitted, and the
        /// private setter raises ScaleFactorChanged only on a real change.
        /// </summary>
        private double m_currScaleFactor;
        /// <summary>
        /// When true, AdjustImageSize also enlarges images smaller than the target bounds; when
        /// false, such images are shown at factor 1.
        /// </summary>
        private bool m_upScaling;
        /// <summary>
        /// Inset waiting to be merged; it is always held at its original resolution and disposed
        /// when replaced through the InsetImage setter.
        /// </summary>
        private Bitmap m_oriInsetImage;
        /// <summary>
        /// Either the very same object as m_oriInsetImage or a scaled copy owned here; every
        /// disposal checks for that identity so the original is not freed twice.
        /// </summary>
        private Image m_scaledInsetImage;

        // Qualitaeten der Bildskalierung.
        private InterpolationMode m_currInpolMode;
        private PixelOffsetMode m_currPixOffMode;
        private SmoothingMode m_currSmoothMode;
        #endregion

        #region private Member Datenhaltung

        #region private Member für Darstellung
        /// <summary>
        /// Handle rectangles in client coordinates, 11x11 each, re-centred by CalcHandlePositions
        /// whenever the scaled selection changes.
        /// </summary>
        private Rectangle m_grabHandleNW;
        private Rectangle m_grabHandleN;
        private Rectangle m_grabHandleNE;
        private Rectangle m_grabHandleE;
        private Rectangle m_grabHandleSE;
        private Rectangle m_grabHandleS;
        private Rectangle m_grabHandleSW;
        private Rectangle m_grabHandleW;

        /// <summary>
        /// Selection in original image pixels; this is the value reported to listeners and kept
        /// across re-fits.
        /// </summary>
        private Rectangle m_unscaledSelection;
        /// <summary>
        /// Selection in client pixels after clamping; normally derived from m_unscaledSelection,
        /// but during a drag it leads and the unscaled value is updated only on mouse-up.
        /// </summary>
        private Rectangle m_scaledSelection;
        #endregion

        #region private Member Zustaende
        /// <summary>
        /// Fixed anchor of the current drag: the start point for Create and Move, or the corner or
        /// edge opposite the dragged handle.
        /// </summary>
        private Point m_newSelStart;
        /// <summary>
        /// Scaled selection at mouse-down; OnMouseUp compares against it to decide whether anything
        /// changed.
        /// </summary>
        private Rectangle m_oldScaledSelection;
        /// <summary>
        /// Box as it was when a Move drag began; each move step offsets this copy by the total
        /// mouse delta, so rounding does not accumulate.
        /// </summary>
        private Rectangle m_oriScaledMoveSelection;
        private Rectangle m_lastUnscSelBeforeEmptyImg;
        /// <summary>
        /// Current drag mode; grab handles are painted and the cursor shape is updated only while
        /// it is None.
        /// </summary>
        private SelectionChangeMode m_selChaMode;
        /// <summary>
        /// Time of the mouse-down that began a Create drag; it is used for the 300 ms delay in
        /// OnMouseMove.
        /// </summary>
        private DateTime m_selStartTime;
        /// <summary>
        /// Cleared while CenterMouseToGrabHandle repositions the cursor; OnMouseMove ignores events
        /// while it is false.
        /// </summary>
        private bool m_handleMouseMove;
        #endregion
        #endregion

        public CXExtPictureBox()
            : base()
        {
            // Double buffering with all painting in WM_PAINT keeps the selection frame from
            // flickering while it is dragged.
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            // Selectable lets the control take focus, which OnMouseDown requests so that OnKeyDown
            // receives Escape and the nudge keys.
            SetStyle(ControlStyles.Selectable, true);

            // L_Init sets AutoSize, so the control follows the size of whatever CoreSetImage
            // displays.
            L_Init();

        }

        #region Public-Methoden

        /// <summary>
        /// Must be called explicitly, since it is not an override of Dispose. It frees the pens,
        /// the base bitmap and both inset bitmaps; NULL_IMAGE is skipped because it is static and
        /// shared.
        /// </summary>
        public void L_Dispose()
        {
            if (m_selLineBack != null)
            {
                m_selLineBack.Dispose();
                m_selLineBack = null;
            }
            if (m_selLineFore != null)
            {
                m_selLineFore.Dispose();
                m_selLineFore = null;
            }
            if (m_oriImage != null && !ReferenceEquals(m_oriImage, NULL_IMAGE))
            {
                m_oriImage.Dispose();
            }
            m_oriImage = null;
            // The scaled inset is disposed separately only when it is a distinct copy; if it is
            // the original inset, the next block disposes that one object once.
            if ((!ReferenceEquals(m_scaledInsetImage, m_oriInsetImage)) && (m_scaledInsetImage != null))
            {
                m_scaledInsetImage.Dispose();
                m_scaledInsetImage = null;
            }
            if (m_oriInsetImage != null)
            {
                m_oriInsetImage.Dispose();
                m_oriInsetImage = null;
            }
        }

        #region Zugriffe fuer Image-Control (Size)
        /// <summary>
        /// Returns null rather than the internal sentinel; otherwise it returns the control's own
        /// bitmap, which the caller must not dispose.
        /// </summary>
        public Image UnscaledImage
        {
            get
            {
                if (ReferenceEquals(m_oriImage, NULL_IMAGE))
                {
                    return null;
                }
                return m_oriImage;
            }
        }
        /// <summary>
        /// Passing an empty size shows the image at factor 1; any other size fits the image into
        /// it, as SetImageSize decides.
        /// </summary>
        public void SetUnscaledImage(Image anImage, Size aSize)
        {
            SetUnscaledImage(SelectionCause.Other, anImage, aSize);
        }
        /// <summary>
        /// Does nothing when the same object is passed again. Otherwise it drops any pending inset
        /// without merging it, swaps in the new base image, clears a selection that no longer fits,
        /// and re-fits. When the cause is InsetImage, the selection is cleared even if it still
        /// fits.
        /// </summary>
        private void SetUnscaledImage(SelectionCause aSelectionCause, Image anImage, Size aSize)
        {
            Image newImage = anImage;
            if (anImage == null)
            {
                newImage = NULL_IMAGE;
            }

            if (!ReferenceEquals(newImage, m_oriImage))
            {
                // Assigning null disposes both inset bitmaps through the InsetImage setter, so an
                // unmerged inset is lost here.
                InsetImage = null;

                // If a scaled copy is on screen, the old original is no longer shown and can be
                // disposed now. If the original itself is on screen, it must stay alive until
                // SetImageSize calls CoreSetImage, which disposes it once it is neither displayed
                // nor m_oriImage.
                if (!ReferenceEquals(m_oriImage, Image))
                {
                    Image oldImage = m_oriImage;
                    m_oriImage = (Bitmap)newImage;
                    if (oldImage != null && !ReferenceEquals(oldImage, NULL_IMAGE))
                    {
                        oldImage.Dispose();
                    }
                }
                else
                {
                    m_oriImage = (Bitmap)newImage;
                }

                if (!ReferenceEquals(newImage, NULL_IMAGE))
                {
                    if (!m_unscaledSelection.IsEmpty)
                    {
                        Rectangle imgRect = new Rectangle(0, 0, newImage.Width, newImage.Height);
                        // Example: a selection of (50,50,100,100) on a new 120x120 image is not
                        // contained and is cleared; the same selection on a 200x200 image survives
                        // unless the cause is InsetImage.
                        if (((aSelectionCause == SelectionCause.InsetImage) || (!imgRect.Contains(m_unscaledSelection))))
                        {
                            SetUnscaledSelection(aSelectionCause, Rectangle.Empty);
                        }
                    }
                }

                SetImageSize(aSelectionCause, aSize);
            }
        }
        public Image UnscaledInsetImage
        {
            get
            {
                return m_oriInsetImage;
            }
        }
        public Image ScaledInsetImage
        {
            get
            {
                return m_scaledInsetImage;
            }
        }
        /// <summary>
        /// Setting null removes the pending inset and clears the selection. Setting an image first
        /// merges any previous inset into the base, then takes ownership of the new one. The
        /// selection is sized to the inset unless fitInSelection is true and a selection already
        /// exists; in that case the inset is shrunk or enlarged into it when painted. The same
        /// object again is ignored.
        /// </summary>
        public void SetUnscaledInsetImage(Image anImage, Boolean fitInSelection)
        {
            if (!ReferenceEquals(InsetImage, anImage))
            {
                Rectangle oldSel = m_unscaledSelection;
                Image oldInsetImage = null;

                InsetImageActionType actionType = InsetImageActionType.Set;

                if (anImage == null)
                {
                    // The clone of the outgoing inset is needed because the assignment below
                    // disposes the original.
                    oldInsetImage = CXImageUtil.Clone(InsetImage);
                    actionType = InsetImageActionType.Unset;
                }
                else
                {
                    // A previous inset still on screen is burnt into the base image first, so it
                    // is not lost when replaced.
                    if (InsertInsetImage())
                    {
                        SetUnscaledSelection(SelectionCause.InsetImage, Rectangle.Empty);
                    }
                    // For Set, the event carries a clone of the new inset, not the previous one;
                    // either way it is a separate copy that the event logic may dispose.
                    oldInsetImage = CXImageUtil.Clone(anImage);
                }
                InsetImage = anImage;
                if (InsetImage != null)
                {
                    if ((!fitInSelection)
                        || ((fitInSelection) && (m_unscaledSelection.IsEmpty)))
                    {
                        // The selection starts at the origin at the inset's full pixel size;
                        // SetScaledSelection may still clamp it to the client area.
                        SetUnscaledSelection(SelectionCause.InsetImage,
                                 new Rectangle(new Point(0, 0), InsetImage.Size));
                    }
                    else
                    {
                        Invalidate();
                    }
                }
                else
                {
                    SetUnscaledSelection(SelectionCause.InsetImage, Rectangle.Empty);
                }

                // The old selection is captured before any of the changes above, so listeners
                // receive the before and after rectangles of this whole action.
                FireInsetImageActionDoneEvent(actionType, null, oldInsetImage, oldSel, m_unscaledSelection);

            }
        }
         public void SetImageSize(Size aSize)
        {
            SetImageSize(SelectionCause.Other, aSize);
        }
        /// <summary>
        /// An empty size means "show unscaled"; otherwise the image is fitted into aSize minus a
        /// 2-pixel margin by AdjustImageSize.
        /// </summary>
        private void SetImageSize(SelectionCause aSelectionCause, Size aSize)
        {
            if (aSize.IsEmpty)
            {
                AdjustImageSizeUnscaled(aSelectionCause);
            }
            else
            {
                AdjustImageSize(aSize);
            }
        }
        #endregion

        #region Zugriffe fuer Skalierung
        public double ScaleFactor
        {
            get
            {
                return m_currScaleFactor;
            }
            private set
            {
                if (m_currScaleFactor != value)
                {
                    m_currScaleFactor = value;
                    FireScaleFactorChangedEvent();
                }
            }
        }
        /// <summary>
        /// Changing it re-fits the image to the control's current Size with the new rule.
        /// </summary>
        public bool Upscaling
        {
            get
            {
                return m_upScaling;
            }
            set
            {
                if (m_upScaling != value)
                {
                    m_upScaling = value;

                    AdjustImageSize(Size);
                }
            }
        }

        /// <summary>
        /// Turns or mirrors both the displayed bitmap and the original, then maps the unscaled
        /// selection into the turned coordinates. A pending inset is merged first so it turns along
        /// with the base.
        /// </summary>
        public void RotateFlip(RotateFlipType aRotFlipType)
        {
            // Bild um 90°, um 270°, um 180° um die X-achse oder 180° um dir Y-achse rotieren
            if (InsertInsetImage())
            {
                SetUnscaledSelection(SelectionCause.InsetImage, Rectangle.Empty);
            }

            Image image = Image;
            if (image != null && !ReferenceEquals(image, NULL_IMAGE))
            {
                // A turned clone takes the image's place: libgdiplus (Mono) leaves the pixels of a
                // 32bppArgb bitmap that has been drawn unflipped (its rotations do work).
                image = (Image)image.Clone();
                image.RotateFlip(aRotFlipType);
                // When the original itself was on screen, the turned clone becomes the new
                // original; CoreSetImage then disposes the old one, since it is no longer
                // m_oriImage.
                if (ReferenceEquals(m_oriImage, Image))
                {
                    m_oriImage = (Bitmap)image;
                }
                CoreSetImage(image);
                // Switching SizeMode away from AutoSize and back re-applies AutoSize, so the
                // control takes the turned image's size, for example after a 90° turn swaps width
                // and height.
                if (ClientRectangle.Size != image.Size)
                {
                    SizeMode = PictureBoxSizeMode.Normal;
                    Thread.Sleep(100);
                    SizeMode = PictureBoxSizeMode.AutoSize;
                }

                Invalidate();
            }
            // When a scaled copy was displayed, the original has not been turned yet, so it is
            // turned here through a clone and the old bitmap is freed.
            if ((!ReferenceEquals(m_oriImage, image)) && (m_oriImage != null) && (!ReferenceEquals(m_oriImage, NULL_IMAGE)))
            {
                Bitmap oldOriImage = m_oriImage;
                m_oriImage = (Bitmap)oldOriImage.Clone();
                m_oriImage.RotateFlip(aRotFlipType);
                oldOriImage.Dispose();
            }


            // m_oriImage is already turned at this point, so its Width and Height are the new
            // dimensions used below.
            if (!m_scaledSelection.IsEmpty)
            {
                int left = 0;
                int top = 0;
                int width = 0;
                int height = 0;
                switch (aRotFlipType)
                {
                    // Clockwise turn. Example: a 100x50 image with selection (10,5,20,8) becomes
                    // 50x100; left = 50-5-8 = 37, top = 10, size 8x20.
                    case RotateFlipType.Rotate90FlipNone:
                        left = m_oriImage.Width - m_unscaledSelection.Top - m_unscaledSelection.Height;
                        top = m_unscaledSelection.Left;
                        width = m_unscaledSelection.Height;
                        height = m_unscaledSelection.Width;
                        break;
                    // Counter-clockwise turn. Example: for the same 100x50 image and selection,
                    // the image becomes 50x100; left = 5, top = 100-10-20 = 70, size 8x20.
                    case RotateFlipType.Rotate270FlipNone:
                        left = m_unscaledSelection.Top;
                        top = m_oriImage.Height - m_unscaledSelection.Left - m_unscaledSelection.Width;
                        width = m_unscaledSelection.Height;
                        height = m_unscaledSelection.Width;
                        break;
                    // Rotate180FlipX has the same value as RotateNoneFlipY, a vertical mirror, so
                    // only the top edge is reflected.
                    case RotateFlipType.Rotate180FlipX:
                        left = m_unscaledSelection.Left;
                        top = m_oriImage.Height - m_unscaledSelection.Top - m_unscaledSelection.Height;
                        width = m_unscaledSelection.Width;
                        height = m_unscaledSelection.Height;
                        break;
                    case RotateFlipType.RotateNoneFlipX:
                        left = m_oriImage.Width - m_unscaledSelection.Left - m_unscaledSelection.Width;
                        top = m_unscaledSelection.Top;
                        width = m_unscaledSelection.Width;
                        height = m_unscaledSelection.Height;
                        break;
                }
                // Any other RotateFlipType leaves width and height at 0, which drops the selection
                // instead of mapping it.
                if (width > 0 && height > 0)
                {
                    Rectangle newSel = new Rectangle(left, top, width, height);
                    SetUnscaledSelection(newSel);
                }
                else
                {
                    SetUnscaledSelection(Rectangle.Empty);
                }
            }
        }
        #endregion

        #region Zugriffe fuer Interpolation
        public InterpolationMode ImDevInterpolationMode
        {
            get
            {
                return m_currInpolMode;
            }
        }
        public PixelOffsetMode ImDevPixelOffsetMode
        {
            get
            {
                return m_currPixOffMode;
            }
        }
        public SmoothingMode ImDevSmoothingMode
        {
            get
            {
                return m_currSmoothMode;
            }
        }
        /// <summary>
        /// Changing any of the three modes rescales from the original at the control's current
        /// Size; the modes apply to later scaled copies of both the base image and the inset.
        /// </summary>
        public void SetImageQuality(InterpolationMode anInterpolationMode, PixelOffsetMode aPixelOffsetMode, SmoothingMode aSmoothingMode)
        {
            if (m_currInpolMode != anInterpolationMode ||
                m_currPixOffMode != aPixelOffsetMode ||
                m_currSmoothMode != aSmoothingMode)
            {
                m_currInpolMode = anInterpolationMode;
                m_currPixOffMode = aPixelOffsetMode;
                m_currSmoothMode = aSmoothingMode;

                AdjustImageSize(Size);
            }
        }
        #endregion

        public Rectangle UnscaledSelection
        {
            get
            {
                return m_unscaledSelection;
            }
        }
        public Rectangle ScaledSelection
        {
            get
            {
                return m_scaledSelection;
            }
        }
        /// <summary>
        /// Merges a pending inset first; the cause then becomes InsetImage, so listeners can tell
        /// the selection vanished because of a merge.
        /// </summary>
        public void Deselect()
        {
            SelectionCause cause = SelectionCause.Other;
            if (InsertInsetImage())
            {
                cause = SelectionCause.InsetImage;
            }
            SetUnscaledSelection(cause, Rectangle.Empty);
        }
        /// <summary>
        /// Escape in OnKeyDown lands here: with a pending inset, it discards the inset and its
        /// selection; otherwise it just clears the selection.
        /// </summary>
        public void CancelInsertImage()
        {
            if (InsetImage != null)
            {
                SetUnscaledInsetImage(null, false);
            }
            else if (!m_unscaledSelection.IsEmpty)
            {
                SetUnscaledSelection(Rectangle.Empty);
            }
        }
        public bool SetUnscaledSelection(Rectangle aSelection)
        {
            return SetUnscaledSelection(SelectionCause.Other, aSelection);
        }
        /// <summary>
        /// Returns false when the requested rectangle had to be clamped; m_unscaledSelection then
        /// holds the clamped rectangle converted back, not the value that was passed in.
        /// </summary>
        private bool SetUnscaledSelection(SelectionCause aSelectionCause, Rectangle aSelection)
        {
            bool isSelConform = true;

            Rectangle prevSel = m_unscaledSelection;

            m_unscaledSelection = aSelection;
            Rectangle scaledSelection = CalcScaledSelection(m_unscaledSelection);

            SetScaledSelection(scaledSelection);


            // A difference means SetScaledSelection clamped the rectangle, so the unscaled value
            // is derived back from what is really shown.
            if (!m_scaledSelection.Equals(scaledSelection))
            {
                m_unscaledSelection = CalcUnscaledSelection(m_scaledSelection);
                isSelConform = false;
            }

            // Events fire only on a real change, in the order continuous, committed, then size.
            if (!prevSel.Equals(m_unscaledSelection))
            {
                FireContinuousSelectionChangedEvent(m_unscaledSelection, m_scaledSelection);
                FireSelectionChangedEvent(aSelectionCause, prevSel);

                if (!prevSel.Size.Equals(m_unscaledSelection.Size))
                {
                    FireSelectionSizeChangedEvent();
                }
            }

            return isSelConform;
        }
        /// <summary>
        /// Clamps a client-pixel rectangle into the client area and up to sm_minSelExt on each
        /// side, then stores it and moves the handles. Empty input is stored as is, and an
        /// unchanged value does nothing, not even a repaint.
        /// </summary>
        private void SetScaledSelection(Rectangle aSelection)
        {
            if (!m_scaledSelection.Equals(aSelection))
            {
                if (aSelection.IsEmpty)
                {
                    m_scaledSelection = aSelection;
                }
                else
                {
                    // Example: client 200x100 and input (-10,90,50,30). Left = 0; top = min(90,
                    // 100-14) = 86; width = 50-10 = 40, because the part left of 0 is cut off;
                    // height = min(30, 100-86) = 14. The result is (0,86,40,14).
                    int minSelExt = sm_minSelExt;

                    int left = Math.Max(aSelection.X, 0);
                    left = Math.Min(left, ClientRectangle.Width - minSelExt);

                    int top = Math.Max(aSelection.Y, 0);
                    top = Math.Min(top, ClientRectangle.Height - minSelExt);

                    int width = aSelection.X >= 0 ? aSelection.Width : (aSelection.Width + aSelection.X);
                    width = Math.Min(width, ClientRectangle.Width - left);
                    int height = aSelection.Y >= 0 ? aSelection.Height : (aSelection.Height + aSelection.Y);
                    height = Math.Min(height, ClientRectangle.Height - top);

                    // Raising a too-small width to 14 would move the right edge while a new box is
                    // drawn leftwards, so in Create mode with a box already present the previous
                    // left edge is kept.
                    if (width < (minSelExt))
                    {
                        width = minSelExt;
                        if (m_selChaMode == SelectionChangeMode.Create && !m_scaledSelection.IsEmpty)
                        {
                            left = m_scaledSelection.Left;
                        }
                    }
                    if (height < (minSelExt))
                    {
                        height = minSelExt;
                        if (m_selChaMode == SelectionChangeMode.Create && !m_scaledSelection.IsEmpty)
                        {
                            top = m_scaledSelection.Top;
                        }
                    }

                    m_scaledSelection = new Rectangle(left, top, width, height);
                }
                CalcHandlePositions();
                Invalidate();
            }
        }
        #endregion

        #region privat Methoden

        #region Image-Management Methoden
        /// <summary>
        /// Shows the original at factor 1. The selection is re-applied so its scaled copy matches,
        /// and ContinuousSelectionChanged is raised with an empty scaled rectangle, following the
        /// factor-1 convention.
        /// </summary>
        private void AdjustImageSizeUnscaled(SelectionCause aSelectionCause)
        {
            if (((m_oriImage != null) && (!ReferenceEquals(m_oriImage, NULL_IMAGE))))
            {
                CoreSetImage(m_oriImage);
                ScaleFactor = 1;

                if (!m_unscaledSelection.IsEmpty)
                {
                    SetUnscaledSelection(aSelectionCause, m_unscaledSelection);
                    FireContinuousSelectionChangedEvent(m_unscaledSelection, Rectangle.Empty);
                }
            }
            else
            {
                CoreSetImage(null);
            }
        }
        /// <summary>
        /// Fits the original into aNewSize (or the current size if empty) minus 2 pixels. It
        /// shrinks when needed, and enlarges only with Upscaling. The unscaled selection stays as
        /// it is; only its scaled copy is recomputed.
        /// </summary>
        private void AdjustImageSize(Size aNewSize)
        {
            if (((m_oriImage != null) && (!ReferenceEquals(m_oriImage, NULL_IMAGE))))
            {
                if (aNewSize.IsEmpty)
                {
                    aNewSize.Width = Width;
                    aNewSize.Height = Height;
                }

                int curWidth = m_oriImage.Width;
                int curHeight = m_oriImage.Height;
                int newWidth = aNewSize.Width - 2;
                int newHeight = aNewSize.Height - 2;

                // Example: a 300x200 image in bounds of 400x300 without upscaling fits as is and
                // is shown at factor 1; an 800x600 image in the same bounds is scaled.
                if (m_upScaling || (newWidth < curWidth || newHeight < curHeight))
                {
                    int imgWidth = 0;
                    int imgHeight = 0;
                    double scalediv = 0;

                    // Example: a 1000x500 image in bounds of 400x300 gives ratios 0.4 and 0.6; the
                    // smaller one wins, so the copy is 400x200 and ScaleFactor is 0.4.
                    CalcImageFitsValues(newWidth, newHeight, curWidth, curHeight,
                        out scalediv, out imgWidth, out imgHeight);

                    Bitmap scaledBitmap = GetNewScaledImage(m_oriImage, imgWidth, imgHeight);

                    CoreSetImage(scaledBitmap);
                    ScaleFactor = scalediv;
                }
                else
                {
                    CoreSetImage(m_oriImage);
                    ScaleFactor = 1;
                }


                if (!m_unscaledSelection.IsEmpty)
                {
                    Rectangle scaledSelection = CalcScaledSelection(m_unscaledSelection);
                    SetScaledSelection(scaledSelection);

                    // At factor 1 the scaled and unscaled rectangles coincide, so listeners get
                    // Empty in place of a duplicate.
                    Rectangle selFactorOneIsEmpty = (ScaleFactor == 1d)
                                        ? Rectangle.Empty
                                        : m_scaledSelection;

                    FireContinuousSelectionChangedEvent(m_unscaledSelection, selFactorOneIsEmpty);
                }

            }
            else
            {
                // Without an image the selection is kept, but listeners are told that nothing is
                // selected.
                CoreSetImage(null);
                if (!m_unscaledSelection.IsEmpty)
                {
                    FireContinuousSelectionChangedEvent(Rectangle.Empty, Rectangle.Empty);
                }
            }
        }
        /// <summary>
        /// Displays anImage and disposes the previously displayed bitmap, unless it is the sentinel
        /// or the current original; those two are owned elsewhere.
        /// </summary>
        private void CoreSetImage(Image anImage)
        {
            Image oldImage = Image;
            if (!ReferenceEquals(anImage, oldImage))
            {

                Image = anImage;

                if (oldImage != null &&
                    !ReferenceEquals(oldImage, NULL_IMAGE) &&
                    !ReferenceEquals(oldImage, m_oriImage))
                {
                    oldImage.Dispose();
                }

            }
        }
        /// <summary>
        /// Divides by ScaleFactor with rounding, then snaps an edge that touches the client border
        /// to the original's border. Example: factor 0.4, a 1001-wide image shown 401 wide, and
        /// scaled X=40, W=361 (right edge 401). Left = 100; a plain width of 902 would end at 1002,
        /// past the image, so the snapped width is 1001-100 = 901.
        /// </summary>
        private Rectangle CalcUnscaledSelection(Rectangle aScaledSel)
        {
            Rectangle result = Rectangle.Empty;

            if (!aScaledSel.IsEmpty)
            {
                int left = (int)Math.Round((double)aScaledSel.Left / ScaleFactor);
                int top = (int)Math.Round((double)aScaledSel.Top / ScaleFactor);

                int width = (int)Math.Round((double)aScaledSel.Width / ScaleFactor);
                if ((Image != null) && (aScaledSel.Right == ClientRectangle.Width))
                {
                    width = m_oriImage.Width - left;
                }

                int height = (int)Math.Round((double)aScaledSel.Height / ScaleFactor);
                if ((Image != null) && (aScaledSel.Bottom == ClientRectangle.Height))
                {
                    height = m_oriImage.Height - top;
                }

                result = new Rectangle(left, top, width, height);
            }
            return result;
        }
        /// <summary>
        /// The inverse of CalcUnscaledSelection: it multiplies by ScaleFactor, and a selection
        /// reaching the image's right or bottom edge is stretched to the client edge, so rounding
        /// leaves no gap of unselected pixels.
        /// </summary>
        private Rectangle CalcScaledSelection(Rectangle anUnscaledSel)
        {
            Rectangle result = Rectangle.Empty;
            if (!anUnscaledSel.IsEmpty)
            {

                int left = (int)Math.Round((double)anUnscaledSel.Left * ScaleFactor);
                int top = (int)Math.Round((double)anUnscaledSel.Top * ScaleFactor);

                int width = (int)Math.Round((double)anUnscaledSel.Width * ScaleFactor);
                if ((m_oriImage != null) && (anUnscaledSel.Right == m_oriImage.Width))
                {
                    width = ClientRectangle.Width - left;
                }

                int height = (int)Math.Round((double)anUnscaledSel.Height * ScaleFactor);
                if ((m_oriImage != null) && (anUnscaledSel.Bottom == m_oriImage.Height))
                {
                    height = ClientRectangle.Height - top;
                }

                result = new Rectangle(left, top, width, height);
            }
            return result;
        }

        #endregion

        #region Behandlung des Markierungsbereichs
        #region Behandlung der Selektiongreifer fuer die Groesgenaederung und der Cursormodi
        /// <summary>
        /// Moves the screen cursor by the distance between (xPos,yPos) and the handle centre, so
        /// the drag starts exactly on that centre; it returns the matching client point.
        /// </summary>
        private Point CenterMouseToGrabHandle(Rectangle aGrabHandle, int xPos, int yPos)
        {
            Point GrabCenter = new Point(
                    aGrabHandle.Left + GRABHANDLE_DELTA,
                    aGrabHandle.Top + GRABHANDLE_DELTA);
            int deltaX = xPos - GrabCenter.X;
            int deltaY = yPos - GrabCenter.Y;
            try
            {
                // The flag is cleared for the jump and restored in finally, even if setting the
                // position throws.
                m_handleMouseMove = false;
                Cursor.Position = new Point(Cursor.Position.X - deltaX, Cursor.Position.Y - deltaY);
            }
            finally
            {
                m_handleMouseMove = true;
            }

            return new Point(xPos - deltaX, yPos - deltaY);
        }
        #endregion

        #region Behandlung des Bildes bei der Groessenaenderung, Drehung, Spiegelung
        /// <summary>
        /// Per-axis ratios of bounds to image; the smaller one keeps the result inside both bounds,
        /// and the other side is rounded up with Ceiling. Ratios above 1 enlarge.
        /// </summary>
        private void CalcImageFitsValues(int aBoundsWidth, int aBoundsHeight, int anImageWidth, int anImageHeight, out double aScaleFactor, out int aNewWidth, out int aNewHeight)
        {
            double divWitdh = (double)aBoundsWidth / (double)anImageWidth;
            double divHeight = (double)aBoundsHeight / (double)anImageHeight;
            if (divWitdh < divHeight)
            {
                aNewWidth = aBoundsWidth;
                aNewHeight = (int)Math.Ceiling(anImageHeight * divWitdh);

                aScaleFactor = divWitdh;
            }
            else
            {
                aNewHeight = aBoundsHeight;
                aNewWidth = (int)Math.Ceiling(anImageWidth * divHeight);

                aScaleFactor = divHeight;
            }
            // A very thin image could round to 0 pixels on one side, so each side is kept at least
            // 1.
            if (aNewHeight <= 0) { aNewHeight = 1; }
            if (aNewWidth <= 0) { aNewWidth = 1; }
        }
        private Bitmap GetNewScaledImage(Bitmap aBitmap, int aWidth, int aHeight)
        {
            return CXImageUtil.ScaleBitmap(aBitmap, aWidth, aHeight,
                                                            m_currInpolMode, m_currPixOffMode, m_currSmoothMode);
        }
        #endregion

        #region Behandlung des Einfuegebildes
        /// <summary>
        /// Assigning a different object disposes the previous inset and any separate scaled copy of
        /// it, and resets the cache so CalcScaledInsetImage rebuilds it on the next paint.
        /// </summary>
        private Image InsetImage
        {
            get
            {
                return m_oriInsetImage;
            }
            set
            {
                if (!ReferenceEquals(value, m_oriInsetImage))
                {
                    Image oldimage = m_oriInsetImage;
                    Image oldscaledimage = m_scaledInsetImage;
                    m_oriInsetImage = (Bitmap)value;
                    m_scaledInsetImage = null;

                    if (oldscaledimage != null && !ReferenceEquals(oldscaledimage, oldimage))
                    {
                        oldscaledimage.Dispose();
                    }
                    if (oldimage != null)
                    {
                        oldimage.Dispose();
                    }
                }
            }
        }
        /// <summary>
        /// Burns the pending inset into the base image at the selection's top-left, fitted to the
        /// selection with its aspect ratio kept. On success, the inset is dropped and the selection
        /// cleared, and it returns true; it returns false when there is nothing to merge or
        /// CXImageUtil.InsertImage returns null.
        /// </summary>
        private bool InsertInsetImage()
        {
            bool insertInImage = false;
            if (m_oriImage != null && m_oriInsetImage != null && !m_unscaledSelection.IsEmpty)
            {
                #region Sicherung vor Veraenderung (z.B. wegen Rueckgaenigmachen)
                // Copies of the state before the merge, handed to InsetImageActionDone; on failure
                // nothing reaches listeners, so the copies are freed here.
                Image oldOriImage = CXImageUtil.Clone(m_oriImage);
                Image oldOriInsetImage = CXImageUtil.Clone(m_oriInsetImage);
                Rectangle oldSel = m_unscaledSelection;
                #endregion

                Size newOriInsetImageSize = GetScaledInsetImageSize(m_unscaledSelection);
                Rectangle destRect = new Rectangle(m_unscaledSelection.Location, newOriInsetImageSize);
                Bitmap newOriImage = CXImageUtil.InsertImage(m_oriImage, m_oriInsetImage, destRect);
                if (newOriImage != null)
                {
                    // With cause InsetImage, SetUnscaledImage also clears the selection, so
                    // m_unscaledSelection is already empty when the event below reads it.
                    SetUnscaledImage(SelectionCause.InsetImage, newOriImage, Size);
                    insertInImage = true;

                    FireInsetImageActionDoneEvent(InsetImageActionType.Insert, oldOriImage, oldOriInsetImage, oldSel, m_unscaledSelection);
                }
                else
                {
                    if (oldOriImage != null)
                    {
                        oldOriImage.Dispose();
                    }
                    if (oldOriInsetImage != null)
                    {
                        oldOriInsetImage.Dispose();
                    }
                }
            }

            return insertInImage;
        }
        /// <summary>
        /// The inset is fitted inside the selection and drawn at its top-left, so with a different
        /// aspect ratio part of the selection stays uncovered.
        /// </summary>
        private void PaintInsetImage(Graphics aGrfx)
        {
            if (m_oriInsetImage != null && m_scaledSelection.Width > 0 && m_scaledSelection.Height > 0)
            {
                CalcScaledInsetImage();

                if (m_scaledInsetImage != null)
                {
                    aGrfx.DrawImage(m_scaledInsetImage, m_scaledSelection.Location);
                }
            }
        }
        /// <summary>
        /// Reuses the original inset when no resize is needed. Otherwise it keeps one scaled copy
        /// and rebuilds it only when the fitted size changes, which avoids rescaling on every paint
        /// during a drag.
        /// </summary>
        private void CalcScaledInsetImage()
        {
            if (m_scaledSelection.Size.Equals(m_oriInsetImage.Size))
            {
                SetScaledInsetImageToOri();
            }
            else
            {
                Size scaledSize = GetScaledInsetImageSize(m_scaledSelection);

                if (scaledSize.Equals(m_oriInsetImage.Size))
                {
                    SetScaledInsetImageToOri();
                }
                else
                {
                    // No separate copy exists yet, so nothing is disposed; the original must not
                    // be freed here.
                    if (m_scaledInsetImage == null || ReferenceEquals(m_scaledInsetImage, m_oriInsetImage))
                    {
                        m_scaledInsetImage = GetNewScaledImage(m_oriInsetImage, scaledSize.Width, scaledSize.Height);
                    }
                    else
                    {

                        if (!scaledSize.Equals(m_scaledInsetImage.Size))
                        {
                            Image oldscaledimage = m_scaledInsetImage;
                            m_scaledInsetImage = GetNewScaledImage(m_oriInsetImage, scaledSize.Width, scaledSize.Height);
                            if (oldscaledimage != null)
                            {
                                oldscaledimage.Dispose();
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Shares the original object instead of copying it; the disposal checks elsewhere rely on
        /// this identity.
        /// </summary>
        private void SetScaledInsetImageToOri()
        {
            if (!ReferenceEquals(m_scaledInsetImage, m_oriInsetImage))
            {
                Image oldscaledimage = m_scaledInsetImage;
                m_scaledInsetImage = m_oriInsetImage;
                if (oldscaledimage != null)
                {
                    oldscaledimage.Dispose();
                }
            }
        }
        /// <summary>
        /// Example: a 200x100 inset fitted into a 50x50 selection gives ratios 0.25 and 0.5, so the
        /// result is 50x25.
        /// </summary>
        private Size GetScaledInsetImageSize(Rectangle aSelection)
        {
            Size oldSize = aSelection.Size;
            Size origSize = m_oriInsetImage.Size;
            int imgWidth = 0;
            int imgHeight = 0;
            double scalediv = 0;
            CalcImageFitsValues(oldSize.Width, oldSize.Height, origSize.Width, origSize.Height,
                                                        out scalediv, out imgWidth, out imgHeight);
            return new Size(imgWidth, imgHeight);
        }

        #endregion

        #endregion
        #endregion

        #region Tuningmethoden
        /// <summary>
        /// Treating the arrow keys as input keys keeps WinForms from using them for focus
        /// navigation, so OnKeyDown can nudge the cursor during a drag.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            bool result = false;
            switch (keyData)
            {
                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                    result = true;
                    break;
                default:
                    result = base.IsInputKey(keyData);
                    break;
            }
            return result;
        }
        #endregion

        #region Zeichenmethoden
        /// <summary>
        /// Handles are centred on the corners, edge midpoints and the last included pixel column
        /// and row. Example: selection (10,20,31,15) gives middleX 25, lastX 40, middleY 27 and
        /// lastY 34, so the NW handle rectangle starts at (5,15).
        /// </summary>
        private void CalcHandlePositions()
        {
            if (!m_scaledSelection.IsEmpty)
            {
                int middleX = m_scaledSelection.Left + ((int)Math.Round((double)((m_scaledSelection.Width - 1) / 2)));
                int middleY = m_scaledSelection.Top + ((int)Math.Round((double)((m_scaledSelection.Height - 1) / 2)));
                int lastX = m_scaledSelection.X + m_scaledSelection.Width - 1;
                int lastY = m_scaledSelection.Y + m_scaledSelection.Height - 1;

                CenterHandleTo(ref m_grabHandleNW, m_scaledSelection.Location);
                CenterHandleTo(ref m_grabHandleN, new Point(middleX, m_scaledSelection.Y));
                CenterHandleTo(ref m_grabHandleNE, new Point(lastX, m_scaledSelection.Y));
                CenterHandleTo(ref m_grabHandleE, new Point(lastX, middleY));
                CenterHandleTo(ref m_grabHandleSE, new Point(lastX, lastY));
                CenterHandleTo(ref m_grabHandleS, new Point(middleX, lastY));
                CenterHandleTo(ref m_grabHandleSW, new Point(m_scaledSelection.X, lastY));
                CenterHandleTo(ref m_grabHandleW, new Point(m_scaledSelection.X, middleY));
            }
            else
            {
                // An empty selection parks all handles at (-100,-100); 11-pixel squares there end
                // at -89, so no point of the control hits them.
                Point empty = new Point(-100, -100);
                m_grabHandleNW.Location = empty;
                m_grabHandleN.Location = empty;
                m_grabHandleNE.Location = empty;
                m_grabHandleE.Location = empty;
                m_grabHandleSE.Location = empty;
                m_grabHandleS.Location = empty;
                m_grabHandleSW.Location = empty;
                m_grabHandleW.Location = empty;
            }
        }
        /// <summary>
        /// Offsetting by -5 puts aLocation on the handle's centre pixel.
        /// </summary>
        private void CenterHandleTo(ref Rectangle aHandle, Point aLocation)
        {
            Point grabLocation = aLocation;
            grabLocation.Offset(-(GRABHANDLE_DELTA), -(GRABHANDLE_DELTA));
            aHandle.Location = grabLocation;
        }

        #endregion

        #region Ereignisbehandlung
        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);

            if (!m_scaledSelection.IsEmpty)
            {
                Graphics grfx = pe.Graphics;

                PaintInsetImage(grfx);

                // Width and height are reduced by 1 because DrawRectangle strokes one pixel beyond
                // the given size; the frame then lies exactly on the selection's outer pixels.
                Rectangle selectRect = new Rectangle(m_scaledSelection.X, m_scaledSelection.Y,
                                                m_scaledSelection.Width - 1, m_scaledSelection.Height - 1);
                grfx.DrawRectangle(m_selLineBack, selectRect);
                grfx.DrawRectangle(m_selLineFore, selectRect);

                // Handles are hidden during a drag and reappear when OnMouseUp resets the mode to
                // None.
                if (m_selChaMode == SelectionChangeMode.None)
                {
                    ControlPaint.DrawGrabHandle(grfx, m_grabHandleN, true, true);
                    ControlPaint.DrawGrabHandle(grfx, m_grabHandleS, true, true);
                    ControlPaint.DrawGrabHandle(grfx, m_grabHandleW, true, true);
                    ControlPaint.DrawGrabHandle(grfx, m_grabHandleE, true, true);
                    ControlPaint.DrawGrabHandle(grfx, m_grabHandleNE, true, true);
                    ControlPaint.DrawGrabHandle(grfx, m_grabHandleSW, true, true);
                    ControlPaint.DrawGrabHandle(grfx, m_grabHandleNW, true, true);
                    ControlPaint.DrawGrabHandle(grfx, m_grabHandleSE, true, true);
                }
            }
        }
        /// <summary>
        /// A left press on a shown image chooses the drag mode from where it lands: on a handle,
        /// inside the box, outside it, or anywhere when nothing is selected yet. OnMouseMove then
        /// shapes the box, and OnMouseUp commits it.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (!Focused)
            {
                Focus();
            }
            if (Image != null)
            {
                if (e.Button == MouseButtons.Left)
                {
                    // The starting value for OnMouseUp's change check.
                    m_oldScaledSelection = m_scaledSelection;
                    Point pos = e.Location;
                    if (m_scaledSelection.IsEmpty)
                    {
                        m_selChaMode = SelectionChangeMode.Create;
                        m_newSelStart = pos;
                        m_selStartTime = DateTime.Now;
                    }
                    else
                    {
                        // Handles overlap on small boxes: at the minimum width of 14, the NW
                        // handle covers Left-5..Left+5 and the N handle Left+1..Left+11. The order
                        // of these tests decides which handle wins, with corners before edges.
                        if (m_grabHandleSE.Contains(pos))               // Fall 1
                        {
                            m_selChaMode = SelectionChangeMode.SE;
                            m_newSelStart = m_scaledSelection.Location;
                            // For east and south handles, 1 is subtracted so the cursor lands one
                            // pixel past the centre, on Right or Bottom. The first move step then
                            // computes width = Right - Left, and the box does not jump.
                            pos = CenterMouseToGrabHandle(m_grabHandleSE, pos.X - 1, pos.Y - 1);
                        }
                        else if (m_grabHandleNW.Contains(pos))          // Fall 2
                        {
                            m_selChaMode = SelectionChangeMode.NW;
                            // For NW the fixed anchor is the opposite corner (Right,Bottom); each
                            // handle below anchors on the side it does not move.
                            m_newSelStart = new Point(m_scaledSelection.Right, m_scaledSelection.Bottom);
                            pos = CenterMouseToGrabHandle(m_grabHandleNW, pos.X, pos.Y);
                        }
                        else if (m_grabHandleSW.Contains(pos))          // Fall 3
                        {
                            m_selChaMode = SelectionChangeMode.SW;
                            m_newSelStart = new Point(m_scaledSelection.Right, m_scaledSelection.Top);
                            pos = CenterMouseToGrabHandle(m_grabHandleSW, pos.X, pos.Y - 1);
                        }
                        else if (m_grabHandleNE.Contains(pos))          // Fall 4
                        {
                            m_selChaMode = SelectionChangeMode.NE;
                            m_newSelStart = new Point(m_scaledSelection.Left, m_scaledSelection.Bottom);
                            pos = CenterMouseToGrabHandle(m_grabHandleNE, pos.X - 1, pos.Y);
                        }
                        else if (m_grabHandleE.Contains(pos))           // Fall 5
                        {
                            m_selChaMode = SelectionChangeMode.E;
                            m_newSelStart = m_scaledSelection.Location;
                            pos = CenterMouseToGrabHandle(m_grabHandleE, pos.X - 1, pos.Y);
                        }
                        else if (m_grabHandleW.Contains(pos))           // Fall 6
                        {
                            m_selChaMode = SelectionChangeMode.W;
                            m_newSelStart = new Point(m_scaledSelection.Right, m_scaledSelection.Top);
                            pos = CenterMouseToGrabHandle(m_grabHandleW, pos.X, pos.Y);
                        }
                        else if (m_grabHandleS.Contains(pos))           // Fall 7
                        {
                            m_selChaMode = SelectionChangeMode.S;
                            m_newSelStart = m_scaledSelection.Location;
                            pos = CenterMouseToGrabHandle(m_grabHandleS, pos.X, pos.Y - 1);
                        }
                        else if (m_grabHandleN.Contains(pos))           // Fall 8
                        {
                            m_selChaMode = SelectionChangeMode.N;
                            m_newSelStart = new Point(m_scaledSelection.Right, m_scaledSelection.Bottom);
                            pos = CenterMouseToGrabHandle(m_grabHandleN, pos.X, pos.Y);
                        }
                        else if (m_scaledSelection.Contains(pos))       // Faell 9
                        {
                            m_selChaMode = SelectionChangeMode.Move;
                            // Keeps the box as it was before the drag and the grab point; each
                            // move step offsets this copy by the total mouse delta.
                            m_oriScaledMoveSelection = new Rectangle(m_scaledSelection.Location, m_scaledSelection.Size);
                            m_newSelStart = pos;
                        }
                        else                                            // Faell 10
                        {
                            // A click outside the box first merges a pending inset. The selection
                            // is then empty, so m_oldScaledSelection is reset, and OnMouseUp
                            // compares against an empty selection.
                            if ((!m_unscaledSelection.IsEmpty) && (m_oriInsetImage != null))
                            {
                                if (InsertInsetImage())
                                {
                                    m_oldScaledSelection = m_scaledSelection;
                                }
                            }
                            m_selChaMode = SelectionChangeMode.Create;
                            // Assigned directly, not through SetScaledSelection: the handles and
                            // m_unscaledSelection keep their old values until a move step or
                            // OnMouseUp replaces them.
                            m_scaledSelection = Rectangle.Empty;
                            m_newSelStart = pos;
                        }
                    }
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// Commits a drag. If the scaled box differs from mouse-down, the unscaled selection is
        /// recomputed and SelectionChanged is raised with cause Mouse. A click outside without
        /// dragging leaves the box empty, which clears the selection.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (e.Button == MouseButtons.Left)
            {
                // No ContinuousSelectionChanged is raised here; the move steps have already
                // reported each intermediate state.
                if (!m_oldScaledSelection.Equals(m_scaledSelection))
                {
                    Rectangle oldUnscaledSelection = m_unscaledSelection;
                    m_unscaledSelection = CalcUnscaledSelection(m_scaledSelection);

                    FireSelectionChangedEvent(SelectionCause.Mouse, oldUnscaledSelection);
                    if (!m_oldScaledSelection.Size.Equals(m_scaledSelection.Size))
                    {
                        FireSelectionSizeChangedEvent();
                    }
                }
                m_selChaMode = SelectionChangeMode.None;
                Invalidate();
            }
        }
        /// <summary>
        /// While idle, it only updates the cursor shape. During a drag, it rebuilds the box from
        /// the anchor and the mouse position, clamps it, and reports it through
        /// ContinuousSelectionChanged without touching m_unscaledSelection.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (m_handleMouseMove)
            {
                Point mousePos = e.Location;
                if (m_selChaMode == SelectionChangeMode.None)
                {
                    SyncCursorWithMode(mousePos);
                }
                else
                {
                    bool doMove = true;

                    // Warten einer Zeit bevor die Ersteinrichtung des Ausschnitts sich bemerkbar macht.
                    if (m_selChaMode == SelectionChangeMode.Create && m_scaledSelection.IsEmpty)
                    {
                        // A new box appears only after the mouse moves more than 5 pixels on
                        // either axis or after 300 ms. A box started without moving is then raised
                        // to 14x14 by SetScaledSelection.
                        doMove = (Math.Abs(mousePos.X - m_newSelStart.X) > GRABHANDLE_DELTA
                                || Math.Abs(mousePos.Y - m_newSelStart.Y) > GRABHANDLE_DELTA);
                        if (!doMove)
                        {
                            doMove = (DateTime.Now - m_selStartTime).TotalMilliseconds > 300;
                        }
                    }

                    if (doMove)
                    {
                        int minSelExt = sm_minSelExt;

                        int left = 0;
                        int top = 0;
                        int width = 0;
                        int height = 0;
                        switch (m_selChaMode)
                        {
                            // The box spans the start point and the mouse in any direction;
                            // SetScaledSelection enforces the minimum size.
                            case SelectionChangeMode.Create:
                                left = Math.Min(mousePos.X, m_newSelStart.X);
                                top = Math.Min(mousePos.Y, m_newSelStart.Y);
                                width = Math.Abs(mousePos.X - m_newSelStart.X);
                                height = Math.Abs(mousePos.Y - m_newSelStart.Y);
                                break;
                            // The anchor is the opposite corner, and Min/Max keep the far edges
                            // fixed. Example: with the anchor X at 100 and the mouse at X 95, left
                            // = min(95, 86) = 86 and width = max(5, 14) = 14, so the box stays
                            // 86..100.
                            case SelectionChangeMode.NW:
                                left = Math.Min(mousePos.X, m_newSelStart.X - minSelExt);
                                top = Math.Min(mousePos.Y, m_newSelStart.Y - minSelExt);
                                width = Math.Max(m_newSelStart.X - mousePos.X, minSelExt);
                                height = Math.Max(m_newSelStart.Y - mousePos.Y, minSelExt);
                                break;
                            case SelectionChangeMode.NE:
                                left = m_newSelStart.X;
                                top = Math.Min(mousePos.Y, m_newSelStart.Y - minSelExt);
                                width = Math.Max(mousePos.X - m_newSelStart.X, minSelExt);
                                height = Math.Max(m_newSelStart.Y - mousePos.Y, minSelExt);
                                break;
                            case SelectionChangeMode.SE:
                                left = m_newSelStart.X;
                                top = m_newSelStart.Y;
                                width = Math.Max(mousePos.X - m_newSelStart.X, minSelExt);
                                height = Math.Max(mousePos.Y - m_newSelStart.Y, minSelExt);
                                break;
                            case SelectionChangeMode.SW:
                                left = Math.Min(mousePos.X, m_newSelStart.X - minSelExt);
                                top = m_newSelStart.Y;
                                width = Math.Max(m_newSelStart.X - mousePos.X, minSelExt);
                                height = Math.Max(mousePos.Y - m_newSelStart.Y, minSelExt);
                                break;
                            case SelectionChangeMode.N:
                                left = m_scaledSelection.Left;
                                top = Math.Min(mousePos.Y, m_newSelStart.Y - minSelExt);
                                width = m_scaledSelection.Width;
                                height = Math.Max(m_newSelStart.Y - mousePos.Y, minSelExt);
                                break;
                            case SelectionChangeMode.E:
                                left = m_scaledSelection.Left;
                                top = m_scaledSelection.Top;
                                width = Math.Max(mousePos.X - m_newSelStart.X, minSelExt);
                                height = m_scaledSelection.Height;
                                break;
                            case SelectionChangeMode.S:
                                left = m_scaledSelection.Left;
                                top = m_scaledSelection.Top;
                                width = m_scaledSelection.Width;
                                height = Math.Max(mousePos.Y - m_newSelStart.Y, minSelExt);
                                break;
                            case SelectionChangeMode.W:
                                left = Math.Min(mousePos.X, m_newSelStart.X - minSelExt);
                                top = m_scaledSelection.Top;
                                width = Math.Max(m_newSelStart.X - mousePos.X, minSelExt);
                                height = m_scaledSelection.Height;
                                break;
                            // The box keeps its size and is clamped to stay fully inside the
                            // client area. Example: client width 200, box width 50 and a computed
                            // left of 170 give left = min(170, 150) = 150.
                            case SelectionChangeMode.Move:
                                int deltaX = mousePos.X - m_newSelStart.X;
                                int deltaY = mousePos.Y - m_newSelStart.Y;
                                left = m_oriScaledMoveSelection.X + deltaX;
                                top = m_oriScaledMoveSelection.Y + deltaY;
                                width = m_oriScaledMoveSelection.Width;
                                height = m_oriScaledMoveSelection.Height;

                                left = Math.Max(left, 0);
                                left = Math.Min(left, ClientRectangle.Width - width);
                                top = Math.Max(top, 0);
                                top = Math.Min(top, ClientRectangle.Height - height);
                                break;
                        }

                        // Only the scaled box is stored during the drag; the converted unscaled
                        // value goes to listeners and is stored only on mouse-up.
                        SetScaledSelection(new Rectangle(left, top, width, height));
                        Rectangle unscaledSelection = CalcUnscaledSelection(m_scaledSelection);

                        Rectangle selFactorOneIsEmpty = (ScaleFactor == 1d)
                                            ? Rectangle.Empty
                                            : m_scaledSelection;

                        FireContinuousSelectionChangedEvent(unscaledSelection, selFactorOneIsEmpty);
                    }
                }
            }
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            Cursor = Cursors.Default;
        }
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            // Entering picks the cursor shape for wherever the pointer is, because no move event
            // has been handled yet.
            SyncCursorWithMode(PointToClient(Control.MousePosition));
        }
        /// <summary>
        /// Checks corners before edges and edges before the interior, in the same priority as
        /// OnMouseDown; with no selection the cursor is left unchanged.
        /// </summary>
        private void SyncCursorWithMode(Point aMouseLoc)
        {
            if (!m_scaledSelection.IsEmpty)
            {
                if (m_grabHandleNW.Contains(aMouseLoc) || m_grabHandleSE.Contains(aMouseLoc))
                {
                    Cursor = Cursors.SizeNWSE;
                    return;
                }
                if (m_grabHandleNE.Contains(aMouseLoc) || m_grabHandleSW.Contains(aMouseLoc))
                {
                    Cursor = Cursors.SizeNESW;
                    return;
                }
                if (m_grabHandleW.Contains(aMouseLoc) || m_grabHandleE.Contains(aMouseLoc))
                {
                    Cursor = Cursors.SizeWE;
                    return;
                }
                if (m_grabHandleN.Contains(aMouseLoc) || m_grabHandleS.Contains(aMouseLoc))
                {
                    Cursor = Cursors.SizeNS;
                    return;
                }
                if (m_scaledSelection.Contains(aMouseLoc))
                {
                    Cursor = Cursors.SizeAll;
                    return;
                }
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// While idle, Escape discards a pending inset or the selection. During a drag, arrow keys
        /// or S/D/E/X move the screen cursor by one pixel, so the drag can be adjusted pixel by
        /// pixel through the usual mouse-move path.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (m_selChaMode == SelectionChangeMode.None)
            {
                // Einfügung rückgaenig machen mit ESC
                if (e.KeyCode == Keys.Escape)
                {
                    CancelInsertImage();
                }
            }
            else
            {
                switch (e.KeyCode)
                {
                    case Keys.Left:
                    case Keys.S:
                        Cursor.Position = new Point(Cursor.Position.X - 1, Cursor.Position.Y);
                        break;
                    case Keys.Right:
                    case Keys.D:
                        Cursor.Position = new Point(Cursor.Position.X + 1, Cursor.Position.Y);
                        break;
                    case Keys.Up:
                    case Keys.E:
                        Cursor.Position = new Point(Cursor.Position.X, Cursor.Position.Y - 1);
                        break;
                    case Keys.Down:
                    case Keys.X:
                        Cursor.Position = new Point(Cursor.Position.X, Cursor.Position.Y + 1);
                        break;
                }
            }
        }
        #endregion

        #region Ereignisausloesungsmethoden
        /// <summary>
        /// Reads the new selection from m_unscaledSelection, so callers must update that field
        /// before calling.
        /// </summary>
        private void FireSelectionChangedEvent(SelectionCause aSelectionCause, Rectangle anOldSelection)
        {
            if (SelectionChanged != null)
            {
                SelectionChangedEventArgs selArgs =
                    new SelectionChangedEventArgs(aSelectionCause, anOldSelection, m_unscaledSelection);
                SelectionChanged(this, selArgs);
            }
        }
        private void FireContinuousSelectionChangedEvent(Rectangle anUnscaledSelection, Rectangle aScaledSelection)
        {
            if (ContinuousSelectionChanged != null)
            {
                ContinuousSelectionChangedEventArgs selArgs =
                    new ContinuousSelectionChangedEventArgs(anUnscaledSelection, aScaledSelection);
                ContinuousSelectionChanged(this, selArgs);
            }
        }
        private void FireSelectionSizeChangedEvent()
        {
            if (SelectionSizeChanged != null)
            {
                SelectionSizeChanged(this, EventArgs.Empty);
            }
        }
        private void FireScaleFactorChangedEvent()
        {
            if (ScaleFactorChanged != null)
            {
                ScaleFactorChanged(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// A handler claims the passed images by setting Consumed; otherwise both images in the
        /// args are disposed after all handlers return, and a handler must not keep them.
        /// </summary>
        private void FireInsetImageActionDoneEvent(InsetImageActionType anActionType,
            Image anOriImage, Image anOriInsetImage, Rectangle anOldSelection, Rectangle aNewSelection)
        {
            if (InsetImageActionDone != null)
            {
                InsetImageActionDoneEventArgs selArgs =
                    new InsetImageActionDoneEventArgs(anActionType, anOriImage, anOriInsetImage, anOldSelection, aNewSelection);
                InsetImageActionDone(this, selArgs);

                if (!selArgs.Consumed)
                {
                    if (selArgs.OriInsetImage != null)
                    {
                        selArgs.OriInsetImage.Dispose();
                    }
                    if (selArgs.OriImage != null)
                    {
                        selArgs.OriImage.Dispose();
                    }
                }

            }
        }
        #endregion
        #region Initialisierung

        /// <summary>
        /// Sets the defaults used before any image arrives: no original, factor 0, no upscaling and
        /// high-quality scaling modes.
        /// </summary>
        private void L_Init()
        {
            m_oriImage = null;
            m_currScaleFactor = 0d;
            m_upScaling = false;
            m_currInpolMode = InterpolationMode.HighQualityBicubic;
            m_currPixOffMode = PixelOffsetMode.HighQuality;
            m_currSmoothMode = SmoothingMode.HighQuality;

            m_selLineBack = CXPaintUtil.GetNewSelectionLineBackground();
            m_selLineFore = CXPaintUtil.GetNewSelectionLineForeground();

            m_scaledSelection = Rectangle.Empty;
            m_lastUnscSelBeforeEmptyImg = Rectangle.Empty;

            // Only the size of the handle rectangles matters here; their positions are set by
            // CalcHandlePositions once a selection exists.
            m_grabHandleNW = new Rectangle(0, 0, GRABHANDLE_EXT, GRABHANDLE_EXT);
            m_grabHandleN = new Rectangle(0, 0, GRABHANDLE_EXT, GRABHANDLE_EXT);
            m_grabHandleNE = new Rectangle(0, 0, GRABHANDLE_EXT, GRABHANDLE_EXT);
            m_grabHandleE = new Rectangle(0, 0, GRABHANDLE_EXT, GRABHANDLE_EXT);
            m_grabHandleSE = new Rectangle(0, 0, GRABHANDLE_EXT, GRABHANDLE_EXT);
            m_grabHandleS = new Rectangle(0, 0, GRABHANDLE_EXT, GRABHANDLE_EXT);
            m_grabHandleSW = new Rectangle(0, 0, GRABHANDLE_EXT, GRABHANDLE_EXT);
            m_grabHandleW = new Rectangle(0, 0, GRABHANDLE_EXT, GRABHANDLE_EXT);

            // AutoSize makes the control take the size of the displayed bitmap, so ClientRectangle
            // matches the scaled image used by the selection clamping.
            SizeMode = PictureBoxSizeMode.AutoSize;

            m_handleMouseMove = true;
        }
        #endregion
    }
}
