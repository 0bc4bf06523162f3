using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
    /// <summary>
    /// GraphActiveSteps contains a list which represents all active steps.
    /// </summary>
    public class GraphActiveSteps : GraphStatusData
    {
        /// <summary>
        /// List which contains all reference ids of all active steps.
        /// </summary>
        private List<int> m_ActiveStepsList = new List<int>();

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphActiveSteps"/> class.
        /// </summary>
        public GraphActiveSteps()
        {
        }

        /// <summary>
        /// Gets the ActiveStepsList which contains all reference ids of all active steps.
        /// </summary>
        public List<int> ActiveStepsList => m_ActiveStepsList;
    }
}
