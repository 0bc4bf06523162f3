/*
 * Acts as one safety client that forwards each question about a controller to the registered
 * safety client that claims that controller. Each public query chooses a selector lookup: external
 * clients only, additional clients only, or all clients. It hands that lookup to a private helper,
 * which finds the claiming client and asks it the same question. When no client claims the
 * controller, the boolean queries return false, the block range is empty, and no location
 * navigator is returned. The selector is created on first use from the factory that OnPostAttach
 * registers.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.SafetyClient;

namespace Siemens.Welrator.Safety.Tia.SafetyClientService
{
    internal class SafetyClientService : AbstractDlc, Interface.Common.SafetyClient.ISafetyClientService, ISafetyClient,
        ISafetyCpuClassifier, ISafetyCpuBlockRange, ISafetyLocationNavigatorClient
    {
        /// <summary>
        /// Has the same signature as the selector's TryGet...WhichIsInDomain methods, so each
        /// private helper can take any of the three lookups as a method group.
        /// </summary>
        private delegate bool SafetyClientWhichIsInDomain(
            ICoreObject cpu,
            out ISafetyClient safetyClient);

        private ISafetyClientSelector<ISafetyClient> m_SafetyClientSelector;

        /// <summary>
        /// Created and cached on first access, so the whole service shares one selector and clients
        /// added through RegisterClient are seen by every later query.
        /// </summary>
        private ISafetyClientSelector<ISafetyClient> SafetyClientSelector
        {
            get
            {
                return m_SafetyClientSelector ?? (m_SafetyClientSelector =
                    Resolve<ISafetyClientServiceFactory>().CreateSafetyClientSelector());
            }
        }

        private SafetyClientService()
        {
        }

        public bool ExternalSafetyClientExists(ICoreObject cpu)
        {
            return SafetyClientSelector.TryGetExternalSafetyClientWhichIsInDomain(cpu,
                out var _);
        }

        /// <summary>
        /// When onlyExternalClients is false, this uses the all-clients lookup, in which an
        /// external client that claims the controller is preferred over an additional one.
        /// </summary>
        public bool IsFModeNeeded(ICoreObject controllerTarget, bool onlyExternalClients)
        {
            if (onlyExternalClients)
            {
                return IsFModeNeeded(controllerTarget,
                    SafetyClientSelector.TryGetExternalSafetyClientWhichIsInDomain);
            }

            return IsFModeNeeded(controllerTarget);
        }

        /// <summary>
        /// Consults only additional clients, which include the internal client the factory
        /// registers when it builds the selector.
        /// </summary>
        public bool IsFModeNeededInInternalSafetyClient(ICoreObject controllerTarget)
        {
            return IsFModeNeeded(controllerTarget,
                SafetyClientSelector.TryGetAdditionalSafetyClientWhichIsInDomain);
        }

        public bool IsFModeNeeded(ICoreObject controllerTarget)
        {
            return IsFModeNeeded(controllerTarget, SafetyClientSelector.TryGetSafetyClientWhichIsInDomain);
        }

        public bool IsInDomain(ICoreObject controllerTarget,
            bool onlyExternalClients)
        {
            if (onlyExternalClients)
            {
                return IsInDomain(controllerTarget, SafetyClientSelector.TryGetExternalSafetyClientWhichIsInDomain);
            }

            return IsInDomain(controllerTarget);
        }

        public bool IsInDomain(ICoreObject controllerTarget)
        {
            return IsInDomain(controllerTarget, SafetyClientSelector.TryGetSafetyClientWhichIsInDomain);
        }

        public bool ShouldCreateInitialRtg(ICoreObject controllerTarget, bool onlyExternalClients)
        {
            if (onlyExternalClients)
            {
                return ShouldCreateInitialRtg(controllerTarget,
                    SafetyClientSelector.TryGetExternalSafetyClientWhichIsInDomain);
            }

            return ShouldCreateInitialRtg(controllerTarget);
        }

        public bool ShouldCreateInitialRtg(ICoreObject controllerTarget)
        {
            return ShouldCreateInitialRtg(controllerTarget, SafetyClientSelector.TryGetSafetyClientWhichIsInDomain);
        }

        public BlockRange GetBlockRange(ICoreObject controllerTarget, RangeType type, bool onlyExternalClients)
        {
            if (onlyExternalClients)
            {
                return GetBlockRange(controllerTarget, type,
                    SafetyClientSelector.TryGetExternalSafetyClientWhichIsInDomain);
            }

            return GetBlockRange(controllerTarget, type);
        }

        public BlockRange GetBlockRange(ICoreObject controllerTarget, RangeType type)
        {
            return GetBlockRange(controllerTarget, type, SafetyClientSelector.TryGetSafetyClientWhichIsInDomain);
        }

        /// <summary>
        /// Adds to the additional set of the shared selector, which also creates that selector if
        /// it does not exist yet.
        /// </summary>
        public void RegisterClient(ISafetyClient client)
        {
            SafetyClientSelector.RegisterAdditional(client);
        }

        public bool IsOpennessDownloadAllowed(ICoreObject controllerTarget)
        {
            return IsOpennessDownloadOnCardAllowed(controllerTarget,
                SafetyClientSelector.TryGetSafetyClientWhichIsInDomain);
        }

        /// <summary>
        /// Passing false gives the same all-clients lookup as the overload without the flag.
        /// </summary>
        public bool IsOpennessDownloadAllowed(ICoreObject controllerTarget, bool onlyExternalClients)
        {
            if (onlyExternalClients)
            {
                return IsOpennessDownloadOnCardAllowed(controllerTarget,
                    SafetyClientSelector.TryGetExternalSafetyClientWhichIsInDomain);
            }

            return IsOpennessDownloadOnCardAllowed(controllerTarget,
                SafetyClientSelector.TryGetSafetyClientWhichIsInDomain);
        }

        public ILocationNavigator GetLocationNavigatorForModule(ICoreObject controllerTarget, ICoreObject module, string feedbackMessageId)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException(nameof(controllerTarget));
            }

            if (module == null)
            {
                throw new ArgumentNullException(nameof(module));
            }

            // Only external clients are asked here, whatever has been registered as additional.
            if (SafetyClientSelector.TryGetExternalSafetyClientWhichIsInDomain(controllerTarget, out var safetyClient))
            {
                return safetyClient.GetLocationNavigatorForModule(controllerTarget, module, feedbackMessageId);
            }

            return null;
        }

        /// <summary>
        /// Makes the factory resolvable before the SafetyClientSelector property first asks for it.
        /// </summary>
        protected override void OnPostAttach()
        {
            Register<ISafetyClientServiceFactory, SafetyClientServiceFactory>();
        }

        /// <summary>
        /// The &amp;&amp; short-circuits, so the client is asked only when the lookup found one and
        /// its null out value is never used.
        /// </summary>
        private bool IsFModeNeeded(ICoreObject controllerTarget, SafetyClientWhichIsInDomain getSafetyClient)
        {
            return getSafetyClient(controllerTarget, out var safetyClient)
                   && safetyClient.IsFModeNeeded(controllerTarget);
        }

        /// <summary>
        /// The selector already chose this client because its IsInDomain returned true, so this
        /// call repeats that check on the same client.
        /// </summary>
        private bool IsInDomain(ICoreObject controllerTarget, SafetyClientWhichIsInDomain getSafetyClient)
        {
            return getSafetyClient(controllerTarget, out var safetyClient)
                   && safetyClient.IsInDomain(controllerTarget);
        }

        private bool ShouldCreateInitialRtg(ICoreObject controllerTarget,
            SafetyClientWhichIsInDomain getSafetyClient)
        {
            return getSafetyClient(controllerTarget, out var safetyClient)
                   && safetyClient.ShouldCreateInitialRtg(controllerTarget);
        }

        private BlockRange GetBlockRange(ICoreObject controllerTarget, RangeType type,
            SafetyClientWhichIsInDomain getSafetyClient)
        {
            if (getSafetyClient(controllerTarget, out var safetyClient))
            {
                return safetyClient.GetBlockRange(controllerTarget, type);
            }

            // A range with both bounds zero stands for no claiming client, and a caller cannot
            // tell it apart from a client that returns the same range.
            return new BlockRange(0, 0);
        }

        private bool IsOpennessDownloadOnCardAllowed(ICoreObject controllerTarget,
            SafetyClientWhichIsInDomain getSafetyClient)
        {
            return getSafetyClient(controllerTarget, out var safetyClient)
                   && safetyClient.IsOpennessDownloadAllowed(controllerTarget);
        }
    }
}
