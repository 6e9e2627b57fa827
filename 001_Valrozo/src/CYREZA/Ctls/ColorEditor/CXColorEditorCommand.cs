/*
 * A colour editor uses one command per switch value to react to its toolbar. User, Web and System
 * are checked through the parent group, while Sort flips its own check state. In every case the
 * switch value is then handed to the editor.
 */
using System;
using System.Data;
using System.Windows.Forms;

using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Form;

namespace Valrozo.CYREZA.Ctls.ColorEditor
{
	public class CXColorEditorCommand : CXGenericCommand
	{
    public enum ColEditorSwitch
    {
      User = 0,
      Web = 1,
      System = 2,
      Sort = 3
    }

    private CXColorEditor     m_colEditor;
    private ColEditorSwitch   m_colEdSwitch;

    public CXColorEditorCommand(CXColorEditor aColEditor, ColEditorSwitch aColSwitch)
    {
      m_colEditor = aColEditor;
      m_colEdSwitch = aColSwitch;

      L_Init();
    }

    private void L_Init()
    {
      // The name is the prefix plus the enum member name, so Web gives "cmdColEdWeb" and each
      // switch gets its own command name.
      Name = "cmdColEd" + m_colEdSwitch.ToString();
      
      switch (m_colEdSwitch)
      {
        case ColEditorSwitch.User: 
          Text = CXResMan.RTM.GetString("cmdColEdUser");
          ImageName = @"imIcoUserColors#it#";
          break;
        case ColEditorSwitch.Web: 
          Text = CXResMan.RTM.GetString("cmdColEdWeb");
          ImageName = @"imIcoWorld#it#";
          break;
        case ColEditorSwitch.System: 
          Text = CXResMan.RTM.GetString("cmdColEdSys");
          ImageName = @"imIcoSysColors#it#";
          break;
        case ColEditorSwitch.Sort: 
          Text = CXResMan.RTM.GetString("cmdColEdSort");
          ImageName = @"imIcoSortOrderAsc#it#";
          break;
      }
    }

    public override void perform()
    {
      // Sort works as an on/off toggle and stays outside the group checking.
      if (m_colEdSwitch == ColEditorSwitch.Sort)
        Checked = ! Checked;
      else
        ParentGroup.check(this);

      m_colEditor.PerformTBAction(m_colEdSwitch);
    }

  }
}
