using System;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Utils;

namespace Valrozo.CYREZA.Ctls.PicturePanel {
    /// <summary>Picture panel control with support for displaying and annotating an image</summary>
    public class CXPicturePanel : System.Windows.Forms.Panel {
        /// <summary>Called when the scaled size of the displayed image is changed.</summary>
        public event EventHandler    ScaleFactorChanged;

        /// <summary>Called when the user (or a function on behalf of the user)
        /// annotates or deletes an annotation of an image</summary>
        public event SelectionChangedEventHandler   SelectionChanged;

        /// <summary>Called when the user is scaling the selection
        /// annotation using the mouse.</summary>
        public event EventHandler SelectionSizeChanged;

        /// <summary>Called when the user has clicked on the annotation hint selection cancel text.</summary>
        public event EventHandler SelectionHintCanceled;

        /// <summary>Called when the user has annotated an image.</summary>
        public event EventHandler SelectionStatusChanged;

        /// <summary>Called when the user has done some image action regarding
        /// an image inset.</summary>
        public event InsetImageActionDoneEventHandler InsetImageActionDone;

        #region member variables
        /// <summary>Picture box for bitmap image</summary>
        private CXExtPictureBox m_cepImage;

        /// <summary>Core context menu presented for a visible image.</summary>
        private ContextMenuStrip  m_ctxCoreMenuStrip;

        /// <summary>Extended context menu</summary>
        private ContextMenuStrip  m_ctxExtMenuStrip;

        /// <summary>Current context menu</summary>
        private ContextMenuStrip  m_ctxCurrMenuStrip;

        /// <summary>Cancel selection MenuItem of the core context menu strip.</summary>
        private ToolStripMenuItem m_mniCoreCancSel;

        /// <summary>Cancel selection MenuItem of the extended context menu strip.</summary>
        private ToolStripMenuItem m_mniExtCancSel;

        #region state flags
        private bool        m_coreImgVisible;
        private bool        m_centeredImage;
        private bool        m_realSizedImage;
        private bool        m_selectionHintEnabled;
        #endregion

        private Size        m_selectionHintFullSize;
        private Rectangle   m_selectionHintRect;
        private RectangleF  m_cancelSelTextFrame;
        private string      m_cancelSelectionText;
        private string      m_noSelectionText;
        private string      m_noSelectionPossibleText;
        private bool        m_cancelSelTextSelected;
        private bool        m_cancelSelTextMouseDown;
        private Font        m_selectiontTextHighlFnt;
        private Font        m_noSelectiontTextFnt;
        private Pen         m_selLineBack;
        private Pen         m_selLineFore;
        private string      m_selStatusInfo;
        private string      m_selStatusInfoTmplScaled;
        private string      m_selStatusInfoTmplUnscaled;
        private static StringFormat sm_selTextFmt;
        #endregion

        #region construction and destruction
        /// <summary>Constructs a standard picture panel.</summary>
        public CXPicturePanel() {
            // Double buffering, user paint and painting all in WM_PAINT together keep the hint
            // frame and texts from flickering while OnPaint redraws them.
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);

            L_Init();
        }

        /// <summary>Explicitly called before destruction of this picture panel instance.</summary>
        public void L_Dispose() {
            if(m_selectiontTextHighlFnt != null) {
                m_selectiontTextHighlFnt.Dispose();
                m_selectiontTextHighlFnt    = null;
            }
            if(m_noSelectiontTextFnt != null) {
                m_noSelectiontTextFnt.Dispose();
                m_noSelectiontTextFnt       = null;
            }
            if(m_selLineBack != null) {
                m_selLineBack.Dispose();
                m_selLineBack               = null;
            }
            if(m_selLineFore != null) {
                m_selLineFore.Dispose();
                m_selLineFore               = null;
            }
            if(m_mniCoreCancSel != null) {
                // Unsubscribing with a new delegate works because delegate removal compares target
                // and method, not instance.
                m_mniCoreCancSel.Click -= new EventHandler(MniCancSel_Click);
            }
            if(m_mniExtCancSel != null) {
                m_mniExtCancSel.Click -= new EventHandler(MniCancSel_Click);
            }

            // The menus are disposed only when the core strip is not the one attached; otherwise
            // both strips are kept.
            m_ctxCurrMenuStrip          = null;
            if(ContextMenuStrip != m_ctxCoreMenuStrip) {
                ContextMenuStrip        = null;
                if(m_ctxExtMenuStrip != null) {
                    m_ctxExtMenuStrip.Dispose();
                    m_ctxExtMenuStrip   = null;
                }
                if(m_ctxCoreMenuStrip != null) {
                    m_ctxCoreMenuStrip.Dispose();
                    m_ctxCoreMenuStrip  = null;
                }
            }

            if(m_cepImage != null) {
                m_cepImage.InsetImageActionDone -= new InsetImageActionDoneEventHandler(CepImage_InsetImageActionDone);
                m_cepImage.ContinuousSelectionChanged -= new ContinuousSelectionChangedEventHandler(CepImage_ContinuousSelectionChanged);
                m_cepImage.ScaleFactorChanged -= new EventHandler(CepImage_ScaleFactorChanged);
                m_cepImage.SelectionChanged -= new SelectionChangedEventHandler(CepImage_SelectionChanged);
                m_cepImage.SelectionSizeChanged -= new EventHandler(CepImage_SelectionSizeChanged);
                m_cepImage.L_Dispose();
            }
        }
        #endregion

