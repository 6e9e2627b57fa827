using System.Windows.Forms;

namespace Valrozo.CYREZA.Dialog.MessageBox
{
	/// <summary>
	/// Simple wrapper class to enhance a DialogResult by the
	/// UserReqState bit.
	/// </summary>
	public class CXDialogResult
	{
		/// <summary>
		/// the wrapped dialog result.
		/// </summary>
		private DialogResult m_dlgResult;

		/// <summary>
		/// the additional UserReqState bit / flag.
		/// </summary>
		private bool m_userReqState;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="aDlgResult">a DialogResult.</param>
		/// <param name="aUserReqState">user required state.</param>
		public CXDialogResult(DialogResult aDlgResult, bool aUserReqState)
		{
			// Plain immutable pair: the values are fixed at construction and exposed read-only.
			m_dlgResult = aDlgResult;
			// The flag is carried as given; this class gives it no meaning of its own.
			m_userReqState = aUserReqState;
		}

		/// <summary>
		/// Gets the DialogResult.
		/// </summary>
		public DialogResult DlgResult{get{return m_dlgResult;}}

		/// <summary>
		/// Gets the user required state.
		/// </summary>
		public bool UserReqState{get{return m_userReqState;}}
	}
}
