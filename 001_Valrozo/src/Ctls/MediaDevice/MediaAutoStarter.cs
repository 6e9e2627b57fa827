/*
 * Starts playback of a media device automatically, optionally after a delay and from a position
 * given as a per-cent offset of the media length. DoAutoStart either calls StartMedia directly or
 * restarts a System.Timers.Timer, whose Elapsed handler runs StartMedia once and stops the timer.
 * The timer's SynchronizingObject comes from the constructor, so the handler runs on that object's
 * thread. Delay and Offset replace invalid values with defaults, and saveState/restoreState
 * persist both under an "AutoStart" node of the property path. L_Dispose releases the timer and
 * the device reference.
 */
using System;
using System.ComponentModel;
using System.Collections;
using Valrozo.CYREZA.PropStore;
using Valrozo.CYREZA;
using Valrozo.Ctls.TWin;
using System.Timers;

namespace Valrozo.Ctls.MediaDevice
{
    /// <summary>
    /// Zuständig für AutoStart von Medien des WindowsMedia-MediaDevice
    /// </summary>
    public class MediaAutoStarter
    {
        // Constants
        internal const int STN_TIMER_DELAY = 300;
        /// <summary>
        /// Accepted range for Delay in milliseconds; values outside it fall back to
        /// STN_TIMER_DELAY. STN_MIN_TIMER_DELAY is also the divisor in StartMedia.
        /// </summary>
        internal const int STN_MIN_TIMER_DELAY = 100;
        internal const int STN_MAX_TIMER_DELAY = 5000;
        /// <summary>
        /// Default and upper bound for Offset. Since StartMedia divides by 100, an offset of 90
        /// means 90 per cent of the media length.
        /// </summary>
        internal const int STN_START_OFFSET = 10;
        internal const int STN_MAX_START_OFFSET = 90;
        // Member
        private String m_name = null;
        private Valrozo.Ctls.TWin.MediaDevice m_mediaDevice = null;
        private Timer m_timer = null;
        /// <summary>
        /// Decides between starting through the timer and starting at once. Only the Delay setter
        /// changes it, not the timer interval.
        /// </summary>
        private bool m_hasDelay = false;
        private int m_offset = 0;
        private bool m_blockAutoStart = false;

