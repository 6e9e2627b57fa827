using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;


namespace Valrozo.CYREZA.Utils.Screenshot
{
    /// <summary>
    /// Choose a desktop area by moving the mouse while pressing the left mouse
    /// button.
    /// <para>
    /// This form displays a screenshot of the full desktop area with a gray
    /// shaded mask over it. As soon as the user has started drawing the  mask
    /// will be removed for the area which is enclosed by both positions of the
    /// recent and the last point of the mouse cursor. A red rubber-band line
    /// with white, blended background will be displayed, which enclose the avai-
    /// lable space. The line disappears while the mouse is moving, to ensure
    /// that no rubber-band lines are visible on the final screenshot.
    /// When the user releases the mouse, all rubber-band lines will be displayed
    /// again and the proces terminates. The function can be aborted by pressing
    /// the ESC-key while this form is displayed.
    /// </para>
    /// <para>
    /// Furthermore this form contains a magnifier, which can be displayed with
    /// the SPACE-key. Initially the last stored state of the magnifier item
    /// will be restored. The key can be used to switch the mouse cursor mode
    /// between fixed mode, where the cursor doesn't move (the location where
    /// it was set last after the space-key was pressed) and free mode, where
    /// the user can freely move the mouse cursor. The free mode is indicated
    /// by a new cursor. Because the cursor can no longer be seen, the more
    /// exacty magnifier can be used to position the mouse to the intersection
    /// of the help lines, while the corresponding part od the underlying
    /// screenshot will be displayed magnifyed.
    /// </para>
    /// <para>
    /// The ESC-key aborts the operation.
    /// </para>
    /// </summary>
    public class CXAreaChooser : System.Windows.Forms.Form
    {
        #region Private Members
        private CXChooseView m_chooseView;
        private System.ComponentModel.IContainer components = null;
        private Image m_fullScreenShot;
        /// <summary>
        /// This is the top-left of the full desktop bounds. It can be negative when a monitor lies
        /// left of or above the primary screen.
        /// </summary>
        private Point m_desktopOrigin;
        // Magnifier related
        private CXMagnifier m_magnifier;
        private MagnifierMode m_magnifierMode;
        private bool m_showMagnifierOnStart;
        #endregion // Private Members.


        #region Windows-Form-Designer generated code
        /// <summary>
        /// Standard dispose method.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CXAreaChooser));
            this.m_chooseView = new Valrozo.CYREZA.Utils.Screenshot.CXChooseView();
            this.SuspendLayout();
            // m_chooseView
            this.m_chooseView.BackColor = System.Drawing.Color.Transparent;
            this.m_chooseView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_chooseView.Location = new System.Drawing.Point(0, 0);
            this.m_chooseView.Name = "m_chooseView";
            this.m_chooseView.Size = new System.Drawing.Size(10, 10);
            this.m_chooseView.TabIndex = 0;
            // AreaChooser
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(10, 10);
            this.ControlBox = false;
            this.Controls.Add(this.m_chooseView);
            this.Cursor = System.Windows.Forms.Cursors.Cross;
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Location = new System.Drawing.Point(10000, 10000);
            this.Name = "AreaChooser";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "AreaChooser";
            this.TopMost = true;
            this.ResumeLayout(false);
        }
        #endregion


        #region Constructor, Destructor
        /// <summary>
        /// Constructor.
        /// </summary>
        public CXAreaChooser()
        {
            InitializeComponent();
            L_Init();
        }


        /// <summary>
        /// Release Resources.
        /// </summary>
        public void L_Dispose()
        {
            // Dispose Magnifier.
            m_magnifier.MouseEnter -= new System.EventHandler(this.Magnifier_MouseEnter);
            // The handler is unhooked before the magnifier is released so no MouseEnter arrives on
            // a disposed magnifier. Calling this method twice would fail, because m_magnifier is
            // null afterwards.
            m_magnifier.L_Dispose();
            m_magnifier = null;
            m_chooseView.L_Dispose();
            DisposeFullImage();
        }
        #endregion


        #region Public Methods and Properties
        /// <summary>
        /// Dispose an image which was shown as background representing
        /// the full screen shot.
        /// </summary>
        private void DisposeFullImage()
        {
            if (m_fullScreenShot != null)
            {
                m_fullScreenShot.Dispose();
                m_fullScreenShot = null;
            }
        }


