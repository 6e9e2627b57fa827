/*
 * Color entry control made of a borderless text box, a color swatch on its left and a dots button
 * on its right that opens the standard color dialog. A color comes from typed text (upper-cased,
 * cut to 7 characters and parsed by CXColorUtil.GetCxColor), from the dialog, or from
 * CurrentColor. When the current color is empty, StandardColor is used instead; while the text box
 * is unfocused it shows a grey localized label in place of the value. Both InnerSetCurrentColor
 * and the text-change handler update m_currentColor and raise CurrentColorChangedEvent only when
 * the value really changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Windows.Forms.VisualStyles;

using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Utils;

namespace Valrozo.CYREZA.Ctls.Colors {
	public class CXColorControl : Control {
		/// <summary>
		/// Backing delegate for CurrentColorChangedEvent, combined and removed by the synchronized
		/// add and remove accessors.
		/// </summary>
		private EventHandler dl;

		private Color m_currentColor;
		/// <summary>
		/// Fallback color used whenever m_currentColor is empty.
		/// </summary>
		private Color m_stnColor;
		/// <summary>
		/// False while the typed text is non-empty but does not parse to a color. The swatch then
		/// shows a dashed outline instead of the standard color, and losing focus resets the
		/// current color to empty.
		/// </summary>
		private bool m_isValidColor;
		private TextBox m_txbColor;
		/// <summary>
		/// Cleared while RefreshColorText writes the text box, so OnTextChanged_txbColor does not
		/// parse the control's own output back into a color.
		/// </summary>
		private bool m_setCurrColorOnTextChange;
		/// <summary>
		/// Set on mouse down only for a left press inside the button; OnClick opens the dialog only
		/// when it is set.
		/// </summary>
		private bool m_leftMButtonClicked;
		/// <summary>
		/// The button rectangle while the mouse hovers over it, otherwise Rectangle.Empty; OnPaint
		/// uses it to highlight the button.
		/// </summary>
		private Rectangle m_selRect;
		private bool m_disposed = false;


		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		public CXColorControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// The control paints itself with double buffering. Because the control itself is not
			// selectable, keyboard focus lives in the text box.
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.Selectable, false);
            this.L_Init(); 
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
		protected bool L_Disposed { get { return m_disposed; } }
        /// <summary>
        /// Unhooks the four text box handlers attached in L_Init; m_disposed makes repeated calls
        /// do nothing.
        /// </summary>
        public virtual void L_Dispose() {
            if (!L_Disposed) {
				m_txbColor.KeyDown -= OnKeyDown_txbColor;
				m_txbColor.LostFocus -= OnLostFocus_txbColor;
				m_txbColor.GotFocus -= OnGotFocus_txbColor;
				m_txbColor.TextChanged -= OnTextChanged_txbColor;

				m_disposed = true;
			}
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
		private void L_Init() {
            this.Margin = new Padding(2);
			this.Padding = new Padding(0);
			this.m_selRect = Rectangle.Empty;
			this.m_currentColor = Color.Empty;
			this.m_stnColor = Color.Empty;
			this.m_isValidColor = true;

			this.m_setCurrColorOnTextChange = true;
			this.m_txbColor = new TextBox();
			this.m_txbColor.Top = 1;

            SuspendLayout();
			m_txbColor.BorderStyle = BorderStyle.None;
			m_txbColor.BackColor = CXUITheme.Colors.Window.Value;
			m_txbColor.ForeColor = CXUITheme.Colors.WindowText.Value;
			m_txbColor.TextChanged += OnTextChanged_txbColor;
			m_txbColor.GotFocus += OnGotFocus_txbColor;
			m_txbColor.LostFocus += OnLostFocus_txbColor;
			m_txbColor.KeyDown += OnKeyDown_txbColor;

            this.BackColor = CXUITheme.Colors.Window.Value;
			this.ForeColor = CXUITheme.Colors.WindowText.Value;

			Controls.AddRange(new Control[] { m_txbColor });
			// Places the text box for the current size before layout resumes.
			this.AdjustControls();
			ResumeLayout(false);
			PerformLayout();
        }
        
		/// <summary>
		/// Children are not scaled automatically; ScaleControl scales the text box itself and then
		/// re-lays it out through AdjustControls.
		/// </summary>
		protected override bool ScaleChildren { get { return false; } }
		protected override void ScaleControl(SizeF factor, BoundsSpecified specified) {
			base.ScaleControl(factor, specified);
			this.m_txbColor.Scale(factor);
			this.AdjustControls();
		}
		////////////////////////////////////////////////////////////////////////////////
		// Properties
		////////////////////////////////////////////////////////////////////////////////
		public Color SelectedColor {
			// This is the effective color: the explicit color if one is set, otherwise the
			// standard color.
			get {
				if(m_currentColor.IsEmpty)
					return m_stnColor;
				else
					return m_currentColor;
			}
		}
		public Color CurrentColor {
			get { return m_currentColor; }
			set {
				if(m_currentColor != value)
					InnerSetCurrentColor(value);
			}
		}
		public Color StandardColor {
			get { return m_stnColor; }
			set {
				if(m_stnColor != value) {
					m_stnColor = value;
					// With no explicit color set, reapplying the empty current color refreshes the
					// text and the swatch for the new standard color. No change event fires,
					// because m_currentColor stays empty.
					if(m_currentColor == Color.Empty)
						this.InnerSetCurrentColor(m_currentColor);
				}
			}
		}
		public bool IsStandardColor {
			// True only when no explicit color is set and a standard color exists.
			get { return m_currentColor.IsEmpty && !m_stnColor.IsEmpty; }
		}
		private void InnerSetCurrentColor(Color aCol) {
			Color oldCol = m_currentColor;

			m_currentColor = aCol;
			// Any programmatic set counts as valid, which discards a pending unparsable entry.
			m_isValidColor = true;
			this.RefreshColorText();
			this.Invalidate();

			if(!oldCol.Equals(m_currentColor))
				this.FireCurrentColorChanged();
		}
		private void RefreshColorText() {
			m_setCurrColorOnTextChange = false;
			// While the box is focused, the standard color is shown as its editable value; when
			// unfocused it is shown as a grey localized label.
			if(this.IsStandardColor) {
				if(m_txbColor.Focused) {
					m_txbColor.ForeColor = CXUITheme.Colors.WindowText.Value;
					m_txbColor.Text = CXColorUtil.GetColorValueString(m_stnColor);
				}
				else {
					m_txbColor.ForeColor = CXUITheme.Colors.WinTextHeavyDisabled;
					m_txbColor.Text = CXResMan.RTM.GetString("dlgColCtlStandardTxt");
				}
			}
			else {
				m_txbColor.ForeColor = CXUITheme.Colors.WindowText.Value;
				m_txbColor.Text = CXColorUtil.GetColorValueString(m_currentColor);
			}
			m_setCurrColorOnTextChange = true;
		}

		////////////////////////////////////////////////////////////////////////////////
		// Methods
		////////////////////////////////////////////////////////////////////////////////
		private void AdjustControls() {
            this.SuspendLayout();
            
			Rectangle rect = this.ClientRectangle;
			// The text box starts at x 29, right of the swatch (3 + 22 plus a gap), and ends 2
			// pixels before the button. For example, a 200-wide control with a 10-wide dots image
			// gives a 16-wide button and a text box 200 - 29 - 16 - 2 = 153 wide.
			int left = 29;
			m_txbColor.Height = m_txbColor.PreferredHeight;
			// Centers the box vertically; e.g. a client height of 24 and a text box height of 20
			// give top 12 - 10 = 2.
			int top = (int) Math.Round(rect.Height / 2f - m_txbColor.Height / 2f );
			m_txbColor.Location = new Point( left, top );
			m_txbColor.Width = rect.Width - left - this.GetButtonRect(rect).Width - 2;

            this.ResumeLayout(false);
            this.PerformLayout();
		}
		private void ShowColorDialog() {
			ColorDialog colDia = new ColorDialog();
			// The dialog opens on the color currently displayed.
			if(this.IsStandardColor)
				colDia.Color = m_stnColor;
			else
				colDia.Color = m_currentColor;
			colDia.FullOpen = true;
			// Custom colors are read from and written back to CXSystemDesign, so they carry over
			// between dialogs.
			colDia.CustomColors = CXSystemDesign.CustomColorDialogColors;
			DialogResult dlgRes = colDia.ShowDialog(this.FindForm());
			// On cancel, both the color and the stored custom colors are left unchanged.
			if(dlgRes == DialogResult.OK) {
				this.InnerSetCurrentColor(colDia.Color);
				CXSystemDesign.CustomColorDialogColors = colDia.CustomColors;
			}
			colDia.Dispose();
		}
		private void PaintColorSample(Graphics aGrfx) {
			// Swatch area: 22 wide at (3, 3), 7 pixels shorter than the client height.
			Rectangle colSelRect = new Rectangle(3, 3, 22, this.ClientRectangle.Height - 4 - 2 - 1);
			Pen drawPen = new Pen(CXUITheme.Colors.WinTextHeavyDisabled);
			try {
				Color paintCol = m_currentColor;
				// The standard color is painted only when the entry is valid; an empty result is
				// drawn as a dashed outline.
				if(m_currentColor.IsEmpty && m_isValidColor)
					paintCol = m_stnColor;
				if(paintCol.IsEmpty) {
					drawPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
					aGrfx.DrawRectangle(drawPen, colSelRect);
				}
				else {
					SolidBrush brush = new SolidBrush(paintCol);
					try {
						aGrfx.FillRectangle(brush, colSelRect);
					}
					finally {
						if(brush != null)
							brush.Dispose();
					}
					aGrfx.DrawRectangle(drawPen, colSelRect);
				}
			}
			finally {
				if(drawPen != null)
					drawPen.Dispose();
			}
		}
		private void SetSelRect(Rectangle aRect) {
			if(!m_selRect.Equals(aRect)) {
				m_selRect = aRect;
				// Refresh repaints immediately, and it is called only when the hover rectangle
				// changes, so moving the mouse within the button does not repaint each time.
				this.Refresh();
			}
		}
		private Rectangle GetButtonRect(Rectangle aTotalBoundsRect) {
			Rectangle rect = new Rectangle(aTotalBoundsRect.Location, aTotalBoundsRect.Size);
			rect.Width = CXUITheme.Images.SmallDotsControlText.Width + 6;
			rect.Height -= 2;
			// The button is as wide as the dots image plus 6, 2 pixels shorter than the bounds,
			// right-aligned with a 1-pixel margin and 1 pixel down.
			rect.Location = new Point(aTotalBoundsRect.Width - rect.Width - 1, aTotalBoundsRect.Y + 1);
			return rect;
		}

		////////////////////////////////////////////////////////////////////////////////
		// event overrides
		////////////////////////////////////////////////////////////////////////////////
		protected override void OnEnabledChanged(EventArgs e) {
			base.OnEnabledChanged (e);
			m_txbColor.Enabled = this.Enabled;
			this.Invalidate(true);
		}
		protected override void OnResize(EventArgs e) {
			base.OnResize(e);
			this.AdjustControls();
		}
		protected override void OnFontChanged(EventArgs e) {
			base.OnFontChanged(e);
			this.AdjustControls();
		}
		protected override void OnPaint(PaintEventArgs e) {
			base.OnPaint (e);
			Graphics grfx = e.Graphics;
			
			// draw border
			Rectangle contRect = this.ClientRectangle;
			// Shrinking by one pixel keeps the right and bottom edges drawn by DrawRectangle
			// inside the client area.
			contRect = new Rectangle(contRect.X, contRect.Y, contRect.Width - 1, contRect.Height - 1);
			Color borderColor = CXUITheme.Colors.ControlDark.Value;
			if(CXSystemDesign.VisualStylesEnabled)
				borderColor = VisualStyleInformation.TextControlBorder;
			using(Pen drawPen = new Pen(borderColor)) {
				grfx.DrawRectangle(drawPen, contRect);
			}

			// fill button
			Rectangle btnRect = this.GetButtonRect(contRect);
			// The fill starts one pixel inside the button so the hover border drawn later stays
			// visible.
			Rectangle fillRect = new Rectangle(btnRect.X + 1, btnRect.Y + 1, btnRect.Width - 1, btnRect.Height - 1);

			Brush fillBrush = null;
			if(!m_selRect.IsEmpty) {
				fillBrush = CXUITheme.Brushes.WinMinControlMinHighlight;
			}
			else {
				fillBrush = CXUITheme.Brushes.ControlMinWin;
			}
			grfx.FillRectangle(fillBrush, fillRect);

			// The dots icon is drawn only while the control is enabled.
			if(this.Enabled) {
				// draw button icon
				Image img = CXUITheme.Images.SmallDotsControlText;

				// Centers the icon in the button with small offsets.
				int imgLeft = (int) Math.Round(btnRect.Width / 2.0f - img.Width / 2.0f ) + 1;
				int imgTop = (int) Math.Round(btnRect.Height / 2.0f - img.Height / 2.0f ) + 2;
				CXImageUtil.DrawUnscaledImage(grfx, img, imgLeft + btnRect.Left, imgTop);
			}

			// draw border around button
			if(!m_selRect.IsEmpty) {
				grfx.DrawRectangle(CXUITheme.Pens.Highlight, btnRect);
			}

			// draw color sample
			this.PaintColorSample(grfx);
		}
		protected override void OnClick(EventArgs e) {
			base.OnClick(e);
			if(m_leftMButtonClicked)
				this.ShowColorDialog();
		}
		protected override void OnMouseDown(MouseEventArgs mea) {
			// Recorded for the OnClick that follows; presses elsewhere on the control only focus
			// the text box.
			m_leftMButtonClicked = mea.Button == MouseButtons.Left && this.GetButtonRect(this.ClientRectangle).Contains(mea.Location); 
			base.OnMouseDown(mea);
			m_txbColor.Select();
		}
		protected override void OnMouseMove(MouseEventArgs mea) {
			base.OnMouseMove(mea);

			Rectangle btnRect = this.GetButtonRect(this.ClientRectangle);
			if(btnRect.Contains(mea.X, mea.Y))
				this.SetSelRect(btnRect);
			else
				this.SetSelRect(Rectangle.Empty);
		}
		protected override void OnMouseLeave(EventArgs e) {
			this.SetSelRect(Rectangle.Empty);
			base.OnMouseLeave(e);
		}
		private void OnKeyDown_txbColor(object sender, KeyEventArgs ke) {
			// Alt+Down opens the dialog from the keyboard.
			if(ke.KeyCode == Keys.Down && ke.Modifiers == Keys.Alt)
				this.ShowColorDialog();
		}
		private void OnGotFocus_txbColor(object sender, EventArgs e) {
			// Gaining or losing focus switches the standard color between its label and its value.
			this.RefreshColorText();
		}
		private void OnLostFocus_txbColor(object sender, EventArgs e) {
			this.RefreshColorText();
			// An unparsable entry is cleared when focus leaves, which also marks the entry valid
			// again.
			if(!m_isValidColor)
				this.InnerSetCurrentColor(Color.Empty);
		}
		private void OnTextChanged_txbColor(object sender, EventArgs e) {
			if(m_setCurrColorOnTextChange) {
				// Rewriting Text moves the caret, so the selection is saved and restored around
				// both the upper-casing and the truncation to 7 characters.
				int selLen = m_txbColor.SelectionLength;
				int selStart = m_txbColor.SelectionStart;
				m_txbColor.Text = m_txbColor.Text.ToUpper();
				m_txbColor.SelectionStart = selStart;
				m_txbColor.SelectionLength = selLen;
				if(m_txbColor.Text.Length > 7)
					m_txbColor.Text = m_txbColor.Text.Substring(0, 7);
				m_txbColor.SelectionStart = selStart;
				m_txbColor.SelectionLength = selLen;

				Color oldCol = m_currentColor;
				m_currentColor = CXColorUtil.GetCxColor(m_txbColor.Text);
				// Empty text is valid and means the standard color applies; non-empty text that
				// parses to an empty color is invalid.
				m_isValidColor = string.IsNullOrEmpty(m_txbColor.Text) || !m_currentColor.IsEmpty;
				this.Invalidate();

				if(!oldCol.Equals(m_currentColor))
					this.FireCurrentColorChanged();
			}
		}
		////////////////////////////////////////////////////////////////////////////////
		// event handling
		////////////////////////////////////////////////////////////////////////////////
		private void FireCurrentColorChanged() { OnCurrentColorChangedEvent(EventArgs.Empty); }
		private void OnCurrentColorChangedEvent(EventArgs e) {
			if(dl != null) dl(this, e);
		}
		public event EventHandler CurrentColorChangedEvent {
			// Synchronized accessors lock on the instance while combining or removing handlers.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add {dl = (EventHandler) Delegate.Combine(dl, value);}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove {dl = (EventHandler) Delegate.Remove(dl, value);}
		}
	}
}
