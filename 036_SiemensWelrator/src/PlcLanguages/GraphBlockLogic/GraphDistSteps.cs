using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
    /// <summary>
    /// GraphDistSteps contains a list which represents all disturbed steps.
    /// </summary>
    public class GraphDistSteps : GraphStatusData
    {
        /// <summary>
        /// The disturbed steps list.
        /// </summary>
        private List<int> m_DisturbedStepsList = new List<int>();

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphDistSteps"/> class.
        /// </summary>
        public GraphDistSteps()
        {
        }

        /// <summary>
        /// Gets the DisturbedStepsList which contains all GRAPH ids of all disturbed steps.
        /// </summary>
        public List<int> DisturbedStepsList => m_DisturbedStepsList;
    }
}