        /// <summary>[Internal] Initialization of this control class.</summary>
        private void L_Init() {
            // The string format is static and shared by all panels, so it is created once and
            // never disposed here.
            if(sm_selTextFmt == null) {
                sm_selTextFmt               = new StringFormat(StringFormat.GenericTypographic);
                sm_selTextFmt.Alignment     = StringAlignment.Center;
                sm_selTextFmt.LineAlignment = StringAlignment.Center;
            }

            m_selectiontTextHighlFnt        = CXFonts.GetFont(CXUITheme.Fonts.StandardDialogFont, FontStyle.Underline);
            m_noSelectiontTextFnt           = CXFonts.GetFont(CXUITheme.Fonts.StandardDialogFont, FontStyle.Bold);
            m_selLineBack                   = CXPaintUtil.GetNewSelectionLineBackground();
            m_selLineFore                   = CXPaintUtil.GetNewSelectionLineForeground();

            #region create the picture box
            // The picture box is created before layout is suspended; its properties, handlers and
            // the Controls.Add happen under one suspended layout pass.
            m_cepImage                      = new CXExtPictureBox();

            SuspendLayout();

            m_cepImage.BorderStyle          = BorderStyle.FixedSingle;
            m_cepImage.Name                 = "cepImage";
            // AutoSize makes the box take the size of its scaled image, which AdjustPicBoxLocation
            // relies on when centering.
            m_cepImage.SizeMode             = PictureBoxSizeMode.AutoSize;
            m_cepImage.TabStop              = false;

            m_cepImage.ScaleFactorChanged          += new EventHandler(CepImage_ScaleFactorChanged);
            m_cepImage.SelectionChanged            += new SelectionChangedEventHandler(CepImage_SelectionChanged);
            m_cepImage.SelectionSizeChanged        += new EventHandler(CepImage_SelectionSizeChanged);
            m_cepImage.ContinuousSelectionChanged  += new ContinuousSelectionChangedEventHandler(CepImage_ContinuousSelectionChanged);
            m_cepImage.InsetImageActionDone        += new InsetImageActionDoneEventHandler(CepImage_InsetImageActionDone);

            Controls.Add(m_cepImage);

            // A small initial size is replaced at once by Dock Fill once the panel is placed in
            // its parent.
            Size                            = new Size(10, 10);
            Dock                            = DockStyle.Fill;
            Name                            = "cxPicPanel";
            ResumeLayout(false);
            PerformLayout();
            #endregion

            // Starts hidden with centered, fitted display; ImageVisible only flips to true once an
            // image is assigned.
            m_coreImgVisible                = false;
            m_cepImage.Visible              = false;
            m_centeredImage                 = true;
            m_realSizedImage                = false;
            m_cancelSelectionText           = CXResMan.RTM.GetString("dlgCtlPicPnlSelCancel");
            m_noSelectionText               = CXResMan.RTM.GetString("dlgCtlPicPnlNoSelText");
            m_selStatusInfoTmplScaled       = CXResMan.RTM.GetString("dlgImDevContSelScFmtStr");
            m_selStatusInfoTmplUnscaled     = CXResMan.RTM.GetString("dlgImDevContSelUnscFmtStr");

            m_ctxCoreMenuStrip              = new ContextMenuStrip();
            m_mniCoreCancSel                = new ToolStripMenuItem(m_cancelSelectionText);
            // Disabled until SyncCancelSelMenu sees a visible image with a non-empty selection.
            m_mniCoreCancSel.Enabled        = false;
            m_mniCoreCancSel.Click         += new EventHandler(MniCancSel_Click);
            m_ctxCoreMenuStrip.Items.Add(m_mniCoreCancSel);

            // set current context menu
            m_ctxCurrMenuStrip              = m_ctxCoreMenuStrip;
        }

