using System;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Online.Adapters
{
    /// <summary>
    /// Navigates from Online/Offline ControllerTarget to SW-Target and vice versa
    /// </summary>
    internal class SplOfflineOnlineControllerTargetMapper : ISplOfflineOnlineControllerTargetMapper
    {
        #region Fields
        readonly IOnlineService m_OnlineService;
        readonly ISWTargetResolver m_SwTargetResolver;
        readonly IHSystemInformation m_HSystemInformation;
        #endregion

        #region Public methods
        /// <summary>Initializes a new instance of the <see cref="SplOfflineOnlineControllerTargetMapper"/> class.</summary>
        /// <param name="onlineService">The online service.</param>
        /// <param name="swTargetResolver">The sw target resolver.</param>
        /// <param name="hSystemInformation">The h system information.</param>
        /// <exception cref="ArgumentNullException">
        /// onlineService
        /// or
        /// swTargetResolver
        /// or
        /// hSystemInformation
        /// </exception>
        public SplOfflineOnlineControllerTargetMapper(IOnlineService onlineService, ISWTargetResolver swTargetResolver, IHSystemInformation hSystemInformation)
        {
            if (onlineService == null)
                throw new ArgumentNullException(nameof(onlineService));

            if (swTargetResolver == null)
                throw new ArgumentNullException(nameof(swTargetResolver));

            if (hSystemInformation == null)
                throw new ArgumentNullException(nameof(hSystemInformation));

            m_OnlineService = onlineService;
            m_SwTargetResolver = swTargetResolver;
            m_HSystemInformation = hSystemInformation;
        }

        /// <summary>
        /// Check wheter the given target is online or not
        /// If it is a h-system the online-state for the two cpu's are used to determine online-state of the whole system
        /// </summary>
        /// <param name="possibleHSystemTarget">The possible h system target.</param>
        /// <returns>TargetOnlineState</returns>
        TargetOnlineState ISplOfflineOnlineControllerTargetMapper.GetOnlineState(ICoreObject possibleHSystemTarget)
        {
            // Only a non-null H-system is examined per unit; any other target, including null,
            // goes straight to the online service unchanged.
            if (possibleHSystemTarget != null && m_HSystemInformation.IsHSystem(possibleHSystemTarget))
            {
                // Starts as offline-not-reachable so that a missing first unit does not stop the
                // second unit from being checked.
                TargetOnlineState state = TargetOnlineState.OfflineNotReachable;
                ICoreObject plc1 = m_HSystemInformation.GetPLC1(possibleHSystemTarget);

                if (plc1 != null)
                {
                    state = m_OnlineService.GetOnlineState(plc1);
                }

                // The first unit wins only when it is connected; any other state of it is
                // overwritten by the second unit's state below.
                if (state == TargetOnlineState.OnlineConnected)
                    return state;

                ICoreObject plc2 = m_HSystemInformation.GetPLC2(possibleHSystemTarget);
                if (plc2 != null)
                {
                    state = m_OnlineService.GetOnlineState(plc2);
                }

                // When neither unit is connected, the per-unit states are thrown away and the
                // state of the H-system object itself is returned.
                if (state == TargetOnlineState.OnlineConnected)
                    return state;
            }

            return m_OnlineService.GetOnlineState(possibleHSystemTarget);
        }

        /// <summary>
        /// Navigates the given Controller target to corresponding sw controller target.
        /// </summary>
        /// <param name="offlineControllerTarget">The offline controller target.</param>
        /// <returns>ICoreObject</returns>
        /// <exception cref="System.ArgumentNullException">offlineControllerTarget</exception>
        /// <exception cref="System.ArgumentException">
        /// </exception>
        ICoreObject ISplOfflineOnlineControllerTargetMapper.NavigateToOfflineSwControllerTarget(ICoreObject offlineControllerTarget)
        {
            if (offlineControllerTarget == null)
                throw new ArgumentNullException(nameof(offlineControllerTarget));

            // Only offline controller targets are accepted; the message names the runtime CLR
            // type, not the object-frame type that was tested.
            if (!offlineControllerTarget.IsTypeOf(ControllerTargetData.FullName))
                throw new ArgumentException(
                    "Wrong type. Parameter has: " + offlineControllerTarget.GetType().FullName + " but expected is " + ControllerTargetData.FullName
                    );

            return m_SwTargetResolver.GetSWTarget(offlineControllerTarget);
        }

        /// <summary>
        /// Navigates the given online controller target to the online (and only the online) corresponding SW controller target.
        /// </summary>
        /// <param name="onlineControllerTarget">The online controller target.</param>
        /// <returns>The connected plc of a h-system, otherwise the given online controller target.</returns>
        ICoreObject ISplOfflineOnlineControllerTargetMapper.NavigateToOnlineSwControllerTarget(ICoreObject onlineControllerTarget)
        {
            if (onlineControllerTarget == null)
                throw new ArgumentNullException(nameof(onlineControllerTarget));

            // The object must be both a controller target and an online object, so an offline
            // controller target is rejected here.
            if (!onlineControllerTarget.IsTypeOf(ControllerTargetData.FullName) ||
                !onlineControllerTarget.IsTypeOf(OnlineObjectData.FullName))
            {
                throw new ArgumentException(
                    "Wrong type. Parameter has: " + onlineControllerTarget.GetType().FullName +
                    " but expected is " + ControllerTargetData.FullName + " and " + OnlineObjectData.FullName + "."
                    );
            }

            // For an H-system the connected unit is returned, the first unit taking precedence
            // when both are connected.
            if (m_HSystemInformation.IsHSystem(onlineControllerTarget))
            {
                ICoreObject plc1 = m_HSystemInformation.GetPLC1(onlineControllerTarget);
                if (plc1 != null && m_OnlineService.GetOnlineState(plc1) == TargetOnlineState.OnlineConnected)
                    return plc1;

                ICoreObject plc2 = m_HSystemInformation.GetPLC2(onlineControllerTarget);
                if (plc2 != null && m_OnlineService.GetOnlineState(plc2) == TargetOnlineState.OnlineConnected)
                    return plc2;
            }
            // Non-H-systems, and H-systems with no connected unit, come back as the object that
            // was passed in.
            return onlineControllerTarget;
        }
        #endregion
    }
}
