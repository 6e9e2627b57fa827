/*
 * Composite paste-from-clipboard command for an image device, bound to Ctrl+Shift+V. Its
 * sub-commands form one group of three paste modes (new image, new selection, into selection) and
 * one group that opens the clipboard preferences page. perform reads the checked mode and passes
 * it to the device's ClipboardController. CurrentPasteMode reads or switches that mode.
 */
using Valrozo.CYREZA.Cmd;
using Valrozo.Ctls.TWin;
using static Valrozo.CYREZA.CXResMan;
using Valrozo.Dialog.Preferences;

namespace Valrozo.Ctls.ImageDevice.Cmd
{
  public class PasteCmd
    : CXCompositeCommand
  {
    #region INSTANCE MEMBERS
    private TWin.ImageDevice m_imDevice;
    private CXCommandGroup m_pasteTypeCmdGroup;
    private PasteTypeCmd m_cmdPasteAsNewImg;
    private PasteTypeCmd m_cmdPasteAsNewSel;
    private PasteTypeCmd m_cmdPasteInSel;
    #endregion INSTANCE MEMBERS

    #region INSTANCE METHODS
    /// <summary>
    /// Initialization of PasteCmd.
    /// </summary>
    /// <param name="anImageDevice"><see cref="ImageDevice"/></param>
    /// <remarks>Initalization of PasteCmd.</remarks>
    public PasteCmd(TWin.ImageDevice anImageDevice)
    {
      m_imDevice = anImageDevice;
      L_Init();
    }

    public override void L_Dispose()
    {
      if (!L_IsDisposed) {
        m_imDevice = null;
        m_pasteTypeCmdGroup = null;
        base.L_Dispose();
      }
    }

    private void L_Init()
    {
      Name = "cmdImDevPasteFromClpb";
      Text = RM.GetString("cmdImDevPasteFromClpbTxt");
      AutoToolTip = false;
      ImageName = "imIcoPasteImage#it#";
      Shortcut = System.Windows.Forms.Shortcut.CtrlShiftV;
      ShortcutKeys = System.Windows.Forms.Keys.V | System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control;
      CanDoPerform = true;
      AddSubCommands();
    }
    private void AddSubCommands()
    {
      m_pasteTypeCmdGroup = new CXCommandGroup("cmdGrpPasteMode", false, true);
      m_pasteTypeCmdGroup.AllowAllUp = false;

      m_cmdPasteAsNewImg = new PasteTypeCmd(m_imDevice, PasteType.NewImage);
      m_pasteTypeCmdGroup.add(m_cmdPasteAsNewImg);

      m_cmdPasteAsNewSel = new PasteTypeCmd(m_imDevice, PasteType.NewSelection);
      m_pasteTypeCmdGroup.add(m_cmdPasteAsNewSel);

      m_cmdPasteInSel = new PasteTypeCmd(m_imDevice, PasteType.InSelection);
      m_pasteTypeCmdGroup.add(m_cmdPasteInSel);

      CoreSubCommands.add(m_pasteTypeCmdGroup);

      CXCommandGroup lClpbOpt = new CXCommandGroup("cmdGrpClpbOpt", false, false);
      lClpbOpt.add(new PreferencesPageCmd("PgImViewClpb"));
      CoreSubCommands.add(lClpbOpt);

      // This is called after the three adds, so index 0 refers to the NewImage command, which
      // starts out checked.
      m_pasteTypeCmdGroup.check(0);

    }
    /// <summary>
    /// Performing a specific command
    /// </summary>
    public override void perform()
    {
      // Does nothing after L_Dispose, which nulls both references.
      if (m_pasteTypeCmdGroup != null && m_imDevice != null) {
        m_imDevice.ClipboardController.Perform(this.CurrentPasteMode);
      }
    }

    internal PasteType CurrentPasteMode
    {
      get {
        // NewImage is the fallback when no PasteTypeCmd is checked. The group is read without a
        // null check, so reading this after L_Dispose throws.
        PasteType lType = PasteType.NewImage;
        PasteTypeCmd lSimpleCmd = m_pasteTypeCmdGroup.GetFirstCheckedCommand() as PasteTypeCmd;
        if (lSimpleCmd != null) {
          lType = lSimpleCmd.ImagePasteType;
        }
        return lType;
      }
      set {
        // Makes the first sub-command with the requested type current through SetAsCurrentMode. An
        // unmatched value, or a disposed command, changes nothing.
        if (m_pasteTypeCmdGroup != null && m_imDevice != null) {
          for (int i = 0; i < m_pasteTypeCmdGroup.Count; i++) {
            PasteTypeCmd lCmdSimpl = m_pasteTypeCmdGroup[i] as PasteTypeCmd;
            if (lCmdSimpl != null && lCmdSimpl.ImagePasteType == value) {
              lCmdSimpl.SetAsCurrentMode();
              break;
            }
          }
        }
      }
    }
    internal string GetCurrentPasteModeText()
    {
      // Returns the checked mode's display text, or null when no PasteTypeCmd is checked.
      string lText = null;
      PasteTypeCmd lSimpleCmd = m_pasteTypeCmdGroup.GetFirstCheckedCommand() as PasteTypeCmd;
      if (lSimpleCmd != null) {
        lText = lSimpleCmd.Text;
      }
      return lText;
    }
    #endregion INSTANCE METHODS
  }
}
