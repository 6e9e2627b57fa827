/*
 * Draws a non-selectable label as a single line, trimmed with an ellipsis, and offers the full
 * text in a tooltip when it does not fit. CalcPrefSize measures the text into m_PrefSize, and
 * CheckTooltip compares that width with the client width. Text changes, resizes, font changes,
 * mouse entry and clicks all re-run that check. OnPaint draws inside a CYREZA_SPACING inset and
 * can add a dotted focus rectangle. Disposal runs either through the Dispose override or through
 * L_Dispose, which also nulls the fields and sets a flag.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Valrozo.CYREZA.Theme;
using System.Drawing.Text;

namespace Valrozo.CYREZA.Ctls.Label
{
	public class CXLabelWithHint : Control
	{
		/// <summary>
		/// Updated only by the L_Visible setter, so changes made through Visible directly do not
		/// reach this field.
		/// </summary>
		private bool m_l_Visible;
		private StringFormat m_TxtFormat;
		private Size m_PrefSize;
		/// <summary>
		/// Inset in pixels on each side. It is used for measuring, for the tooltip test and for
		/// painting.
		/// </summary>
		private int CYREZA_SPACING = 2;

		private ToolTip m_ToolTip;
		private bool m_drawFocusRect;

		private bool m_disposed = false;

		#region constructor

		/** Constructor */
		public CXLabelWithHint()
			: base()
		{
			InitializeComponent();

			// User painting with double buffering means OnPaint draws the whole control without
			// flicker.
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.Selectable, false);

			L_Init();
		}

		#endregion

		private System.ComponentModel.Container components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			if (m_TxtFormat != null)
				m_TxtFormat.Dispose();
			if (m_ToolTip != null)
				m_ToolTip.Dispose();
			
			base.Dispose(disposing);
		}

		#region L_Disposed

		protected bool L_Disposed
		{
			get
			{
				return m_disposed;
			}
		}

		public virtual void L_Dispose()
		{
			if (!L_Disposed)
			{
				if (m_TxtFormat != null)
				{
					m_TxtFormat.Dispose();
					m_TxtFormat = null;
				}

				// Once this is null, CheckTooltip does nothing.
				if (m_ToolTip != null)
				{
					m_ToolTip.Dispose();
					m_ToolTip = null;
				}

				m_disposed = true;
			}
		}

		#endregion

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		#region initializations

		private void L_Init()
		{
			m_l_Visible = true;

			// Text is left-aligned, vertically centred, kept on one line and trimmed with an
			// ellipsis. Because HotkeyPrefix is None, an '&' is drawn literally.
			m_TxtFormat = new StringFormat();
			m_TxtFormat.Alignment = StringAlignment.Near;
			m_TxtFormat.LineAlignment = StringAlignment.Center;
			m_TxtFormat.Trimming = StringTrimming.EllipsisCharacter;
			m_TxtFormat.FormatFlags = StringFormatFlags.NoWrap;
			m_TxtFormat.HotkeyPrefix = HotkeyPrefix.None;
			// Text is still empty here, so the size becomes the spacing wide and one font line
			// plus twice the spacing tall.
			CalcPrefSize();

			m_ToolTip = new ToolTip();

			m_drawFocusRect = false;
		}

		#endregion

		public int Spacing
		{
			get { return CYREZA_SPACING; }
		}

		public string L_Text
		{
			get { return Text; }
			set
			{
				Text = value;
				Invalidate();
			}
		}

		public virtual bool L_Visible
		{
			get { return m_l_Visible; }
			set 
			{ 
				m_l_Visible = value;
				Visible = m_l_Visible;
			}
		}

		public StringAlignment HorAlignment
		{
			get { return m_TxtFormat.Alignment; }
			set
			{
				m_TxtFormat.Alignment = value;
				Invalidate();
			}
		}

		public StringAlignment VerAlignment
		{
			get { return m_TxtFormat.LineAlignment; }
			set
			{
				m_TxtFormat.LineAlignment = value;
				Invalidate();
			}
		}

		public StringTrimming Trimming
		{
			get { return m_TxtFormat.Trimming; }
			// Unlike the alignment setters, this does not invalidate, so the change appears on the
			// next repaint.
			set { m_TxtFormat.Trimming = value; }
		}

		/** should be drawn focus rectangle? */
		public bool DrawFocusRect
		{
			get { return m_drawFocusRect; }
			set
			{
				if (m_drawFocusRect != value)
				{
					m_drawFocusRect = value;
					Invalidate();
				}
			}
		}

		public Size L_PreferredSize
		{
			get { return m_PrefSize; }
		}

		#region private methods
		
		/** Calculate Minimum Size. */
		private void CalcPrefSize()
		{
			// The measurement uses a fresh default StringFormat and a 10000-pixel width, not
			// m_TxtFormat. For example, text measuring 50.3 by 13.6 becomes 54.3 by 17.6, which
			// rounds up to 55 by 18.
			SizeF sz = new SizeF(CYREZA_SPACING, Font.GetHeight() + 2 * CYREZA_SPACING);

			if (Text != null && Text.Length > 0)
			{
				Graphics g = CreateGraphics();
				sz = g.MeasureString(Text, Font, 10000, new StringFormat());
				g.Dispose();
				sz.Width = sz.Width + 2 * CYREZA_SPACING;
				sz.Height = sz.Height + 2 * CYREZA_SPACING;
			}	

			int width = (int) Math.Ceiling(sz.Width);
			int height = (int) Math.Ceiling(sz.Height);
			
			m_PrefSize = new Size(width, height);
		}

		private void CheckTooltip()
		{
			if (m_ToolTip != null)
			{
				// Clearing first removes a tooltip left from an earlier, longer text that now
				// fits.
				m_ToolTip.RemoveAll();
				// For example, with a 100-pixel client width, a preferred width of 97 exceeds 96
				// and the tooltip is set.
				if (L_PreferredSize.Width > ClientRectangle.Width - 2 * CYREZA_SPACING)
				{
					// the content expands the size of the control, so offer the
					// text in the tooltip
					m_ToolTip.SetToolTip(this, Text);
				}
			}
		}

		#endregion

		#region protected methods
		
		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			Invalidate();
			// CalcPrefSize must run before CheckTooltip, because the check reads the new preferred
			// size.
			CalcPrefSize();
			CheckTooltip();
		}

		protected override void OnResize(EventArgs ea)
		{
			base.OnResize(ea);
			CheckTooltip();
			Invalidate();
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged (e);
			CalcPrefSize();
			CheckTooltip(); // maybe font changes, same here ...!
		}

		protected override void OnPaint(PaintEventArgs pea)
		{
			base.OnPaint(pea);
			
			Graphics g = pea.Graphics;
			
			// Text is drawn inside a border of CYREZA_SPACING on each side; the focus rectangle
			// uses the same area.
			Rectangle lbRect = new Rectangle(CYREZA_SPACING, CYREZA_SPACING,
				ClientRectangle.Width - 2 * CYREZA_SPACING, 
				ClientRectangle.Height - 2 * CYREZA_SPACING);

			SolidBrush br = new SolidBrush(ForeColor);
			g.DrawString(Text, Font, br, lbRect, m_TxtFormat);
			
			br.Dispose();
			// The global CXSystemDesign.DrawFocusMarker switch must be on as well.
			if (m_drawFocusRect && CXSystemDesign.DrawFocusMarker)
			{
				using (Pen pen = new Pen(ForeColor))
				{
					pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
					Rectangle rect = new Rectangle(lbRect.Location, lbRect.Size);
					// DrawRectangle covers width + 1 pixels, so shrinking by one keeps the right
					// and bottom dots inside the text area.
					rect.Width -= 1;
					rect.Height -= 1;
					g.DrawRectangle(pen, rect);
				}
			}
		} // OnPaint

		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			// On hover, the tooltip appears after 500 ms and stays for 5 s. A click shortens the
			// delay to 100 ms and lengthens the display to 10 s.
			m_ToolTip.InitialDelay = 500;
			m_ToolTip.AutoPopDelay = 5000;
			CheckTooltip();
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			m_ToolTip.InitialDelay = 100;
			m_ToolTip.AutoPopDelay = 10000;
			CheckTooltip();
		}

		#endregion
	} // class CXLabelWithHint
} // namespace Valrozo.CYREZA.Ctls.Label
