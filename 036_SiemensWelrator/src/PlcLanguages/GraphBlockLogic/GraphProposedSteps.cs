using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
    /// <summary>
    /// GraphProposedSteps contains a list which represents all activatable steps.
    /// </summary>
    public class GraphProposedSteps : GraphStatusData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GraphProposedSteps"/> class.
        /// </summary>
        public GraphProposedSteps()
        {
        }

        /// <summary>
        /// Gets the ProposedStepsList which contains all reference ids of all activatable steps.
        /// </summary>
        public List<int> ProposedStepsList { get; } = new List<int>();
    }
}
