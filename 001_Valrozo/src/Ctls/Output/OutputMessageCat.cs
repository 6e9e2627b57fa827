namespace Valrozo.Ctls.Output {

    /// <summary>
    /// Administration information for IDs which denote sets of output message descriptors.
    /// </summary>
    /// <remarks>
    /// Instances of this class will contain the information if the respective group
    /// is active to appear. This is the only property here, the others are only
    /// default-variants.
    /// </remarks>
    /// <seealso cref="MessageIDCat"/>
    public class OutputMessageCat {

        // the unique message id:
        private string m_msgID;

        // indicates if this message category admits the actual categorie's write access:
        private bool m_isActive;

        // this is the default-value for the current active-state:
        private bool m_isActiveDefault;

        // indicates if the current active-state can be changed from the outside: 
        private bool m_isForced;

        /// <summary>
        /// Only IsActive can change after construction. The default and the forced flag are fixed
        /// here.
        /// </summary>
        public OutputMessageCat(
                        string aMsgID,
                        bool anIsActiveState,
                        bool anIsActivDefaultState,
                        bool anIsForcedState) {

            m_msgID = aMsgID;
            m_isActive = anIsActiveState;
            m_isActiveDefault = anIsActivDefaultState;
            m_isForced = anIsForcedState;
        }

        public string MessageID {
            get { return m_msgID; }
        }

        public bool IsActive {
            // The setter does not consult IsForced.
            get { return m_isActive; }
            set { m_isActive = value; }
        }

        public bool IsActiveDefault {
            get { return m_isActiveDefault; }
        }

        public bool IsForced {
            get { return m_isForced; }
        }
    }
}
