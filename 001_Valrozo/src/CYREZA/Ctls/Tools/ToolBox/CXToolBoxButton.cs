/*
 * Draws a small image-only toolbox button that keeps two recoloured copies of one image and shows
 * the enabled or disabled copy as the Enabled state changes. Mouse events set hover, pressed and
 * border flags and invalidate, and OnPaint turns those flags into a background and a centred
 * image. L_Paint draws the same image onto an outside Graphics, so a parent can paint the button
 * itself. SetImage must run before anything is drawn, and L_Dispose releases the images and the
 * tooltip once.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Valrozo.CYREZA.Utils;

namespace Valrozo.CYREZA.Ctls.Tools.ToolBox
{
	public class CXToolBoxButton : System.Windows.Forms.Control
	{
		/// <summary>
		/// m_image and m_disabledImage are owned and disposed here, while m_currentImage only
		/// points at one of them.
		/// </summary>
		private Image m_image;
		private Image m_disabledImage;
        private ToolTip m_toolTip;
		private bool m_pressed;
		private bool m_isInHoverState;
		private bool m_paintBorder;
		private Image m_currentImage;
        private bool m_disposed;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;


		public CXToolBoxButton()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
            // Double buffering and painting only in WM_PAINT avoid flicker; a non-selectable
            // button never takes keyboard focus.
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint,true);
			SetStyle(ControlStyles.Selectable, false);
			L_Init();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			if(m_toolTip != null) {
				m_toolTip.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

        protected bool L_IsDisposed
        {
            get { return m_disposed; }
        }
		public virtual void L_Dispose() {
            if (!L_IsDisposed)
            {
                L_DisposeImages();
                if (m_toolTip != null)
                {
                    // Removes the tooltip text before disposing the tooltip.
                    SetToolTip(null);
                    m_toolTip.Dispose();
                    m_toolTip = null;
                }
                m_disposed = true;
            }
		}
        private void L_DisposeImages()
        {
            // Only cleared, not disposed, because it points at one of the two images disposed
            // below.
            m_currentImage = null;
            if (m_image != null)
            {
                m_image.Dispose();
                m_image = null;
            }
            if (m_disabledImage != null)
            {
                m_disabledImage.Dispose();
                m_disabledImage = null;
            }
        }
		private void L_Init() {
            m_disposed = false;
			m_toolTip = new ToolTip();
			m_pressed=false;
			m_isInHoverState=false;
			m_paintBorder=false;
		}

		#region Properties and Methods
		public Image Image {
			get {return m_image;}
		}
		public void SetImage(Image anImage, Color anEnabledColor, Color aDisabledColor) {
			// The old images are disposed before new ones replace them; a null image leaves both
			// null, so nothing is drawn.
			L_DisposeImages();
			if(anImage != null) {
				m_image=CXImageUtil.GetSingleColoredImage(anImage, anEnabledColor);
				m_disabledImage=CXImageUtil.GetSingleColoredImage(anImage, aDisabledColor);
			}
			SyncImageEnabled();
		}
		public void SetToolTip(string aText) {
			m_toolTip.RemoveAll();
			if(aText != null) {
				m_toolTip.SetToolTip(this, aText);
			}
		}
		#endregion

//Painting
		public void L_Paint(Graphics aGrfx, Rectangle aContainerRect) {
			// Offsets are zero for an empty container rectangle; otherwise the image is placed
			// relative to the container plus this control's Bounds, so a parent can draw it on its
			// own surface. Example: container Left 5, Bounds.Left 10, Width 24 and image width 16
			// give posX = 5 + 10 + (12 - 8) = 19.
			int deltaX = 0;
			int deltaY = 0;
			if(!aContainerRect.IsEmpty) {
				deltaX=aContainerRect.Left;
				deltaY=aContainerRect.Top;
			}
			if(this.m_currentImage != null) {
				int posX = deltaX + this.Bounds.Left+(int)Math.Floor((double)((this.Bounds.Width/2) - (m_currentImage.Width / 2)));
				int posY= deltaY + this.Bounds.Top+(int)Math.Floor((double)((this.Bounds.Height/2) -(m_currentImage.Height / 2)));
				aGrfx.DrawImageUnscaled(m_currentImage, posX, posY);
			}
		}
//Control specific
		private void SyncImageEnabled() {
			if(Enabled) {
				m_currentImage=m_image;
			}
			else {
				m_currentImage=m_disabledImage;
			}
			// Repaints so the newly chosen image shows at once.
			Invalidate();
		}
		private void SetHoverState(bool aState) {
			// True only when the state actually changes, which avoids needless repaints on every
			// mouse move.
			if (!m_isInHoverState == aState) {
				m_isInHoverState = aState;
				Invalidate();
			}
		}
		#region overrides
		protected override void OnPaint(PaintEventArgs e) {
			base.OnPaint(e);
			Rectangle r = this.ClientRectangle;
			Graphics g = e.Graphics;
			if(this.Enabled && m_paintBorder) {
				// The pressed look is passed only while the button is both down and under the
				// pointer, so dragging out of the control drops it.
				Rectangle bkgRect = new Rectangle(r.X, r.Y, r.Width-1, r.Height-1);
				CXPaintUtil.DrawSelectedStdTSButtonBack(g, bkgRect, this.ForeColor, this.BackColor, m_pressed && m_isInHoverState);
			}
			if(m_currentImage != null) {
				int posX = r.Left+ (int)Math.Floor((double)((r.Width/2) - (m_currentImage.Width / 2)));
				int posY= r.Top+ (int)Math.Floor((double)((r.Height / 2) -(m_currentImage.Height / 2)));
				g.DrawImageUnscaled(m_currentImage, posX, posY);
			}
		}
		protected override void OnMouseEnter(EventArgs e) {
			base.OnMouseEnter(e);
			// Normal tooltip timing; OnClick shortens the initial delay and lengthens display
			// until the pointer enters again.
			m_toolTip.InitialDelay=500;
			m_toolTip.AutoPopDelay=5000;
			if(Enabled) {
				m_paintBorder=true;
				SetHoverState(true);
			}
			this.Invalidate();
		}
		protected override void OnClick(EventArgs e) {
			base.OnClick(e);
			m_toolTip.InitialDelay=100;
			m_toolTip.AutoPopDelay=10000;
		}
		protected override void OnMouseLeave(EventArgs e) {
			base.OnMouseLeave(e);
			if(Enabled) {
				m_paintBorder=false;
				SetHoverState(false);
			}
			this.Invalidate();
		}
		protected override void OnMouseDown(MouseEventArgs e) {
			base.OnMouseDown(e);
			if(Enabled) {
				m_pressed=true;
				this.Invalidate();
			}
		}
		protected override void OnMouseUp(MouseEventArgs e) {
			base.OnMouseUp(e);
			// Cleared even when disabled, so a button disabled mid-press does not stay pressed.
			m_pressed=false;
			this.Invalidate();
		}
		protected override void OnMouseMove(MouseEventArgs e) {
			base.OnMouseMove(e);
			// While the button is held the control keeps getting moves outside its bounds, so
			// hover follows the pointer and the pressed look toggles.
			SetHoverState(this.ClientRectangle.Contains(e.Location));
		}
		protected override void OnEnabledChanged(EventArgs e) {
			base.OnEnabledChanged (e);
			SyncImageEnabled();
		}
		#endregion
	}
}
