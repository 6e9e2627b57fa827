using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

using Valrozo.Ctls.DesPage.Edit.Globalization.Cmd;
using Valrozo.Ctls.TWin;
using Valrozo.Model.Globalization;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA.Globalization;
using Valrozo.CYREZA.Help;

namespace Valrozo.Ctls.DesPage.Edit.Globalization
{
    /// <summary>
    /// Toolbar of the globalization editor: a new-translation command and a culture chooser whose
    /// submenu lists, selects, creates and deletes translations.
    /// </summary>
    public class GlobalizeEditorToolBar : GenToolBar
    {   [CXHelp("hfTWinDesGlobEditTb")]
        private bool bHelpDummy; 

	    private NewTranslationCmd m_newTranslCmd;
        private ChooseTranslCmd m_translCultureCmd;
        private CXCommandGroup m_selectTranslLangCmdGrp;
        private ShowTranslLangCmd m_showNoTranslCmd;
        private CXCommandGroup m_availableTransLangsCmdGrp;
        private DeleteTranslLangCmd m_delTranslCmd;
        
        private System.ComponentModel.IContainer components = null;

        public GlobalizeEditorToolBar(Design aDesWin)
            : base(aDesWin)
        {
            InitializeComponent();
            L_Init();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        private void L_Init()
        {
            // Touches the help-marker field so it counts as used; the call inside the if never
            // runs because the flag was just set to false.
            bHelpDummy = false; if (bHelpDummy) CXWAUtil.L_Ignore(null);
        }

        /// <summary>
        /// Builds the command tree and keeps references to the groups that synchronizeWith later
        /// updates, so it must run before any synchronization.
        /// </summary>
        protected override CXCommandGroup GetCommands()
        {
            m_newTranslCmd = new NewTranslationCmd(this.DesignWindow);
            CXCommandGroup globEditCmdGrp = new CXCommandGroup("GlobEditGrp", false, false);
            globEditCmdGrp.add(m_newTranslCmd);

            m_translCultureCmd = new ChooseTranslCmd(this.DesignWindow);
            
            // currently used Translation file  (first element of chooseTransLCmd)
            m_selectTranslLangCmdGrp = new CXCommandGroup("SelectTransLCmdGrp", false, false);
            // A null dictionary stands for "no translation"; this command must stay the first
            // entry of the select group, because synchronizeWith relies on that count.
            m_showNoTranslCmd = new ShowTranslLangCmd(this.DesignWindow, null);
            m_selectTranslLangCmdGrp.add(m_showNoTranslCmd);

            CXCommandGroup transDictEditCmdGrp = new CXCommandGroup("GlobTranslDictEditGrp", false, false);

            // create translation (second element of chooseTransLCmd)
            m_availableTransLangsCmdGrp = new CXCommandGroup("GlobAllTransLangs", true, false);
            m_availableTransLangsCmdGrp.Text = CXResMan.RM.GetString("cmdDPGlobCreateTranslTxt");
            // Fills the create submenu with one command per culture, grouped under its neutral
            // parent where sublanguages exist.
            FillCultureCmdGrp(m_availableTransLangsCmdGrp);

            m_delTranslCmd = new DeleteTranslLangCmd(this.DesignWindow);
            transDictEditCmdGrp.add(m_availableTransLangsCmdGrp);
            transDictEditCmdGrp.add(m_delTranslCmd);

            m_translCultureCmd.CoreSubCommands.add(m_selectTranslLangCmdGrp);
            m_translCultureCmd.CoreSubCommands.add(transDictEditCmdGrp);

            globEditCmdGrp.add(m_translCultureCmd);
            
            return globEditCmdGrp;
        }

        /// <summary>
        /// Walks the sorted cultures and expects each neutral culture to come right before its
        /// specific cultures. Children are collected until the next neutral culture flushes them,
        /// and the invariant culture, whose name is empty, is skipped.
        /// </summary>
        private void FillCultureCmdGrp(CXCommandGroup aCmdGrp)
        {
            CultureInfo[] ciArr = CXGlobalizeUtils.GetAllCultures();
            ciArr = CXGlobalizeUtils.SortCultures(ciArr);
            CultureInfo parent = null;
            List<CultureInfo> collectChildCIList = new List<CultureInfo>(10);
            foreach (CultureInfo ci in ciArr)
            {
                if (ci.Name != null && ci.Name.Length > 0)
                {
                    if (ci.IsNeutralCulture)
                    {   // new parent culture
                        if (parent != null)
                        {   // create all cultures of parent at the time a new parent occurs
                            CreateCultureInfoCmds(parent, collectChildCIList, aCmdGrp);
                        }
                        parent = ci;
                        collectChildCIList.Clear();
                    }
                    else
                    {   // ci is a sublanguage
                        // A specific culture whose parent is not the current neutral culture is
                        // emitted alone at top level. This flushes the pending group first, so a
                        // later child of the old parent is also emitted alone.
                        if (ci.Parent.Equals(parent))
                        {
                            collectChildCIList.Add(ci);
                        }
                        else
                        {   // sublanguage of a language, which is not the last recently read parent 
                            // -> we have to look for the parent an probably create a new child group 
                            CreateCultureInfoCmds(parent, collectChildCIList, aCmdGrp);
                            collectChildCIList.Clear();
                            
                            // this comes from the preceding parenting problem
                            // new collection of ci's starting with a sub languange
                            // (a subning with a parent comes if same subningcode is used for different languages!!!)
                            parent = null;

                            collectChildCIList.Add(ci);
                            CreateCultureInfoCmds(parent, collectChildCIList, aCmdGrp);
                            collectChildCIList.Clear();
                        }
                    }
                }
            }
            // create final Cultures
            CreateCultureInfoCmds(parent, collectChildCIList, aCmdGrp);
        }

        
        /// <summary>
        /// A neutral culture with children gets its own submenu, named by LCID, listing the neutral
        /// culture first and then its children. A neutral culture without children becomes a single
        /// top-level command, and children with a null parent are added directly to the top-level
        /// group.
        /// </summary>
        private void CreateCultureInfoCmds(CultureInfo aNeutralCulture, List<CultureInfo> aCIList, CXCommandGroup aCmdGrp)
        {
            CXCommandGroup highCmdGroup = aCmdGrp;
            
            if (aNeutralCulture != null && aCIList.Count > 0)
            {   // create command group for backward compatibility ( only if sublanguages exist)
                // this is done to be backward compatible with older versions (create all sublanguages at a sublangmenu)
                highCmdGroup = new CXCommandGroup(aNeutralCulture.LCID.ToString(), true, false);
                highCmdGroup.Text = aNeutralCulture.DisplayName + " (" + aNeutralCulture.Name + ")";
                highCmdGroup.add(new CreateTranslLangCmd(DesignWindow, aNeutralCulture));
                aCmdGrp.add(highCmdGroup);
            }
            else
            {   // create only single command in toplevel group
                if (aNeutralCulture != null)
                    highCmdGroup.add(new CreateTranslLangCmd(DesignWindow, aNeutralCulture));
            }
            foreach (CultureInfo ci in aCIList)
            {
                highCmdGroup.add(new CreateTranslLangCmd(DesignWindow, ci));
            }
        }
        protected override void setHelp()
        {
            CXWinApplication.CurrentApplication.HelpManager.setFieldHelp(this.GetType(), "bHelpDummy");
        }

        /// <summary>
        /// Keeps the select group at two entries at most: "no translation" and the page's group of
        /// created translations. It also checks the command for the active dictionary and enables
        /// delete only when a dictionary is in use.
        /// </summary>
        public override void synchronizeWith(GenDesPage aDesPage)
        {
            base.synchronizeWith(aDesPage);
            GlobalizeEditor globPge = aDesPage as GlobalizeEditor;
            if (globPge != null)
            {   
                CXCommandGroup newAvailTransLangCmds = globPge.CreatedTransLangsCmdGrp;

                // as new translLangs could be created command group must contain up to 2 groups
                if (m_selectTranslLangCmdGrp.Count == 1)
                {   // 1 element -> only NO TRANSLATION is available => register created TransLangs
                    m_selectTranslLangCmdGrp.add(newAvailTransLangCmds);
                }
                else if (m_selectTranslLangCmdGrp.Count == 2)
                {   // update a changed langs command group
                    // Reference comparison: the group is replaced only when the page hands out a
                    // different instance.
                    if (m_selectTranslLangCmdGrp[1] != newAvailTransLangCmds)
                    {   // command group has changed -> update it 
                        m_selectTranslLangCmdGrp.remove(m_selectTranslLangCmdGrp[1]);
                        m_selectTranslLangCmdGrp.add(newAvailTransLangCmds);
                    }
                }
                GlobDictFile usedTranslFile = globPge.TranslColumnDict;
                // The cast assumes the page's group holds only ShowTranslLangCmd entries; any
                // other type throws.
                foreach (ShowTranslLangCmd cmd in newAvailTransLangCmds)
                {
                    cmd.Checked = (cmd.DictionaryComp == usedTranslFile);
                }
                m_showNoTranslCmd.Checked = (usedTranslFile == null);
                m_delTranslCmd.setEnabled(!(usedTranslFile == null));
            }
        }
    }
}
