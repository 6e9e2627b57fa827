/*
 * Toggles an auto-start option for a media device. Each perform() flips Checked; when it becomes
 * checked, auto-start begins only if the media position is 0, and unchecking aborts any running
 * auto-start.
 */
using System.Text;
using Valrozo.CYREZA.Cmd;

namespace Valrozo.Ctls.MediaDevice
{
  public class CmdAutoStart : CXGenericCommand
  {
    private Valrozo.Ctls.TWin.MediaDevice m_mediaDevice;

    public CmdAutoStart( Valrozo.Ctls.TWin.MediaDevice aDevice )
      : base()
    {
      m_mediaDevice = aDevice;
      L_Init();
    }

    public override void L_Dispose()
    {
      if ( !L_IsDisposed )
      {
        m_mediaDevice = null;
        base.L_Dispose();
      }
    }

    private void L_Init()
    {
      Name = "cmdMediaDevAutoStart";
      Text = Valrozo.CYREZA.CXResMan.RM.GetString( "cmdMDevAutoStartTxt" );
      AbbriviatedText = Valrozo.CYREZA.CXResMan.RM.GetString( "cmdMDevAutoStartTxtAbb" );
      ImageName = "imIcoMPlayerAutoStart#it#";
    }

    public override void perform()
    {
      // The toggle happens before the branch, so the branch acts on the new state, not the old
      // one.
      Checked = !Checked;
      if ( Checked )
      {
        if ( m_mediaDevice.MediaPosition == 0 )
          m_mediaDevice.MediaAutoStarter.DoAutoStart();
      }
      else
      {
        m_mediaDevice.MediaAutoStarter.Abort();
      }
    }
  }
}
