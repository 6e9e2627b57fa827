/*
 * A paste command tied to a project handler. Construction sets its name, localized text, icon,
 * toolbar group and Ctrl+V shortcut. perform hands the paste to the handler, and SetShortDesc
 * builds the short description from a clipboard item description.
 */
using System.Text;

using System.Windows.Forms; // for shortcuts

using static Valrozo.CYREZA.CXResMan;

using Valrozo.Main;

namespace Valrozo.Cmd.Edit
{
	public class Paste : ProjHndlCmd
	{
		public Paste( ProjHandler projHndl )
			: base(projHndl)
		{
			L_Init();
		}

		private void L_Init()
		{
			Name = "cmdPaste";
			Text = RM.GetString( "cmdEditPasteTxt" );
			ImageName = "imIcoPaste#it#";
			ToolbarGroupName = "cmdGrpMainEdit";
			Shortcut = Shortcut.CtrlV;
			ShortcutKeys = Keys.V | Keys.Control;
		}

		override public void perform()
		{
			this.ProjHandler.PasteObjects();
		}

		public void SetShortDesc( string aClipItemDesc )
		{
			StringBuilder strBld = new StringBuilder();
			strBld.Append( RM.GetString( "cmdEditPasteNoAmpTxt" ) );
			// A null or empty description leaves only the localized paste text, with no colon, so
			// "abc" gives the paste text, ':' and "abc".
			if( null != aClipItemDesc && aClipItemDesc.Length > 0 )
			{
				strBld.Append( ':' );
				strBld.Append( aClipItemDesc );
			}
			ShortDesc = strBld.ToString();
		}
	}
}
