/*
 * Extends the text context menu by appending three categories after the entries the base provider
 * returns: search, the category titled by ctlTxtCtxMenuStnCatCons, and translation. Each item is
 * built from a resource-string label and a resource-string command, and some items also pass
 * CXConstants.CP_ISO_8859_1. The translation category ends with a combined item that holds two
 * commands. DoCustomizeCmd opens the preferences dialog directly on the page for customizing this
 * menu.
 */
using System.Collections.Generic;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Ctls.CtxMenu;
using Valrozo.Dialog.Preferences;

namespace Valrozo.Ctls.CtxMenu
{
	/// <summary>
	/// Template Method Pattern: Hook Methods "DoCustomizeCmd"
	/// </summary>
	public class CustomCtxMenuProvider : CXCustomCtxMenuProvider
	{
        /// <summary>
        /// Creates the provider with no state of its own; all menu content comes from
        /// GetCYREZAEntries.
        /// </summary>
        public CustomCtxMenuProvider()
            : base()
        {
        }

		#region protected/private Methods

		internal override void DoCustomizeCmd()
		{
			// A new dialog is created on each call and disposed through both L_Dispose and Dispose
			// once the modal ShowDialog returns, so no dialog instance is kept between calls.
			PreferencesDlg spotMainPrefsDlg = new PreferencesDlg();
			// ShowPage is called before ShowDialog so the dialog opens already on the page named
			// "PgCustTxtMnu".
			spotMainPrefsDlg.ShowPage("PgCustTxtMnu");
			spotMainPrefsDlg.ShowDialog(CXWinApplication.CurrentApplication.StartWindow);
			spotMainPrefsDlg.L_Dispose();
			spotMainPrefsDlg.Dispose();
		}

