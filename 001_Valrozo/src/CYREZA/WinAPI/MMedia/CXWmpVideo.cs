using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AxWMPLib;

namespace Valrozo.CYREZA.WinAPI.MMedia
{
    /// <summary>
    /// Valrozo.STN.WinAPI.MMedia.CXWmpVideo extends the CXWmpGen 
    /// to a video player that is shown inside a display control.
    /// It provides all the minimal add-on functions above CXWmpGen 
    /// that are needed to run video sessions.
    /// </summary>
    public class CXWmpVideo : CXWmpGen, ICXVideoPlayer
    {
        /// <summary>
        /// Host control that receives the player as a child; while set, its SizeChanged event
        /// re-fits the player.
        /// </summary>
        private Control m_displayControl;
        /// <summary>
        /// Chooses how SynchronizeDisplayRectangle sizes the player: fill the host, or keep 4:3 or
        /// 16:9.
        /// </summary>
        private CXVideoDisplayFormat m_displayFormat;
        /// <summary>
        /// WMP Player
        /// </summary>
        private AxWindowsMediaPlayer m_player;
        /// <summary>
        /// Message filter that suppresses left mouse button double clicks 
        /// on the player element inside the display control.
        /// </summary>
        private IgnoreMouseClickMessageFilter m_ignMsgFilter;

        /// <summary>
        /// Initial Constructor.
        /// </summary>
        /// <param name="aSyncObject">Synchronization object required to synchronize the internal references of this player</param>
        public CXWmpVideo(ISynchronizeInvoke aSyncObject) :
            base(aSyncObject)
        {
            // void
        }

        /// <summary>
        /// Provides necessary dispose functions
        /// </summary>
        /// <param name="disposing">Flag that identifies whether dispose is controlled by user, or by GC.</param>
        protected override void Dispose(bool disposing)
        {
            // Guards against running the teardown twice, because Dispose can be reached again
            // after the first call.
            if (!Disposed)
            {
                // The base class runs first and this class clears its own references afterwards,
                // so the host and the filter are still set during the base teardown.
                base.Dispose(disposing);

                if (m_displayControl != null)
                {
                    // Unhooks the resize handler so the host control no longer holds a reference
                    // back to this player and does not call into it after disposal.
                    m_displayControl.SizeChanged -= OnDispCtl_SizeCha;
                    m_displayControl = null;
                }
                if (m_ignMsgFilter != null)
                {
                    // Clear only drops the filter's control references. Removal from the
                    // application filter list happens in DisconnectWmpPlayer.
                    m_ignMsgFilter.Clear();
                    m_ignMsgFilter = null;
                }
            } // if did not run here
        }// Dispose()

        /// <summary>
        /// Display control that shows the video
        /// </summary>
        public Control DisplayControl
        {
            get { return m_displayControl; }
            set
            {
                // Unhooks the previous host before replacing it, so a host that is switched out
                // stops resizing this player.
                if (m_displayControl != null)
                {
                    m_displayControl.SizeChanged -= OnDispCtl_SizeCha;
                }
                m_displayControl = value;
                // A null value is allowed. It leaves the player without a host, and
                // RegisterNewWmpPlayer then creates no player.
                if (m_displayControl != null)
                {
                    m_displayControl.SizeChanged += OnDispCtl_SizeCha;
                }
            }
        }

        /// <summary>
        /// Display format of the video. Depending on the display format and the physically 
        /// available space the player is sized so that it fits into the display control.
        /// </summary>
        public CXVideoDisplayFormat DisplayFormat
        {
            get { return m_displayFormat; }
            set
            {
                // Refits only on a real change, so setting the same format again does not resize
                // the player.
                if (m_displayFormat != value)
                {
                    m_displayFormat = value;
                    SynchronizeDisplayRectangle();
                }
            }
        }


        //======================================================================
        //=== Overrides from CXWmpGen
        //==

        /// <summary>
        /// Opens a selected media object. Opens a file only.
        /// This operating surface does not provide a remote control like a complete wmp player.
        /// </summary>
        /// <param name="aFileName">Sets the source to this userdefined file </param>
        protected override void Open(string aFileName)
        {
            // The player is refitted after the base opens the file, because the player may only
            // exist from this point on.
            base.Open(aFileName);
            SynchronizeDisplayRectangle();
        }//Open()

