namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
    /// <summary>
    /// Represents a ref ID and UID pair
    /// </summary>
    public struct IdentUsage
    {
        /// <summary>
        /// The ref id.
        /// </summary>
        private readonly int m_RefId;

        /// <summary>
        /// The uid.
        /// </summary>
        private readonly int m_UId;

        /// <summary>
        /// Initializes an new instance of <see cref="IdentUsage"/> with the given values.
        /// </summary>
        /// <param name="refId">the ref id.</param>
        /// <param name="uId">the uid.</param>
        public IdentUsage(int refId, int uId)
        {
            // Both values are plain ints, and a default instance holds zero for both.
            m_RefId = refId;
            m_UId = uId;
        }

        /// <summary>
        /// Gets the ref id.
        /// </summary>
        public int RefId => m_RefId;

        /// <summary>
        /// Gets the UID.
        /// </summary>
        public int UId => m_UId;
    }
}
