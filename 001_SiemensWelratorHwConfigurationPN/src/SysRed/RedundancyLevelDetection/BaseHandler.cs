using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.RedundancyLevelDetection
{
    /// <summary>
    /// Base of the chain of redundancy level handlers; passes the request on to the next handler.
    /// </summary>
    internal class BaseHandler : IRedundancyLevelHandler
    {
        private IRedundancyLevelHandler m_NextHandler;

        /// <summary>
        /// Sets the next handler of the chain.
        /// </summary>
        /// <param name="handler">The next handler.</param>
        /// <returns>The given handler.</returns>
        public IRedundancyLevelHandler SetNext(IRedundancyLevelHandler handler)
        {
            // Returning the given handler lets calls chain: a.SetNext(b).SetNext(c) links a to b
            // and b to c.
            m_NextHandler = handler;
            return handler;
        }

        /// <summary>
        /// Detects the redundancy level by asking the next handler.
        /// </summary>
        /// <param name="redundancyLevelDetectionRole">The detection role. Must not be null.</param>
        /// <returns>The detected redundancy level.</returns>
        public virtual RedundancyLevel DetectRedundancyLevel(IRedundancyLevelDetectionRole redundancyLevelDetectionRole)
        {
            if (redundancyLevelDetectionRole == null)
            {
                throw new ArgumentNullException(nameof(redundancyLevelDetectionRole));
            }

            // The end of the chain, or a handler without a successor, yields None.
            return m_NextHandler?.DetectRedundancyLevel(redundancyLevelDetectionRole) ?? RedundancyLevel.None;
        }
    }
}
