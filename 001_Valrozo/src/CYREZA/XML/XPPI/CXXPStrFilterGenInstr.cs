/*
 * Common base for string-filter sub-instructions. It allows only "str-filter" as a parent, lists
 * no permitted children, and rejects an empty instruction by throwing through
 * ThrowInstrIsEmptyExc.
 */
namespace Valrozo.CYREZA.XML.XPPI
{
    using System.Collections.Generic;

    using Valrozo.CYREZA.XML.XPPI;
    using Valrozo.CYREZA.XML.PI;

    /// <summary>
    /// CXXPStrFilterGenInstr:
    /// * XPP instruction for STN string filtering
    /// </summary>
    public class CXXPStrFilterGenInstr : CXGenOutSwitchInstr
    {
        private static Dictionary<string, CXInstrOccurence> sm_possChildren;

        #region *** construction & destruction - CXXPStrFilterGenInstr ***
        public CXXPStrFilterGenInstr()
        {
        }

        public override void L_Dispose()
        {
            if (!base.IsDisposed)
            {
                base.L_Dispose();
            }
        }

        #endregion

        #region *** public methods - overrides ***
        /// <summary>
        /// An empty instruction is an error; a non-empty one is accepted without any further checks
        /// here.
        /// </summary>
        public override void CheckEmptyState(bool anEmptyState)
        {
            if (anEmptyState)
            {
              ThrowInstrIsEmptyExc();
            }
        }

        #endregion

        #region *** protected methods - overrides ***
        protected override string[] GetPossibleParents()
        {
            return new string[] { "str-filter" };
        }

        #endregion

        /// <summary>
        /// A single static dictionary shared by every instance and subclass. It is created lazily
        /// on first access and never filled here, so no child instructions are possible.
        /// </summary>
        protected override Dictionary<string, CXInstrOccurence> PossibleChildren
        {
            get
            {
                if (sm_possChildren == null)
                {
                    sm_possChildren = new Dictionary<string, CXInstrOccurence>();
                }

                return (sm_possChildren);
            }
        }
    }
}
