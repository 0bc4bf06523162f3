using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;

namespace Siemens.Welrator.Safety.Interface.Common.SafetyClient
{
    /// <summary>
    /// Combines the safety client roles; here onlyExternalClients limits a query to external
    /// clients.
    /// </summary>
    public interface ISafetyClientService : ISafetyClient, ISafetyCpuClassifier, ISafetyCpuBlockRange, ISafetyLocationNavigatorClient
    {
        /// <summary>
        /// Returns true if a other safety client than the internal rtgc is in the domain.
        /// Example: a internal safety client and a external safety client (Sinumerik) is in the domain.
        /// </summary>
        bool ExternalSafetyClientExists(ICoreObject cpu);

        /// <summary>
        /// Marked as used implicitly, so these members can look unreferenced while they are still
        /// in use.
        /// </summary>
        [UsedImplicitly]
        void RegisterClient(ISafetyClient safetyClient);

        [UsedImplicitly]
        bool IsInDomain(ICoreObject controllerTarget, bool onlyExternalClients);

        [UsedImplicitly]
        bool IsFModeNeeded(ICoreObject controllerTarget, bool onlyExternalClients);

        /// <summary>
        /// Asks only the internal safety client.
        /// </summary>
        [UsedImplicitly]
        bool IsFModeNeededInInternalSafetyClient(ICoreObject controllerTarget);

        [UsedImplicitly]
        bool ShouldCreateInitialRtg(ICoreObject controllerTarget, bool onlyExternalClients);

        /// <summary>
        /// Gives the block range of the given type for the controller.
        /// </summary>
        [UsedImplicitly]
        BlockRange GetBlockRange(ICoreObject controllerTarget, RangeType type, bool onlyExternalClients);

        [UsedImplicitly]
        bool IsOpennessDownloadAllowed(ICoreObject controllerTarget, bool onlyExternalClients);
    }
}
