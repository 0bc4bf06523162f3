namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
    /// <summary>
    /// GraphOperatingMode contains a enumeration value that represents the operating mode.
    /// </summary>
    public class GraphOperatingMode : GraphStatusData
    {
        /// <summary>
        /// The operating mode.
        /// </summary>
        private GraphOperatingModeEnum m_OperatingMode;

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphOperatingMode"/> class.
        /// </summary>
        public GraphOperatingMode()
        {
        }

        /// <summary>
        /// Gets or sets the OperatingMode which contains the operating mode.
        /// </summary>
        public GraphOperatingModeEnum OperatingMode
        {
            get
            {
                // The default is the enum's zero value until a value is set.
                return m_OperatingMode;
            }

            set
            {
                m_OperatingMode = value;
            }
        }
    }
}
