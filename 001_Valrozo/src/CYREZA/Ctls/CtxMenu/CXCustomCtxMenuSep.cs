/*
 * Represents a separator entry in a custom context menu. It is built with the fixed text "---",
 * renders as a ToolStripSeparator and persists as the single identifier line "S". It has no state
 * of its own, so cloning and copying add nothing, and equality adds only a type check.
 */
using System.Windows.Forms;
namespace Valrozo.CYREZA.Ctls.CtxMenu {
    using System;
    using System.Collections.Generic;

    public class CXCustomCtxMenuSep : CXGenCustCtxMenuEntry {
        internal const string STN_CTXMNU_ID = "S";
        public CXCustomCtxMenuSep(string aName) : base(aName,"---") {
        }

        /// <summary>
        /// Factory used when reading persisted entries. It ignores the dictionary, the item list
        /// and the index, so the index is not advanced, and it returns a separator with a null
        /// name.
        /// </summary>
        internal static CXGenCustCtxMenuEntry GetNewEntry(Dictionary<string, string> aPropDict, List<String> anItemList, ref int aStartIndex) {
            return new CXCustomCtxMenuSep(null);
        }

        # region object overrides
        /// <summary>
        /// True only when the base comparison succeeds and obj is also a separator.
        /// </summary>
        public override bool Equals(object obj) {
            bool result=false;
            if (base.Equals(obj)) {
                CXCustomCtxMenuSep other=obj as CXCustomCtxMenuSep;
                result=!(other==null);
            }
            return result;
        }
        public override int GetHashCode() {
            return base.GetHashCode();
        }
        #endregion

        public override ToolStripItem GetToolStripItem() {
            return new ToolStripSeparator();
        }
        internal override CXGenCustCtxMenuEntry Clone() {
            CXCustomCtxMenuSep result=new CXCustomCtxMenuSep(this.Name);
            result.CopyMembers(this);
            return result;
        }
        protected override void CopyMembers(CXGenCustCtxMenuEntry aSourceEntry) {
        }

        /// <summary>
        /// Writes only the identifier, because GetNewEntry needs no further lines to rebuild a
        /// separator.
        /// </summary>
        internal override void Persist(List<String> aTxtList) {
            aTxtList.Add(STN_CTXMNU_ID);
        }
    }
}
