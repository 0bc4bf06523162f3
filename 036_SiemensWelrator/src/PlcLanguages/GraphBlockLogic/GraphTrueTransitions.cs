using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
    /// <summary>
    /// GraphTrueTransitions contains a list which represents all transitions with true values.
    /// </summary>
    public class GraphTrueTransitions : GraphStatusData
    {
        /// <summary>
        /// List which contains all reference ids of all transitions with true values.
        /// </summary>
        private List<int> m_TrueTransitionsList = new List<int>();

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphTrueTransitions"/> class.
        /// </summary>
        public GraphTrueTransitions()
        {
        }

        /// <summary>
        /// Gets the TrueTransitionsList which contains all reference ids of all transitions with true values.
        /// </summary>
        public List<int> TrueTransitionsList => m_TrueTransitionsList;
    }
}
