using Siemens.Welrator.SystemDiagnosis.GraphDescription;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;

namespace Siemens.Welrator.Rse.Logic.Services
{
    /// <summary>
    /// Container for the entry point class NodeParameters
    /// </summary>
    internal class RSENodeParameters : IRSENodeParameters
    {

        #region PrivateMembers
        /// <summary>
        /// Holds the core NodeParameters object; it may be null.
        /// </summary>
        private NodeParameters m_NodeParameters;

        #endregion

        #region PublicMethods
        /// <summary>
        /// creates wrapper object for NodeParameters
        /// </summary>
        ///<param name="nodeParameters">NodeParameters = core data </param>
        public RSENodeParameters(NodeParameters nodeParameters)
        {
            // A null argument is accepted; ObjectId then returns null.
            m_NodeParameters = nodeParameters;
        }
        #endregion



        #region Public Properties

        /// <summary>
        /// Gets the object id of the node parameters
        /// </summary>
        public string ObjectId
        {
            get
            {
                string retVal;
                if (m_NodeParameters != null)
                {
                    retVal = m_NodeParameters.ObjectId;
                }
                else
                {
                    // Returns null here so that callers can tell that no parameters are present.
                    retVal = null;
                }

                return retVal;
            }
        }
        #endregion

    }
}
