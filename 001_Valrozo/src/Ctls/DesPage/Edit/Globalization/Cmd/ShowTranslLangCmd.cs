/*
 * Command for one dictionary culture, or for none when built with a null GlobDictFile. Performing
 * it sets that dictionary as the translation column of the active page if that page is a
 * GlobalizeEditor, and otherwise does nothing.
 */
using System;
using System.Text;
using Valrozo.Ctls.DesPage.Cmd;
using static Valrozo.CYREZA.CXResMan;

namespace Valrozo.Ctls.DesPage.Edit.Globalization.Cmd
{
  public class ShowTranslLangCmd
        : GenCmd
  {
    private Model.Globalization.GlobDictFile m_dictFile;
    public ShowTranslLangCmd(Ctls.TWin.Design aDesWin, Model.Globalization.GlobDictFile aDictFile)
      : base(aDesWin)
    {
      m_dictFile = aDictFile;
      L_Init();
    }
    public override void L_Dispose()
    {
      if (!L_IsDisposed) {
        m_dictFile = null;
        base.L_Dispose();
      }
    }

    private void L_Init()
    {
      if (m_dictFile != null) {
        Name = "cmdDPGlobShowCult" + m_dictFile.CultureName;
        Text = m_dictFile.Culture.DisplayName + " (" + m_dictFile.Culture.Name + ")";
        // A neutral culture whose CultureName starts with zh-, such as zh-Hans, gets a trailing
        // asterisk after the name in parentheses.
        if (m_dictFile.Culture.IsNeutralCulture && m_dictFile.CultureName.StartsWith("zh-"))
          Text += " *";
      } else {
        // The null case gets a fixed name, which stays distinct from every culture-based name.
        Name = "cmdDPGlobShowCultNone";
        Text = RM.GetString("cmdDPGlobShowCultNoneTxt");
      }
    }

    public Model.Globalization.GlobDictFile DictionaryComp
    {
      get { return m_dictFile; }
    }

    #region FIRST METHODS /INTERFACES OR SO
    public override void perform()
    {
      GlobalizeEditor lEditor = DesignWindow.ActiveDesPage as GlobalizeEditor;
      if (lEditor != null)
        lEditor.TranslColumnDict = m_dictFile;
    }
    #endregion
  }
}
