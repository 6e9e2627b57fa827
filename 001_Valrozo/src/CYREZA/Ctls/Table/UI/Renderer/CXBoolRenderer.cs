using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Utils;

namespace Valrozo.CYREZA.Ctls.Table.UI.Renderer
{
    /// <summary>
    /// Basic class for the BoolRenderer. Boolean cell contents are rendered as checkboxes.
    /// Depends WFC CheckBoxRenderer class, which requires Windows XP or higher.
    /// </summary>
    public class CXBoolRenderer : CXGenCellRenderer, ICloneable
    {
		//--------------
		// Attributes
		//--------------
		private bool          m_checked;
		/// <summary>
		/// The custom colours are empty until SetColors is called. An empty enabled background
		/// colour makes both L_PreferredSize and L_PaintContent use the system checkbox painter
		/// instead of custom painting.
		/// </summary>
		private Color         m_colorBackEnabled;
		private Color         m_colorBackDisabled;
		private Color         m_colorBorder;
		private Color         m_colorFore;
		private Color         m_colorDisabledFore;
		/// <summary>
		/// These tinted checkmark images are built on first use from the fore colours. This
		/// renderer owns them and disposes them, and SetColors discards them.
		/// </summary>
		private Image         m_imEnabledCheckmark;
		private Image         m_imDisabledCheckmark;


		//-----------------
		// Construction
		//-----------------
		public CXBoolRenderer(Type aReferredType) : base(aReferredType)
		{
			L_Init();
		}


		//----------------
		// Disposing
		//----------------
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
                if (m_imEnabledCheckmark != null) m_imEnabledCheckmark.Dispose();
                if (m_imDisabledCheckmark != null) m_imDisabledCheckmark.Dispose();
			}