        /// <summary>
        /// Disconnects the WMP-Player, if existing
        /// </summary>
        protected override void DisconnectWmpPlayer()
        {
            // Does nothing when no player is attached, so it can be called repeatedly.
            if (m_player != null)
            {
                // The filter is removed from the application first. Otherwise it would keep
                // inspecting every message against controls that are being torn down.
                if (m_ignMsgFilter != null)
                {
                    Application.RemoveMessageFilter(m_ignMsgFilter);
                    m_ignMsgFilter.Clear();
                }
                if (m_displayControl != null)
                {
                    // Takes the ActiveX control out of the host before it is closed and released.
                    m_displayControl.Controls.Remove(m_player);
                }
                // Unhooking events and closing can throw from the ActiveX control. The error is
                // only shown, so the player reference and the members below are still reset.
                try
                {
                    // Handle events
                    m_player.PlayStateChange -= Player_OnPlayStateChange;
                    m_player.PositionChange -= Player_OnPositionChange;
                    m_player.MediaError -= Player_OnMediaError;

                    // Close media
                    m_player.close();
                    m_player.Dispose();
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error closing mediaplayer: " + ex.Message, "WMP-Error");
                }
                // Cleared outside the try block, so HasWmpPlayer reports false even when closing
                // failed.
                m_player = null;

                ResetMembers();

            } // if Player exists
        }// DisconnectWmpPlayer()

        /// <summary>
        /// Registers a new WMP player in the mediaplayer object.
        /// </summary>
        protected override void RegisterNewWmpPlayer()
        {
            // A player is only created when a host control exists, so HasWmpPlayer stays false
            // without a host.
            if (m_displayControl != null)
            {
                m_player = new AxWindowsMediaPlayer();
                // The control is added to the host before its properties are set, because the
                // ActiveX control has to be sited before its settings can be reached.
                m_displayControl.Controls.Add(m_player);
                m_player.Ctlenabled = true;
                m_player.enableContextMenu = false;
                // With uiMode "none" the built-in controls are hidden, so playback is driven only
                // through the Start, Stop and Pause overrides.
                m_player.uiMode = "none";
                // Media assigned by SetNewWmpMedia does not start by itself; StartWmpPlayer has to
                // be called.
                m_player.settings.autoStart = false;
                m_player.stretchToFit = true;
                m_player.settings.volume = 100;

                m_player.MediaError += Player_OnMediaError;
                m_player.PositionChange += Player_OnPositionChange;
                m_player.PlayStateChange += Player_OnPlayStateChange;
                // The filter is tied to this exact host and player pair, and it is recreated each
                // time a player is registered.
                m_ignMsgFilter = new IgnoreMouseClickMessageFilter(m_displayControl, m_player);
                Application.AddMessageFilter(m_ignMsgFilter);
            }
        }// RegisterNewWmpPlayer()
        
        /// <summary>
        /// Provides information about whether a wmpplayer object is attached
        /// </summary>
        protected override bool HasWmpPlayer
        {
            // The Start, Stop, Pause and position members below use m_player directly and assume
            // this is true.
            get { return m_player != null; }
        }


        //======================================================================
        //=== Helper for wmp
        //==

        /// <summary>
        /// Starts playing
        /// </summary>
        protected override void StartWmpPlayer()
        {
            // Requires an attached player; m_player is not checked here.
            m_player.Ctlcontrols.play();
        }// StartWmpPlayer()


        /// <summary>
        /// Stops playing
        /// </summary>
        protected override void StopWmpPlayer()
        {
            m_player.Ctlcontrols.stop();
        }//StopWmpPlayer()


        /// <summary>
        /// Pauses playing
        /// </summary>
        protected override void PauseWmpPlayer()
        {
            m_player.Ctlcontrols.pause();
        }//PauseWmpPlayer()


        /// <summary>
        /// Get the media position
        /// </summary>
        protected override double CurrentWmpPosition
        {
            // The position is in seconds, as WMP reports it. Length is kept in milliseconds.
            get { return m_player.Ctlcontrols.currentPosition; }
            set { m_player.Ctlcontrols.currentPosition = value; }
        }//CurrentWmpPosition


        /// <summary>
        /// Assigns a new media file to the player and stores its length.
        /// </summary>
        protected override void SetNewWmpMedia(string aFileName)
        {
            // newMedia only describes the file. Playback uses it after it is assigned to
            // currentMedia below.
            WMPLib.IWMPMedia playerMedia = m_player.newMedia(aFileName);
            // If no media object is returned, Length keeps its previous value.
            if (playerMedia != null)
            {
                // WMP reports the duration in seconds and Length holds milliseconds. Example: 12.5
                // s gives 12500.
                Length = (int)(playerMedia.duration * 1000);
            }
            m_player.currentMedia = playerMedia;
        }//SetNewWmpMedia()

