/*
 * Relays online-state changes from the platform's DomainServices online service to subscribers,
 * reporting each change against a controller target. The custom event accessors keep a
 * subscription on the platform event only while at least one local handler is registered. The
 * first add attaches OnExternalOnlineStateChanged, and the removal that empties the handler list
 * detaches it. Incoming events are filtered to H-system connect and disconnect transitions, mapped
 * to this layer's transitions and raised through FireOnlineStateChanged.
 */
namespace Siemens.Welrator.Lang.Online.Adapters
{
    using System;
    using Siemens.Automation.DomainModel;
    using Siemens.Automation.DomainServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.Online.DomainModel;
    using Siemens.Welrator.Lang.Online.RequiredServices;

    internal class PEBasedOnlineStateService : IOnlineTargetOnlineStateService
    {
        private readonly Siemens.Automation.DomainServices.IOnlineService m_onlineService;
        private readonly ISwControllerTargetFactory m_targetFactory;
        private TargetOnlineStateChangedHandler m_onlineStateChangedHandler;

        public event TargetOnlineStateChangedHandler OnlineStateChanged
        {
            add
            {
                // The emptiness check has to come before the combine. After the combine the
                // handler is no longer null, so the first subscriber could not be told apart and
                // the platform event would never be attached.
                bool noOfflineChangeHandlerRegisteredYet = m_onlineStateChangedHandler == null;

                m_onlineStateChangedHandler += value;

                if (noOfflineChangeHandlerRegisteredYet)
                {
                    m_onlineService.OnlineStateChanged += OnExternalOnlineStateChanged;
                }
            }
            remove
            {
                m_onlineStateChangedHandler -= value;

                if (m_onlineStateChangedHandler == null)
                {
                    m_onlineService.OnlineStateChanged -= OnExternalOnlineStateChanged;
                }
            }
        }

        public PEBasedOnlineStateService(Siemens.Automation.DomainServices.IOnlineService onlineService, ISwControllerTargetFactory targetFactory)
        {
            if (onlineService == null) throw new ArgumentNullException(nameof(onlineService));
            if (targetFactory == null) throw new ArgumentNullException(nameof(targetFactory));

            m_onlineService = onlineService;
            m_targetFactory = targetFactory;
        }

        private void OnExternalOnlineStateChanged(object sender, OnlineStateChangedEventArgs e)
        {
            // Only the two H-system transitions are handled, and any other transition is ignored.
            // On connect the current state decides: Ambiguous maps to OnlineStatusActivated,
            // Online maps to OnlineActive, and any other state raises nothing.
            if (e.StateTransition == Siemens.Automation.DomainServices.OnlineStateTransition.HSystemConnected)
            {
                TargetOnlineState currentState = m_onlineService.GetOnlineState(e.OnlineTarget);

                if (currentState == TargetOnlineState.Ambiguous)
                {
                    FireOnlineStateChanged(e.OnlineTarget, OnlineStateTransition.OnlineStatusActivated);
                }
                else if (currentState == TargetOnlineState.Online)
                {
                    FireOnlineStateChanged(e.OnlineTarget, OnlineStateTransition.OnlineActive);
                }
            }
            else if (e.StateTransition == Siemens.Automation.DomainServices.OnlineStateTransition.HSystemDisconnected)
            {
                FireOnlineStateChanged(e.OnlineTarget, OnlineStateTransition.OnlineStatusActivated);
            }
        }

        private void FireOnlineStateChanged(ICoreObject targetCoreObj, OnlineStateTransition transition)
        {
            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot turn the invoke into a call on null. Events whose core object the
            // factory cannot wrap as an online target are dropped.
            TargetOnlineStateChangedHandler onlineStateChanged = m_onlineStateChangedHandler;
            if (onlineStateChanged != null
                && m_targetFactory.TryCreateOnlineTarget(targetCoreObj, out ISwControllerTarget target))
            {
                onlineStateChanged(target, transition);
            }
        }
    }
}
