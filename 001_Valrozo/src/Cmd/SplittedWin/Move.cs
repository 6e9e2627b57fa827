/*
 * Two commands for a split window, Move and Close, each keep the window given to their constructor
 * and forward perform to that window's move or close of its current tile window. Neither sets an
 * image or a shortcut, only a name and a localized text.
 */
using System.Windows.Forms;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;

using Valrozo.Ctls.TWin;
using Valrozo.Main;

namespace Valrozo.Cmd.SplittedWin
{
	public class Move : CXGenericCommand
	{
		GenSplittedWin m_spltWin;
		public Move(GenSplittedWin aSpltWin)
		{
			m_spltWin = aSpltWin;
			L_Init();
		}

		private void L_Init()
		{	
			Name = "cmdDesWinMove";
			Text = CXResMan.RM.GetString("cmdDesWinMoveTxt");
		}

		public override void perform()
		{
			m_spltWin.MoveCurrentTileWin();
		}
	}

	public class Close : CXGenericCommand
	{
		GenSplittedWin m_spltWin;
		public Close(GenSplittedWin aSpltWin)
		{
			m_spltWin = aSpltWin;
			L_Init();
		}

		private void L_Init()
		{	
			Name = "cmdDesWinClose";
			Text = CXResMan.RM.GetString("cmdDesWinCloseTxt");
		}

		public override void perform()
		{
			m_spltWin.CloseCurrentTileWin();
		}
	}

}