        /// <summary>
        /// Retrieves the audio information about the current file.
        /// </summary>
        /// <returns></returns>
        protected override CXWmpItemInfo GetWmpItemInfo()
        {
            // Returns null when there is no player or no current media, so callers must handle
            // null.
            CXWmpItemInfo retVal = null;
            if (m_player != null &&
                m_player.currentMedia != null)
            {
                retVal = new CXWmpItemInfo(m_player.currentMedia.getItemInfo("FileType"),
                                           m_player.currentMedia.getItemInfo("Bitrate"),
                                           m_player.currentMedia.getItemInfo("isVBR"),
                                           m_player.currentMedia.getItemInfo("Channels"));
            }
            return retVal;
        }//GetWmpItemInfo()


        //======================================================================
        //=== Display format Handling
        //==

        /// <summary>
        /// Synchronizes the display 
        /// </summary>
        private void SynchronizeDisplayRectangle()
        {
            // Does nothing until both a host and a player exist. Open and the host's resize event
            // call this again later.
            if (m_displayControl != null &&
                           m_player != null)
            {
                if (m_displayFormat == CXVideoDisplayFormat.Variable)
                {
                    // Variable fills the whole host regardless of aspect ratio.
                    m_player.Size = new Size(m_displayControl.Width, m_displayControl.Height);
                }

                int tmpH, tmpW;

                // Synchronize 4:3 format
                if (m_displayFormat == CXVideoDisplayFormat.F4_3)
                {
                    // Fits the width first. Example: a 640 px wide host gives 640*3/4 = 480 px of
                    // height, which is kept when the host is at least 480 px high.
                    tmpH = (int)Math.Ceiling((double)(m_displayControl.Width * 3 / 4));
                    if (tmpH <= m_displayControl.Height)
                    {
                        m_player.Size = new Size(m_displayControl.Width, tmpH);
                    }
                    else
                    {
                        // Otherwise the height is the limit. Example: a 300 px high host gives
                        // 300*4/3 = 400 px of width.
                        tmpW = (int)Math.Ceiling((double)(m_displayControl.Height * 4 / 3));
                        m_player.Size = new Size(tmpW, m_displayControl.Height);
                    }
                }// 4:3

                // Synchronize 16:9 format
                if (m_displayFormat == CXVideoDisplayFormat.F16_9)
                {
                    // Example: a 1280 px wide host gives 1280*9/16 = 720 px of height.
                    tmpH = (int)Math.Ceiling((double)(m_displayControl.Width * 9 / 16));
                    if (tmpH <= m_displayControl.Height)
                    {
                        m_player.Size = new Size(m_displayControl.Width, tmpH);
                    }
                    else
                    {
                        // Height-limited case. Example: a 360 px high host gives 360*16/9 = 640 px
                        // of width.
                        tmpW = (int)Math.Ceiling((double)(m_displayControl.Height * 16 / 9));
                        m_player.Size = new Size(tmpW, m_displayControl.Height);
                    }
                }// 16:9
            }// if there is a visible area and a player
        }//SynchronizeDisplayRectangle()




        //======================================================================
        //=== Helper to handle and analyse incomming events
        //==

        /// <summary>
        /// Takes care to the position changes
        /// </summary>
        /// <param name="sender">Object that sent the event</param>
        /// <param name="e">Additional data</param>
        private void Player_OnPositionChange(object sender, _WMPOCXEvents_PositionChangeEvent e)
        {
            // Position events from WMP are passed on only when the base is not suppressing them
            // and its own timer is not already reporting positions, so listeners do not get two
            // streams of positions.
            if (!PreventWmpPosChangeEvent && !TimerIsRunning)
            {
                // The WMP position is in seconds; listeners get milliseconds.
                FirePositionChangedEvent((int)(e.newPosition * 1000));
            }
        }//Player_OnPositionChange()


