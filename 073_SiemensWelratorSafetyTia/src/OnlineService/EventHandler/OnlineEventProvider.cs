/*
 * Acts as a lifecycle-attached component that bridges the online service's state-change event to
 * two business-logic handlers, one general and one for multi-ES changes. OnPostAttach registers
 * the service provider and handler factory, subscribes to OnlineStateChanged and creates both
 * handlers from the factory. Each incoming event is reduced once to an OnlineState and offered to
 * each handler that reports itself responsible. The public subscribe and unsubscribe methods only
 * forward to one of the two handlers, so they depend on OnPostAttach having run first. OnPreDetach
 * removes the event subscription before disposing both handlers.
 */
using System;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using ISafetyOnlineServiceProvider = global::Siemens.Welrator.Safety.Online.FOM.Package.ISafetyOnlineServiceProvider;

namespace Siemens.Welrator.Safety.Tia.OnlineService.EventHandler
{
    internal class OnlineEventProvider : AbstractDlc, IOnlineEventProvider
    {
        /// <summary>
        /// Both handler fields stay null until OnPostAttach creates them, and OnPreDetach disposes
        /// them.
        /// </summary>
        private IOnlineEventProviderBL m_OnlineEventProviderBl;
        private IMultiEsChangedEventBl m_MultiEsChangedEventBl;


        /// <summary>
        /// Resolved anew on every access, and it works only after OnPostAttach has registered
        /// ISafetyOnlineServiceProvider.
        /// </summary>
        private IHFCapableOnlineService HfCapableOnlineService =>
            (IHFCapableOnlineService) Resolve<ISafetyOnlineServiceProvider>()
                .GetService(typeof(IHFCapableOnlineService));

        private OnlineEventProvider()
        {
        }

        protected override void OnPostAttach()
        {
            // Must come before the first use of HfCapableOnlineService below, because that
            // property resolves this registration.
            Register<ISafetyOnlineServiceProvider>(Dlcs.SafetyOnlineServiceProvider);


            // The factory is registered here so the Resolve calls that create the two handlers can
            // find it.
            Register<IOnlineEventProviderFactory, OnlineEventProviderFactory>();


            // This subscription is paired with the removal in OnPreDetach, which keeps the same
            // handler delegate.
            HfCapableOnlineService.OnlineStateChanged += PEOnlineStateChanged;

            m_OnlineEventProviderBl =
                Resolve<IOnlineEventProviderFactory>().CreateOnlineEventProviderBL();

            m_MultiEsChangedEventBl =
                Resolve<IOnlineEventProviderFactory>().CreateMultiEsOnlineEventProviderBl();
        }

        protected override void OnPreDetach()
        {
            // Unsubscribing before the Dispose calls stops further events from reaching handlers
            // that are being disposed.
            HfCapableOnlineService.OnlineStateChanged -= PEOnlineStateChanged;

            m_OnlineEventProviderBl.Dispose();

            m_MultiEsChangedEventBl.Dispose();
        }

        private void PEOnlineStateChanged(object sender,
            OnlineStateChangedEventArgs eventArgs)
        {
            // The state is computed once and the same value is offered to both handlers.
            OnlineState state = GetOnlineState(eventArgs);

            var target = eventArgs.OnlineTarget;

            // The two responsibility checks are independent, so one event can be handled by both
            // handlers, with the general handler always called first.
            if (m_OnlineEventProviderBl.IsResponsible(state, target))
            {
                m_OnlineEventProviderBl.HandlePeOnlineStateChanged(state, target);
            }

            if (m_MultiEsChangedEventBl.IsResponsible(state, target))
            {                 
                m_MultiEsChangedEventBl.HandlePeOnlineStateChanged(state, target);
            }

        }

        /// <summary>
        /// Operation-mode and online-state subscriptions go to the general handler, and the two
        /// multi-ES methods below go to the multi-ES handler.
        /// </summary>
        public void SubscribeOperationModeChangedEvent(ICoreObject cpu, Action callback)
        {
            m_OnlineEventProviderBl.SubscribeOperationModeChangedEvent(cpu, callback);
        }

        public void UnsubscribeOperationModeChangedEvent(ICoreObject cpu, Action callback)
        {
            m_OnlineEventProviderBl.UnsubscribeOperationModeChangedEvent(cpu, callback);
        }

        /// <summary>
        /// Callers that omit the priority subscribe with Normal.
        /// </summary>
        public void SubscribeOnlineStateChangedEvent(ICoreObject cpu,
            Action<OnlineState, ICoreObject> callback,
            OnlineEventPriority priority = OnlineEventPriority.Normal)
        {
            m_OnlineEventProviderBl.SubscribeOnlineStateChangedEvent(cpu, callback, priority);
        }

        public void UnsubscribeOnlineStateChangedEvent(ICoreObject cpu,
            Action<OnlineState, ICoreObject> callback)
        {
            m_OnlineEventProviderBl.UnsubscribeOnlineStateChangedEvent(cpu, callback);
        }

        /// <summary>
        /// Subscribers receive OnlineValueChanged values, not the OnlineState produced by
        /// GetOnlineState.
        /// </summary>
        public void SubscribeMultiESChangeEvent(ICoreObject cpu,
            Action<OnlineValueChanged> callback)
        {
            m_MultiEsChangedEventBl.SubscribeForMultiEsChange(cpu, callback);
        }

        public void UnSubscribeMultiESChangeEvent(ICoreObject cpu, Action<OnlineValueChanged> callback)
        {
            m_MultiEsChangedEventBl.UnSubscribeMultiEsChangeEvent(cpu, callback);
        }

        /// <summary>
        /// Maps a transition to OnlineOk, OnlineBusted, Offline or UndefinedValue. Both Consistent and
        /// Inconsistent count as OnlineOk; a Connected target in any other state gives
        /// UndefinedValue.
        /// </summary>
        private OnlineState GetOnlineState(OnlineStateChangedEventArgs eventArgs)
        {
            if (eventArgs.StateTransition == OnlineStateTransition.Connected)
            {
                // The raw online target is wrapped as an IFObject because the service's
                // GetOnlineState takes that form; this lookup runs only for Connected and
                // Disconnected transitions.
                var targetFOM = FailsafeObjectFactory.Create<IFObject>(eventArgs.OnlineTarget);
                var onlineState = HfCapableOnlineService.GetOnlineState(targetFOM);
                if ((onlineState == TargetOnlineState.Consistent)
                    || (onlineState == TargetOnlineState.Inconsistent))
                {
                    return OnlineState.OnlineOk;
                }

                // A Connected transition whose service state is neither Consistent, Inconsistent
                // nor Busted falls past both checks and then past the Disconnected test, ending as
                // UndefinedValue.
                if (onlineState == TargetOnlineState.Busted)
                {
                    return OnlineState.OnlineBusted;
                }
            }

            // A disconnect is only reported as Offline when the service already sees the
            // target as Undefined or Offline.
            if (eventArgs.StateTransition == OnlineStateTransition.Disconnected)
            {
                var targetFOM = FailsafeObjectFactory.Create<IFObject>(eventArgs.OnlineTarget);
                var onlineState = HfCapableOnlineService.GetOnlineState(targetFOM);
                // For example, a Disconnected transition while the service still reports Busted or
                // Consistent yields UndefinedValue, not Offline.
                if ((onlineState == TargetOnlineState.Undefined) || (onlineState == TargetOnlineState.Offline))
                {
                    return OnlineState.Offline;
                }
            }

            // Also reached for any transition value other than Connected or Disconnected.
            return OnlineState.UndefinedValue;
        }
    }
}
