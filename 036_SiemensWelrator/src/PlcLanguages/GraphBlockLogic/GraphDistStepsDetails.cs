using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
    /// <summary>
    /// GraphDistStepsDetails contains a dictionary which represents all disturbed steps.
    /// </summary>
    public class GraphDistStepsDetails : GraphStatusData
    {
        /// <summary>
        /// Dictionary which contains all reference ids of all disturbed steps.
        /// </summary>
        private Dictionary<int, GraphDisturbanceReason> m_DisturbedStepsList = new Dictionary<int, GraphDisturbanceReason>();

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphDistStepsDetails"/> class.
        /// </summary>
        public GraphDistStepsDetails()
        {
        }

        /// <summary>
        /// Gets the DisturbedStepsList which contains all reference ids and their disturbance reasons of all disturbed steps.
        /// </summary>
        public Dictionary<int, GraphDisturbanceReason> DisturbedStepsList => m_DisturbedStepsList;
    }
}
