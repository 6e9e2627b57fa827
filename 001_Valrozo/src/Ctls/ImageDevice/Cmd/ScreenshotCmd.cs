/*
 * Drives the image device's screenshot menu item, which holds several sub-commands. Construction
 * builds two groups. The mode group holds ScreenshotTypeCmd entries, with per-screen entries
 * depending on how many additional screens CXScreenshot reports. The options group holds a
 * hide-window toggle and a preferences page command. perform reads the checked mode and the toggle
 * state and hands both to the device's ScreenshotController. CurrentScsMode and HideMainWin read
 * and change those two states for other code.
 */
using System.Drawing;

using System.Windows.Forms;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;

using Valrozo.Ctls.TWin;

using Valrozo.Dialog.Preferences;

using Valrozo.CYREZA.Utils.Screenshot;

namespace Valrozo.Ctls.ImageDevice.Cmd {
  ///
  /// Screen shot command controls various screen shot function. Menu item
  /// which has more than one command is associated with this command. 
  ///
  public class ScreenshotCmd: CXCompositeCommand {

    #region Fields
    /// <summary>
    /// Image device whose ScreenshotController does the capture; set to null in L_Dispose, after
    /// which perform does nothing.
    /// </summary>
    private Valrozo.Ctls.TWin.ImageDevice     m_imDevice;

    /// <summary>
    /// Mode group; its first checked entry decides CurrentScsMode.
    /// </summary>
    private CXCommandGroup  m_snapTypeCmdGroup;
    /// <summary>
    /// Toggle whose Checked state is HideMainWin.
    /// </summary>
    private HideWinCmd      m_cmdHideWin;

    #endregion



    #region Construction and Destruction
    public ScreenshotCmd(Valrozo.Ctls.TWin.ImageDevice anImageDevice) {
      m_imDevice = anImageDevice;
      L_Init();
    }
    #endregion


    #region Base Class Overrides

    public override void L_Dispose() {
      
      if (!L_IsDisposed) {
        m_imDevice = null;
        m_snapTypeCmdGroup = null;
        base.L_Dispose();
      }
    }
    #endregion

 
    #region Methods
    private void L_Init() {
      Name = "cmdImDevScreenshot";
      Text = CXResMan.RM.GetString("cmdImDevScreenshotTxt");
      AbbriviatedText = CXResMan.RM.GetString("cmdImDevScreenshotTxtAbb");

      AutoToolTip = false;
      ImageName = "imIcoScreenshot#it#";

      CanDoPerform = true;

      // Add sub commands
      AddSubCommands();
    }

    private void AddSubCommands() {
      
      // Screen shot type commands
      m_snapTypeCmdGroup = new CXCommandGroup("cmdGrpSnapType", false, true);
      m_snapTypeCmdGroup.AllowAllUp = false;

      m_snapTypeCmdGroup.add(new ScreenshotTypeCmd(m_imDevice, ScreenshotMode.Area));
      m_snapTypeCmdGroup.add(new ScreenshotTypeCmd(m_imDevice, ScreenshotMode.ActiveWindow));
      m_snapTypeCmdGroup.add(new ScreenshotTypeCmd(m_imDevice, ScreenshotMode.PrimaryWorkingArea));

      // Worked case: with no additional screens the group is Area, ActiveWindow,
      // PrimaryWorkingArea, VirtualDesktop (4 entries). One adds PrimaryScreen and SecondScreen
      // (6), and two adds ThirdScreen (7). Three or more adds FourthScreen (8), and further
      // screens get no entry.
      int[]  addlScrNos = CXScreenshot.GetAddtionalScreenNos();
      if (addlScrNos.Length > 0) {
        m_snapTypeCmdGroup.add(new ScreenshotTypeCmd(m_imDevice, ScreenshotMode.PrimaryScreen));

        m_snapTypeCmdGroup.add(new ScreenshotTypeCmd(m_imDevice, ScreenshotMode.SecondScreen));

        if (addlScrNos.Length > 1) {
          m_snapTypeCmdGroup.add(new ScreenshotTypeCmd(m_imDevice, ScreenshotMode.ThirdScreen));

          if (addlScrNos.Length > 2) {
            m_snapTypeCmdGroup.add(new ScreenshotTypeCmd(m_imDevice, ScreenshotMode.FourthScreen));
          }
        }
      }

      m_snapTypeCmdGroup.add(new ScreenshotTypeCmd(m_imDevice, ScreenshotMode.VirtualDesktop));

      // Add to sub commands list
      CoreSubCommands.add(m_snapTypeCmdGroup);


      // Screen shot options commands
      CXCommandGroup grp2 = new CXCommandGroup("cmdGrpSnapOpt", false, false);
      
      m_cmdHideWin = new HideWinCmd(m_imDevice);
      grp2.add(m_cmdHideWin);

      grp2.add(new PreferencesPageCmd("PgImViewScs"));

      // Add to sub commands list
      CoreSubCommands.add(grp2);


      // Must run after the mode group is filled, because it checks index 0.
      SetSnapTypeCmd();

    }



