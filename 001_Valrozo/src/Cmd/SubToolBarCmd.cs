/*
 * Builds a toolbar command whose item is an arrowless drop-down button holding a sub-toolbar. With
 * a single sub-toolbar, one is created at once and the command is enabled. With multiple
 * sub-toolbars, the drop-down starts empty and disabled until TSSubToolBar is assigned. Just
 * before the drop-down opens, the sub-toolbar's StartIndex is set to the slot right after the
 * button in its owning strip.
 */
#region Using directives

using System;
using System.Windows.Forms;
using Valrozo.CYREZA.Cmd;
using Valrozo.CYREZA.Ctls.ToolStrip;

#endregion

namespace Valrozo.Cmd {
	public class SubToolBarCmd: CXExpandedCommand {
		#region Data members.
		private bool m_hasMultiSubToolBar;
		#endregion

		#region Constructor(s) & destructor.

		public SubToolBarCmd(string aName, string anImageName, bool hasMultiSubToolBar) {
			Name = aName;
			ImageName = anImageName;
			m_hasMultiSubToolBar = hasMultiSubToolBar;
			L_Init();
		}
		
		public override void L_Dispose() {
			if(!L_IsDisposed) {
				base.L_Dispose();
			}
		}

		private void L_Init() {
			// Resource keys derive from the name, so a name X reads X+"Txt" for the label and
			// X+"TTT" for ShortDesc.
			Text = Valrozo.CYREZA.CXResMan.RM.GetString(Name + "Txt");
			ShortDesc = Valrozo.CYREZA.CXResMan.RM.GetString(Name + "TTT");
			VisibleOnTBChangeable = false;
			InitToolStripItem();
		}
		
		private void InitToolStripItem() {
			ToolStripDropDownButton btn = new ToolStripDropDownButton();
			btn.ShowDropDownArrow = false;
			if(!m_hasMultiSubToolBar) {
				btn.DropDown = new CXSubToolBar();
			}
			// Enabled exactly when a sub-toolbar was created here.
			setEnabled(! m_hasMultiSubToolBar);
			btn.DropDownOpening += new EventHandler(OnDropDownOpening_tsItem);
			SetToolStripItem(btn);
		}
		#endregion

		#region CXActionCommandNew overrides.
		/// <summary>
		/// Does nothing; the command acts only through its drop-down.
		/// </summary>
		public override void perform() {}
		#endregion

		private ToolStripDropDownButton TSDDButton { get { return ToolStripItem as ToolStripDropDownButton; } }
		internal CXSubToolBar TSSubToolBar {
			get { return TSDDButton.DropDown as CXSubToolBar; }
			set {
				// Assigning the same drop-down again changes nothing; otherwise the enabled state
				// follows whether a sub-toolbar is now attached.
				if(TSDDButton.DropDown != value) {
					TSDDButton.DropDown = value;
					setEnabled(value != null);
				}
			}
		}

		private void OnDropDownOpening_tsItem(object sender, EventArgs e) {
			CXSubToolBar tsstb = TSSubToolBar;
			if(tsstb != null) {
				// If the button is item 3 of its owner, StartIndex becomes 4.
				tsstb.StartIndex = ToolStripItem.Owner.Items.IndexOf(ToolStripItem) + 1;
			}
		}
	}
}	// namespace Valrozo.Cmd
