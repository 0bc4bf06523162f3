namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
    /// <summary>
    /// Abstract base class for GraphStatusData.
    /// </summary>
    public abstract class GraphStatusData : IGraphStatusData
    {
        /// <summary>
        /// Determines if there is valid status data.
        /// </summary>
        private bool m_IsValid;

        /// <summary>
        /// Initializes a new instance<see cref="GraphStatusData"/>.
        /// </summary>
        protected GraphStatusData()
        {
        }

        /// <summary>
        /// Gets or sets an indicator if there is valid status data.
        /// </summary>
        bool IGraphStatusData.IsValid
        {
            // IsValid is implemented explicitly, so it is reachable only through IGraphStatusData,
            // and it starts as false.
            get
            {
                return m_IsValid;
            }

            set
            {
                m_IsValid = value;
            }
        }
    }
}
