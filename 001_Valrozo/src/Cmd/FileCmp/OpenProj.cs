namespace Valrozo.Cmd.FileCmp {

  using System.IO;
  using Valrozo.Main;
  using Valrozo.Cmd;

  /// <summary>
  /// One entry per known project; the stored path is opened without checks.
  /// </summary>
  public class OpenProj: ProjHndlCmd
  {
    // It is stored completely, since it assumed to be valid
    // because only valid paths are added.
    private string projPath;

    public OpenProj(ProjHandler projHndl, string aProjName, string aProjPath): base(projHndl)
    {
      Text = aProjName;
      this.projPath = aProjPath;

      L_Init();
    }

    private void L_Init()
    {
      Name = "cmdOpenProj";
    }

    public override void perform()
    {
      // Okay, this can be done with confidence.
      ProjHandler.OpenProject(projPath, true);
    }

    public string ProjectName
    {
      get { return Text;  }
      set { Text = value; }
    }

    public string ProjectPath
    {
      get
      {
        return projPath;
      }

      set
      {
        projPath = value;
        // Setting the path also resets the shown text to the last folder name, e.g. "C:\p\alpha"
        // shows "alpha".
        Text = new DirectoryInfo(projPath).Name;
      }
    }
  }
}
