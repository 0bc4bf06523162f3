using System;
using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.OnlineTreeService;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.UI
{
    /// <summary>
    /// Uses existing OnlineStateChangeProvider and maps IOnlineStateChangedObserver.TargetDetailedOnlineState enum values
    /// to supported enum SafetyPnvStates values.
    /// </summary>
    internal class HfCapableOnlineStateChangeProvider : IHfCapableOnlineStateChangeProvider
    {
        private readonly IOnlineStateChangedProvider m_OnlineStateChangedProvider;
        private readonly IHSystemInformation m_HSystemInfo;
        /// <summary>
        /// Creates a new instance of <see cref="HfCapableOnlineStateChangeProvider"/>.
        /// </summary>
        /// <param name="onlineStateChangedProvider">Provider used to query current online state of the target device.</param>
        /// <param name="hSystemInfo"><see cref="IHSystemInformation"/></param>
        public HfCapableOnlineStateChangeProvider(IOnlineStateChangedProvider onlineStateChangedProvider, IHSystemInformation hSystemInfo)
        {
            m_OnlineStateChangedProvider = onlineStateChangedProvider ?? throw new ArgumentNullException(nameof(onlineStateChangedProvider));
            m_HSystemInfo = hSystemInfo ?? throw new ArgumentNullException(nameof(hSystemInfo));
        }

        /// <summary>
        /// Reports the first target that is establishing, reconnecting or online; if none is, the
        /// result is offline.
        /// </summary>
        public SafetyPnvStates GetSafetyPnvOnlineState(IProgrammableDevice fCpu)
        {
            return MapCurrentOnlineStateToSafetyPnvStates(fCpu);
        }

        /// <summary>
        /// Get list of PLC Targets (one object for S7-1200F / un H system, two objects for H-system)
        /// </summary>
        /// <param name="fCpu">F-Cpu.</param>
        /// <returns>List of PLC Targets.</returns>
        public IList<ICoreObject> GetOfflineTargets(IProgrammableDevice fCpu)
        {
            var encapsulatedCoreObject = fCpu.ExtractEncapsulatedCoreObject();
            var offlineTargets = new List<ICoreObject>();

            // An H system yields both PLCs, PLC1 first; any other device yields just its own core
            // object.
            if (m_HSystemInfo.IsHSystem(encapsulatedCoreObject))
            {
                offlineTargets.Add(m_HSystemInfo.GetPLC1(encapsulatedCoreObject));
                offlineTargets.Add(m_HSystemInfo.GetPLC2(encapsulatedCoreObject));
            }
            else
            {
                offlineTargets.Add(encapsulatedCoreObject);
            }

            return offlineTargets;
        }

        /// <summary>
        /// Get current onlinestate of target and maps it to SafetyPnvStates.
        /// </summary>
        /// <param name="fCpu">The fail safe cpu corresponding to target.</param>
        /// <returns>Mapped SafetyPnvStates.</returns>
        private SafetyPnvStates MapCurrentOnlineStateToSafetyPnvStates(IProgrammableDevice fCpu)
        {
            var plcTargets = GetOfflineTargets(fCpu);
            // Target order matters: with two PLCs, the first one in a going-online or online state
            // decides the result.
            foreach (var plcTarget in plcTargets)
            {
                TargetDetailedOnlineState targetDetailedOnlineState = m_OnlineStateChangedProvider.GetTargetDetailedOnlineState(plcTarget);

                switch (targetDetailedOnlineState)
                {
                    case TargetDetailedOnlineState.Establishing:
                    case TargetDetailedOnlineState.ReConnecting:
                        return SafetyPnvStates.PnvGoingOnline;

                    case TargetDetailedOnlineState.Online:
                        return SafetyPnvStates.PnvOnline;
                }
            }

            return SafetyPnvStates.PnvOffline;
        }
    }
}
