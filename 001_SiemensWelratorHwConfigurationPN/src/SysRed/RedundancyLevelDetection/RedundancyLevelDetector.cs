using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.RedundancyLevelDetection
{
    /// <summary>
    /// Detects the redundancy level using a chain of handlers.
    /// </summary>
    internal class RedundancyLevelDetector
    {
        private readonly IRedundancyLevelHandler m_Handler;
        private readonly IRedundancyLevelDetectionRole m_RedundancyLevelDetectionRole;

        /// <summary>
        /// Initializes a new instance of the <see cref="RedundancyLevelDetector"/> class.
        /// </summary>
        /// <param name="redundancyLevelDetectionRole">The detection role. Must not be null.</param>
        public RedundancyLevelDetector(IRedundancyLevelDetectionRole redundancyLevelDetectionRole)
        {
            m_RedundancyLevelDetectionRole = redundancyLevelDetectionRole ?? throw new ArgumentNullException(nameof(redundancyLevelDetectionRole));
            m_Handler = new RedundantIMHandler();
            // The order matters: R1 is tried first, then S2 or switched S1, then S1. The first
            // handler that decides ends the chain, and None results if no handler decides.
            m_Handler.SetNext(new RedundantARHandler()).SetNext(new SingleARHandler());
        }

        /// <summary>
        /// Detects the redundancy level.
        /// </summary>
        /// <returns>The detected redundancy level.</returns>
        public RedundancyLevel Detect()
        {
            return m_Handler.DetectRedundancyLevel(m_RedundancyLevelDetectionRole);
        }
    }
}
