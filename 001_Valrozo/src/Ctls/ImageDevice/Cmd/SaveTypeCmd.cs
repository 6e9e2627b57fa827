/*
 * Command that stands for one image device save type. Its name and display text are derived from
 * that type. Running it first marks it checked in its parent group, then asks the device's save
 * controller to perform that save type.
 */
using Valrozo.Ctls.TWin;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;

namespace Valrozo.Ctls.ImageDevice.Cmd {
  /**
   * <summary>Generic save mode command for the Image Device, using the CXGenericCommand class.</summary>
   */
 public class SaveTypeCmd : CXGenericCommand {
   private const string STN_CMDNAME_PART = "cmdImDevSaveCall";

    private Valrozo.Ctls.TWin.ImageDevice m_imDevice;
    private SaveType m_saveType;

    public SaveTypeCmd(Valrozo.Ctls.TWin.ImageDevice anImageDevice, SaveType aSaveMode) {
      m_imDevice = anImageDevice;
      m_saveType = aSaveMode;
      L_Init();
    }

    public override void L_Dispose() {
      if (!L_IsDisposed) {
        m_imDevice = null;
        base.L_Dispose();
      }
    }

    private void L_Init() {
      // A save type whose ToString gives X yields the name cmdImDevSaveCallX. GetText then looks
      // up that name followed by Txt in the resources.
      string cmdName = STN_CMDNAME_PART + m_saveType.ToString();
      Name = cmdName;
      Text = GetText(m_saveType);
    }

    public static string GetText(SaveType aSaveMode) {
      string textResName = STN_CMDNAME_PART + aSaveMode.ToString() + "Txt";
      return CXResMan.RM.GetString(textResName);
    }

    public SaveType FileSaveType {
      get { return m_saveType; }
    }

    public void SetAsCurrentMode() {
      // Without a parent group there is nothing to mark, so the call does nothing.
      if (ParentGroup != null) {
        ParentGroup.check(this);
      }
    }

    public override void perform() {
      SetAsCurrentMode();
      // After disposal the device reference is null and perform only updates the checked state.
      if (m_imDevice != null) {
        m_imDevice.GeneralSaveController.Perform(m_saveType);
      }
    }
  }
}
