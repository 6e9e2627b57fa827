/*
 * Keeps this command off the toolbar. When performed, it opens the licence view dialog modally
 * over the application's start window and disposes the dialog once it closes.
 */
using System.Data;
using System.Windows.Forms;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Dialog;
using Valrozo.CYREZA.Help;


namespace Valrozo.CYREZA.Cmd
{
  public class CXLicViewCommand : CXGenericCommand
  {
    public CXLicViewCommand()
		{
      L_Init();
    }

    private void L_Init()
    {
      Name = "cmdLicView";
      Text = CXResMan.RTM.GetString("cmdLicViewTxt");
      ForToolbar = false;
    }


    public override void perform()
    {
      CXLicenceView licDlg = new CXLicenceView();
      licDlg.ShowDialog(CXWinApplication.CurrentApplication.StartWindow);
      licDlg.Dispose();
    }
  }
}
