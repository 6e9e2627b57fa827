using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Valrozo.Ctls.Utils
{
	/// <summary>
	/// The extended button class
	/// </summary>
	public class CButton : System.Windows.Forms.Button
	{
		#region members

		/// <summay>
		/// A flag indicating that the button action was firez by a mouse click event.
		/// </summay>
		private bool m_actionByClick;

		/// <summay>
		/// A flag indicating that the button action was firez by a mouse up event.
		/// </summay>
		private bool m_actionByMouseUp;

		#endregion

		#region constructors

		/// <summay>
		/// Initializes a new instance of <see cref="CButton"/>.
		/// </summay>
		public CButton()
		{
		}// end of CButton
		
		#endregion

		#region event handling

		/// <summay>
		/// OnMouseDown
		/// </summay>
		protected override void OnMouseDown(MouseEventArgs mea)
		{
			base.OnMouseDown(mea);
			m_actionByClick = false;
			m_actionByMouseUp = false;
		}// end of OnMouseDown
		
		/// <summay>
		/// OnMouseUp
		/// </summay>
		protected override void OnMouseUp(MouseEventArgs mea)
		{
			base.OnMouseUp(mea);
			// A left-button release inside the button fires the click here unless OnClick already ran during
			// this press.
			if (mea.Button == MouseButtons.Left && !m_actionByClick && this.ClientRectangle.Contains(mea.X, mea.Y)) {
				PerformClick();
				m_actionByMouseUp = true;
				if (!this.Focused) this.Focus();
			}
			else {
				m_actionByClick = false;
			}
		}// end of OnMouseUp
		
		/// <summay>
		/// OnClick
		/// </summay>
		protected override void OnClick(EventArgs e)
		{
			// A click that follows a mouse-up which already performed the action is swallowed
			// once, so each press acts only once.
			if (!m_actionByMouseUp) {
				base.OnClick(e);
				m_actionByClick = true;
			}
			else {
				m_actionByMouseUp = false;
			}
		}// end of OnClick
		
		#endregion
		
	}// end of CButton
}// end of Valrozo.Ctls.Utils
