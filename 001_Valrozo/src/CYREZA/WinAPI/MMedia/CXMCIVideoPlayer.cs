/*
 * Plays video through MCI commands, shows the playback window inside a Windows Forms control and
 * keeps the video rectangle fitted to that control. When a display control is set, the open
 * command is extended so MCI draws as a child of the control's window. After opening, on each size
 * change of the control and on each change of format, the rectangle is recomputed and sent as a
 * put command. The rectangle is sent only while a device is open, and MCI exceptions raised by
 * that command are swallowed.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Forms;

using Valrozo.CYREZA.WinAPI;

namespace Valrozo.CYREZA.WinAPI.MMedia
{
    /// <summary>
    /// MCI Video player class.
    /// </summary>
	public class CXMCIVideoPlayer : CXMCIGen, ICXVideoPlayer
	{
        #region Declarations

        private Control m_DisplayControl;
        private CXVideoDisplayFormat m_DisplayFormat;

		#endregion // Declarations

        #region Lifecycle

        public CXMCIVideoPlayer(System.ComponentModel.ISynchronizeInvoke aSyncObject)
			:base(aSyncObject)
		{
			L_Init();
		}

        private void L_Init()
        {
            // Variable stretches the video over the whole control until a fixed aspect ratio is
            // chosen.
            m_DisplayFormat = CXVideoDisplayFormat.Variable;
        }

        #endregion // Lifecycle

        public Control DisplayControl
        {
            get { return m_DisplayControl; }
            set 
            {
                // Detach from the old control first so that its resizes no longer move this
                // player's video.
                if (m_DisplayControl != null)
                {
                    m_DisplayControl.SizeChanged -= OnDispCtl_SizeCha;
                }
                m_DisplayControl = value;
                if (m_DisplayControl != null)
                {
                    m_DisplayControl.SizeChanged += OnDispCtl_SizeCha;
                }
            }
        }

        public CXVideoDisplayFormat DisplayFormat
        {
            get { return m_DisplayFormat; }
            set
            {
                if (m_DisplayFormat != value)
                {
                    m_DisplayFormat = value;
                    // Only an actual change sends a new rectangle.
                    SynchronizeDisplayRectangle();
                }
            }
        }

        protected override void Open(string aFileName)
        {
            // Resynchronize after the base has opened the device, because SetDisplayRectangle
            // sends nothing unless IsOpen is true.
            base.Open(aFileName);
            // Set parameter of video display window.
            SynchronizeDisplayRectangle();
        }

        protected override string GetOpenString(string aFileName)
        {
            string result = base.GetOpenString(aFileName);
            if (m_DisplayControl != null)
            { // Display the video in the control.
                StringBuilder builder = new StringBuilder();
                builder.Append(result);
                builder.Append(" parent ");
                // Reading Handle creates the control's window handle if it does not exist yet, so
                // MCI gets a real parent window.
                builder.Append((int)m_DisplayControl.Handle);
                builder.Append(" style child");
                result = builder.ToString();
            }
            return result;
        }

        /// <summary>
        /// Fits the video to the control, anchored at the top-left corner. Variable fills the
        /// control. A fixed format takes the full width if the matching height fits, otherwise the
        /// full height with a matching width.
        /// </summary>
        private void SynchronizeDisplayRectangle()
        {
            if (m_DisplayControl != null)
            {
                if (m_DisplayFormat == CXVideoDisplayFormat.Variable)
                {
                    SetDisplayRectangle(0, 0, m_DisplayControl.Width, m_DisplayControl.Height);
                }
                if (m_DisplayFormat == CXVideoDisplayFormat.F4_3)
                {
                    // Example: a 640x600 control gives height 480, so the rectangle is 640x480. A
                    // 640x300 control gives 480 > 300, so the width is 300*4/3 = 400 and the
                    // rectangle is 400x300.
                    int height = (int)Math.Ceiling((double)(m_DisplayControl.Width * 3 / 4));
                    if (height <= m_DisplayControl.Height)
                    {
                        SetDisplayRectangle(0, 0, m_DisplayControl.Width, height);
                    }
                    else
                    {
                        int width = (int)Math.Ceiling((double)(m_DisplayControl.Height * 4 / 3));
                        SetDisplayRectangle(0, 0, width, m_DisplayControl.Height);
                    }
                }
                if (m_DisplayFormat == CXVideoDisplayFormat.F16_9)
                {
                    // Example: an 800x500 control gives 800*9/16 = 450, which fits, so the
                    // rectangle is 800x450. An 800x400 control gives 450 > 400, so the width is
                    // 400*16/9 = 711 by integer division and the rectangle is 711x400.
                    int height = (int)Math.Ceiling((double)(m_DisplayControl.Width * 9 / 16));
                    if (height <= m_DisplayControl.Height)
                    {
                        SetDisplayRectangle(0, 0, m_DisplayControl.Width, height);
                    }
                    else
                    {
                        int width = (int)Math.Ceiling((double)(m_DisplayControl.Height * 16 / 9));
                        SetDisplayRectangle(0, 0, width, m_DisplayControl.Height);
                    }
                }
            }
        }

        private void SetDisplayRectangle(int x, int y, int width, int height)
        {
            try
            {
                if (IsOpen)
                {
                    StringBuilder builder = new StringBuilder();
                    // Builds a command such as "put <alias> window at 0 0 640 480".
                    builder.Append("put ");
                    builder.Append(MCIAlias);
                    builder.Append(" window at ");
                    builder.Append(x);
                    builder.Append(" ");
                    builder.Append(y);
                    builder.Append(" ");
                    builder.Append(width);
                    builder.Append(" ");
                    builder.Append(height);
                    CallMCIFunction(builder.ToString(), CXResMan.RTM.GetString("msgMCIErrCtxCallPutWinAt"));
                }
            }
            catch (CXMCIException mciExc)
            {
                // A failed resize is ignored, so resizing the control or changing the format
                // raises no MCI error.
                CXWAUtil.L_Ignore(mciExc);
            }
        }

        private void OnDispCtl_SizeCha(object sender, EventArgs ea)
        {
            SynchronizeDisplayRectangle();
        }
    }
}
