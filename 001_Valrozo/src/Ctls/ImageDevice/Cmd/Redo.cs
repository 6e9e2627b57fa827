namespace Valrozo.Ctls.ImageDevice.Cmd {
	using System.Windows.Forms;
	using static Valrozo.CYREZA.CXResMan;
	using System.Drawing;

	// The command class
	public class Redo : Valrozo.CYREZA.Ctls.UndoRedo.CXGenUndoRedo {
		private Valrozo.Ctls.TWin.ImageDevice m_imgDevice;

		/// <summary>
		/// The Redo command for the given image device
		/// </summary>
		/// <param name="anImageDevice">The image device whose steps are redone</param>
		public Redo (Valrozo.Ctls.TWin.ImageDevice anImageDevice) {
			m_imgDevice = anImageDevice;
			L_Init ();
		}

		private void L_Init () {
			Name = "cmdImgRedo";
			// The string shown next to the action symbol in the menu and next to the icon in the toolbar
			Text = RM.GetString ("cmdImgEditRedoTxt");
			ImageName = "imIcoImgRedo#it#";
			Shortcut = Shortcut.CtrlShiftY;
			// Both shortcut properties carry the same Ctrl+Shift+Y so menus and toolbars agree.
			ShortcutKeys = Keys.Control | Keys.Shift | Keys.Y;
			// Important to say, that the command performing may be raised by the OnClick event
			CanDoPerform = true;
			UnRedoList.SingleActionLabelFormat = RM.GetString ("ctlRedoLblSingleAction");
			UnRedoList.MultiActionLabelFormat = RM.GetString ("ctlRedoLblMultiAction");
		}
		/// <summary>
		/// A redo a action
		/// </summary>
		public override void perform () {
			m_imgDevice.MementoHolder.goForward ();
		}

		/// <summary>
		/// Does the actions needed when opening/pulling the drop-down-window
		/// </summary>
		/// <param name="aGrfx">the graphic object to use for measureStrings (if needed)</param>
		internal override void DoOpenedDropDownActions (Graphics aGrfx) {
			// Without a current image the base list is used, so the drop-down never reads steps
			// from an empty device.
			if (m_imgDevice.HasCurrentImage) {
			    UnRedoList.SetActionList (m_imgDevice.MementoHolder.GetForwardStepsDescriptions (), aGrfx);

			    // The total count is set after the list so the drop-down can report how many
			    // forward steps exist.
			    UnRedoList.TotalItemCount = m_imgDevice.MementoHolder.ForwardStepCount;
			} else {
				base.DoOpenedDropDownActions (aGrfx);
			}
		}

		protected override void PerformMultipleUnRedo (int anActionCount) {
			// The image control is hidden while several steps are redone in one go, and the
			// finally shows it again even if a step throws.
			m_imgDevice.HideImageControl (true);
			try {
				m_imgDevice.MementoHolder.goForward (anActionCount);
			} finally {
				m_imgDevice.HideImageControl (false);
			}
		}
	}
}
