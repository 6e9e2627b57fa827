using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Valrozo.CYREZA.Theme;


namespace Valrozo.CYREZA.Ctls.ProgressBar
{
	/// <summary>
	/// Progress bar drawn with visual styles, if available.
	/// </summary>
	public class CXProgressBar : System.Windows.Forms.Control
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		// content rectangle
		Rectangle m_fullContentRect;

		// percentage: zero ... 100 (entire width)
		int m_value;

		private bool m_disposed = false;


		/// <summary>
		/// Paints itself fully and is never selectable, so it cannot take the focus.
		/// </summary>
		public CXProgressBar()
		{
			// Required designer support.
			InitializeComponent();

			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.Selectable, false);

			L_Init();
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		#region L_Dispose
		/// <summary>
		/// Shortcut of IsDisposed property.
		/// </summary>
		protected bool L_Disposed
		{
			get
			{
				return m_disposed;
			}
		}


		public virtual void L_Dispose()
		{
			if ( ! L_Disposed )
			{
				m_disposed = true;
			}
		}
		#endregion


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


		private void L_Init()
		{
			m_fullContentRect = Rectangle.Empty;
			m_value = 0;

			Margin = new Padding(0);
			Padding = new Padding(0);
		}


		#region Value
		public int Value
		{
			set
			{
				if ( value != m_value )
				{
					m_value = value;
					// Refresh paints at once, so each changed value is visible even during a busy
					// loop on the UI thread.
					Refresh();
				}
			}
			get
			{
				return m_value;
			}
		}


		private bool ShowWithVisualStyle
		{
			get
			{
				return  Application.RenderWithVisualStyles && 
						VisualStyleRenderer.IsElementDefined(VisualStyleElement.ProgressBar.Bar.Normal) &&
						VisualStyleRenderer.IsElementDefined(VisualStyleElement.ProgressBar.Chunk.Normal);
			}
		}


		/// <summary>
		/// Content rectangle excepting value
		/// </summary>
		private Rectangle GetFullContentRectangle(Graphics grfx)
		{
			// Cached after the first paint and cleared only in OnResize, so a size change is
			// required before it is computed again.
			if( m_fullContentRect.IsEmpty )
			{
				if ( ShowWithVisualStyle )
				{
					VisualStyleRenderer renderer = new VisualStyleRenderer(VisualStyleElement.ProgressBar.Bar.Normal);
					m_fullContentRect = renderer.GetBackgroundContentRectangle( grfx, ClientRectangle );
				}
				else
				{
					Rectangle r = new Rectangle(ClientRectangle.Location, ClientRectangle.Size);
					// Without visual styles the content sits 3 pixels inside the sunken border,
					// plus one more on the right and bottom. A 100x20 bar gives 93x13 at (3,3).
					r.Inflate(-3,-3);
					r.Width -= 1; r.Height -= 1;
					m_fullContentRect = r;
				}
			}
			return m_fullContentRect;
		}


		/// <summary>
		/// Content rectangle of value
		/// </summary>
		private Rectangle GetContentRectangle( Graphics grfx )
		{
			Rectangle fullCR = GetFullContentRectangle(grfx);
			// Integer math with the multiply first keeps precision. Value is not clamped here.
			// Example: width 93 at 40 gives 93*40/100 = 37 pixels.
			int valueWidth = fullCR.Width * m_value / 100;
			Size valueSize = new Size(valueWidth, fullCR.Height);

			return new Rectangle(fullCR.Location, valueSize);
		}
		#endregion


		#region OnResize
		/// <summary>
		/// Sizes changed
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			// Drops the cached rectangle so the next paint measures the new size.
			m_fullContentRect = Rectangle.Empty;

			base.OnResize (e);
		}
		#endregion


		#region OnPaint
		/// <summary>
		/// Paint content
		/// </summary>
		protected override void OnPaint( PaintEventArgs e )
		{					
			base.OnPaint(e);

			Graphics grfx = e.Graphics;
			Rectangle contentRect = GetContentRectangle(grfx);

			// draw content
			if ( ShowWithVisualStyle )
			{
				VisualStyleRenderer renderer = new VisualStyleRenderer(VisualStyleElement.ProgressBar.Bar.Normal);
				// The bar background covers the whole client area, then the chunk is drawn over
				// the value part only.
				renderer.DrawBackground(grfx, ClientRectangle);

				renderer.SetParameters(VisualStyleElement.ProgressBar.Chunk.Normal);
				renderer.DrawBackground(grfx, contentRect);
			}
			else
			{
				ControlPaint.DrawBorder3D(grfx, ClientRectangle, Border3DStyle.SunkenOuter);
				grfx.FillRectangle( CXUITheme.Brushes.Highlight , contentRect );
			}
		}
		#endregion
	}
}
