/*
 * Undo record tied to one component. Undo and Redo pass this memento back to that component and
 * return the component. Two mementos count as the same item when they refer to the same component
 * object. Disposal clears the component reference, and that null reference is what marks the
 * memento as disposed.
 */
using System;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Undo;
 
namespace Valrozo.Model.Undo
{
    public class ComponentMemento:ICXMemento
    {
        private object m_tag;
        private DateTime m_creationTimeStamp;
        /// <summary>
        /// Referenz auf das Toolobjekt
        /// </summary>
        private Component m_component;

        public 
        ComponentMemento(Component aComp)
        {
            m_component = aComp;
            // Captured once at construction; Description reports this time.
            m_creationTimeStamp = DateTime.Now;
            m_tag = null;
        }

        protected bool IsDiposed { get { return m_component == null; } }

        public virtual void
        L_Dispose(DisposeType aDisposeType)
        {
            // Only DisposeType.None asks the component to dispose itself if it is unbound. Every
            // other type just drops the references.
            if ((m_component != null) && (aDisposeType == DisposeType.None))
            {
                m_component.L_DisposeIfUnbound();
            }
            m_tag       = null;
            m_component = null;
        }

        #region ICXMemento-Members

        public DateTime
        CreationTimeStamp
        {
            get
            {
                return m_creationTimeStamp;
            }
        }

        public Component
        Component
        {
            get{ return m_component;}
        }

        public object 
        Tag
        {
            get{return m_tag;}
        }

        /// <summary>
        /// Property for Undo/Redo-UI-representation
        /// </summary>
        public virtual CXMementoDescription
        Description
        {
            get
            {
                // The display name gets two trailing spaces.
                string strDescription=m_component.DisplayName+"  ";
                return new CXMementoDescription(m_creationTimeStamp ,strDescription);
            }
        }

        public object
        Undo()
        {
            m_component.Undo(this);
            return m_component;
        }

        public object
        Redo()
        {
            m_component.Redo(this);
            return m_component;
        }

        public virtual bool
        IsSameMementoItem(ICXMemento aMemento)
        {
            // Compares object references; a memento that is not a ComponentMemento always gives
            // false.
            ComponentMemento comp = aMemento as ComponentMemento;
            if (comp != null)
                return (m_component == comp.Component);
            else
                return false;
        }

        public virtual void
        SetOldStateFrom(ICXMemento aMemento)
        {
            //doNothing; //override me
        }
        
        public virtual void
        StepRequestsCleared_memHolder()
        {
            //doNothing; //override me
        }
        #endregion

        /// <summary>
        /// Only code in the same assembly can attach a tag.
        /// </summary>
        internal void
        SetTag(object aTag)
        {
            m_tag = aTag;
        }
    }
}
