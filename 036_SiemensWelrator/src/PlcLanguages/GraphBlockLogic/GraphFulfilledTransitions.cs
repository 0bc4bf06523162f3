using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
    /// <summary>
    /// GraphFulfilledTransitions contains a list which represents all fulfilled transitions.
    /// </summary>
    public class GraphFulfilledTransitions : GraphStatusData
    {
        /// <summary>
        /// List which contains all reference ids of all fulfilled transitions.
        /// </summary>
        private List<int> m_FulfilledTransitionsList = new List<int>();

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphFulfilledTransitions"/> class.
        /// </summary>
        public GraphFulfilledTransitions()
        {
        }

        /// <summary>
        /// Gets the FulfilledTransitionsList which contains all reference ids of all fulfilled transitions.
        /// </summary>
        public List<int> FulfilledTransitionsList => m_FulfilledTransitionsList;
    }
}
