using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    /// <summary>
    /// Explains the compare state of an online target (or card reader slot), which has no offline partner of its own:
    /// the explanation its offline/online status details give.
    /// </summary>
    internal class OnlineDefaultCompareStateExplanationProvider
    {
        private readonly ICoreObject m_OnlineTarget;

        public OnlineDefaultCompareStateExplanationProvider(ICoreObject onlineTarget, ICompatibilityVersionProviderCache compatibilityVersionProviderCache)
        {
            m_OnlineTarget = onlineTarget ?? throw new ArgumentNullException(nameof(onlineTarget));
        }

        /// <summary>The explanation of the target's valid compare state; None where the state is not (yet) known.</summary>
        public CompareStateExplanation GetStateExplanation()
        {
            return OnlineOfflineCompareStateExplanationProvider.CompareStateExplanationOf(m_OnlineTarget);
        }
    }
}
