using System;

#region Public Types

namespace Valrozo.CYREZA.Backup
{
    /// <summary>
    /// Represents a backup ID with its description.
    /// </summary>
    public class CXBackupId
    {
        /// <summary>
        /// ID, String type
        /// </summary>
        private string m_id;
        /// <summary>
        /// Description, String Type
        /// </summary>
        private string m_description;

        /// <summary>
        /// CXBackupId Constructor.
        /// </summary>
        /// <param name="id">Id value.</param>
        /// <param name="description">Description for ID.</param>
        public CXBackupId(string id, string description)
        {
            // Both values are stored as given and never change; null is not rejected.
            m_id = id;
            m_description = description;
        }

        #region Public Properties

        /// <summary>
        /// ID. String type.
        /// </summary>
        public string Id
        {
            get { return m_id; }
        }

        /// <summary>
        /// Description. String type.
        /// </summary>
        public string Description
        {
            get { return m_description; }
        }

        #endregion
    }
}

#endregion