        /// <summary>
        /// Intialization.
        /// </summary>
        private void L_Init()
        {
            m_chooseView.SetChooser(this);
            m_magnifier = new CXMagnifier();
            m_magnifier.MouseEnter += new System.EventHandler(this.Magnifier_MouseEnter);
            m_magnifierMode = MagnifierMode.None;
        }


        /// <summary>
        /// Get the magnifier, which is shown on this form. It will be managed
        /// by the AreaChooser.
        /// <para>
        /// Normally the magnifier shouldn't be manipulated further by the application,
        /// but nevertheless if it would be the case it is possible.
        /// </para>
        /// </summary>
        public CXMagnifier AreaMagnifier
        {
            get
            {
                return m_magnifier;
            }
        }


        /// <summary>
        /// Control if the magnifier will be shown initially or not.
        /// </summary>
        public bool ShowMagnifierOnStart
        {
            get
            {
                return m_showMagnifierOnStart;
            }
            set
            {
                m_showMagnifierOnStart = value;
            }
        }


        /// <summary>
        /// Get the area which was choosen by the user, in view coordinates.
        /// The coordinate system used is that of the AreaChooser.
        /// </summary>
        public Rectangle ChoosenArea
        {
            get
            {
                return m_chooseView.SelectedArea;
            }
        }


        /// <summary>
        /// Get the area which was choosen by the user, in screen coordinates.
        /// The coordinate system is that of the defaul screen.
        /// If no area was selected then the resulting rectangle will have a width bzw height of zero.
        /// </summary>
        public Rectangle ChoosenScreenArea
        {
            get
            {
                Rectangle lArea = m_chooseView.SelectedArea;
                // A selection with zero width or height is returned unconverted, so callers must
                // test the size before using the location.
                if (lArea.Width > 0 && lArea.Height > 0)
                {
                    return new Rectangle(ConvertToScreenCoordinates(lArea.Location), lArea.Size);
                }
                else return lArea;
            }
        }


        /// <summary>
        /// This set method is used only in the CheckValues method.
        /// </summary>
        /// <param name="aFullScreenShot">the image with the screenshot.</param>
        internal void SetFullScreenShot(Image aFullScreenShot)
        {
            // The previously held image is disposed first. This object takes ownership of the new
            // one and disposes it later.
            DisposeFullImage();
            m_fullScreenShot = aFullScreenShot;
        }


        /// <summary>
        /// returns true if the help lines follow the mouse pointer and the
        /// magnifier (if visible) uses the mouse pointers position (like the
        /// user sees it on the screen) as the source position for magnification.
        /// </summary>
        internal bool MouseMoveChangeSelection
        {
            get
            {
                // Only in Free mode does mouse movement stop driving the help lines.
                return (m_magnifierMode != MagnifierMode.Free);
            }
        }


        /// <summary>
        /// Set a new magnifier mode, which means also a propper adjustment of
        /// related members.
        /// <para>
        /// If the magnifier is visible a new image part may be extracted and
        /// the magnifier will be refreshed.
        /// </para>
        /// </summary>
        /// <param name="aMode">the new magnifier mode.</param>
        private void SetMagnifierMode(MagnifierMode aMode)
        {
            // Setting the current mode again is a no-op, so the cursor and visibility are not
            // touched.
            if (aMode != m_magnifierMode)
            {
                m_magnifierMode = aMode;
                switch (m_magnifierMode)
                {
                    case MagnifierMode.None:
                        {
                            this.Cursor = Cursors.Cross;
                            ShowMagnifier = false;
                            break;
                        }
                    case MagnifierMode.Selection:
                        {
                            this.Cursor = Cursors.Cross;
                            ShowMagnifier = true;
                            break;
                        }
                    case MagnifierMode.Free:
                        {
                            this.Cursor = Cursors.NoMove2D;
                            ShowMagnifier = true;
                            break;
                        }
                }
            }
        }


