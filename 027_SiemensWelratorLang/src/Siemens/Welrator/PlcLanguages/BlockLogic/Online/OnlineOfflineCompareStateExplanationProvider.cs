using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    /// <summary>
    /// Explains the offline/online compare state of an offline target: why it differs from its online counterpart
    /// (e.g. a different or incompatible ES version), as the target's offline/online status details give it.
    /// </summary>
    internal class OnlineOfflineCompareStateExplanationProvider
    {
        private readonly ICoreObject m_OfflineTarget;

        public OnlineOfflineCompareStateExplanationProvider(ICoreObject offlineTarget, ICompatibilityVersionProviderCache compatibilityVersionProviderCache)
        {
            m_OfflineTarget = offlineTarget ?? throw new ArgumentNullException(nameof(offlineTarget));
        }

        /// <summary>The explanation of the target's valid compare state; None where the state is not (yet) known.</summary>
        public CompareStateExplanation GetStateExplanation()
        {
            return CompareStateExplanationOf(m_OfflineTarget);
        }

        internal static CompareStateExplanation CompareStateExplanationOf(ICoreObject target)
        {
            IOfflineOnlineStatus status = OfflineOnlineCompare.GetComparer(target);
            if (status == null || !status.StateValid || status.StatusDetails == null)
            {
                return CompareStateExplanation.None;
            }
            return status.StatusDetails.StateExplanation;
        }
    }
}
