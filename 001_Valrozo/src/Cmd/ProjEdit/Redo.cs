/*
 * Wires the project redo command to the project handler. L_Init sets the name, localized text,
 * icon, toolbar group, Ctrl+Y and the drop-down label formats. A click redoes one step. The
 * drop-down lists the current project's forward steps and redoes as many of them as the user
 * picks.
 */
using System.Windows.Forms;
using Valrozo.Main;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Ctls.UndoRedo;

namespace Valrozo.Cmd.ProjEdit
{
	public class Redo : CXGenUndoRedo
	{
		private ProjHandler m_projHandler = null;


		public Redo(ProjHandler projHndl)
		{
			m_projHandler = projHndl;
			L_Init();
		}

		
		private void L_Init()
		{
			Name = "cmdRedo";
			Text = CXResMan.RM.GetString("cmdProjEditRedoTxt");
			ImageName = "imIcoRedo#it#";
			ToolbarGroupName = "cmdGrpMainEdit";

			Shortcut = Shortcut.CtrlY;
			ShortcutKeys = (Keys.Y | Keys.Control);
			
			CanDoPerform = true;
			
			UnRedoList.SingleActionLabelFormat = CXResMan.RM.GetString("ctlRedoLblSingleAction");
			UnRedoList.MultiActionLabelFormat = CXResMan.RM.GetString("ctlRedoLblMultiAction");
		}


		public override void perform()
		{
			m_projHandler.Redo();
		}


		/// <summary>
		/// With no open project, the base class fills the list. With one, both the step
		/// descriptions and the total count come from the project's memento holder.
		/// </summary>
		internal override void DoOpenedDropDownActions(System.Drawing.Graphics aGrfx)
		{
			if (m_projHandler.CurrentProject != null)
			{
				UnRedoList.SetActionList(m_projHandler.CurrentProject.MementoHolder.GetForwardStepsDescriptions(), aGrfx);
				UnRedoList.TotalItemCount = m_projHandler.CurrentProject.MementoHolder.ForwardStepCount;
			}
			else
			{
				base.DoOpenedDropDownActions(aGrfx);
			}
		}


		/// <summary>
		/// Moves anActionCount steps forward in one call. It reads CurrentProject without a null
		/// check, so it depends on a project being open.
		/// </summary>
		protected override void PerformMultipleUnRedo(int anActionCount)
		{
			m_projHandler.CurrentProject.MementoHolder.goForward(anActionCount);
		}
	}
}
