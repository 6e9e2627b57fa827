using System.Windows.Forms;

using Valrozo.CYREZA.Dialog;

namespace Valrozo.CYREZA.Cmd
{
	#region Class definition CXSysViewCommand
	////////////////////////////////////////////////////////////////////////////
	/// Command for viewing the system state dialog
	public class CXSysViewCommand : CXGenericCommand
	{ 

		#region Constructors
		////////////////////////////////////////////////////////////////////// 
		/// 
		/// Creates the <SysView> command
		/// <see cref="CXGenericCommand"/> for further parameters        
		public CXSysViewCommand() 
			: base()
		{
			// The constructor sets Name, Text and toolbar visibility here, so every instance is
			// ready for menu registration without further setup.
			L_Init();
		} 
		
		#endregion


		#region Overridden methods


		#region L_Init
		////////////////////////////////////////////////////////////////////////
		/// 
		/// Initializes internal resources
		/// 
		private void L_Init()
		{
			this.Name = "cmdSysView";
			// The caption comes from the resource manager, so it follows the active UI language
			// and a missing resource key affects the menu text.
			this.Text = CXResMan.RTM.GetString("cmdSysViewTxt");			
			// The command appears in the menu only, not on the toolbar.
			this.ForToolbar = false;
		}
		#endregion


		#region Overridden perform
		//////////////////////////////////////////////////////////////////////
		/// Performs the command by showing the system view dialog
		public override void perform()
		{
			// create dialog
			CXSysEnvDialog vDgCell = new CXSysEnvDialog();
			// show the dialog
			vDgCell.ShowDialog(CXWinApplication.CurrentApplication.StartWindow);
			// dispose dialog
			vDgCell.Dispose();
		}
		#endregion

		#endregion

	}	
	#endregion

}