        /// <summary>Initializes the extended context menu, if any.</summary>
        public void InitExtContextMenuStrip(ContextMenuStrip aContextMenuStrip) {
            // An empty or null strip is ignored, so m_ctxExtMenuStrip stays null and ImageVisible
            // drops the menu while no image is shown.
            if(aContextMenuStrip != null && aContextMenuStrip.Items.Count > 0) {
                m_ctxExtMenuStrip           = aContextMenuStrip;
                // The separator is inserted at 0 first, then the cancel item at 0, giving the
                // order: cancel item, separator, caller's items.
                m_ctxExtMenuStrip.Items.Insert(0, new ToolStripSeparator());

                m_mniExtCancSel             = new ToolStripMenuItem(m_cancelSelectionText);
                m_mniExtCancSel.Enabled     = false;
                m_mniExtCancSel.Click      += new EventHandler(MniCancSel_Click);
                m_ctxExtMenuStrip.Items.Insert(0, m_mniExtCancSel);
            }
        }

        /// <summary>Sets the font for all visible elements of the
        /// core and extended context menu.</summary>
        public void SetMenuFont() {
            if(m_ctxCoreMenuStrip != null) {
                m_ctxCoreMenuStrip.Font = CXUITheme.Fonts.AppMenuFont;
            }
            if(m_ctxExtMenuStrip != null) {
                m_ctxExtMenuStrip.Font = CXUITheme.Fonts.AppMenuFont;
            }
        }

        /// <summary>Gets or sets the displayed image.</summary>
        /// <value>The displayed image.</value>
        /// <remarks>
        /// This is the passed in image, unscaled and uncompensated.
        /// </remarks>
        public Image UnscaledImage {
            get {
                return m_cepImage.UnscaledImage;
            }

            set {
                // Reassigning the same image instance does nothing, so no rescale or scroll reset
                // happens.
                if(value != m_cepImage.UnscaledImage) {
                    #region update visual controls
                    SuspendLayout();

                    // An empty reference size means no fitting: real-size mode shows the image
                    // unscaled, otherwise it is scaled to the panel size.
                    Size            refSize = m_realSizedImage ? System.Drawing.Size.Empty : this.Size;
                    m_cepImage.SetUnscaledImage(value, refSize);
                    // Scroll is reset before relocating so the new image starts at the top left
                    // rather than an old scroll offset.
                    AutoScrollPosition      = new Point(0, 0);
                    AdjustPicBoxLocation();

                    // A null image hides the box, which also switches the context menu and cancel
                    // item state through ImageVisible.
                    ImageVisible            = (m_cepImage.UnscaledImage != null);

                    ResumeLayout();
                    Invalidate();
                    #endregion
                }
            }
        }

        /// <summary>Gets the image to insert into the current image selection,
        /// unscaled and uncompensated.</summary>
        /// <value>The image for image insertion.</value>
        public Image UnscaledInsetImage {
            get {
                return m_cepImage.UnscaledInsetImage;
            }
        }

        /// <summary>Sets an image to insert into the current image selection.</summary>
        public void SetUnscaledInsetImage(Image anImage, bool fitInSelection) {
            m_cepImage.SetUnscaledInsetImage(anImage, fitInSelection);
        }

        /// <summary>Gets the displayed image, scaled.</summary>
        /// <value>The displayed image, scaled.</value>
        public Image ScaledImage {
            get {
                return m_cepImage.Image;
            }
        }

        /// <summary>Gets the scale factor of the displayed image.</summary>
        /// <value>The scale factor of the displayed image.</value>
        public double ScaleFactor {
            get {
                return m_cepImage.ScaleFactor;
            }
        }

        /// <summary>Gets the rectangle that represents the current image selection, unscaled.</summary>
        public Rectangle UnscaledSelection {
            get {
                return m_cepImage.UnscaledSelection;
            }
        }

        /// <summary>Sets the image selection to the given rectangle.</summary>
        public bool SetUnscaledSelection(Rectangle aSelection) {
            return m_cepImage.SetUnscaledSelection(aSelection);
        }

        /// <summary>Gets the current image interpolation mode.</summary>
        /// <value>The current interpolation mode.</value>
        public InterpolationMode ImDevInterpolationMode {
            get {
                return m_cepImage.ImDevInterpolationMode;
            }
        }

        /// <summary>Gets the current image pixel offset rendering mode.</summary>
        /// <value>The current pixel offset rendering mode.</value>
        public PixelOffsetMode ImDevPixelOffsetMode {
            get {
                return m_cepImage.ImDevPixelOffsetMode;
            }
        }

        /// <summary>Gets the current image smoothing mode.</summary>
        /// <value>The current image smoothing mode.</value>
        public SmoothingMode ImDevSmoothingMode {
            get {
                return m_cepImage.ImDevSmoothingMode;
            }
        }

        /// <summary>Sets the rendering quality of the image contained in this picture panel.</summary>
        public void SetImageQuality(InterpolationMode anInterpolationMode, PixelOffsetMode aPixelOffsetMode, SmoothingMode aSmoothingMode) {
            m_cepImage.SetImageQuality(anInterpolationMode, aPixelOffsetMode, aSmoothingMode);
        }