    /// <summary>
    /// Index 0 is the Area command because it is added first; changing the add order changes the
    /// default mode.
    /// </summary>
    private void SetSnapTypeCmd() {
      
      // Init with Image Area selection. It is first command.
      m_snapTypeCmdGroup.check(0);
   
    }
    #endregion


    #region Override Methods

    public override void perform() {

      if ((m_snapTypeCmdGroup != null) && (m_imDevice != null)) {

        // Let the controller do the work.
        m_imDevice.ScreenshotController.Perform(CurrentScsMode, this.HideMainWin);
      }
    }
    #endregion

 
    #region Properties and Methods related properties needs to be exported
    internal ScreenshotMode CurrentScsMode {

      get {
        // Falls back to Area when the first checked entry is missing or is not a
        // ScreenshotTypeCmd.
        ScreenshotMode  mode = ScreenshotMode.Area;

        ScreenshotTypeCmd  cmd = m_snapTypeCmdGroup.GetFirstCheckedCommand() as ScreenshotTypeCmd; 
        if (cmd != null) {
          mode = cmd.ScreenShotMode;
        }

        return mode;
      }

      set {
        if ((m_snapTypeCmdGroup != null) && (m_imDevice != null)) {

          // Linear search for the entry with the requested mode. A mode with no entry, such as
          // FourthScreen with fewer screens attached, leaves the current selection unchanged.
          for (int i=0; i<m_snapTypeCmdGroup.Count; i++) {
            ScreenshotTypeCmd  tempCmd = m_snapTypeCmdGroup[i] as ScreenshotTypeCmd;
            if (tempCmd != null) {

              if (tempCmd.ScreenShotMode == value) {
                tempCmd.SetAsCurrentMode();
                break;
              }
            }
          }
        }
      }
    }


    internal string GetCurrentScsModeText() {
      
      // Null when no ScreenshotTypeCmd is checked.
      string modText = null;

      ScreenshotTypeCmd  cmd = m_snapTypeCmdGroup.GetFirstCheckedCommand() as ScreenshotTypeCmd; 
      if (cmd != null) {
        modText = cmd.Text;
      }

      return modText;
    }

    /// <summary>Indicates if the application window should be shown or hidden when take first screen shot.
    /// 
    /// </summary>
    internal bool HideMainWin {
      
      get {
        // Defaults to hiding the main window if the toggle has not been created.
        bool hide = true;

        if (m_cmdHideWin != null) {
          hide = m_cmdHideWin.Checked;
        }

        return hide;
      }

      set {
        // Assigns Checked only when the value actually differs.
        if ((m_cmdHideWin != null) && m_cmdHideWin.Checked != value) {
          m_cmdHideWin.Checked = value;
        }
      }
    }
    #endregion

  }  // end class ScreenshotCmd
}  // end namespace
