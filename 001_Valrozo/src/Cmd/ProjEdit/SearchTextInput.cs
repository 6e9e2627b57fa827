using System.Windows.Forms;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;
using Valrozo.Ctls.TWin;

namespace Valrozo.Cmd.ProjEdit
{
	/// <summary>
	/// Toolbar text box for a search text. Enter opens a search page of the design window with
	/// the typed text; the search/replace command reads the text as its initial search text.
	/// </summary>
	public class SearchTextInput : CXExpandedCommand
	{
		private Design m_desWin;

		public SearchTextInput( Design aDesWin ) : base()
		{
			// Assigned before L_Init, the key handler of the box searches in this window.
			m_desWin = aDesWin;
			L_Init();
		}

		public override void L_Dispose()
		{
			if( !L_IsDisposed)
			{
				ToolStripTextBox tsItem = ToolStripItem as ToolStripTextBox;
				if( tsItem != null)
				{
					tsItem.KeyDown -= new KeyEventHandler( OnKeyDown_tsItem);
				}
				m_desWin = null;
				base.L_Dispose();
			}
		}

		private void L_Init()
		{
			Name      = "cmdSearchTextInput";
			Text      = "";
			ShortDesc = CXResMan.RM.GetString( "cmdSearchTextInputTTTxt");

			// Needs Name to be set first, since the tool strip item's name is derived from it.
			ToolStripTextBox tsItem = new ToolStripTextBox( "ts_" + Name);
			// A fixed size as the browser's address box has; Mono lays a hosted text box out at the
			// width of its text (none when empty), so its size limits keep the width.
			tsItem.AutoSize = false;
			tsItem.Size = new System.Drawing.Size( 100, 21);
			tsItem.Control.MinimumSize = tsItem.Control.MaximumSize = new System.Drawing.Size( tsItem.Width, 0);
			tsItem.KeyDown += new KeyEventHandler( OnKeyDown_tsItem);
			SetToolStripItem( tsItem);
		}

		/// <summary>
		/// The text in the box; null when the box is gone.
		/// </summary>
		public string CurrentSearchText
		{
			get
			{
				string text = null;
				if( ToolStripItem != null)
				{
					text = ToolStripItem.Text;
				}
				return text;
			}
		}

		/// <summary>
		/// Intentionally empty: a click only puts the caret into the box; Enter starts the search.
		/// </summary>
		public override void perform()
		{
		}

		private void OnKeyDown_tsItem( object sender, KeyEventArgs e)
		{
			if( e.KeyCode == Keys.Enter && m_desWin != null)
			{
				e.Handled = true;
				e.SuppressKeyPress = true;
				m_desWin.ShowSearchReplacePage( CurrentSearchText);
			}
		}
	}
}
