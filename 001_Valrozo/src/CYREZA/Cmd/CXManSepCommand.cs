using System.Windows.Forms;

namespace Valrozo.CYREZA.Cmd
{
	/// <summary>
	/// Gives the CXMenuItem a frienly label.
	/// </summary>
	public class CXManSepCommand : CXPassiveCommand
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		public CXManSepCommand()
		{
			L_Init();
		}


		private void L_Init()
		{
			Name = "cmdManSep";
			Text = "-";
		}


		/// <summary>
		/// Intentionally does nothing; a separator has no action.
		/// </summary>
		public override void perform()
		{
		}
	}
}
