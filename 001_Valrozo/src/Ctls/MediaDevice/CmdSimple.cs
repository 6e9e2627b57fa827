/*
 * Wraps one media-device action as a generic command. The constructor stores the device, image
 * name and command type, then builds the command name and its resource text from that type.
 * Running the command passes the stored type to the device's Perform.
 */
using System.Text;

using Valrozo.Ctls.TWin;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Undo;


namespace Valrozo.Ctls.MediaDevice
{
  /// <summary>
  /// Summary description for CmdSimple.
  /// </summary>
  public class CmdSimple : CXGenericCommand
  {
    #region Class members
    internal const string STN_CMD_PREFIX = "cmdMDev";
    private TWin.MediaDevice m_mediaDevice;
    private CmdType m_cmdType;
    #endregion Class members

    #region Constructors
    public CmdSimple(TWin.MediaDevice aDevice, string anImageName, CmdType aCmdType)
    {
      m_mediaDevice = aDevice;
      ImageName = anImageName;
      m_cmdType = aCmdType;

      L_Init();
    }
    #endregion Constructors

    #region protected methods
    public override void L_Dispose()
    {
      // The L_IsDisposed guard makes a repeated dispose do nothing. The device reference is only
      // dropped, not disposed.
      if (!L_IsDisposed)
      {
        m_mediaDevice = null;
        base.L_Dispose();
      }
    }
    private void L_Init()
    {
      // For a command type named Stop, the name becomes "cmdMDevStop" and the text is looked up
      // under "cmdMDevStopTxt".
      Name = STN_CMD_PREFIX + m_cmdType.ToString();
      string resName = Name + "Txt";
      Text = CXResMan.RM.GetString(resName);
    }
    #endregion protected methods

    #region public methods
    public override void perform()
    {
      // The command must not have been disposed before this runs, because disposing nulls the
      // device reference.
      m_mediaDevice.Perform(m_cmdType);
    }
    #endregion public methods
  }
}
