namespace Valrozo.CYREZA.Ctls.Colors
{
	using System;
	using System.Text;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// VisualStyles Control for displaying the different available
	/// visual styles of a standard Windows Forms control. These styles are
	/// described in the enumeration CXVisualControlStyle.
	/// </summary>
	public class CXVisualStylePreview : Control
	{
		private static string sm_sampleText = null;

		private CXVisualControlStyle m_visualStyle;
		int m_visualStylePerc;
		float m_visualStyleAngle;
		Color m_borderColor;
		Theme.CXStyledBordered.CXRoundedType m_roundType;
		Theme.CXStyledBordered.CXRoundedIntens m_roundIntens;

		string m_iconName;
		Image m_imIcon;
		bool m_showIcon;

		string m_ctlImageName;
		Image m_imCtl;
		int m_imCtlDimmPerc;

		bool m_boldFont;
		bool m_showSampleText;
		bool m_showBorderBottom;

		/// <summary>Required designer variable.</summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Initializes a new instance of the CXVisualStylePreview class.
		/// </summary>
		public CXVisualStylePreview()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Double buffering with all painting done in WM_PAINT avoids flicker while the styles
			// are redrawn. The control is not selectable because it only previews a style.
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.Selectable, false);

			L_Init();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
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
				m_disposed = true;
			}
		}
		private bool m_disposed = false;
		/// <summary>
		/// Diese Methode sollte nicht im Code geaendert werden. Sie
		/// wird immer vom Inhalt einer Datei abgeglichen, die von diesem Quell-Code-Editor
		/// aktualisiert wird.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		#region [Properties: Initialization / Dispose / Painting] ==========

		private void L_Init()
		{
			// The localized sample text is loaded once and shared by all instances.
			if (null == sm_sampleText)
			{
				sm_sampleText = Valrozo.CYREZA.CXResMan.RTM.GetString("dlgLblVisStylePrevSampleTxt");
			}

			m_visualStyleAngle = 0.0f;

			m_borderColor = Color.Empty;
			m_roundType = Theme.CXStyledBordered.CXRoundedType.None;
			m_roundIntens = Theme.CXStyledBordered.CXRoundedIntens.None;

			m_imIcon = null;

			m_imCtl = null;
			// -1 means the control image is tinted with ForeColor without mixing.
			m_imCtlDimmPerc = -1;

			m_boldFont = false;
			m_showSampleText = true;
			m_showBorderBottom = true;
		}
		/// <summary>
		/// Gets or sets the visual style to be demonstrated.
		/// </summary>
		public CXVisualControlStyle VisualStyle
		{
			get { return m_visualStyle;	}
			set 
			{ 
				if (m_visualStyle != value)
				{
					m_visualStyle = value;
					Invalidate();
				}
			}
		}
		public int VisualStylePercentage
		{
			get { return m_visualStylePerc;	}
			set 
			{ 
				if (m_visualStylePerc != value)
				{
					m_visualStylePerc = value;
					Invalidate();
				}
			}
		}
		public float VisualStyleAngle
		{
			get { return m_visualStyleAngle; }
			set
			{
				if (m_visualStyleAngle != value)
				{
					m_visualStyleAngle = value;
					Invalidate();
				}
			}
		}

		public Color BorderColor
		{
			get { return m_borderColor;	}
			set
			{
				if (m_borderColor != value)
				{
					m_borderColor = value;
					Invalidate();
				}
			}
		}
		public Theme.CXStyledBordered.CXRoundedType RoundType
		{
			get { return m_roundType; }
			set
			{
				if (m_roundType != value)
				{
					m_roundType = value;
					Invalidate();
				}
			}
		}
		public Theme.CXStyledBordered.CXRoundedIntens RoundIntens
		{
			get { return m_roundIntens; }
			set
			{
				if (m_roundIntens != value)
				{
					m_roundIntens = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the name of the icon.
		/// </summary>
		/// <value>Name of the icon.</value>
		public string IconName
		{
			get { return m_iconName; }
			set
			{
				if (m_iconName != value)
				{
					m_iconName = value;
					// The icon is looked up again whenever the name changes.
					m_imIcon = CXSystemDesign.GetStandardSizeImage(m_iconName);
					Invalidate();
				}
			}
		}
		/// <summary>
		/// Gets or sets a value indicating whether to show icon.
		/// </summary>
		/// <value><c>true</c> if [show icon]; otherwise, <c>false</c>.</value>
		public bool ShowIcon
		{
			get { return m_showIcon; }
			set
			{
				if (m_showIcon != value)
				{
					m_showIcon = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Name of the image, which is shown on the right side of the toolstip.
		/// NOTE: the control foreground color dims the Icon
		///		- if ControlDimmPercentage is between 1 ..99: BackColor2-Property is ignored
		///		- if ControlDimmPercentage <=0: BackColor2-Property is used for dimming
		///		- if ControlDimmPercentage >=100: NO Dimming at all
		///		</summary>
		/// <value>The name of the control image.</value>
		public string ControlImageName
		{
			get { return m_ctlImageName; }
			set
			{
				if (m_ctlImageName != value)
				{
					m_ctlImageName = value;
					InitControlImage();
					Invalidate();
				}
			}
		}
		/// <summary>Gets or sets percentage value for mixing the control
		/// foreground and background color. A value between 1 and 99
		/// proportionally mixes the foreground and the background color.
		/// A value of 0 use the internal definition of BackColor2. A value
		/// of 100 (or greater) does not mix the two colors but use the
		/// foreground color directly for dimming.
		/// </summary>
		/// <value>The control dimm percentage.</value>
		public int ControlDimmPercentage
		{
			get { return m_imCtlDimmPerc; }
			set
			{
				if (m_imCtlDimmPerc != value)
				{
					m_imCtlDimmPerc = value;
					InitControlImage();
					Invalidate();
				}
			}
		}
		/// <summary>
		/// Gets or sets a value, whether the text is bold displayed or not.
		/// </summary>
		/// <value><c>true</c> if bold font; otherwise, <c>false</c>.</value>
		public bool BoldFont
		{
			get { return m_boldFont; }
			set
			{
				if (m_boldFont != value)
				{
					m_boldFont = value;
					Invalidate();
				}
			}
		}
		/// <summary>
		/// Gets or sets a value whether the sample text will be shown or not.
		/// </summary>
		/// <value><c>true</c> if [show text]; otherwise, <c>false</c>.</value>
		public bool ShowSampleText
		{
			get { return m_showSampleText; }
			set
			{
				if (m_showSampleText != value)
				{
					m_showSampleText = value;
					// Invalidate(true) also repaints child controls.
					Invalidate(true);
				}
			}
		}
		/// <summary>
		/// Gets or sets a value, whether the bottom border wil be shown or not.
		/// </summary>
		/// <value><c>true</c> if [show border bottom]; otherwise, <c>false</c>.</value>
		public bool ShowBorderBottom
		{
			get { return m_showBorderBottom; }
			set
			{
				if (m_showBorderBottom != value)
				{
					m_showBorderBottom = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Rebuilds the tinted control image from the current name, dimming percentage and colors,
		/// and disposes the image it replaces. A percentage of 100 or more leaves no control image.
		/// Otherwise a name that finds no toolbar image falls back to a default resource, and an
		/// empty name leaves no image.
		/// </summary>
		private void InitControlImage()
		{
			Image imTmp = m_imCtl;
			Image imBarTmp = null;

			bool centerImage = m_imCtlDimmPerc < 100;
			if (centerImage)
			{
				if (!string.IsNullOrEmpty(m_ctlImageName))
				{
					imBarTmp = CXSystemDesign.GetBarToolStripImage(m_ctlImageName);
					if (imBarTmp == null)
					{	// image not found, take default
						imBarTmp = CXResMan.RM.GetCachedImage("imIcoTileWinMaxClassic10");
					}
				}
				if (imBarTmp != null)
				{
					Color backColor = ForeColor;
					// Zero or a negative percentage tints with ForeColor directly. A value of 1 to
					// 99 tints with a mix of BackColor and ForeColor, for example 30 mixes the two
					// by 30 percent.
					if (m_imCtlDimmPerc > 0)
					{
						backColor = Utils.CXColorUtil.MixColorByPerc(
							BackColor, ForeColor, m_imCtlDimmPerc);
					}
					imBarTmp = Utils.CXImageUtil.GetSingleColoredImage(imBarTmp, backColor);
				}
			}
			m_imCtl = imBarTmp;
	
			// The old image is disposed only after the field points to the new one, so painting
			// never sees a disposed image.
			if (imTmp != null)
			{
				imTmp.Dispose();			
			}
		}

		private int DrawIcon(Graphics grfx, Rectangle aTargetRect)
		{
			int newLeft = aTargetRect.Left;
			if (m_showIcon && m_imIcon != null)
			{	// center image
				// The halves are computed in integer division before Ceiling, so the Ceiling has
				// no effect. For a height of 21 and an icon of 16 this gives 10 - 8 = 2.
				int imTop = aTargetRect.Top + (int)System.Math.Ceiling((double)(aTargetRect.Height / 2 - m_imIcon.Height / 2));
				grfx.DrawImage(m_imIcon, aTargetRect.Left + 4, imTop,
							   m_imIcon.Width, m_imIcon.Height);
				// The text starts after the icon plus 4 pixels of margin on each side. Without an
				// icon the left edge is returned unchanged.
				newLeft += m_imIcon.Width + 8;
			}
			return newLeft;
		}

		private void DrawText(Graphics grfx, Rectangle aTargetRect)
		{
			if (m_showSampleText)
			{
				FontStyle style = FontStyle.Regular;
				if (m_boldFont)
				{
					style = FontStyle.Bold;
				}
				using (Font font = Theme.CXFonts.GetFont(this.Font, style))
				{
					using (SolidBrush backBrush = new SolidBrush(this.ForeColor))
					{
						using (StringFormat strFormat = new StringFormat())
						{
							strFormat.Alignment = StringAlignment.Near;
							strFormat.LineAlignment = StringAlignment.Center;
							grfx.DrawString(CXVisualStylePreview.sm_sampleText, font, backBrush, aTargetRect, strFormat);
						}
					}            
				}
			}
		}
		private void DrawControlImage(Graphics grfx, Rectangle aTargetRect)
		{
			if (m_imCtl != null)
			{	// center image
				int imTop = aTargetRect.Top + (int)System.Math.Ceiling((double)(aTargetRect.Height / 2 - m_imCtl.Height / 2));
				// The right inset reuses imTop, so the image sits as far from the right edge as it
				// does from the top of the control.
				int ctlLeft = aTargetRect.Right - m_imCtl.Width - imTop;
				grfx.DrawImage(m_imCtl, ctlLeft,imTop);
			}
		}

		protected override void OnPaintBackground(PaintEventArgs pea)
		{
			// The left half is filled with the window color and the right half with the window
			// text color, so a translucent style shows against both a light and a dark ground.
			pea.Graphics.FillRectangle(Theme.CXUITheme.Brushes.WindowText, this.ClientRectangle);

			Rectangle rectBack = new Rectangle(this.ClientRectangle.X, this.ClientRectangle.Y, this.ClientRectangle.Width / 2, this.ClientRectangle.Height);
			pea.Graphics.FillRectangle(Theme.CXUITheme.Brushes.Window, rectBack);
		}
		/// <summary>
		/// Raises the ForeColorChanged-Event.
		/// </summary>
		/// <param name="e">empty Event Arguments.</param>
		protected override void OnForeColorChanged(EventArgs e)
		{
			// The tint depends on ForeColor and BackColor, so the image is rebuilt when either
			// color changes.
			base.OnForeColorChanged (e);
			this.InitControlImage();
			Invalidate();
		}
		/// <summary>
		/// Raises the BackColorChanged-Event.
		/// </summary>
		/// <param name="e">empty Event Arguments.</param>
		protected override void OnBackColorChanged(EventArgs e)
		{
			base.OnBackColorChanged (e);
			this.InitControlImage();
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			Graphics grfx = e.Graphics;
			Rectangle rect = this.ClientRectangle;
			Rectangle rectStyle = new Rectangle(
				rect.X + 3, rect.Y + 3, rect.Width - 2 * 3, rect.Height - 2 * 3);

			// Draw Back
			RectangleF clipSaved = grfx.ClipBounds;
			// With the bottom border hidden, the style rectangle is grown by one pixel under a
			// clip, which pushes its bottom border line outside the visible area.
			if (!m_showBorderBottom && !m_borderColor.IsEmpty)
			{
				grfx.SetClip(rectStyle);	//clip to client area
				rectStyle.Height += 1;		//little border probably outside Visible area
			}
			Utils.CXPaintUtil.StyleFillRectangleBordered(
				grfx, m_visualStyle, rectStyle,
				this.BackColor, m_visualStylePerc,
				m_borderColor, m_roundType, m_roundIntens, m_visualStyleAngle);
			if (!m_showBorderBottom && !m_borderColor.IsEmpty)
			{
				// An empty saved clip is restored by resetting rather than by setting an empty
				// clip, which would suppress all later drawing.
				if (clipSaved.IsEmpty)
				{
					grfx.ResetClip();
				}
				else
				{
					grfx.SetClip(clipSaved);
				}
				// The height is restored so that the icon, text and image are laid out in the
				// unextended rectangle.
				rectStyle.Height -= 1;
			}

			// Draw Icon
			int newLeft = DrawIcon(grfx, rectStyle);

			// Draw Text
			int diff = newLeft - rectStyle.Left;
			if (diff > 0)
			{
				rectStyle = new Rectangle(rectStyle.Left + diff,
					rectStyle.Top, rectStyle.Width - diff, rectStyle.Height);
			}
			DrawText(grfx, rectStyle);

			// Draw Image
			DrawControlImage(grfx, rectStyle);
		}

		#endregion [Properties: Initialization / Dispose / Painting]

	}
}
