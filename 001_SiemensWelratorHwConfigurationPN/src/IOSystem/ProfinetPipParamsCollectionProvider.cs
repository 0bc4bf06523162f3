using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.Isochron;
using Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IOSystem
{
    /// <summary>
    /// This class is responsible to provide the collection of subnet and its
    /// corresponding ProfinetPipParams instance.
    /// </summary>
    internal class ProfinetPipParamsCollectionProvider
    {
        #region Fields
        /// <summary>
        /// Keyed by subnet. It may be null, which yields an empty result.
        /// </summary>
        private IDictionary<string, ParamObjectRefreshSlcInput> m_FrameLengthCollection;
        #endregion  // Fields

        /// <summary>
        /// Initializes a new instance of the <see cref="ProfinetPipParamsCollectionProvider"/> class.
        /// </summary>
        /// <param name="frameLengthCollection">The frame length collection.</param>
        public ProfinetPipParamsCollectionProvider(IDictionary<string, ParamObjectRefreshSlcInput> frameLengthCollection)
        {
            m_FrameLengthCollection = frameLengthCollection;
        }

        /// <summary>
        /// Gets the pip params collection. This is a collection mapping from subnet id to its ProfinetPipParams instance.
        /// The key part of this collection signifies the IO-System, its value part is a ProfinetPipParams object
        /// which initially signifies the PIP Array (ACF) information of this subnet and additionally masterIdentifier
        /// equals to the IO-System number 
        /// </summary>
        /// <returns>Collection of IPipParams</returns>
        public IDictionary<string, IPipParams> GetPipParamsCollection()
        {
            // A new dictionary is built on each call, so callers may change it without affecting
            // this provider or later calls.
            IDictionary<string, IPipParams> result = new Dictionary<string, IPipParams>();

            if (m_FrameLengthCollection != null)
            {
                foreach (KeyValuePair<string, ParamObjectRefreshSlcInput> param in m_FrameLengthCollection)
                {
                    // Keys are taken over unchanged and come from a dictionary, so Add sees each
                    // key once. One parameters object is built per subnet from its frame length
                    // input.
                    result.Add(param.Key, new ProfinetPipParamsBuilder(param.Value).Build());
                }

                return result;
            }

            return result;
        }
    }
}
