/*
 * Builds toolstrip items for custom commands. When the item is a split button, only its button
 * part is wired to the click handler; every other item type uses the base wiring. On a toolbar it
 * reuses the ToolStripItem that a CXExpandedCommand already carries, and otherwise lets the base
 * class create one. The remaining overrides pass straight through to the base class.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.Cmd;

namespace Valrozo.CYREZA.Ctls.ToolStrip {
    public class CXTSCustom : CXTSActiveItem {

        public CXTSCustom( CXTSItem aParentItem, CXCommandElement aCmdElement ) : base( aParentItem, aCmdElement ) {
        }

        internal override void L_Dispose() {
            if ( !L_Disposed ) {
                base.L_Dispose();
            }
        }

        /// <summary>
        /// A split button is hooked through ButtonClick, which WinForms raises only for the button
        /// part and not for the drop-down arrow. Any other item type goes to the base registration.
        /// </summary>
        protected override void RegisterToolstripItem( ToolStripItem aTSItem ) {
            ToolStripSplitButton aToolStripSplitButton = aTSItem as ToolStripSplitButton;
            if ( aToolStripSplitButton != null )
                 aToolStripSplitButton.ButtonClick += this.OnClick_ToolStripItem;
            else base.RegisterToolstripItem( aTSItem );
        }
        /// <summary>
        /// This must mirror RegisterToolstripItem. It applies the same type test to
        /// WinToolStripItem so it removes exactly the handler that was added.
        /// </summary>
        protected override void UnregisterToolstripItem() {
            ToolStripSplitButton aToolStripSplitButton = WinToolStripItem as ToolStripSplitButton;
            if ( aToolStripSplitButton != null )
                 aToolStripSplitButton.ButtonClick -= this.OnClick_ToolStripItem;
            else base.UnregisterToolstripItem();
        }
        
        /// <summary>
        /// This is null when the command element is not a CXCommandGroup.
        /// </summary>
        internal CXCommandGroup CmdGroup {
            get { return CmdElement as CXCommandGroup; }
        }
        
        internal override void BuildItems(ArrayList anExceptedCmdElList, bool doInsert) {
            base.BuildItems(anExceptedCmdElList, doInsert);
        }
        
        
        /// <summary>
        /// The item is taken from the command only when TSType is Toolbar and the element is a
        /// CXExpandedCommand with a non-null ToolStripItem. In every other case the base class
        /// creates a new item.
        /// </summary>
        protected override ToolStripItem GetNewToolStripItem() {
            ToolStripItem aTSItem = null;
            if ( TSType == CXTSType.Toolbar ) {
                CXExpandedCommand aExpandedCommand = CmdElement as CXExpandedCommand;
                if ( aExpandedCommand != null ) {
                    aTSItem = aExpandedCommand.ToolStripItem;
                }
            }
            if ( aTSItem == null ) {
              aTSItem = base.GetNewToolStripItem();
            }
            return aTSItem;
        }

        protected override void OnClick_ToolStripItem( Object sender, EventArgs e ) {
            base.OnClick_ToolStripItem(sender, e);
        }
    }    
}
