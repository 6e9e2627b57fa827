namespace Valrozo.Ctls.MediaDevice
{
  using Valrozo.CYREZA.Cmd;
  using Valrozo.CYREZA.WinAPI.MMedia;


  /// <summary>
  /// A quality option in a group of choices, where only one is checked at a time.
  /// </summary>
  public class CmdQuality : CXGenericCommand {
  
    public CmdQuality() : base() {
    }

    public override void perform() {
      //check if I'm already checked. if not do
      if(!this.Checked){
        this.ParentGroup.check(this);
      }
    }
  
  }
}
