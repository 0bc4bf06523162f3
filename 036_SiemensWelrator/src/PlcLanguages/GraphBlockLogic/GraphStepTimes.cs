namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
    /// <summary>
    /// This class represents all possible step times.
    /// </summary>
    public class GraphStepTimes : GraphStatusData
    {
        /// <summary>
        /// The Time.
        /// </summary>
        private string m_Time;

        /// <summary>
        /// The UTime.
        /// </summary>
        private string m_UTime;

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphStepTimes"/> class.
        /// </summary>
        public GraphStepTimes()
        {
        }

        /// <summary>
        /// Gets or sets the Time which contains the running time since last transition.
        /// </summary>
        public string Time
        {
            // Times are kept as strings in whatever format the producer supplies, and they stay
            // null until set.
            get
            {
                return m_Time;
            }

            set
            {
                m_Time = value;
            }
        }

        /// <summary>
        /// Gets or sets the UTime which contains the elapsed time within the current limit.
        /// </summary>
        public string UTime
        {
            get
            {
                return m_UTime;
            }

            set
            {
                m_UTime = value;
            }
        }
    }
}
