namespace Valrozo.CYREZA.Cmd
{
	/// <summary>
	/// Placeholder entry of an empty command group, so a drop-down shows that there is nothing to
	/// choose. It is always disabled and does nothing.
	/// </summary>
	public class CXEmptyGroupCommand : CXPassiveCommand
	{
		public CXEmptyGroupCommand()
		{
			L_Init();
		}

		private void L_Init()
		{
			Name = "cmdEmptyGroup";
			Text = CXResMan.RTM.GetString("cmdEmptyGroupTxt");
		}

		/// <summary>Führt nichts aus.</summary>
		public override void perform()
		{
		}
	}
}
