using System;
using System.Windows.Forms;

using Valrozo.CYREZA.Dialog.MessageBox;
using Valrozo.CYREZA.Ctls.Table.UI;
using Valrozo.CYREZA.Ctls.Table.UI.Renderer;
using Valrozo.CYREZA.Print;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Utils;

namespace Valrozo.CYREZA.Ctls.ListBox {
	/// <summary>
	/// The renderer for list box items.
	/// </summary>
	public class CXLBItemRenderer : CXDefaultCellRenderer{
		//	*********************************************
		//	CONSTRUCTION
		//	*********************************************

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="aReferredType"></param>
		public CXLBItemRenderer(Type aReferredType) : base(aReferredType){
			//we don't want a double click to be paintet at the editor
			this.SetStyle(ControlStyles.StandardDoubleClick, false);
			// L_Init is empty at present; it is kept as the hook the constructor calls.
			this.L_Init();
		}

		#region	general COLOR STG	==========================================

		private void L_Init(){
		}
		#endregion

		#region	general OVERRIDES	==========================================

		public override object Clone() {
			// A new instance is built for the same referred type, and base.CloneContent copies the
			// rest of the state.
			CXLBItemRenderer l_ret = new CXLBItemRenderer(this.ReferredType);

			this.CloneContent(l_ret);

			return l_ret;
		}

		protected override void CloneContent(CXGenCellRenderer aGenCellRend) {
			base.CloneContent(aGenCellRend);
		}

		#endregion
	}
}