        /// <summary>Rotates and/or flips the displayed image.</summary>
        public void RotateFlip(RotateFlipType aRotFlipType) {
            m_cepImage.RotateFlip(aRotFlipType);

            // update visual controls
            if(aRotFlipType == RotateFlipType.Rotate90FlipNone || aRotFlipType == RotateFlipType.Rotate270FlipNone) {
                AdjustSizeAndLocation();
            }
        }

        /// <summary>Cancels an image insertion into an image.</summary>
        public void CancelInsertImage() {
            m_cepImage.CancelInsertImage();
        }

        /// <summary>Deselects the selection of the current image.</summary>
        public void Deselect() {
            m_cepImage.Deselect();
        }

        /// <summary>Gets or sets display with the displayed image centered.</summary>
        /// <value>Indicates whether the displayed image is centered.</value>
        public bool CenteredImage {
            get {
                return m_centeredImage;
            }

            set {
                if(value != m_centeredImage) {
                    m_centeredImage = value;

                    // update visual controls
                    if(m_centeredImage) {
                        // Turning centering off pins the box to the top left; turning it on
                        // recomputes the centered position.
                        AdjustPicBoxLocation();
                    }
                    else {
                        m_cepImage.Location = new Point(0, 0);
                    }
                }
            }
        }

        /// <summary>Gets or sets display with the displayed image displayed as real sized.</summary>
        /// <value>Indicates whether the displayed image is real sized.</value>
        public bool RealSizedImage {
            get {
                return m_realSizedImage;
            }

            set {
                if(value != m_realSizedImage) {
                    m_realSizedImage = value;

                    // update visual controls
                    this.AutoScroll = value;
                    AdjustSizeAndLocation();
                }
            }
        }

        /// <summary>Gets or sets display with the displayed image visible.</summary>
        /// <value>Indicates whether the displayed image is visible.</value>
        public bool ImageVisible {
            get {
                return m_coreImgVisible;
            }

            set {
                if(m_coreImgVisible != value) {
                    m_coreImgVisible        = value;

                    // update visual controls
                    m_cepImage.Visible      = value;
                    // REMARK +
                    // This affects the interaction with the parent panel of the core document control;
                    // in particular a click on the parent panel will straightforwardly clear any selection
                    // of the document text. Without this, however, one cannot access the extended context
                    // menu of this control if the image is not visible.
                    // SOLUTION
                    // Tracking all those actions carried out by the underlying parent panel (e.g.
                    // through an additional implicit mouse event) seems too much of an effort.
                    // REMARK -
                    ContextMenuStrip        = !(m_ctxExtMenuStrip == null && !m_coreImgVisible) ? m_ctxCurrMenuStrip : null;
                    // Hiding the image also disables the cancel items, since selection counts only
                    // with a visible image.
                    SyncCancelSelMenu();
                }
            }
        }

        /// <summary>Gets info about the current image annotation.</summary>
        public string SelectionStatusInfo {
            get {
                // Without an image the last status text may be stale, so an empty string is
                // returned instead.
                if(UnscaledImage == null) {
                    return "";
                }
                else {
                    return m_selStatusInfo;
                }
            }
        }

        /// <summary>Gets or set the no selection possible text.</summary>
        /// <value>The no selection possible text.</value>
        public string NoSelectionPossibleText {
            get {
                return m_noSelectionPossibleText;
            }

            set {
                m_noSelectionPossibleText = value;
            }
        }

        /// <summary>Gets or sets whether an annotation hint selection is enabled.</summary>
        /// <remarks>An annotation hint selection will be shown when this control
        /// does not display an image.</remarks>
        public bool SelectionHintEnabled {
            get {
                return m_selectionHintEnabled;
            }

            set {
                if(m_selectionHintEnabled != value) {
                    m_selectionHintEnabled = value;
                    Invalidate();
                }
            }
        }

        /// <summary>Sets the full size of an reference image and the
        /// corresponding hint selection rectangle.</summary>
        /// <remarks>An annotation hint selection will be shown when this control
        /// does not display an image.</remarks>
        public void SetSelectionHint(Size aSelFullSize, Rectangle aSelRect) {
            bool    accepted        = false;
            // A hint is accepted only with a positive full size and a non-empty rectangle lying
            // fully inside it, e.g. full 100x50 with rect (80,0,20,50) passes, (90,0,20,50) does
            // not.
            if(aSelFullSize.Width > 0 && aSelFullSize.Height > 0 &&
                aSelRect.Left >= 0 && aSelRect.Top >= 0 &&
                aSelRect.Width > 0 && aSelRect.Height > 0)
            {
                Rectangle   r       = new Rectangle(0, 0, aSelFullSize.Width, aSelFullSize.Height);
                accepted            = r.Contains(aSelRect);
            }

            // apply input
            if(accepted) {
                m_selectionHintFullSize     = aSelFullSize;
                m_selectionHintRect         = aSelRect;
            }
            else {
                // Any rejected input clears the hint, so OnPaint then shows the no-selection text.
                m_selectionHintFullSize     = Size.Empty;
                m_selectionHintRect         = Rectangle.Empty;
            }

            Invalidate();
        }

