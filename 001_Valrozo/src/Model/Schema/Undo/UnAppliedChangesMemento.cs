/*
 * Memento for schema state changes. It describes itself with a fixed localized text instead of the
 * component's display name and takes no state from other mementos.
 */
using Valrozo.Model;
using Valrozo.Model.Undo;
using Valrozo.CYREZA;
using Valrozo.CYREZA.Undo;

namespace Valrozo.Model.Schema.Undo
{
    public class UnAppliedChangesMemento:ComponentMemento
    {
        public
        UnAppliedChangesMemento(Component aComp):base(aComp)
        {
        }

        public override void
        L_Dispose (DisposeType aDisposeType)
        {
            // Base disposal runs only while the component reference is still set, so disposing a
            // second time does nothing.
            if (!IsDiposed)
            {
                base.L_Dispose (aDisposeType);
            }
        }

        #region ICXMemento-Members

        public override CXMementoDescription
        Description
        {
            get
            {
                string strDescription=CXResMan.RM.GetString("cmdUnRedoSchemaStateCha");
                CXMementoDescription des=new CXMementoDescription(CreationTimeStamp,strDescription);
                return des;
            }
        }

        /// <summary>
        /// Keeps nothing from the other memento.
        /// </summary>
        public override void
        SetOldStateFrom(ICXMemento aMemento)
        {
            //doNothing;
        }


        #endregion
    }
}
