/*
 * Undo record for a change of an image device's current selection. It keeps the selection before
 * and after the change, and Undo or Redo writes one of them back to the device. Its description
 * reads from resources and names either removal or the new rectangle's position and size.
 * SetOldStateFrom takes over another selection record's old selection, so undoing this record
 * returns to that record's starting selection.
 */
using System.Drawing;
using Valrozo.Ctls.TWin;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Undo;
using Valrozo.CYREZA.Utils;

namespace Valrozo.Ctls.ImageDevice.Memento {
	public class SelectionChange: GenImageEdit {
		#region Data members.
		Rectangle m_oldSelection;
		Rectangle m_newSelection;
		#endregion

		public SelectionChange(Valrozo.Ctls.TWin.ImageDevice anImgDevice, Rectangle anOldSelection, Rectangle aNewSelection)
		: base(anImgDevice) {
			m_oldSelection = anOldSelection;
			m_newSelection = aNewSelection;
		}

		public override void L_Dispose(DisposeType aDisposeType) {
			base.L_Dispose(aDisposeType);
		}

		#region ICXMemento members.
		public override CXMementoDescription Description {
			get {
				string descText = CXResMan.RM.GetString("dlgImDevMemSelChaTxt");
				string descParamText = null;
				// Only an all-zero rectangle counts as empty, and it is described as a removal.
				if(m_newSelection.IsEmpty) {
					descParamText = CXResMan.RM.GetString("dlgImDevMemSelRemTxt");
				} else {
					descParamText = CXResMan.RM.GetString("dlgImDevMemSelFmtStr");
					// Make sure that no-one changes the argument list accidentally.
					string fmtText = descParamText;
					// A selection at 10,20 sized 30 by 40 passes "10", "20", "30", "40" as the
					// four format arguments.
					descParamText = string.Format(fmtText,
						m_newSelection.X.ToString(),
						m_newSelection.Y.ToString(),
						m_newSelection.Width.ToString(),
						m_newSelection.Height.ToString()
						);
				}
				// The outer resource string takes the parameter text as its single argument.
				descText = string.Format(descText, descParamText);
				CXMementoDescription desc = new CXMementoDescription(CreationTimeStamp, descText);
				return desc;
			}
		}	// ICXMemento.Description.

		public override bool IsSameMementoItem(ICXMemento aMemento) {
			if(! base.IsSameMementoItem(aMemento)) return false;
			SelectionChange memento = aMemento as SelectionChange;
			// Records match when the base check passes and the other record is also a
			// SelectionChange; the rectangles are not compared.
			return memento != null;
		}	// ICXMemento.IsSameMementoItem.

		public override void SetOldStateFrom(ICXMemento aMemento) {
			SelectionChange memento = aMemento as SelectionChange;
			// Records of any other type are ignored, which leaves the old selection unchanged.
			if(memento != null) {
				m_oldSelection = memento.m_oldSelection;
			}
		}
		#endregion
		
		#region ICXUndoRedoManager members.
		public override object Undo() {
			ImgDevice.CurrentSelection = m_oldSelection;
			return null;
		}

		public override object Redo() {
			ImgDevice.CurrentSelection = m_newSelection;
			return null;
		}
		#endregion
	}
}
