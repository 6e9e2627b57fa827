/*
 * Composite rotate/flip command for an image device. Its sub-commands form one group of four
 * modes: rotate right, rotate left, horizontal flip and vertical flip. perform hands the checked
 * mode to the device's Perform, and CurrentMode reads or switches that mode.
 */
using Valrozo.CYREZA.Cmd;
using Valrozo.Ctls.TWin;
using static Valrozo.CYREZA.CXResMan;
using Valrozo.Dialog.Preferences;

namespace Valrozo.Ctls.ImageDevice.Cmd
{
  public class RotFlipCmd
    : CXCompositeCommand
  {
    #region INSTANCE MEMBERS
    private TWin.ImageDevice m_imDevice;
    private CXCommandGroup m_typeCmdGroup;
    private CmdSimple m_cmdRotRight;
    private CmdSimple m_cmdRotLeft;
    private CmdSimple m_cmdHorFlip;
    private CmdSimple m_cmdVerFlip;
    #endregion INSTANCE MEMBERS

    #region INSTANCE METHODS
    /// <summary>
    /// Initialization of RotFlipCmd.
    /// </summary>
    /// <param name="anImageDevice"><see cref="ImageDevice"/></param>
    /// <remarks>Initalization of RotFlipCmd.</remarks>
    public RotFlipCmd(TWin.ImageDevice anImageDevice)
    {
      m_imDevice = anImageDevice;
      L_Init();
    }

    public override void L_Dispose()
    {
      if (!L_IsDisposed) {
        m_imDevice = null;
        m_typeCmdGroup = null;
        base.L_Dispose();
      }
    }

    private void L_Init()
    {
      Name = "cmdImDevRotFlip";
      Text = RM.GetString("cmdImDevRotFlipTxt");
      AutoToolTip = false;
      ImageName = "imIcoRotFlipImage#it#";
      CanDoPerform = true;
      AddSubCommands();
    }
    private void AddSubCommands()
    {
      m_typeCmdGroup = new CXCommandGroup("cmdGrpRotFlip", false, true);
      m_typeCmdGroup.AllowAllUp = false;

      m_cmdRotRight = new CmdSimple(m_imDevice, CmdType.RotRight);
      m_typeCmdGroup.add(m_cmdRotRight);

      m_cmdRotLeft = new CmdSimple(m_imDevice, CmdType.RotLeft);
      m_typeCmdGroup.add(m_cmdRotLeft);

      m_cmdHorFlip = new CmdSimple(m_imDevice, CmdType.HorFlip);
      m_typeCmdGroup.add(m_cmdHorFlip);

      m_cmdVerFlip = new CmdSimple(m_imDevice, CmdType.VerFlip);
      m_typeCmdGroup.add(m_cmdVerFlip);

      CoreSubCommands.add(m_typeCmdGroup);

      // This is called after the four adds, so index 0 is the rotate-right command, which starts
      // out checked.
      m_typeCmdGroup.check(0);

    }
    /// <summary>
    /// Performing a specific command
    /// </summary>
    public override void perform()
    {
      // No-op once L_Dispose has cleared the device and the group.
      if (m_typeCmdGroup != null && m_imDevice != null) {
        m_imDevice.Perform(this.CurrentMode);
      }
    }

    internal CmdType CurrentMode
    {
      get {
        // RotRight is the fallback when no CmdSimple is checked. This getter and
        // GetCurrentModeText read the group without a null check, so use them only before
        // L_Dispose.
        CmdType lType = CmdType.RotRight;
        CmdSimple lSimpleCmd = m_typeCmdGroup.GetFirstCheckedCommand() as CmdSimple;
        if (lSimpleCmd != null) {
          lType = lSimpleCmd.SimpleCmdType;
        }
        return lType;
      }
      set {
        // Searches the group in order and makes the first CmdSimple with the requested type
        // current. With no match, or after disposal, the selection stays as it is.
        if (m_typeCmdGroup != null && m_imDevice != null) {
          for (int i = 0; i < m_typeCmdGroup.Count; i++) {
            CmdSimple lCmdSimpl = m_typeCmdGroup[i] as CmdSimple;
            if (lCmdSimpl != null && lCmdSimpl.SimpleCmdType == value) {
              lCmdSimpl.SetAsCurrentMode();
              break;
            }
          }
        }
      }
    }
    internal string GetCurrentModeText()
    {
      string lText = null;
      CmdSimple lSimpleCmd = m_typeCmdGroup.GetFirstCheckedCommand() as CmdSimple;
      if (lSimpleCmd != null) {
        lText = lSimpleCmd.Text;
      }
      return lText;
    }

	#endregion INSTANCE METHODS
  }
}