			base.Dispose(disposing);
		}
		/// <summary>
		/// The L_IsDisposed guard makes a repeated call do nothing. The base class is disposed
		/// first, then the cached images.
		/// </summary>
		public override void L_Dispose()
		{
			if (!this.L_IsDisposed)
			{
				base.L_Dispose();
				DisposeImages();
			}
		}
		/// <summary>
		/// Setting the fields to null lets the lazy image getters rebuild the images with the
		/// current colours on the next paint.
		/// </summary>
		private void DisposeImages()
		{
            if (m_imEnabledCheckmark != null)
            {
                m_imEnabledCheckmark.Dispose();
                m_imEnabledCheckmark = null;
            }
            if (m_imDisabledCheckmark != null)
            {
                m_imDisabledCheckmark.Dispose();
                m_imDisabledCheckmark = null;
            }
		}


		//--------------------
		// Initialization
		//--------------------
		private void L_Init()
		{
			m_checked = false;
			m_colorBackEnabled = Color.Empty;
			m_colorBackDisabled = Color.Empty;
			m_colorBorder = Color.Empty;
			m_colorFore = Color.Empty;
			m_colorDisabledFore = Color.Empty;
            m_imEnabledCheckmark = null;
            m_imDisabledCheckmark = null;
		}


		//---------------------------------
		// Interface ICloneable
		//---------------------------------
		//Override
		public override object Clone()
		{
			// The clone keeps the same ReferredType, and CloneContent then copies the state.
			CXBoolRenderer clone = new CXBoolRenderer(ReferredType);
			this.CloneContent(clone);
			return clone;
		}
		//Override
		protected override void CloneContent(CXGenCellRenderer aGenCellRend)
		{
			base.CloneContent(aGenCellRend);
			CXBoolRenderer rend = (CXBoolRenderer)aGenCellRend;
			rend.L_Checked = this.m_checked;
			rend.m_colorBackEnabled = this.m_colorBackEnabled;
			rend.m_colorBackDisabled = this.m_colorBackDisabled;
			rend.m_colorBorder = this.m_colorBorder;
			rend.m_colorFore = m_colorFore;
			rend.m_colorDisabledFore = this.m_colorDisabledFore;
			// Each clone gets its own image copy, so disposing one renderer never disposes images
			// still used by another.
			if (this.m_imEnabledCheckmark != null)
                rend.m_imEnabledCheckmark = (Image)m_imEnabledCheckmark.Clone();
			if (this.m_imDisabledCheckmark != null)
                rend.m_imDisabledCheckmark = (Image)m_imDisabledCheckmark.Clone();
		}


		//----------------------------
		// Property implementation
		//----------------------------
		/// <summary>
		/// "True" if the checkbox shall be checked.
		/// </summary>
		public bool L_Checked
		{
			get { return m_checked; }
			set { m_checked = value; }
		}


		//--------------------------------
		// Configuration methods
		//--------------------------------
		/// <summary>
		/// Defines the colors that are used for a custom painting.
		/// </summary>
		/// <param name="aBackEnabled">Background color if the box is enabled.</param>
		/// <param name="aBackDisabled">Background color if the box is disabled.</param>
		/// <param name="aBorder">Border color.</param>
		/// <param name="aFore">Color of the checkmark if enabled</param>
		/// <param name="aDisabledFore">Color of the checkmark if disabled</param>
		public void SetColors(Color aBackEnabled, Color aBackDisabled, Color aBorder, Color aFore, Color aDisabledFore)
		{
			m_colorBackEnabled = aBackEnabled;
			m_colorBackDisabled = aBackDisabled;
			m_colorBorder = aBorder;
			m_colorFore = aFore;
			m_colorDisabledFore = aDisabledFore;
			// The cached checkmarks were tinted with the old fore colours. Dropping them forces a
			// rebuild with the new ones.
			DisposeImages();
		}


		//--------------------------------
		// Implementation of abstract methods
		//--------------------------------
		/// <summary>
		/// Size of the checkbox.
		/// </summary>
		public override Size L_PreferredSize
		{
			get
			{
				// Custom painting uses a fixed 13x13 box. The system path measures the glyph and
				// adds a 2 pixel margin, so a 13 pixel glyph gives 15.
				Size res = new Size(13, 13);
				if (m_colorBackEnabled.IsEmpty)
				{
					// A Graphics object is created on every call, and L_PaintContent reads this
					// property on each paint.
					using (Graphics grfx = this.CreateGraphics())
					{
						res = CheckBoxRenderer.GetGlyphSize(grfx, CheckBoxState.CheckedNormal);
						//Add a bit of additional space around the checkbox
						res = new Size(res.Width + 2, res.Height + 2);
					}
				}
				return res;
			}
		}
		/// <summary>
		/// Stores several important internal informations and prepares the renderer before it is displayed.
		/// </summary>
		/// <param name="aTableView">Reference to available TableView object.</param>
		/// <param name="aRowIndex">Row of affected cell.</param>
		/// <param name="aColumnIndex">Column of affected cell.</param>
		public override void L_Prepare(CXTableView aTableView, int aRowIndex, int aColumnIndex, bool isHotCell)
		{
			base.L_Prepare (aTableView, aRowIndex, aColumnIndex, isHotCell);

			//Disable the double click event if any immediate action should be fired.
			//Otherwise mouse control is disabled as nobody cares about the click event. And the
			//checkbox isn't updated in no case when ImmediateAction is active.
			this.SetStyle(ControlStyles.StandardDoubleClick, !this.TableView.ImmediateAction);

			// A null or database null value shows as unchecked; any other non-bool value throws here.
			this.m_checked = this.CellValue != null && !(this.CellValue is DBNull) && (bool)this.CellValue;
		}
		protected override void L_PaintContent(Graphics aGrfx, Rectangle aRect)
		{
			// Example: a cell 20 high gives 18, capped to a preferred width of 15. In a cell 40
			// wide the box then starts (40 - 15) / 2 = 12 pixels in.
			int Length = aRect.Height-2;
			//Limit the size to the preferred width
			if (Length > L_PreferredSize.Width) Length = L_PreferredSize.Width;

			//Align the checkbox in the middle of the cell
			int newX = aRect.X + (aRect.Width - Length) / 2;
			int newY = aRect.Y + (aRect.Height - Length) / 2;
			Rectangle rect = new Rectangle(newX, newY, Length, Length);
			// Same switch as in L_PreferredSize: no enabled background colour means the system
			// look.
			if (m_colorBackEnabled.IsEmpty)
				this.PaintWithSysPainter(aGrfx, rect);
			else
				this.PrivatePaint(aGrfx, rect);
		}
		/// <summary>
		/// Draw a checkbox by using the WFC CheckBoxRenderer.
		/// </summary>
		/// <param name="aGrfx">Graphic to draw at.</param>
		/// <param name="aRect">Dimensions.</param>
		private void PaintWithSysPainter(Graphics aGrfx, Rectangle aRect)
		{
			CheckBoxState state = CheckBoxState.UncheckedNormal;
			if (m_checked)
			{
				if (IsEditable) state = CheckBoxState.CheckedNormal;
				else state = CheckBoxState.CheckedDisabled;
			}
			else
			{
				if (IsEditable) state = CheckBoxState.UncheckedNormal;
				else state = CheckBoxState.UncheckedDisabled;
			}
			// Only the location is passed, so the glyph is drawn at its native size and the
			// computed length only affects centring.
			CheckBoxRenderer.DrawCheckBox(aGrfx, aRect.Location, state);
		}

		/// <summary>
		/// Draw a checkbox by using custom code.
		/// </summary>
		/// <param name="aGrfx">Graphic to draw at.</param>
		/// <param name="aRect">Dimensions.</param>
		private void PrivatePaint(Graphics aGrfx, Rectangle aRect)
		{
			Rectangle borderRect = new Rectangle(aRect.Location, aRect.Size);
			// The background and border are kept 1 pixel inside the centred square.
			borderRect.Inflate(-1, -1);

			//Paint Background
			SolidBrush brushBack = null;
			if (this.IsEditable) brushBack = new SolidBrush(m_colorBackEnabled);
			else brushBack = new SolidBrush(m_colorBackDisabled);
			aGrfx.FillRectangle(brushBack, borderRect);
			brushBack.Dispose();
			brushBack = null;

			//Paint checkmark
			if (m_checked)
			{
				Rectangle rectIm = new Rectangle(borderRect.Location, borderRect.Size);
				// The checkmark sits one more pixel inside the background, so it does not overlap
				// the border.
				rectIm.Inflate(-1, -1);
                Image imCheckmark = null;
                if (this.IsEditable) imCheckmark = this.EnabledCheckmarkImage;
                else imCheckmark = this.DisabledCheckmarkImage;
				// The getter picks the image tinted for the current state and builds it on demand.
				aGrfx.DrawImage(imCheckmark, rectIm);
			}

			//Paint border
			borderRect.Size = new Size(borderRect.Width - 1, borderRect.Height - 1);
			Pen pen = new Pen(m_colorBorder);
			aGrfx.DrawRectangle(pen, borderRect);
			pen.Dispose();
			pen = null;
		}


        //--------------------
        // Additional Helper
        //--------------------
        private Image EnabledCheckmarkImage
        {
            get
            {
                // Built once and reused until SetColors or disposal clears it.
                if (m_imEnabledCheckmark == null)
                {
                    m_imEnabledCheckmark =
                        CXImageUtil.GetSingleColoredImage(
                            CXResMan.RM.GetCachedImage("imIcoSmallCheckMarkClassic9"), m_colorFore);
                }
                return m_imEnabledCheckmark;
            }
        }
        private Image DisabledCheckmarkImage
        {
            get
            {
                if (m_imDisabledCheckmark == null)
                {
                    m_imDisabledCheckmark =
                        CXImageUtil.GetSingleColoredImage(
                            CXResMan.RM.GetCachedImage("imIcoSmallCheckMarkClassic9"), m_colorDisabledFore);
                }
                return m_imDisabledCheckmark;
            }
        }
	}
}