        /// <summary>
        /// Ctor
        /// </summary>
        public MediaAutoStarter(Valrozo.Ctls.TWin.MediaDevice aMediaDevice, ISynchronizeInvoke aSyncObject)
        {
            this.m_mediaDevice = aMediaDevice;
            L_Init();
            // L_Init must run first because it creates the timer that receives the synchronizing
            // object.
            m_timer.SynchronizingObject = aSyncObject;
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void L_Dispose()
        {
            if (m_timer != null)
            {
                if (m_timer.Enabled)
                {
                    m_timer.Stop();
                }
                // The handler is detached before Dispose, so the timer no longer holds a reference
                // to this instance.
                m_timer.Elapsed -= new ElapsedEventHandler(OnTimer_Elapsed);
                m_timer.Dispose();
                m_timer = null;
            }
            m_mediaDevice = null;
        }

        private void L_Init()
        {
            m_name = "AutoStart";
            m_offset = STN_START_OFFSET;
            m_hasDelay = true;
            m_timer = new Timer(STN_TIMER_DELAY);
            m_timer.Elapsed += new ElapsedEventHandler(OnTimer_Elapsed);
        }

        internal void saveState(ArrayList al, ICXPropStorage propStore)
        {
            // Copies the caller's path before appending the name, so al itself is left unchanged
            // and the values land under path plus "AutoStart".
            ArrayList alIn = new ArrayList(al);
            alIn.Add(m_name);
            propStore.setPropertyValue(alIn, "Delay", (int)m_timer.Interval);
            propStore.setPropertyValue(alIn, "Offset", m_offset);
        }

        internal void restoreState(ArrayList al, ICXPropStorage propStore)
        {
            ArrayList alIn = new ArrayList(al);
            alIn.Add(m_name);
            // Restored values go through the setters, so stored out-of-range numbers are replaced
            // by defaults. A missing entry yields the default passed here.
            Delay = (int)propStore.getPropertyValue(alIn, "Delay", STN_TIMER_DELAY);
            Offset = (int)propStore.getPropertyValue(alIn, "Offset", STN_START_OFFSET);
        }

        /// <summary>
        /// Verzögerungszeit für Autostart
        /// </summary>
        public int Delay
        {
            get
            {
                return (int)this.m_timer.Interval;
            }
            set
            {
                // Zero or negative switches the delay off and returns early, keeping the old
                // interval, so the getter still reports that interval.
                if (value <= 0)
                {
                    m_hasDelay = false;
                    return;
                }
                m_hasDelay = true;
                int newVal = value;
                // Example: 50 or 6000 becomes 300, while 1200 is taken as is.
                if (newVal < STN_MIN_TIMER_DELAY || newVal > STN_MAX_TIMER_DELAY)
                {
                    newVal = STN_TIMER_DELAY;
                }
                if ((int)m_timer.Interval != newVal)
                {
                    m_timer.Interval = newVal;
                }
            }
        }

        /// <summary>
        /// Autostart-Offset
        /// </summary>
        public int Offset
        {
            get
            {
                return m_offset;
            }
            set
            {
                int newVal = value;
                // Example: -5 or 95 becomes 10, while 0 is accepted and leaves the start position
                // untouched.
                if (newVal < 0 || newVal > STN_MAX_START_OFFSET)
                {
                    newVal = STN_START_OFFSET;
                }
                if (m_offset != newVal)
                {
                    m_offset = newVal;
                }
            }
        }

        /// <summary>
        /// Autostart-Operation unterdrücken
        /// </summary>
        public bool BlockAutoStart
        {
            get
            {
                return m_blockAutoStart;
            }
            set
            {
                this.m_blockAutoStart = value;
            }
        }

        /// <summary>
        /// Autostart-Vorbereitung wenn bereits aktiv abbrechen
        /// </summary>
        public void Abort()
        {
            // Stops a pending delayed start; if none is pending, nothing happens.
            if (m_timer.Enabled)
            {
                m_timer.Stop();
            }
        }

        /// <summary>
        /// Autostart ausführen
        /// </summary>
        public void DoAutoStart()
        {
            // Nothing happens while BlockAutoStart is set or the device reports no length.
            if (!m_blockAutoStart && m_mediaDevice.MediaLength > 0)
            {
                if (m_hasDelay)
                {
                    // Stopping before Start restarts the countdown, so repeated calls within the
                    // delay push the start back by a full interval.
                    if (m_timer.Enabled)
                    {
                        m_timer.Stop();
                    }
                    m_timer.Start();
                }
                else
                {
                    StartMedia();
                }
            }
        }

        private void StartMedia()
        {
            int ml = m_mediaDevice.MediaLength;
            if (ml > 0)
            {
                if (m_offset > 0)
                {
                    // Example: a length of 2000 with an offset of 10 gives position 200, i.e. 10
                    // per cent.
                    int offsetMl = ml * m_offset / STN_MIN_TIMER_DELAY;
                    m_mediaDevice.MediaPosition = offsetMl;
                }
                // Playback starts after the position is set. With an offset of 0 the current
                // position is kept.
                m_mediaDevice.Perform(CmdType.Start);
            }
        }

        private void OnTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The check ignores Elapsed events that arrive after Abort, L_Dispose or an earlier
            // run stopped the timer. StartMedia runs before Stop, and stopping here makes the
            // auto-resetting timer fire only once per DoAutoStart.
            if (m_timer != null && m_timer.Enabled)
            {
                StartMedia();
                m_timer.Stop();
            }
        }
    }
}
