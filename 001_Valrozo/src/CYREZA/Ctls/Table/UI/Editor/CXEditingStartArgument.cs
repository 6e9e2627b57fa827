/*
 * Carries how cell editing begins: either an execute-action flag or an initial string, always
 * together with the start actor. Its fields are set only by the two constructors and read through
 * properties.
 */
using System;



namespace Valrozo.CYREZA.Ctls.Table.UI.Editor
{
    /// <summary>
    /// Describes how the editing of a cell is started.
    /// </summary>
    public class CXEditingStartArgument
    {
        #region Construction

        public CXEditingStartArgument(bool isExecAction, CXStartActor aStartActor)
        {
            // In a flag-based start no initial text is supplied, so InitString returns null.
            m_initString = null;
            m_startActor = aStartActor;
            m_execAction = isExecAction;
        }

        public CXEditingStartArgument(string initString, CXStartActor aStartActor)
        {
            m_initString = initString;
            m_startActor = aStartActor;
            // In a text-based start the flag is forced false, so IsExecAtion is true only when the
            // other constructor was given true.
            m_execAction = false;
        }
        #endregion

        #region props

        public String InitString
        {
            get { return (m_initString); }
        }

        public Boolean IsExecAtion
        {
            get { return (m_execAction); }
        }

        public CXStartActor StartActor
        {
            get { return (m_startActor); }
        }
        #endregion

        #region private members

        private string m_initString;
        private bool m_execAction;
        private CXStartActor m_startActor;
        #endregion
    }
}
