/*
 * Command, bound to Ctrl+F, that opens the search-and-replace page of the main window's design
 * view. A toolbar search-text input can be registered with it. Its current text becomes the
 * initial search text, and its toolbar item's enabled state is copied from this command whenever
 * setEnabled or RegisterSearchTextItem runs.
 */
using System.Windows.Forms;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;
using Valrozo.Main;
using Valrozo.Cmd.Edit;
using Valrozo.CYREZA.Security;
using Valrozo.CYREZA.Ctls.Table;
using Valrozo.CYREZA.Ctls.Table.UI;
using Valrozo.TypeLib.XML.TypeEditor;
using Valrozo.CYREZA.Ctls;
using Valrozo.Exc;
using Valrozo.Model;
using Valrozo.TypeLib.XML;
using Valrozo.CYREZA.Utils;
using System.Text;

namespace Valrozo.Cmd.ProjEdit
{
	public class SearchReplace : ProjHndlCmd
	{
        private SearchTextInput       m_searchTextItem;

		public SearchReplace( ProjHandler projHndl) :base( projHndl)
		{
			L_Init();
		}


		public override void L_Dispose()
		{
			if( !L_IsDisposed)
			{
                // Only the reference is dropped; the input itself is not disposed here.
                if( m_searchTextItem != null)
                {
                    m_searchTextItem = null;
                }
				base.L_Dispose();
			}
		}

		private void L_Init()
		{
			Name			 = "cmdSearchReplace";
			Text			 = CXResMan.RM.GetString( "cmdProjEditSearchReplTxt");
            ImageName = "imIcoSearch#it#";
			ToolbarGroupName = "cmdGrpMainSearch";
			Shortcut         = Shortcut.CtrlF;
			ShortcutKeys     = Keys.F | Keys.Control;
		}

		override public void perform()
		{
            // Nothing happens if the start window is not a MainForm or has no design view. Without
            // a registered input, the initial text is null.
            MainForm mainForm = CXWinApplication.CurrentApplication.StartWindow as MainForm;
            string initSearchText = null;
            if (m_searchTextItem != null)
            {
                initSearchText = m_searchTextItem.CurrentSearchText;
            }
            if( mainForm != null && mainForm.TWDesign != null)
            {
                mainForm.TWDesign.ShowSearchReplacePage(initSearchText);
            }
		}

        public override void setEnabled(bool ena) 
        {
            base.setEnabled(ena);

            // The sync runs after the base call so the item copies the new state.
            SyncSearchTextItem();
        }

        internal void RegisterSearchTextItem(SearchTextInput aSearchTextItem)
        {
            m_searchTextItem = aSearchTextItem;
            SyncSearchTextItem();
        }

        private void SyncSearchTextItem()
        {
            if( m_searchTextItem != null)
            {
                m_searchTextItem.ToolStripItem.Enabled = isEnabled();
            }
        }
    }
}