        /// <summary>
        /// Switch the Magnifier mode, which means that
        /// <list type="bullet">
        /// <item>change the mouse cursor,</item>
        /// <item>assign the mode to be used for extracting points for the magnifier item.</item>
        /// </list>
        /// </summary>
        private void SwitchMagnifierMode()
        {
            // Space cycles the modes None -> Selection -> Free -> None.
            switch (m_magnifierMode)
            {
                case MagnifierMode.None:
                    {
                        SetMagnifierMode(MagnifierMode.Selection);
                        break;
                    }
                case MagnifierMode.Selection:
                    {
                        SetMagnifierMode(MagnifierMode.Free);
                        break;
                    }
                case MagnifierMode.Free:
                    {
                        // Set the last known position as mouse cursors new location.
                        Cursor.Position = ConvertToScreenCoordinates(m_chooseView.HelpLinesCenter);
                        SetMagnifierMode(MagnifierMode.None);
                        break;
                    }
            }
        }


        /// <summary>
        /// Return if the magnifier shall be shown, or hide it.
        /// </summary>
        private bool ShowMagnifier
        {
            get
            {
                return m_magnifier.Visible;
            }
            set
            {
                if (m_magnifier.Visible != value)
                {
                    if (value)
                    {
                        // Remember:
                        // The magnifier will have the AreaChooser as owner, because
                        // we don't want the magnifier will be inserted into the AddinFormList
                        // and therefore disturb the enumeration there.
                        m_magnifier.Show(this);
                        // Ensure actual size, because initialization may take place while closed.
                        m_magnifier.Size = m_magnifier.L_PreferredSize;
                        // Prevent the magnifier from stealing the focus of this form.
                        SyncMagnifier(true, false);
                        // The form re-selects itself so that Esc, Space and H keep arriving here
                        // rather than at the magnifier.
                        this.Select();
                    }
                    else
                    {
                        m_magnifier.Hide();
                    }
                }
            }
        }


        /// <summary>
        /// Convert a point from this form´s (choose view) coordinates system into
        /// screen coordinates.
        /// </summary>
        /// <param name="aPoint">The point in view coordinates.</param>
        /// <returns>The point in screen coordinates.</returns>
        private Point ConvertToScreenCoordinates(Point aPoint)
        {
            // For example, with the desktop origin at (-1920, 0), the view point (100, 50) becomes
            // the screen point (-1820, 50).
            return new Point(aPoint.X + m_desktopOrigin.X, aPoint.Y + m_desktopOrigin.Y);
        }


        /// <summary>
        /// Synchronize the image item in the magnifier to the cursor.
        /// </summary>
        /// <param name="withOwnRefresh">if false, only the child magnifier form
        ///                              will do the refresh.</param>
        /// <param name="forceMagnifierRefresh">if true the magnifier will do a refresh
        ///                                     independet if the position has changed
        ///                                     or not, else it will do the refresh
        ///                                     only if the position has changed.</param>
        internal void SyncMagnifier(bool withOwnRefresh, bool forceMagnifierRefresh)
        {
            // Synchronize all overlay drawings in this form first.
            // This is important because the magnifier may use some of this information,
            // and if not the magnified image could be wrong.
            if (withOwnRefresh)
            {
                // The overlay is redrawn first because the magnifier reads what this form has
                // drawn.
                Refresh();
            }
            // Sync magnifier item with the cursor, when visible.
            // It must match the cursor position exactly and therefore it
            // is neccesarry to translate the position.
            if (m_magnifier.Visible)
            {
                Point lD1 = m_chooseView.HelpLinesCenter;
                Point lD2 = m_chooseView.HelpLinesCenter;
                // A StartPoint.X of int.MinValue means no drag has started. In that case both
                // source points are the help-line centre.
                if (m_chooseView.StartPoint.X > int.MinValue)
                {
                    lD1 = m_chooseView.StartPoint;
                }

                m_magnifier.SyncToCursor(m_fullScreenShot,
                                        m_chooseView.CurrentMouseLocation,
                                        lD2,
                                        lD1,
                                        m_chooseView.SelectedArea.Size,
                                        forceMagnifierRefresh);
            }
        }
        #endregion // Public Methods and Properties.


        #region Eventhandler
        /// <summary>
        /// Called if no selection was started before or if the magnifier has changed
        /// to free mode. In free mode the current position of the lines
        /// is used as one corner of the selected rectangle. The setting of
        /// the lines will be continued afterwards.
        /// After the mouse down the current position for the magnifier source
        /// is taken from the point returned by m_chooseView.StartPoint.
        /// </summary>
        internal void ChooseViewMouseDown()
        {
            if (m_magnifierMode == MagnifierMode.Free)
            {
                // Assume the center of the help lines as new mouse cursor position.
                Cursor.Position = ConvertToScreenCoordinates(m_chooseView.HelpLinesCenter);
                // After this assign the mode which uses the choose points as source
                // for the magnifier.
                SetMagnifierMode(MagnifierMode.Selection);
            }
        }