        /// <summary>Gets a copy of the displayed image, unscaled and uncompensated.</summary>
        public Image GetUnscaledImageCopy() {
            Image displayedImage    = null;

            if(UnscaledImage != null) {
                // The copy follows what is shown: the whole image without a selection, the inset
                // image if one is pending, otherwise the selected crop.
                if(UnscaledSelection.IsEmpty) {
                    displayedImage              = CXImageUtil.Clone(UnscaledImage);
                }
                else {
                    if(m_cepImage.UnscaledInsetImage == null) {
                        displayedImage          = CXImageUtil.CropImage(UnscaledImage, UnscaledSelection);
                    }
                    else {
                        displayedImage          = CXImageUtil.Clone(m_cepImage.UnscaledInsetImage);
                    }
                }
            }

            return displayedImage;
        }

        /// <summary>Gets a copy of the displayed image, scaled.</summary>
        public Image GetScaledImageCopy() {
            Image displayedImage    = null;

            if(ScaledImage != null) {
                if(m_cepImage.ScaledSelection.IsEmpty) {
                    displayedImage              = CXImageUtil.Clone(ScaledImage);
                }
                else {
                    if(m_cepImage.ScaledInsetImage == null) {
                        displayedImage          = CXImageUtil.CropImage(ScaledImage, m_cepImage.ScaledSelection);
                    }
                    else {
                        displayedImage          = CXImageUtil.Clone(m_cepImage.ScaledInsetImage);
                    }
                }
            }

            return displayedImage;
        }

        /// <summary>Gets or sets display with the extended context
        /// menu visible.</summary>
        /// <value>Indicates whether the extended context menu is visible.</value>
        public bool ExtContextMenuStrip {
            get {
                return m_ctxCurrMenuStrip == m_ctxExtMenuStrip;
            }

            set {
                // With no extended strip set, passing true makes m_ctxCurrMenuStrip null.
                m_ctxCurrMenuStrip = value ? m_ctxExtMenuStrip : m_ctxCoreMenuStrip;

                // update visual controls
                if(ContextMenuStrip != null && ContextMenuStrip != m_ctxCurrMenuStrip) {
                    ContextMenuStrip   = m_ctxCurrMenuStrip;
                }
            }
        }

        /// <summary>Syncs the display of the cancel selection context menu item.</summary>
        private void SyncCancelSelMenu() {
            // Both cancel items share one state: enabled only with a visible image and a non-empty
            // selection.
            bool        selected        = m_coreImgVisible && !m_cepImage.UnscaledSelection.IsEmpty;
            if(m_mniCoreCancSel != null) {
                m_mniCoreCancSel.Enabled    = selected;
            }
            if(m_mniExtCancSel != null) {
                m_mniExtCancSel.Enabled     = selected;
            }
        }

        /// <summary>Focuses the picture box of this picture panel control.</summary>
        /// <returns>true, if the picture box gets the focus</returns>
        /// <returns>false, if the picture box does not get the focus</returns>
        /// <remarks>In general, this control does not receive the focus; rather
        /// the picture box does, if there is an image.
        /// In this case, this method cannot be overwritten, because this
        /// crucial method is not overwritable.</remarks>
        public bool SetFocused() {
            bool        result          = true;
            // Returns true when focus is already inside the panel, even if no image is shown.
            if(!ContainsFocus) {
                if(m_cepImage != null && m_cepImage.Visible && m_cepImage.UnscaledImage != null) {
                    m_cepImage.Focus();
                }
                else {
                    result              = false;
                }
            }

            return result;
        }

        /// <summary>Adjusts the image size and location of this picture panel.</summary>
        private void AdjustSizeAndLocation() {
            // Skipped at zero size, where fitting the image to the panel would give a zero or
            // negative reference size.
            if(Size.Width > 0 && Size.Height > 0) {
                SuspendLayout();

                #region compute the reference size of the picture box
                Size refSize    = m_realSizedImage ? System.Drawing.Size.Empty : this.Size;
                #endregion

                m_cepImage.SetImageSize(refSize);
                AdjustPicBoxLocation();

                ResumeLayout();
            }
        }

