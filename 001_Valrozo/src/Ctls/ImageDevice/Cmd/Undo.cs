/*
 * Undo command for the image viewer: a single perform steps the device's memento holder back once.
 * The drop-down lists the backward step descriptions and lets several steps be undone together.
 * Ctrl+Shift+Z triggers it, and the drop-down labels come from resources.
 */
using System;
using System.Drawing;

using Valrozo.Ctls.TWin;

using Valrozo.CYREZA.Cmd;
using static Valrozo.CYREZA.CXResMan;
using Valrozo.CYREZA.Ctls.UndoRedo;


namespace Valrozo.Ctls.ImageDevice.Cmd {

	////////////////////////////////////////////
	// Undo command for image data viewer
	////////////////////////////////////////////
	public class  Undo : CXGenUndoRedo {

		////////////////////////////////////////////
		// member fields
		////////////////////////////////////////////
		
		private Valrozo.Ctls.TWin.ImageDevice m_imgDevice;
		
		////////
		// Constructor
		//
		public Undo( Valrozo.Ctls.TWin.ImageDevice anImageDevice) {
			m_imgDevice= anImageDevice;
			L_Init();
		}//Constructor
		
		
		////////
		// L_Init
		//
		private void L_Init() {
			Name=@"cmdImgUndo";
			Text=RM.GetString("cmdImgEditUndoTxt");
			ImageName=@"imIcoImgUndo#it#";
			Shortcut=System.Windows.Forms.Shortcut.CtrlShiftZ;
			// Both the Shortcut enum and ShortcutKeys are set to the same Ctrl+Shift+Z
			// combination.
			ShortcutKeys=System.Windows.Forms.Keys.Z|System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control;
			CanDoPerform=true;
			UnRedoList.SingleActionLabelFormat=RM.GetString("ctlUndoLblSingleAction");
			UnRedoList.MultiActionLabelFormat=RM.GetString("ctlUndoLblMultiAction");
		}


		////////////////////////////////////////////
		// Action
		////////////////////////////////////////////

		///////
		//perform
		//
		public override void perform() {
			m_imgDevice.MementoHolder.goBackward(); //the backward steps

		}//perform
		
		
		
		
		////////////////////////////////////////////
		// Support for Special Undo-Display
		////////////////////////////////////////////
		
		internal override void DoOpenedDropDownActions( Graphics aGrfx) {
			// Without a current image, the drop-down falls back to the base list rather than the
			// memento steps.
			if (m_imgDevice.HasCurrentImage) {
				UnRedoList.SetActionList( m_imgDevice.MementoHolder.GetBackwardStepsDescriptions(),aGrfx);
				UnRedoList.TotalItemCount=m_imgDevice.MementoHolder.BackwardStepCount;
			}
			else {
				base.DoOpenedDropDownActions( aGrfx);
			}
		}//DoOpenedDropDownAction
		
		
		
		protected override void PerformMultipleUnRedo( int anActionCount) {
			// The image control is hidden while several steps are undone and shown again in
			// finally, even if a step throws.
			m_imgDevice.HideImageControl( true);
			try {
				m_imgDevice.MementoHolder.goBackward( anActionCount);
			}
			finally {
				m_imgDevice.HideImageControl( false);
			}
		
		}//PerformMultipleUnRedo
			
	}
}
