/*
 * Command that asks its ProjHandler to apply the schema when performed. L_Init sets its name,
 * localized text, abbreviated text and icon, plus two toolbar visibility flags.
 */
using static Valrozo.CYREZA.CXResMan;

namespace Valrozo.Cmd.Schema
{
  public class ApplySchemaCmd
    : ProjHndlCmd
  {
    #region INSTANCE METHODS
    public ApplySchemaCmd(Valrozo.Main.ProjHandler projHndl)
      : base(projHndl)
    {
      L_Init();
    }

    private void L_Init()
    {
      Name = "cmdApplySchema";
      Text = RM.GetString("cmdProjAppSchemaTxt");
      AbbriviatedText = Text;
      ImageName = "imIcoSchemaApply#it#";
      VisibleOnTBChangeable = false;
      ChaTBVisibilityOnEnabled = true;
    }

    #region FIRST METHODS /INTERFACES OR SO
    public override void perform()
    {
      ProjHandler.ApplySchema();
    }
    #endregion
    #endregion INSTANCE METHODS
  }
}
