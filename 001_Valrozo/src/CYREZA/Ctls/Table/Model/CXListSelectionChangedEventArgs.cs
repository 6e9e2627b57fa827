using System;

namespace Valrozo.CYREZA.Ctls.Table.Model
{
    /// <summary>
    /// General information about a list selection change.
    /// </summary>
    public class CXListSelectionChangedEventArgs : System.EventArgs
    {
        #region Private Variables
        /// <summary>
        /// Line index of start item.
        /// </summary>
        private int m_startIndex;

        /// <summary>
        /// Line index of end item, usually m_startIndex.
        /// </summary>
        private int m_endIndex;

        /// <summary>
        /// True during multi item selection
        /// </summary>
        private bool m_isInProgress;

        /// <summary>
        /// Actual cause for the multi element selection area.
        /// </summary>
        private CXSelectionActor m_actor;
        #endregion Private Variables

        #region Construction
        /// <summary>
        /// Constructs the event arguments.
        /// </summary>
        /// <param name="aStartIndex">Start item index.</param>
        /// <param name="anEndIndex">End item index (==aStartIndex for single selection).</param>
        /// <param name="inProgress">Multi selection inProgress.</param>
        /// <param name="anActor">Actual cause for the multi element selection area.</param>
        public CXListSelectionChangedEventArgs(int aStartIndex, int anEndIndex, bool inProgress, 
            CXSelectionActor anActor)
        {
            // No check is made that the start index is at or below the end index, so the caller
            // sets the order.
            m_startIndex = aStartIndex;
            m_endIndex = anEndIndex;
            m_isInProgress = inProgress;
            m_actor = anActor;
        }
        #endregion Construction

        #region Public properties
        /// <summary>
        /// Start item index. 
        /// </summary>
        public int StartIndex
        {
            get { return m_startIndex; }
        }

        /// <summary>
        /// End item index (==StartIndex for single selection).
        /// </summary>
        public int EndIndex
        {
            // Equal to StartIndex for a single-item selection.
            get { return m_endIndex; }
        }

        /// <summary>
        /// True during multi item selection. False, when multiselection is finished.
        /// </summary>
        public bool IsInProgress
        {
            // Listeners can skip the intermediate events and act only when this becomes false.
            get { return m_isInProgress; }
        }

        /// <summary>
        /// Actual cause for the multi element selection area.
        /// </summary>
        public CXSelectionActor Actor
        {
            get { return m_actor; }
        }
        #endregion Public properties
    }
}