        /// <summary>
        /// Template Method Pattern: hook method
        /// </summary>
        /// <returns>List of the menu entries</returns>
		protected override List<CXGenCustCtxMenuEntry> GetCYREZAEntries()
        {
			List<CXGenCustCtxMenuEntry> entryList;

            // The base list comes first, so the categories added here follow the base entries in
            // this order: search, the CatCons category, then translation.
            entryList = base.GetCYREZAEntries();

			//Category Search

			CXCustomCtxMenuCategory categ = new CXCustomCtxMenuCategory(
				null,
				CXResMan.RM.GetString("ctlTxtCtxMenuStnCatSear")
			);

			// Each item takes a display-text key and a command key, both resolved through the
			// resource manager, so the label and the command are localized.
			CXGenCustCtxMenuEntry entry = new CXCustomCtxMenuItem(
                CXResMan.RM.GetString("ctlTxtCtxMenuStnGoo"),
                CXResMan.RM.GetString("ctlTxtCtxMenuStnGooCmd")
            );
			categ.SubEntries.Add(entry);

			entry = new CXCustomCtxMenuItem(
				CXResMan.RM.GetString("ctlTxtCtxMenuStnBng"),
				CXResMan.RM.GetString("ctlTxtCtxMenuStnBngCmd")
			);
			categ.SubEntries.Add(entry);

			entryList.Add(categ);

			//Category for getting Contons
			
			categ = new CXCustomCtxMenuCategory(
				null,
				CXResMan.RM.GetString("ctlTxtCtxMenuStnCatCons")
			);

			entry = new CXCustomCtxMenuItem(
                CXResMan.RM.GetString("ctlTxtCtxMenuStnWkt"),
                CXResMan.RM.GetString("ctlTxtCtxMenuStnWktCmd")
            );
			categ.SubEntries.Add(entry);

			entry = new CXCustomCtxMenuItem(
				CXResMan.RM.GetString("ctlTxtCtxMenuStnWkp"),
				CXResMan.RM.GetString("ctlTxtCtxMenuStnWkpCmd")
			);
			categ.SubEntries.Add(entry);

			entry = new CXCustomCtxMenuItem(
				CXResMan.RM.GetString("ctlTxtCtxMenuStnAWkp"),
				CXResMan.RM.GetString("ctlTxtCtxMenuStnAWkpCmd")
			);
			categ.SubEntries.Add(entry);

			// This separator, built with a null argument, splits the three items above from the
			// item below within the same category.
			categ.SubEntries.Add(new CXCustomCtxMenuSep(null));

			// The third argument CP_ISO_8859_1 is given only to some items; the others use the
			// two-argument constructor.
			entry = new CXCustomCtxMenuItem(
                CXResMan.RM.GetString("ctlTxtCtxMenuStnBeoS"),
                CXResMan.RM.GetString("ctlTxtCtxMenuStnBeoSCmd"),
                CXConstants.CP_ISO_8859_1
            );
			categ.SubEntries.Add(entry);

			entryList.Add(categ);
			//Eo Contons

			//Category Translate
			
			categ = new CXCustomCtxMenuCategory(
				null,
				CXResMan.RM.GetString("ctlTxtCtxMenuStnCatTrans")
			);

			entry = new CXCustomCtxMenuItem(
                CXResMan.RM.GetString("ctlTxtCtxMenuStnGoogleDeEn"),
                CXResMan.RM.GetString("ctlTxtCtxMenuStnGoogleDeEnCmd")
            );
			categ.SubEntries.Add(entry);
            entry = new CXCustomCtxMenuItem(
                CXResMan.RM.GetString("ctlTxtCtxMenuStnGoogleDeFr"),
                CXResMan.RM.GetString("ctlTxtCtxMenuStnGoogleDeFrCmd")
            );
            categ.SubEntries.Add(entry);

			categ.SubEntries.Add(new CXCustomCtxMenuSep(null));

            entry = new CXCustomCtxMenuItem(
                CXResMan.RM.GetString("ctlTxtCtxMenuStnPonDeEn"),
                CXResMan.RM.GetString("ctlTxtCtxMenuStnPonDeEnCmd")
            );
            categ.SubEntries.Add(entry);
            entry = new CXCustomCtxMenuItem(
                CXResMan.RM.GetString("ctlTxtCtxMenuStnPonDeFr"),
                CXResMan.RM.GetString("ctlTxtCtxMenuStnPonDeFrCmd")
            );
            categ.SubEntries.Add(entry);

            categ.SubEntries.Add(new CXCustomCtxMenuSep(null));

			entry = new CXCustomCtxMenuItem(
                CXResMan.RM.GetString("ctlTxtCtxMenuStnTrlBeoDeEn"),
                CXResMan.RM.GetString("ctlTxtCtxMenuStnTrlBeoDeEnCmd"),
                CXConstants.CP_ISO_8859_1
            );
			categ.SubEntries.Add(entry);

			entry = new CXCustomCtxMenuItem(
                CXResMan.RM.GetString("ctlTxtCtxMenuStnBeoDeEnX"),
                CXResMan.RM.GetString("ctlTxtCtxMenuStnBeoDeEnXCmd"),
                CXConstants.CP_ISO_8859_1
            );
            categ.SubEntries.Add(entry);

            categ.SubEntries.Add(new CXCustomCtxMenuSep(null));
			
			//Category Combined
            List<CXCustomCtxCommand> cmdList = 
                new List<CXCustomCtxCommand>(2);

            // The combined item's commands reuse the command resource keys of the PonDeEn and
            // TrlBeoDeEn items above. This first command passes 0 as its third argument, while the
            // second passes CP_ISO_8859_1, matching how those two single items are built.
            CXCustomCtxCommand cmd = 
                new CXCustomCtxCommand(
                    CXResMan.RM.GetString("ctlTxtCtxMenuStnPonDeEnCmd"),
                    null,
                    0);
            cmdList.Add(cmd);

            cmd = 
                new CXCustomCtxCommand(
                    CXResMan.RM.GetString("ctlTxtCtxMenuStnTrlBeoDeEnCmd"),
                    null,
                    CXConstants.CP_ISO_8859_1);
            cmdList.Add(cmd);

            // Unlike the single items, this one passes null for its first and last arguments, its
            // text key as the second, and takes its commands from cmdList.
            entry = new CXCustomCtxMenuItem(
                null,
                CXResMan.RM.GetString("ctlTxtCtxMenuStnCombDeEn"),
                cmdList,
                null);

			categ.SubEntries.Add(entry);
			
			// The translation category is added last, after its final separator and the combined
			// item.
			entryList.Add(categ);
			//Eo Combined
			//Eo translation
			
			return entryList;
		} //GetCYREZAEntries()

        #endregion
    }
}