        /// <summary>Adjusts the picture box location of this picture panel.</summary>
        private void AdjustPicBoxLocation() {
            if(CenteredImage) {
                #region compute the size of the drawing area
                int drawingWidth    = Width;
                int drawingHeight   = Height;
                // A scroll bar on one axis shrinks the other axis, which may then need its own
                // bar; e.g. a 300x500 panel with a 280x600 image loses 17 px of width (with a 17
                // px bar) to 283, still wide enough, so no horizontal bar.
                if(Height < m_cepImage.Height) {
                    #region narrow width by a vertical scroll bar
                    drawingWidth    -= SystemInformation.VerticalScrollBarWidth;
                    if(drawingWidth < m_cepImage.Width) {
                        #region narrow height by a horizontal scroll bar
                        drawingHeight   -= SystemInformation.HorizontalScrollBarHeight;
                        #endregion
                    }
                    #endregion
                }
                else {
                    if(Width < m_cepImage.Width) {
                        #region narrow height by a horizontal scroll bar
                        drawingHeight   -= SystemInformation.HorizontalScrollBarHeight;
                        if(drawingHeight < m_cepImage.Height) {
                            #region narrow width by a vertical scroll bar
                            drawingWidth    -= SystemInformation.VerticalScrollBarWidth;
                            #endregion
                        }
                        #endregion
                    }
                }
                #endregion

                #region compute the upper left corner of the image
                int xCorner   = 0;
                if(drawingWidth > m_cepImage.Width) {
                    // Integer halves are taken before Ceiling, so Ceiling has no effect; e.g.
                    // width 301, image 100 gives 150 - 50 = 100.
                    xCorner   = (int)System.Math.Ceiling((double)((drawingWidth / 2) - (m_cepImage.Width / 2)));
                }
                int yCorner   = 0;
                if(drawingHeight > m_cepImage.Height) {
                    yCorner   = (int)System.Math.Ceiling((double)((drawingHeight / 2) - (m_cepImage.Height / 2)));
                }
                #endregion

                #region remove ugly scroll bars that can occur if only a part of the image is (shortly) shown
                // When the image fills an axis, the scroll position is reset so leftover scroll
                // bars from a partly shown image go away.
                if(xCorner == 0 || yCorner == 0) {
                    AutoScrollPosition              = new Point(0, 0);
                }
                #endregion

                // update picture box
                m_cepImage.Location              = new Point(xCorner, yCorner);
            }
        }

        /// <summary>Gets the hint frame using the stored full size.</summary>
        private Rectangle GetSelectionHintFrame() {
            return GetSelectionHintFrame(m_selectionHintFullSize);
        }

        /// <summary>Gets the hint frame using the given reference size.</summary>
        private Rectangle GetSelectionHintFrame(Size aRefSize) {
            #region compute size of a maximal frame
            // The frame uses at most 3/5 of each panel dimension so the cancel text drawn below
            // the frame stays inside the panel.
            int maxFrameWidth       = (Width * 3) / 5;  // 3/5 means all selTextFrame is visible for print panel etc (text is too low otherwise)
            int maxFrameHeight      = (Height * 3) / 5; // 3/5 means all selTextFrame is visible for print panel etc (text is too low otherwise)
            #endregion

            #region compute size of view rectangle
            int     frameWidth      = maxFrameWidth;
            int     frameHeight     = maxFrameHeight;
            // The smaller scale wins so the frame keeps the reference aspect ratio; e.g. panel
            // 500x300 gives max 300x180, ref 200x100 gives scales 1.5 and 1.8, so the frame is
            // 300x150.
            double  scaleFactorWidth    = (double)maxFrameWidth / (double)aRefSize.Width;
            double  scaleFactorHeight   = (double)maxFrameHeight / (double)aRefSize.Height;
            if(scaleFactorWidth < scaleFactorHeight) {
                frameHeight     = (int)System.Math.Round(scaleFactorWidth * aRefSize.Height);
            }
            else if(scaleFactorWidth > scaleFactorHeight) {
                frameWidth      = (int)System.Math.Round(scaleFactorHeight * aRefSize.Width);
            }
            #endregion

            // The frame is centered in the panel; e.g. 500x300 with a 300x150 frame gives left
            // 100, top 75.
            int     frameLeft       = (int)System.Math.Round((double)Width / 2.0 - (double)frameWidth / 2.0);
            int     frameTop        = (int)System.Math.Round((double)Height / 2.0 - (double)frameHeight / 2.0);

            return new Rectangle(frameLeft, frameTop, frameWidth, frameHeight);
        }

