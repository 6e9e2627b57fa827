/*
 * Renders table cells that hold a BUProtocol.MessageType value. Each type gets a localized label
 * and a color pair. L_Init loads the six labels from resources once, at construction, into the
 * fields that L_SetText reads. L_Prepare first runs the base preparation, then sets BackColor and
 * ForeColor for the cell's type and copies ForeColor into the text brush. Clone builds a new
 * renderer for the same referred type, which reloads the labels, and then copies the base content.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.Ctls.Table;
using Valrozo.CYREZA.Ctls.Table.UI;
using Valrozo.CYREZA.Ctls.Table.UI.Renderer;

using Valrozo.Exc;
using Valrozo.TypeLib.XML;
using Valrozo.Model;
using Valrozo.Ctls.Property;
using Valrozo.Utils;

namespace Valrozo.Backup {
	public class BUProtocolTableCellRenderer : CXDefaultCellRenderer {
		
		public BUProtocolTableCellRenderer(Type aReferredType) 
			: base(aReferredType) {

			L_Init();
		} //BUProtocolTableCellRenderer

		/// <summary>
		/// the dispose method
		/// </summary>
		public override void L_Dispose() {
			if(!L_IsDisposed) {
				//base call
				base.L_Dispose();
			}
		} //L_Dispose

		private void L_Init() {
			HorizAlign = StringAlignment.Near;

			// The resource strings are looked up once here, not for each cell; L_SetText only
			// reads these fields.
			m_autoBU = CXResMan.RM.GetString("dlgBUProtMsgTypeAutoBU");
			m_addBU = CXResMan.RM.GetString("dlgBUProtMsgTypeAddBU");
			m_manBU = CXResMan.RM.GetString("dlgBUProtMsgTypeManBU");
			m_restore = CXResMan.RM.GetString("dlgBUProtMsgTypeRestore");
			m_errBU = CXResMan.RM.GetString("dlgBUProtMsgTypeErrBU");
			m_errRest = CXResMan.RM.GetString("dlgBUProtMsgTypeErrRest");
		} //L_Init
        
        /// <summary>
        /// overrides CXDefaultCellRenderer
        /// </summary>
        /// <returns>cloned BUProtocolTableCellRenderer.</returns>
		public override object Clone() {
			// The clone's constructor runs L_Init again, so the clone's labels come from the
			// resources rather than from this instance's fields.
			BUProtocolTableCellRenderer cloneObj = 
                new BUProtocolTableCellRenderer(ReferredType);

            //set clone-content
			CloneContent(cloneObj);

            //return clone
			return cloneObj;
		} //Clone
        /// <summary>
        /// overrides CXDefaultCellRenderer
        /// </summary>
        /// <param name="aGenCellRend">The clone obj.</param>
		protected override void CloneContent(CXGenCellRenderer aGenCellRend) {
            //base class clone
			base.CloneContent(aGenCellRend);
		} //CloneContent

        protected override string GetToolTipText()
        {
            string toolTip = null;

            if(toolTip == null)
                toolTip = base.GetToolTipText();

            //return tool tip
            return toolTip;
        } //GetToolTipText

        public override void L_SetText(object anObj)
        {
            // The cast needs anObj to be a boxed MessageType, and a null anObj makes it throw. A
            // value with no case below, such as an undefined enum number, falls to default and
            // shows its ToString text.
            switch((BUProtocol.MessageType)anObj) {
                case BUProtocol.MessageType.AutoBU:				
					Text = m_autoBU;
					break;
				case BUProtocol.MessageType.AddBU:
					Text = m_addBU;
					break;
				case BUProtocol.MessageType.ManBU:
					Text = m_manBU;
					break;
				case BUProtocol.MessageType.Restore:
					Text = m_restore;
					break;
				case BUProtocol.MessageType.BUError:
					Text = m_errBU;
					break;
				case BUProtocol.MessageType.RestoreErr:
					Text = m_errRest;
					break;
				default:
					Text = anObj.ToString(); 
					break;
            } // switch
        } //L_SetText
        /// <summary>
        /// Implementation of ICXTableCellRenderer
        /// </summary>
		public override void L_Prepare(CXTableView aTableView, int aRowIndex, int aColumnIndex, bool isHotCell) {
			// The base call comes first so that the colors set below replace whatever it assigned.
			base.L_Prepare(aTableView, aRowIndex, aColumnIndex, isHotCell);

			switch((BUProtocol.MessageType)CellValue) {
				case BUProtocol.MessageType.AutoBU:
					BackColor = Color.LightGreen;
					ForeColor = Color.DarkGreen;
					break;
				case BUProtocol.MessageType.AddBU:
					BackColor = Color.LightBlue;
					ForeColor = Color.DarkBlue;
					break;
				case BUProtocol.MessageType.ManBU:
					BackColor = Color.LightCyan;
					ForeColor = Color.DarkSlateGray;
					break;
				case BUProtocol.MessageType.Restore:
					BackColor = Color.Gold;
					ForeColor = Color.Maroon;
					break;
				// Both error types share one color pair, so backup and restore failures look the
				// same, while L_SetText still gives them different labels.
				case BUProtocol.MessageType.BUError:
				case BUProtocol.MessageType.RestoreErr:
					BackColor = Color.OrangeRed;
					ForeColor = Color.White;
					break;
				default:
					BackColor = Color.White;
					ForeColor = Color.DarkGray;
					break;
			}
			
			// The text brush is given the chosen ForeColor so the drawn text takes the color for
			// this type.
			L_TextBrush.Color = ForeColor;
        }

		/// <summary>
		/// Holds the localized label for each message type, filled by L_Init and read by L_SetText.
		/// </summary>
		private string m_autoBU;
        private string m_addBU;
        private string m_manBU;
        private string m_restore;
        private string m_errBU;
		private string m_errRest;

    } //BUProtocolTableCellRenderer
}
