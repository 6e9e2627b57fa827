namespace Valrozo.CYREZA.Utils {
    using System;
    using System.Collections;

    /// <summary>
    /// Provides compressed storage of boolean values in comparison to
    /// "bool"-arrays.
    /// </summary>
    /// <seealso cref="System.Collections.BitArray"/>
    public class CXBoolStorage {
        #region Private members

        /// <summary>
        /// Two dimensional array of booleans.
        /// </summary>
        private System.Collections.BitArray[] m_bitArray;

        /// <summary>
        /// The chunk size of the underlying bit arrays.
        /// </summary>
        private int m_chunkLength;

        #endregion Private members

        #region C'tor / D'tor

        /// <summary>
        /// Default constructor.
        /// </summary>
        public CXBoolStorage() : this(0) { }

        /// <param name="aChunkLength">
        /// The chunk length to set for the underlying bit array to be created. If
        /// it is one or less, the default chunk length will be used.
        /// </param>
        public CXBoolStorage(int aChunkLength) {
            // Zero and negative values select the default of 1024 bits per chunk.
            if (aChunkLength > 0)
                m_chunkLength = aChunkLength;
            else
                m_chunkLength = 1024;

            // set inital size of the bit arrays:
            m_bitArray = new System.Collections.BitArray[100];
        }

        internal void L_Dispose() {
            m_bitArray = null;
        }

        #endregion C'tor / D'tor

        #region Properties

        /// <summary>
        /// Gets the chunk length of the underlying chunk.
        /// </summary>
        public int ChunkLength {
            get { return m_chunkLength; }
        }

        #endregion Properties

        #region Public methods

        /// <summary>
        /// Gets the bool value from the given index.
        /// </summary>
        public bool GetValue(long anIndex) {
            // An index whose chunk has not been allocated reads as false, and nothing is allocated
            // for the read.
            return CoreGetValue(anIndex);
        }

        /// <summary>
        /// Sets the given index to 'true' and returns true if it was yet set otherwise it returns false. 
        /// </summary>
        public bool SetTrue(long anIndex) {
            // Returns true only when the bit changes from false to true, and false when it was
            // already set.
            return CoreSetTrue(anIndex);
        }

        #endregion Public methods

        #region Private methods

        private bool CoreGetValue(long anIndex) {

            bool result = false;

            BitArray chunk = GetChunk(anIndex);
            if (chunk != null) {
                int innerIdx = GetInnerIdx(anIndex);
                result = chunk.Get(innerIdx);
            }

            return result;
        }

        private BitArray GetChunk(long anIndex) {

            BitArray chunk = null;

            long chunkIdx = GetChunkIdx(anIndex);
            // An index beyond the array means no chunk yet, not an error.
            if (chunkIdx < m_bitArray.Length)
                chunk = m_bitArray[chunkIdx];

            return chunk;
        }

        private bool CoreSetTrue(long anIndex) {

            // check first if the value is already true and return false is it is: 
            BitArray chunk = GetChunk(anIndex);
            int innerIndex = GetInnerIdx(anIndex);
            if (chunk != null && chunk.Get(innerIndex))
                return false;

            // Since we get to this point, we have to set the value to true:

            // create missing chunk if necessary:
            if (chunk == null) {
                chunk = CreateNewChunk(anIndex);
            }

            // set the value:
            chunk.Set(innerIndex, true);

            return true;
        }

        private BitArray CreateNewChunk(long anIndex) {

            // create storage:
            BitArray chunk = new BitArray(m_chunkLength);

            long chunkIdx = GetChunkIdx(anIndex);
            // The array grows to exactly chunkIdx + 1 slots, so slots between the old end and the
            // new chunk stay null.
            if (chunkIdx >= m_bitArray.Length)
                IncreaseChunkCount(chunkIdx + 1);

            // append storage:
            m_bitArray[chunkIdx] = chunk;

            return chunk;
        }

        private void IncreaseChunkCount(long aNewCount) {
            BitArray[] newBitArray = new BitArray[aNewCount];
            for (int i = 0; i < m_bitArray.Length; i++)
                newBitArray[i] = m_bitArray[i];

            m_bitArray = newBitArray;
        }

        /// <summary>
        /// For non-negative indices this is integer division. Index 2500 with chunk length 1024
        /// gives chunk 2 and inner index 452.
        /// </summary>
        private long GetChunkIdx(long anIndex) {
            return (long)Math.Floor((decimal)anIndex / m_chunkLength);
        }

        private int GetInnerIdx(long anIndex) {
            return (int)(anIndex % m_chunkLength);
        }

        #endregion Private methods
    }
}