        /// <summary>Gets the full size hint border.</summary>
        private Rectangle GetSelectionHintBorder(Rectangle aFrameRect) {
            // Only the height ratio is used, since the frame shares the full size's aspect ratio
            // up to rounding.
            double  scaleFactor     = (double)aFrameRect.Height / (double)m_selectionHintFullSize.Height;
            int     borderLeft      = aFrameRect.Left +
                                        (int)System.Math.Round(((double)m_selectionHintRect.Left) * scaleFactor);
            int     borderTop       = aFrameRect.Top +
                                        (int)System.Math.Round(((double)m_selectionHintRect.Top) * scaleFactor);
            int     borderWidth     = (int)System.Math.Round(((double)m_selectionHintRect.Width) * scaleFactor);
            int     borderHeight    = (int)System.Math.Round(((double)m_selectionHintRect.Height) * scaleFactor);
            // A hint reaching the right or bottom edge of the full size is snapped to the frame
            // edge, so rounding never leaves a gap or overhang.
            if(m_selectionHintRect.Left + m_selectionHintRect.Width == m_selectionHintFullSize.Width) {
                borderWidth         = aFrameRect.Right - borderLeft;
            }
            if(m_selectionHintRect.Top + m_selectionHintRect.Height == m_selectionHintFullSize.Height) {
                borderHeight        = aFrameRect.Bottom - borderTop;
            }

            return new Rectangle(borderLeft, borderTop, borderWidth, borderHeight);
        }

        /// <summary>Event handler that is invoked when scale factor has changed.</summary>
        private void CepImage_ScaleFactorChanged(object sender, EventArgs e) {
            // fire event
            FireScaleFactorChangedEvent();
        }

        /// <summary>Event handler that is invoked when image selection has changed.</summary>
        private void CepImage_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // update visual controls
            SyncCancelSelMenu();

