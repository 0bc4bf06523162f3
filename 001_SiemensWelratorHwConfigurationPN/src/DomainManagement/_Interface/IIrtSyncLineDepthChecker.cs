using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement._Interface
{
    /// <summary>
    /// Checks if the line depth condition is violated.
    /// </summary>
    interface IIrtSyncLineDepthChecker
    {
        /// <summary>
        /// Check if the line depth exceeds the limit.
        /// </summary>
        /// <param name="interfaceSubmodule">Interface submodule.</param>
        /// <param name="syncParticipants">Number of sync participants.</param>
        bool IrtSyncLineDepthExceedsTheLimit(ICoreObject interfaceSubmodule, IEnumerable< ICoreObject> syncParticipants);
    }
}
