/*
 * Wraps an online-state observer and, before forwarding each update, replaces every H-system
 * controller target in the list with that system's first PLC. Other targets are forwarded as they
 * are.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.DomainServices.OnlineTreeService;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;

namespace Siemens.Welrator.Lang.Online.Adapters
{
    internal class SplOnlineStateChangedObserver : IOnlineStateChangedObserver
    {
        private readonly IOnlineStateChangedObserver m_OnlineStateChangedObserver;
        private readonly IHSystemInformation m_HSystemInformation;

        public SplOnlineStateChangedObserver(IOnlineStateChangedObserver changedObserver, IHSystemInformation hSystemInformation)
        {
            if (changedObserver == null)
                throw new ArgumentNullException(nameof(changedObserver));

            if (hSystemInformation == null)
                throw new ArgumentNullException(nameof(hSystemInformation));

            m_OnlineStateChangedObserver = changedObserver;
            m_HSystemInformation = hSystemInformation;
        }

        void IOnlineStateChangedObserver.OnlineStateUpdate(IList<ICoreObject> targetList)
        {
            // A null list is forwarded as null. A rejected item throws while the list is being
            // built, so the wrapped observer gets no update for that call.
            List<ICoreObject> convertedTargetList = targetList?.Select(NavigateToSwTargetIfNeeded).ToList();
            m_OnlineStateChangedObserver.OnlineStateUpdate(convertedTargetList);
        }

        ICoreObject NavigateToSwTargetIfNeeded(ICoreObject target)
        {
            // Null items and objects of type OnlineControllerTargetData are both rejected with
            // ArgumentException.
            if (target == null || target.IsTypeOf(OnlineControllerTargetData.FullName))
            {
                throw new ArgumentException("given target is null or from not allowed type " + OnlineControllerTargetData.FullName);
            }

            // Non-controller targets and controller targets outside an H-system pass through
            // unchanged; only H-system controller targets are replaced.
            if (!target.IsTypeOf(ControllerTargetData.FullName) || !m_HSystemInformation.IsHSystem(target))
                return target;

            // For online-state observers only the state of the first plc of a h-system is relevant
            return m_HSystemInformation.GetPLC1(target);
        }
    }
}
