namespace Siemens.Welrator.PlcLanguages.Utilities
{
    /// <summary>
    /// Identifies a DLC.
    /// </summary>
    /// <typeparam name="TDlc">
    /// The Type of the DLC to identify.
    /// </typeparam>
    public struct DlcId<TDlc>
    {
        private readonly string m_ServiceId;
        private static readonly DlcId<TDlc> s_Empty;

        /// <summary>
        /// Initializes a new DlcId.
        /// </summary>
        /// <param name="serviceId">
        /// The service identifier of the DLC to identify.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// The specified <paramref name="serviceId"/> is null or empty.
        /// </exception>
        public DlcId(string serviceId)
        {
            // Null and empty ids are rejected, so only default(DlcId) or Empty can be empty.
            if (string.IsNullOrEmpty(serviceId)) { throw new System.ArgumentNullException(nameof(serviceId)); }
            m_ServiceId = serviceId;
        }

        /// <summary>
        /// Returns an empty instance of <see cref="DlcId{T}"/>.
        /// </summary>
        /// <remarks>
        /// This instance cannot be passed to the various <see cref="DlcIdExtensions.LoadByDlcId{T}(Automation.Basics.IDlcManager,DlcId{T})" /> methods.
        /// </remarks>
        public static DlcId<TDlc> Empty => s_Empty;

        /// <summary>
        /// Gets a value indicating whether this instance is empty.
        /// </summary>
        /// <value>
        /// true if this instance is empty; otherwise, false.
        /// </value>
        public bool IsEmpty => Equals(s_Empty);

        /// <summary>
        /// Performs an implicit conversion from <see cref="DlcId{TDlc}"/> to <see cref="System.String"/>.
        /// </summary>
        /// <param name="dlcId">
        /// The dlc id.
        /// </param>
        /// <returns>
        /// The result of the conversion.
        /// </returns>
        public static implicit operator string(DlcId<TDlc> dlcId) => dlcId.m_ServiceId;
    }
}
