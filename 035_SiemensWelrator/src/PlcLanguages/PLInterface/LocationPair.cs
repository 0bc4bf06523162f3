namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;


    /// <summary>
    /// Contains a combination of RefId and UId.
    /// </summary>
    [PublicUse]
    public struct LocationPair
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LocationPair"/> struct.
        /// </summary>
        /// <param name="refId">The ref id.</param>
        /// <param name="uId">The U id.</param>
        public LocationPair(int refId, int uId)
        {
            // Both values are stored as given; zero or negative ids are not rejected.
            this.m_RefId = refId;
            this.m_UId = uId;
        }

        /// <summary>
        /// Gets the ref id.
        /// </summary>
        /// <value>The ref id.</value>
        public int RefId
        {
            get { return m_RefId; }
            // The setters make this a mutable struct, so a change made to a copy does not reach
            // the original.
            set { m_RefId = value; }
        }

        /// <summary>
        /// Gets the U id.
        /// </summary>
        /// <value>The U id.</value>
        public int UId
        {
            get { return m_UId; }
            set { m_UId = value; }
        }

        private int m_RefId;
        private int m_UId;
    }
}