            // fire event
            FireSelectionChangedEvent(e.Cause, e.OldSelection, e.NewSelection);
        }

        /// <summary>Event handler that is invoked when spatial rectangle of a current
        /// image selection changes.</summary>
        private void CepImage_ContinuousSelectionChanged(object sender, ContinuousSelectionChangedEventArgs e) {
            Rectangle   scaledSel       = e.ScaledSelection;
            Rectangle   unscaledSel     = e.UnscaledSelection;
            // An empty unscaled selection clears the status; the scaled template is used only when
            // a scaled rectangle is also given.
            if(unscaledSel.IsEmpty) {
                m_selStatusInfo         = "";
            }
            else {
                if(scaledSel.IsEmpty) {
                    m_selStatusInfo     = string.Format(m_selStatusInfoTmplUnscaled, unscaledSel.X.ToString(), unscaledSel.Y.ToString(),
                                                            unscaledSel.Width.ToString(), unscaledSel.Height.ToString());
                }
                else {
                    m_selStatusInfo     = string.Format(m_selStatusInfoTmplScaled, unscaledSel.X.ToString(), unscaledSel.Y.ToString(),
                                                            unscaledSel.Width.ToString(), unscaledSel.Height.ToString(),
                                                            scaledSel.X.ToString(), scaledSel.Y.ToString(),
                                                            scaledSel.Width.ToString(), scaledSel.Height.ToString());
                }
            }

            // fire event
            FireSelectionStatusChangedEvent();
        }

        /// <summary>Event handler that is invoked when an image has been annotated.</summary>
        private void CepImage_SelectionSizeChanged(object sender, EventArgs e) {
            // fire event
            FireSelectionSizeChangedEvent();
        }

        /// <summary>Event handler that is invoked when a user or some computational mechanism
        /// voluntarily activates the selection cancel command.</summary>
        private void MniCancSel_Click(object sender, EventArgs e) {
            m_cepImage.Deselect();
        }

        /// <summary>Event handler that is invoked when the image has been changed through an action
        /// regarding the image inset.</summary>
        private void CepImage_InsetImageActionDone(object sender, InsetImageActionDoneEventArgs e) {
            // fire event
            FireInsetImageActionDoneEvent(e);
        }

        /// <summary>Raises the SizeChanged event.</summary>
        protected override void OnSizeChanged(EventArgs e) {
            // Resizing refits the image and recenters it, then repaints the hint, whose frame
            // depends on the panel size.
            base.OnSizeChanged(e);
            AdjustSizeAndLocation();
            Invalidate();
        }

        /// <summary>Handles paint event of this view.</summary>
        protected override void OnPaint(PaintEventArgs e) {
            #region invoke base method
            base.OnPaint(e);
            #endregion

            #region do text and hint selection painting is no image is displayed
            // The hint and texts are drawn only when no image is shown, since the picture box then
            // covers nothing.
            if(!ImageVisible) {
                Graphics    g       = e.Graphics;

                if(m_selectionHintEnabled) {
                    if(m_selectionHintRect.IsEmpty) {
                        // The 100x100 reference gives a square frame for the centered text,
                        // instead of the stored hint size.
                        RectangleF  frame   = GetSelectionHintFrame(new Size(100, 100));    // hard wired dummy reference size to get small size
                        g.DrawString(m_noSelectionText, m_noSelectiontTextFnt, CXUITheme.Brushes.ControlText,
                                        frame, sm_selTextFmt);
                    }
                    else {
                        #region paint selection hint frame
                        Rectangle   frameRect       = GetSelectionHintFrame();
                        g.DrawRectangle(CXUITheme.Pens.ControlDark, frameRect);

                        // The cancel text area is two font heights below the frame; mouse handling
                        // hit tests against this stored rectangle.
                        m_cancelSelTextFrame        = new RectangleF(frameRect.Left, frameRect.Bottom,
                                                        frameRect.Width, FontHeight * 2);
                        #endregion

                        #region paint selection hint
                        Rectangle   hintRect        = GetSelectionHintBorder(frameRect);
                        g.FillRectangle(CXUITheme.Brushes.WinMinControl, hintRect);
                        // Both pens are drawn on the same rectangle, the foreground over the
                        // background.
                        g.DrawRectangle(m_selLineBack, hintRect);
                        g.DrawRectangle(m_selLineFore, hintRect);
                        Font        selFnt          = m_cancelSelTextSelected ?
                                                        m_selectiontTextHighlFnt : CXUITheme.Fonts.StandardDialogFont;
                        g.DrawString(m_cancelSelectionText, selFnt, CXUITheme.Brushes.Highlight,
                                        m_cancelSelTextFrame, sm_selTextFmt);
                        #endregion
                    }
                }
                else if(!string.IsNullOrEmpty(m_noSelectionPossibleText)) {
                    RectangleF  frame   = GetSelectionHintFrame(new Size(100, 100));    // hard wired dummy reference size to get small size
                    g.DrawString(m_noSelectionPossibleText, CXUITheme.Fonts.StandardDialogFont, CXUITheme.Brushes.ControlTextNormal, frame, sm_selTextFmt);
                }
            }
            #endregion
        }

        /// <summary>Raises the MouseMove event and detects
        /// whether the cancel selection text is hit.</summary>
        protected override void OnMouseMove(MouseEventArgs e) {
            base.OnMouseMove(e);

            // check cancel selection text
            bool    selChanged  = false;
            // The frame keeps its last painted value, so the hit test still uses it after the hint
            // is cleared or an image is shown.
            if(m_cancelSelTextFrame.Contains(e.Location)) {
                // Only a change of hover state updates the cursor and repaints, so moving inside
                // the text does not redraw constantly.
                selChanged      = !m_cancelSelTextSelected;
            }
            else {
                selChanged      = m_cancelSelTextSelected;
            }
            if(selChanged) {
                m_cancelSelTextSelected     = !m_cancelSelTextSelected;
                Cursor                      = m_cancelSelTextSelected ? System.Windows.Forms.Cursors.Hand : System.Windows.Forms.Cursors.Default;
                Invalidate();
            }
        }
        
        /// <summary>Raises the MouseDown event and detects
        /// whether the cancel selection text is hit.</summary>
        protected override void OnMouseDown(MouseEventArgs e) {
            base.OnMouseDown(e);

            // check cancel selection text
            m_cancelSelTextMouseDown    = m_cancelSelTextSelected;

            // Clicking the panel hands focus to the picture box when it shows an image.
            SetFocused();
        }

        /// <summary>Raises the MouseUp event and detects
        /// whether the cancel selection text is hit.</summary>
        protected override void OnMouseUp(MouseEventArgs e) {
            base.OnMouseUp(e);

            // check cancel selection text
            if(m_cancelSelTextMouseDown && m_cancelSelTextSelected) {
                // clear selection hint
                SetSelectionHint(Size.Empty, Rectangle.Empty);

                // fire event
                FireSelectionHintCanceledEvent();
            }
        }

        /// <summary>Event firing for a scale factor change event.</summary>
        private void FireScaleFactorChangedEvent() {
            // Handlers are checked for null because raising an event with no subscribers would
            // throw.
            if(ScaleFactorChanged != null) {
                ScaleFactorChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>Event firing for a selection changed event.</summary>
        private void FireSelectionChangedEvent(SelectionCause aSelCause, Rectangle anOldSelection, Rectangle aNewSelection) {
            if(SelectionChanged != null) {
                SelectionChangedEventArgs   ea  = new SelectionChangedEventArgs(aSelCause, anOldSelection, aNewSelection);
                SelectionChanged(this, ea);
            }
        }

        /// <summary>Event firing for a selection status change event.</summary>
        private void FireSelectionStatusChangedEvent() {
            if(SelectionStatusChanged != null) {
                SelectionStatusChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>Event firing for selection size changed event.</summary>
        private void FireSelectionSizeChangedEvent() {
            if(SelectionSizeChanged != null) {
                SelectionSizeChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>Event firing for selection hint canceled event.</summary>
        private void FireSelectionHintCanceledEvent() {
            if(SelectionHintCanceled != null) {
                SelectionHintCanceled(this, EventArgs.Empty);
            }
        }

        /// <summary>Event firing for an inset image action done event.</summary>
        private void FireInsetImageActionDoneEvent(InsetImageActionDoneEventArgs ea) {
            if(InsetImageActionDone != null) {
                InsetImageActionDone(this, ea);
            }
        }
    }
}
