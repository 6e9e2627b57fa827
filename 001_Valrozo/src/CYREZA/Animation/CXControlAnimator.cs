/*
 * Slides a control into place with a small bounce: it is put 15 pixels above its end location and
 * made visible, then moved down pixel by pixel, back up a third of that distance and down again.
 * Each step repaints and sleeps 5 ms on the calling thread. An optional background control is
 * refreshed before and after the movement.
 */
using System;
using System.Windows.Forms;
using Valrozo.CYREZA;
using System.Drawing;
using System.Threading;

namespace Valrozo.CYREZA.Animation
{
	public class CXControlAnimator
	{
        private Control m_animatedControl;
        private Control m_backgroundControl;

        Point m_startLoc;
        Point m_endLoc;

        Point m_currLoc;

		/// <summary>
		/// The animated control is required. The background control may be null, and then no
		/// background refreshes are done.
		/// </summary>
		public CXControlAnimator( Control anAnimatedControl, Point anEndLocation, 
                                    Control aBackgroundControl)
		{
            if (anAnimatedControl == null)
            {
                throw new ArgumentNullException( "No animation control");
            }

            m_animatedControl = anAnimatedControl;
            m_backgroundControl = aBackgroundControl;
            m_endLoc = anEndLocation;
            
            L_Init();
		}

        /// <summary>
        /// After this the animator holds no controls, so Animate must not be called again.
        /// </summary>
        public void L_Dispose()
        {
            m_backgroundControl = null;
            m_animatedControl = null;
        }


        private void L_Init()
        {
        }


        public void Animate()
        {
            InitAnimation();

            if (m_backgroundControl != null)
            {
                m_backgroundControl.Refresh();
            }

            StartAnimation();

            if (m_backgroundControl != null)
            {
                m_backgroundControl.Refresh();
            }
        }

        private void InitAnimation()
        {
            Rectangle r = m_animatedControl.Bounds;

            // Init animation
            m_startLoc = new Point( m_endLoc.X, m_endLoc.Y - 15);

            m_animatedControl.Location = m_startLoc;
            m_animatedControl.Visible = true;
        }

        private void StartAnimation()
        {
            m_currLoc = m_startLoc;
            // With the fixed 15-pixel offset, yDist is 15 and bounceDist is 5. The control goes
            // down 15, up 5 and down 5, ending exactly at the end location after 25 steps and
            // about 125 ms of sleeping.
            int yDist = Math.Abs( m_startLoc.Y - m_endLoc.Y);
            int bounceDist = yDist/3;

            for (int i = 0; i < yDist; i++)
            {
                SetLocation( new Point( m_currLoc.X, m_currLoc.Y + 1)); 
            }

            for (int i = 0; i < bounceDist; i++)
            {
                SetLocation( new Point( m_currLoc.X, m_currLoc.Y - 1)); 
            }

            for (int i = 0; i < bounceDist; i++)
            {
                SetLocation( new Point( m_currLoc.X, m_currLoc.Y + 1)); 
            }
        }

        private void SetLocation( Point aNewPoint)
        {
            m_currLoc = aNewPoint;
            m_animatedControl.Location = m_currLoc;
            // Refresh repaints at once, so each step shows even though this loop keeps the thread
            // busy.
            m_animatedControl.Refresh();
            Thread.Sleep( 5);
        }
	}
}