        /// <summary>
        /// called on a MouseUp event of the contained CXChooseView object.
        /// </summary>
        internal void ChooseViewMouseUp()
        {
            // The magnifier is closed before the result is set, so it is gone before the modal
            // loop returns.
            m_magnifier.Close();
            DialogResult = DialogResult.OK;
        }


        /// <summary>
        /// Called if a key was pressed in the choose view.
        /// </summary>
        /// <param name="e">parameters describing the event.</param>
        internal void ChooseViewKeyDown(KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Escape:
                    m_magnifier.Close();
                    // Setting DialogResult ends the modal dialog. Callers must check for Cancel
                    // before reading ChoosenArea.
                    DialogResult = DialogResult.Cancel;
                    break;
                case Keys.Space:
                    SwitchMagnifierMode();
                    break;
                case Keys.H:
                    m_magnifier.ShowTarget = !m_magnifier.ShowTarget;
                    break;
            }
        }


        /// <summary>
        /// Called whe VisibleChanged or if the visibility has changed.
        /// </summary>
        /// <param name="e">standard parameters</param>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (Visible)
            {
                // Adjust the size and position to cover the whole screen.
                // The AreaChooser starts at its left-top cornetr with the area to be selected,
                // while the MagnifierItem behaves flexibel with regard to its position.
                Bounds = CXScreenshot.GetFullDesktopBounds();
                // Every later conversion to screen coordinates depends on this origin, so it must
                // be set before the magnifier is shown.
                m_desktopOrigin = Bounds.Location;
                m_magnifier.SetImageScreenOrigin(m_desktopOrigin);
                // Fix Problem in Win7:
                // If the display of the screenshot appears delayed then a full backgroundImage will be
                // displayed first, what will disturb as a flickering effect.
                System.Threading.Thread.Sleep(250);
                if (m_showMagnifierOnStart)
                {
                    // The magnifier is shown only after the bounds and origin are known, so its
                    // first sync uses correct coordinates.
                    SetMagnifierMode(MagnifierMode.Selection);
                }
            }
        }


        /// <summary>
        /// Called whe BackgroundImageChanged or if the BackgroundImage has changed.
        /// </summary>
        /// <param name="e">standard parameters</param>
        protected override void OnBackgroundImageChanged(EventArgs e)
        {
            base.OnBackgroundImageChanged(e);
            // The old copy is released whenever the background changes, including when it is
            // cleared to null.
            DisposeFullImage();
            if (this.BackgroundImage != null)
            {
                // Copy namely the bitmap of the digital image, because this
                // must not be disposed of until the magnifier item exists.
                // The SetItemImage() method makes also a copy of it.
                m_fullScreenShot = new Bitmap(this.BackgroundImage);
            }
        }


        /// <summary>
        /// Slot for the CXMagnifier.MouseEnter event, which should be ignored here.
        /// <para>
        /// When entering the magnifiers screenshot with the mouse, which will be the mouse
        /// for short period of time, then the own magnifier gets the active form and
        /// therefore it will be displayed in "upright" state instead of fading out.
        /// Workaround is to get the AreaChooser form the active form, so the magnifier shows
        /// the faded state correctly again and the selection can be continued.
        /// </para>
        /// </summary>
        /// <param name="e">standard parameters</param>
        private void Magnifier_MouseEnter(object sender, EventArgs e)
        {
            // Sequence is of high importance.
            ShowMagnifier = false;
            // Move the magnifier out of the visible desktop area, so that we will get
            // the correct mouse position. This is important because the user may use the
            // "space" and "h" key to influcence the magnifier, what is only possible while
            // this form (the AreaChooser) is the first form receiving key events.
            m_magnifier.Location = new Point(-10000, -10000);
            // The order matters. Hiding, moving away and showing again means Show re-selects this
            // form and resizes the magnifier.
            ShowMagnifier = true;
        }
        #endregion // Eventhandler
    }
}
