/*
 * Captures a bitmap of the desktop region that Mode selects; in Area mode, the user cuts a
 * rectangle out of a frozen capture of the whole virtual desktop. MakeScreenShot can hide the main
 * form first, then sends the mode to CaptureScreen, CaptureAdditionalScreen or ChooseAreaShot, and
 * shows the form again in a finally block. Every capture path ends in CaptureScreen, which copies
 * screen pixels into a new bitmap and turns empty areas or copy failures into CXScreenshotExc. The
 * magnifier settings are only stored here and are copied onto a fresh CXAreaChooser's magnifier
 * for each area choice.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Valrozo.CYREZA.Utils.Screenshot
{
    /// <summary>
    /// Takes a screenshot of the part of the desktop the mode names. In Area mode the user
    /// chooses the area on a frozen image of the whole desktop (CXAreaChooser), helped by the
    /// magnifier.
    /// </summary>
    public class CXScreenshot
    {
        #region Private Members
        private ScreenshotMode m_mode;
        private string m_magnifierSizeLabel;
        private int m_magnifierPad;
        private int m_magnifierFactor;
        private bool m_showMagnifierOnStart;
        #endregion // Private Members.


        #region Constructor
        public CXScreenshot()
        {
            m_mode = ScreenshotMode.Area;
            m_magnifierSizeLabel = string.Empty;
            // Pad 12 and factor 6 match the values the magnifier starts with, so the chooser's
            // magnifier keeps its size unless these are changed.
            m_magnifierPad = 12;
            m_magnifierFactor = 6;
            m_showMagnifierOnStart = false;
        }
        #endregion


        #region Public Methods and Properties
        public ScreenshotMode Mode
        {
            get { return m_mode; }
            set { m_mode = value; }
        }

        public string MagnifierSizeLabel
        {
            get { return m_magnifierSizeLabel; }
            set { m_magnifierSizeLabel = value; }
        }

        public int MagnifierPad
        {
            get { return m_magnifierPad; }
            set { m_magnifierPad = value; }
        }

        public int MagnifierFactor
        {
            get { return m_magnifierFactor; }
            set { m_magnifierFactor = value; }
        }

        public bool ShowMagnifierOnStart
        {
            get { return m_showMagnifierOnStart; }
            set { m_showMagnifierOnStart = value; }
        }

        /// <summary>
        /// Bounds of the whole desktop over all screens.
        /// </summary>
        public static Rectangle GetFullDesktopBounds()
        {
            // The virtual screen spans all monitors and can have a negative origin when a monitor
            // lies left of or above the primary one; CaptureScreen copies from that location, so
            // this works.
            return SystemInformation.VirtualScreen;
        }

        /// <summary>
        /// Indexes (in Screen.AllScreens) of the screens besides the primary one.
        /// </summary>
        public static int[] GetAddtionalScreenNos()
        {
            List<int> scrNos = new List<int>();
            Screen[] screens = Screen.AllScreens;
            // The result holds positions in Screen.AllScreens, skipping the primary one; with
            // three screens where index 1 is primary, it is [0, 2].
            for (int i = 0; i < screens.Length; i++)
            {
                if (!screens[i].Primary)
                {
                    scrNos.Add(i);
                }
            }
            return scrNos.ToArray();
        }

        /// <summary>
        /// Takes the screenshot; the main window is hidden meanwhile if asked. Returns null when
        /// the user cancels the area choice.
        /// </summary>
        public Bitmap MakeScreenShot(System.Windows.Forms.Form aMainForm, bool hideMainWin)
        {
            Bitmap result = null;
            // Read before the main form is hidden, because hiding it can change which form is
            // active.
            Rectangle activeWinBounds = (System.Windows.Forms.Form.ActiveForm ?? aMainForm).Bounds;
            // The form is hidden and shown again only if it was visible at the start, so a hidden
            // main form stays hidden.
            bool wasVisible = aMainForm != null && aMainForm.Visible;
            if (hideMainWin && wasVisible)
            {
                aMainForm.Hide();
                // give the windows below the time to repaint before the screen is read
                Application.DoEvents();
                System.Threading.Thread.Sleep(300);
            }
            try
            {
                // A mode with no case here leaves result null.
                switch (m_mode)
                {
                    case ScreenshotMode.Area:
                        result = ChooseAreaShot();
                        break;
                    case ScreenshotMode.ActiveWindow:
                        result = CaptureScreen(activeWinBounds);
                        break;
                    case ScreenshotMode.PrimaryWorkingArea:
                        result = CaptureScreen(Screen.PrimaryScreen.WorkingArea);
                        break;
                    case ScreenshotMode.PrimaryScreen:
                        result = CaptureScreen(Screen.PrimaryScreen.Bounds);
                        break;
                    case ScreenshotMode.SecondScreen:
                        result = CaptureAdditionalScreen(0);
                        break;
                    case ScreenshotMode.ThirdScreen:
                        result = CaptureAdditionalScreen(1);
                        break;
                    case ScreenshotMode.FourthScreen:
                        result = CaptureAdditionalScreen(2);
                        break;
                    case ScreenshotMode.VirtualDesktop:
                        result = CaptureScreen(GetFullDesktopBounds());
                        break;
                }
            }
            finally
            {
                // Runs even when a capture throws, so the main form comes back in every case.
                if (hideMainWin && wasVisible)
                {
                    aMainForm.Show();
                    aMainForm.Activate();
                }
            }
            return result;
        }
        #endregion // Public Methods and Properties.


        #region Private Methods
        private Bitmap CaptureAdditionalScreen(int anAddlScreenIdx)
        {
            int[] scrNos = GetAddtionalScreenNos();
            // In the [0, 2] example, index 0 gives screen 0, index 1 gives screen 2, and index 2
            // (FourthScreen) throws because only two extra screens exist.
            if (anAddlScreenIdx >= scrNos.Length)
            {
                throw new CXScreenshotExc(CXResMan.RTM.GetString("msgScsErrNoScreen"));
            }
            return CaptureScreen(Screen.AllScreens[scrNos[anAddlScreenIdx]].Bounds);
        }

        private static Bitmap CaptureScreen(Rectangle aScreenArea)
        {
            // A zero or negative size would make the Bitmap constructor fail, so it is reported as
            // an empty-area error instead.
            if (aScreenArea.Width <= 0 || aScreenArea.Height <= 0)
            {
                throw new CXScreenshotExc(CXResMan.RTM.GetString("msgScsErrEmptyArea"));
            }
            Bitmap bmp = new Bitmap(aScreenArea.Width, aScreenArea.Height);
            try
            {
                using (Graphics grfx = Graphics.FromImage(bmp))
                {
                    grfx.CopyFromScreen(aScreenArea.Location, Point.Empty, aScreenArea.Size);
                }
            }
            catch (Exception ex)
            {
                // The bitmap is disposed on failure because the caller never receives it; the
                // original exception is kept as the inner one.
                bmp.Dispose();
                throw new CXScreenshotExc(CXResMan.RTM.GetString("msgScsErrCapture"), ex);
            }
            return bmp;
        }

        /// <summary>
        /// Shows the frozen desktop for choosing the area and cuts the chosen area out of it.
        /// </summary>
        private Bitmap ChooseAreaShot()
        {
            Bitmap result = null;
            // Captured before the chooser opens, so the user chooses on a still image and the
            // chooser window is not in the shot.
            Bitmap fullShot = CaptureScreen(GetFullDesktopBounds());
            CXAreaChooser chooser = new CXAreaChooser();
            try
            {
                // Set before the dialog is shown; each changed pad or factor makes the magnifier
                // rebuild its image size.
                chooser.AreaMagnifier.PadWidth = m_magnifierPad;
                chooser.AreaMagnifier.Factor = m_magnifierFactor;
                chooser.AreaMagnifier.SizeLabel = m_magnifierSizeLabel;
                chooser.ShowMagnifierOnStart = m_showMagnifierOnStart;
                chooser.BackgroundImage = fullShot;
                if (chooser.ShowDialog() == DialogResult.OK)
                {
                    // Clips the chosen area to the image; for example, (-10, 5, 50, 40) on a 1920
                    // x 1080 shot becomes (0, 5, 40, 40).
                    Rectangle area = Rectangle.Intersect(chooser.ChoosenArea, new Rectangle(Point.Empty, fullShot.Size));
                    if (area.Width > 0 && area.Height > 0)
                    {
                        // Clone gives a bitmap of its own, so fullShot can be disposed in the
                        // finally block; a cancel or an empty area returns null.
                        result = fullShot.Clone(area, fullShot.PixelFormat);
                    }
                }
            }
            finally
            {
                // Detached first so the chooser no longer refers to the bitmap that is disposed
                // last.
                chooser.BackgroundImage = null;
                chooser.L_Dispose();
                chooser.Dispose();
                fullShot.Dispose();
            }
            return result;
        }
        #endregion // Private Methods.
    }
}
