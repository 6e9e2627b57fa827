/*
 * A control that paints a solid border of adjustable width and color inside its own client area
 * and exposes the inner rectangle left for content. It uses double-buffered user painting. A
 * change to the width or color invalidates the control and its children, and a resize repaints.
 * When the border is drawn, short theme-colored lines are also painted at both top corners.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;

using Valrozo.CYREZA.Theme;

namespace Valrozo.CYREZA.Ctls.Panel
{
	public class CXBordered : Control
	{
		private int borderWidth;
		private Color borderColor;
		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public CXBordered()
		{
			// Dieser Aufruf ist für den Windows Form-Designer erforderlich.
			InitializeComponent();
 			 
			// Painting all in WM_PAINT into a double buffer avoids flicker; Selectable false keeps
			// the control from taking focus.
			SetStyle( ControlStyles.OptimizedDoubleBuffer, true );
			SetStyle( ControlStyles.UserPaint, true );
			SetStyle( ControlStyles.AllPaintingInWmPaint, true );
			SetStyle( ControlStyles.Selectable, false );

			L_Init();
		}

		/// <summary> 
		/// Bereinigen der verwendeten Ressourcen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

			base.Dispose( disposing );
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion

		private void L_Init()
		{
			borderWidth = 0;
			// Takes BackColor at construction only; a later BackColor change does not update the
			// border color.
			borderColor = BackColor;
		}

		public int L_BorderWidth
		{
			get { return borderWidth;}
			set 
			{
				// Widths outside 0 to 100 are ignored without an error, and the same width does
				// not repaint.
				if(value >= 0 && value <= 100 && value != borderWidth)
				{
					borderWidth = value;
					Invalidate(true);
				}
			}
		}

		public Color L_BorderColor
		{
			get { return borderColor;}
			set 
			{
				if(borderColor != value)
				{
					borderColor = value;
					Invalidate(true);
				}
			}
		}

		public Rectangle L_ClientRectangle
		{
			get 
			{
				Rectangle toRet = ClientRectangle;
				if(borderWidth > 0)
				{
					// Example: a 200x100 client area with width 3 gives (3, 3, 194, 94).
					toRet.Inflate(-borderWidth, -borderWidth);
				}
				return toRet;
			}
		}

		protected override void OnResize(EventArgs ea)
		{
			base.OnResize(ea);
			// The border's position depends on the size, so without a full repaint old border
			// pixels would stay after resizing.
			Invalidate();
		}
		protected override void OnPaint(PaintEventArgs pea)
		{
			base.OnPaint (pea);
			if(borderWidth > 0)
			{
				Graphics gr= pea.Graphics;
				Rectangle r = ClientRectangle;

				// A pen is centered on the line it draws, so the rectangle is shrunk by half the
				// width, and for odd widths by one more pixel. Width 3 on 100x50 gives 99x49, then
				// growSize 1 gives (1, 1, 97, 47), and the 3-pixel strokes cover pixels 0 to 99
				// across.
				if(L_BorderWidth % 2 != 0)
				{
				    r.Width -= 1;
					r.Height -= 1;
				}
				// Half the width rounded down: 1 for width 3, 2 for width 4.
				int growSize = (int)Math.Floor((double)(L_BorderWidth / 2));

				r.Inflate(-growSize, -growSize);

				using (Pen pn = new Pen(L_BorderColor))
				{
					pn.Width = L_BorderWidth;
					gr.DrawRectangle(pn, r);
				}

				// Draw additional frame lines to overpaint rounded edges of Vista Windows.
				gr.DrawLine(CXUITheme.Pens.SubWinFrame, -1, 0, 1, 0);
				gr.DrawLine(CXUITheme.Pens.SubWinFrame, 0, -1, 0, 1);
				gr.DrawLine(CXUITheme.Pens.SubWinFrame, ClientRectangle.Right, 0, ClientRectangle.Right - 2, 0);
				gr.DrawLine(CXUITheme.Pens.SubWinFrame, ClientRectangle.Right - 1, -1, ClientRectangle.Right - 1, 1);
				// An alpha of 100 makes these lines, each one pixel longer than the solid ones,
				// partly transparent, softening the corner toward the border.
				using (Pen p = new Pen(Color.FromArgb(100, CXUITheme.Colors.SubWinFrame.Value)))
				{
					gr.DrawLine(p, -1, 0, 2, 0);
					gr.DrawLine(p, 0, -1, 0, 2);
					gr.DrawLine(p, ClientRectangle.Right, 0, ClientRectangle.Right - 3, 0);
					gr.DrawLine(p, ClientRectangle.Right - 1, -1, ClientRectangle.Right - 1, 2);
				}
			}
		}
	}
}