        /// <summary>
        /// Reports every media error. When no IWMPMedia2 or error item is available, code 0 and a
        /// null URL are passed with hasDetails false.
        /// </summary>
        private void Player_OnMediaError(object sender, _WMPOCXEvents_MediaErrorEvent e)
        {
            int errorCode = 0;
            String urlName = null;
            bool hasDetails = false;
            WMPLib.IWMPMedia2 mediaObject = e.pMediaObject as WMPLib.IWMPMedia2;
            if (mediaObject != null)
            {
                WMPLib.IWMPErrorItem errorItem = mediaObject.Error;
                if (errorItem != null)
                {
                    errorCode = errorItem.errorCode;
                    urlName = mediaObject.sourceURL;
                    hasDetails = true;
                }
            }
            ShowMediaError(errorCode, urlName, hasDetails);
        }


        private void Player_OnPlayStateChange(object sender, _WMPOCXEvents_PlayStateChangeEvent e)
        {
            switch (e.newState)
            {
                // The stopped state is deliberately given no action. Only the end of media is
                // passed on.
                case (int)WMPLib.WMPPlayState.wmppsStopped:
                    break;
                case (int)WMPLib.WMPPlayState.wmppsMediaEnded:
                    GotToEndOfMedia();
                    break;
            }
        }//Player_OnPlayStateChange()




        //======================================================================
        //=== Eventhandler
        //==

        private void OnDispCtl_SizeCha(object sender, EventArgs ea)
        {
            // Keeps the chosen aspect ratio whenever the host is resized.
            SynchronizeDisplayRectangle();
        }


    }//class CXWmpVideo
}//ns Valrozo.STN.WinAPI.MMedia

namespace Valrozo.CYREZA.WinAPI.MMedia
{
    /// <summary>
    /// Valrozo.STN.WinAPI.MMedia.IgnoreMouseClickMessageFilter suppresses left mouse button 
    /// double clicks on a filtered control (the media player) that is located inside a parent 
    /// control (the display control), so that the filtered control does not react to them itself.
    /// </summary>
    public class IgnoreMouseClickMessageFilter : IMessageFilter
    {
        /// <summary>
        /// The display control
        /// </summary>
        private Control m_parentCtl;
        /// <summary>
        /// The media player
        /// </summary>
        private Control m_filteredCtl;


        /// <summary>
        /// Initial Constructor
        /// </summary>
        /// <param name="aParentCtl">The display control that contains the m_filteredCtl element.</param>
        /// <param name="aFilteredCtl">This is the element that should be intercepted</param>
        public IgnoreMouseClickMessageFilter(Control aParentCtl, Control aFilteredCtl)
        {
            // Both controls are required, because PreFilterMessage uses them without null checks.
            if (aParentCtl == null ||
                aFilteredCtl == null)
            {
                throw new ArgumentException("Missing control in IgnoreMouseClickMessageFilter");
            }
            m_parentCtl = aParentCtl;
            m_filteredCtl = aFilteredCtl;
        }//IgnoreMouseClickMessageFilter()

        /// <summary>
        /// Prefilter analyzes all the messages of the application.
        /// A left mouse button double click message is swallowed when the 
        /// m_filteredCtl element is the child of m_parentCtl located at the 
        /// current mouse position.
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool PreFilterMessage(ref Message msg)
        {
            // Returning true makes Windows Forms discard the message, so it never reaches the
            // player.
            bool passMy = false; // If PreFilterMessage is true, the message will go away.

            // Do we have a left mouse button double click?
            if (msg.Msg == 0x0203)
            {
                // 0x0203 = WM_LBUTTONDBLCLK

                // Determine, whether the mouse cursor is
                // within the client area of the parent control
                Point mousePos = m_parentCtl.PointToClient(Cursor.Position);

                // Retrieve a Control reference to the child control
                // at the location of the cursor
                Control currentContainerControl = m_parentCtl.GetChildAtPoint(mousePos);

                // Only double-clicks whose cursor lies over the player inside the parent are
                // swallowed. Double-clicks elsewhere pass through unchanged.
                passMy = currentContainerControl != null &&
                         currentContainerControl == m_filteredCtl;
            }
            return passMy;
        }//PreFilterMessage()

        /// <summary>
        /// Takes care that the ressources are freed up if this message filter 
        /// will not be used anymore.
        /// </summary>
        public void Clear()
        {
            // After Clear the filter must no longer be registered, because PreFilterMessage would
            // then fail on the null parent.
            m_parentCtl = null;
            m_filteredCtl = null;
        }

    }//class IgnoreMouseClickMessageFilter
}//ns Valrozo.STN.WinAPI.MMedia
