using System;
using System.Drawing;
using System.Windows.Forms;

namespace Valrozo.CYREZA.Utils.Screenshot
{
    /// <summary>
    /// Small borderless window that follows the cursor of the area chooser and shows the screen
    /// around the current help-lines center enlarged, with the size of the selected area below it.
    /// The enlarged image is built in the background by a CXImageBuilder.
    /// </summary>
    public class CXMagnifier : System.Windows.Forms.Form
    {
        #region Private Members
        private const int CURSOR_DISTANCE = 24;
        private CXImageBuilder m_imageBuilder;
        private Bitmap m_previewImage;
        private bool m_previewReady;
        private int m_padWidth;
        private int m_factor;
        private bool m_showTarget;
        private string m_sizeLabel;
        private Size m_selSize;
        private Point m_imageScreenOrigin;
        private Point m_lastRefPoint;
        #endregion // Private Members.


        #region Constructor, Destructor
        public CXMagnifier()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            ControlBox = false;
            TopMost = true;
            DoubleBuffered = true;
            BackColor = Color.Black;
            ForeColor = Color.White;
            L_Init();
        }

        private void L_Init()
        {
            m_padWidth = 12;
            m_factor = 6;
            m_showTarget = true;
            m_sizeLabel = string.Empty;
            m_lastRefPoint = new Point(int.MinValue, int.MinValue);
            m_imageBuilder = new CXImageBuilder(this);
        }

        public void L_Dispose()
        {
            if (m_imageBuilder != null)
            {
                m_imageBuilder.L_Dispose();
                m_imageBuilder = null;
                DisposePreviewImage();
            }
        }

        private void DisposePreviewImage()
        {
            if (m_previewImage != null)
            {
                m_previewImage.Dispose();
                m_previewImage = null;
            }
            m_previewReady = false;
        }
        #endregion


        #region Public Methods and Properties
        /// <summary>
        /// Number of screen pixels shown on each side of the center pixel.
        /// </summary>
        public int PadWidth
        {
            get { return m_padWidth; }
            set
            {
                if (m_padWidth != value)
                {
                    m_padWidth = value;
                    SyncImageSize();
                }
            }
        }

        /// <summary>
        /// Enlargement factor: each screen pixel is drawn as Factor x Factor pixels.
        /// </summary>
        public int Factor
        {
            get { return m_factor; }
            set
            {
                if (m_factor != value)
                {
                    m_factor = value;
                    SyncImageSize();
                }
            }
        }

        /// <summary>
        /// Shows a frame around the center pixel.
        /// </summary>
        public bool ShowTarget
        {
            get { return m_showTarget; }
            set
            {
                m_showTarget = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Text put in front of the size of the selected area.
        /// </summary>
        public string SizeLabel
        {
            get { return m_sizeLabel; }
            set { m_sizeLabel = value ?? string.Empty; }
        }

        public Size L_PreferredSize
        {
            get
            {
                int ext = ImageExtension;
                return new Size(ext + 2, ext + 2 + Font.Height + 4);
            }
        }

        /// <summary>
        /// Screen position of the image's upper left corner, i.e. of the chooser's client area.
        /// </summary>
        public void SetImageScreenOrigin(Point anOrigin)
        {
            m_imageScreenOrigin = anOrigin;
        }

        /// <summary>
        /// Moves the magnifier beside the cursor and builds the enlarged image around the
        /// help-lines center. All points are in image (chooser client) coordinates.
        /// </summary>
        public void SyncToCursor(Image aSourceImage, Point aCursorLocation, Point aHlpLinesCenter,
            Point aStartPoint, Size aSelectedSize, bool forceRefresh)
        {
            m_selSize = aSelectedSize;
            PlaceBesideCursor(aCursorLocation);

            if (aSourceImage != null && (forceRefresh || aHlpLinesCenter != m_lastRefPoint))
            {
                m_lastRefPoint = aHlpLinesCenter;
                if (m_previewImage == null)
                {
                    int ext = ImageExtension;
                    m_previewImage = new Bitmap(ext, ext);
                }
                m_previewReady = false;
                m_imageBuilder.BuildPreview(aHlpLinesCenter, aSourceImage, m_previewImage, aHlpLinesCenter);
            }
            Invalidate();
        }

        /// <summary>
        /// Called by the image builder when the last requested image is complete.
        /// </summary>
        public void SetPreviewImageBuildEnded(bool isEnded)
        {
            m_previewReady = isEnded;
            Invalidate();
        }
        #endregion // Public Methods and Properties.


        #region Private Methods
        private int ImageExtension
        {
            get { return (m_padWidth * 2 + 1) * m_factor; }
        }

        private void SyncImageSize()
        {
            if (m_imageBuilder != null)
            {
                m_imageBuilder.CancelImageBuilding();
                DisposePreviewImage();
                m_imageBuilder.SyncCroppedImage();
                m_lastRefPoint = new Point(int.MinValue, int.MinValue);
                if (Visible)
                {
                    Size = L_PreferredSize;
                }
            }
        }

        /// <summary>
        /// Right below the cursor; on the other side where the screen ends.
        /// </summary>
        private void PlaceBesideCursor(Point aCursorLocation)
        {
            Point scrPos = new Point(aCursorLocation.X + m_imageScreenOrigin.X, aCursorLocation.Y + m_imageScreenOrigin.Y);
            Rectangle scrArea = Screen.FromPoint(scrPos).Bounds;
            int x = scrPos.X + CURSOR_DISTANCE;
            int y = scrPos.Y + CURSOR_DISTANCE;
            if (x + Width > scrArea.Right)
            {
                x = scrPos.X - CURSOR_DISTANCE - Width;
            }
            if (y + Height > scrArea.Bottom)
            {
                y = scrPos.Y - CURSOR_DISTANCE - Height;
            }
            Location = new Point(x, y);
            // stays above the chooser it belongs to
            BringToFront();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int ext = ImageExtension;
            Rectangle imgRect = new Rectangle(1, 1, ext, ext);
            if (m_previewReady && m_previewImage != null)
            {
                e.Graphics.DrawImageUnscaled(m_previewImage, imgRect.Location);
            }
            if (m_showTarget)
            {
                using (Pen targetPen = new Pen(Color.Red))
                {
                    e.Graphics.DrawRectangle(targetPen, imgRect.X + m_padWidth * m_factor - 1,
                        imgRect.Y + m_padWidth * m_factor - 1, m_factor + 1, m_factor + 1);
                }
            }
            e.Graphics.DrawRectangle(SystemPens.ControlDark, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);

            string sizeText = m_sizeLabel + " " + m_selSize.Width + " x " + m_selSize.Height;
            TextRenderer.DrawText(e.Graphics, sizeText.Trim(), Font,
                new Rectangle(1, imgRect.Bottom + 2, ext, Font.Height + 2), ForeColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.SingleLine);
        }
        #endregion // Private Methods.
    }
}
