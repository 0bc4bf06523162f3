/*
 * Turns OMS+ subscription notifications into change events for the failsafe program and the safety
 * mode. Its CallBack delegate points at SubscriptionCallbackBroker, which holds notifications back
 * until InitFilter has stored the subscription RID and the two attribute handles and opened the
 * gate. The broker then forwards them to SubscriptionCallback. Each accepted notification walks
 * the transmitted attribute references, compares each value with the last one stored, and reports
 * the combined changes once to the CPU-granular broker.
 */
using System;
using Siemens.Automation.OMSPlus.Managed;
using static Siemens.Automation.OMSPlus.Managed.ClientSession;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Tia.OnlineService.EventHandler;
using Object = Siemens.Automation.OMSPlus.Managed.Object;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms
{
    internal class SubscriptionCallbackAnalyzer : IDisposable
    {
        private readonly ISubscriptionCallbackBroker m_SubscriptionCallbackBroker;
        /// <summary>
        /// Last modification timestamp seen; it starts at 0, so a first timestamp of 0 is not
        /// reported as a change.
        /// </summary>
        private long m_LastStoredLastModiFProgValue;
        /// <summary>
        /// Starts at uint.MaxValue, so any first safety mode value other than that one is reported
        /// as changed.
        /// </summary>
        private uint m_LastStoredESsafetyModeInfoValue = 0xFFFFFFFF;
        /// <summary>
        /// The three filter values stay 0 until InitFilter sets them.
        /// </summary>
        private uint m_SubscriptionRid;
        private uint m_FProgChangedRefHandle;
        private uint m_SafetyModeChangedRefHandle;
        private readonly ICpuGranularCallbackbroker m_CpuGranularCallbackbroker;

        internal NoticeCBHandler CallBack
        {
            // Each get builds a new delegate bound to the broker, so notifications pass through
            // the broker's gating before they reach this class.
            get { return new NoticeCBHandler(m_SubscriptionCallbackBroker.Callback); }
        }

        public SubscriptionCallbackAnalyzer(ICpuGranularCallbackbroker cpuGranularCallbackbroker)
        {
            m_CpuGranularCallbackbroker = cpuGranularCallbackbroker;
            // The broker gets SubscriptionCallback as its target and invokes it only after
            // StartRouteBlockedCallbacks has opened the gate.
            m_SubscriptionCallbackBroker = new SubscriptionCallbackBroker(cpuGranularCallbackbroker, SubscriptionCallback);
        }

        public void InitFilter(uint subscriptionRid, uint fProgChangedRefHandle, uint safetyModeChangedRefHandle)
        {
            m_SubscriptionRid = subscriptionRid;
            m_FProgChangedRefHandle = fProgChangedRefHandle;
            m_SafetyModeChangedRefHandle = safetyModeChangedRefHandle;

            // The filter values are stored before the gate opens, so no forwarded notification is
            // compared with unset values.
            m_SubscriptionCallbackBroker.StartRouteBlockedCallbacks();
        }

        /// <remarks>
        ///     [HAFCM-298] Support of multiple Execution Systems per CPU, [HAFCM-316]: HMI notification with support of
        ///     multiple ESs, [HAFCM-347]: HMI Information Coherency for multiple ESs
        /// </remarks>
        private void SubscriptionCallback(ServiceCBData callbackData, Object subscriptionObject,
            int changedElements)
        {
            // Notifications for another subscription, or with no changed elements, are ignored.
            if (m_SubscriptionRid != subscriptionObject.RID.RID) return;
            
            if (changedElements == 0) return;

            // A separate Subscription object is used only to iterate the notified object and is
            // disposed when the analysis ends.
            using (var iteratorSubscription = new Subscription())
            {
                AnalyzeMultiEsChangesDeep(subscriptionObject, iteratorSubscription);
            }
        }

        private void AnalyzeMultiEsChangesDeep(Object subscriptionObject, Subscription subscription)
        {
            subscription.SetObject(subscriptionObject);
            using (var iterator = subscription.getAttributeReferenceIterator())
            {
                var currentRef = iterator.Current;
                if (currentRef == null) return;

                // If the first reference was not transmitted, it is skipped by advancing to the
                // next transmitted one.
                if (!currentRef.GetFlagTransmitted())
                {
                    currentRef = GetNextIteratorElement(iterator);
                }
                else
                {
                    //Reset FlagTransmited, else ChangedElements wont contain ChangedElements next time
                    currentRef.SetFlagTransmitted(false);
                }

                // Results from all references are OR-combined, and default means nothing changed,
                // so a notification carrying both changes reports both in one call.
                OnlineValueChanged onlineValueChanged = default;
                using (var tempValue = new Value())
                {
                    while (currentRef != null)
                    {
                        onlineValueChanged |= AnalyzeAttributeReference(currentRef, tempValue);
                        currentRef = GetNextIteratorElement(iterator);
                    }
                }

                NotifyClientsIfNeccessary(onlineValueChanged);
                iterator.Cleanup();
            }
        }

        private void NotifyClientsIfNeccessary(OnlineValueChanged onlineValueChanged)
        {
            if (onlineValueChanged != default)
            {
                m_CpuGranularCallbackbroker.NotifyOnlineValueChanged(onlineValueChanged);
            }
        }

        private OnlineValueChanged AnalyzeAttributeReference(SubscriptionAttributeReference attributeReference, Value tempValue)
        {
            uint handle = uint.MaxValue;
            // A reference whose handle or value cannot be read contributes no change.
            if (attributeReference.getHandle(ref handle).Failed) return default;
            if (attributeReference.getTargetValue(ref tempValue).Failed) return default;

            // Both checks run on every reference, and each returns default unless the handle
            // matches its own stored handle.
            return CheckFProgramChanged(tempValue, handle) | CheckSafetyModeChanged(tempValue, handle);
        }

        private SubscriptionAttributeReference GetNextIteratorElement(
            SubscriptionReferenceIterator iterator)
        {
            // Moves to the next transmitted reference; Current is null once none is left, which
            // ends the loop above.
            iterator.AdvanceNextTransmitted(true);
            return iterator.Current;
        }

        private OnlineValueChanged CheckFProgramChanged(Value value, uint handle)
        {
            if (m_FProgChangedRefHandle != handle) return default;
            
            var timeStamp = new Timestamp();
            if (!value.GetValue(ref timeStamp).Succeeded) return default;

            // Example: with 0 stored, a value of 1500 gives FProgramChanged and stores 1500; a
            // second 1500 then gives no change.
            if (timeStamp.Int64Value == m_LastStoredLastModiFProgValue)
            {
                return default;
            }

            m_LastStoredLastModiFProgValue = timeStamp.Int64Value;
            return OnlineValueChanged.FProgramChanged;
        }

        private OnlineValueChanged CheckSafetyModeChanged(Value value, uint handle)
        {
            if (m_SafetyModeChangedRefHandle != handle) return default;
            
            var safetyModeValue = 0u;
            if (!value.GetValue(ref safetyModeValue).Succeeded) return default;

            // Example: with uint.MaxValue stored, a value of 2 reports SafetyModeChanged and
            // stores 2; a repeated 2 is ignored.
            if (safetyModeValue == m_LastStoredESsafetyModeInfoValue)
            {
                return default;
            }

            m_LastStoredESsafetyModeInfoValue = safetyModeValue;
            return OnlineValueChanged.SafetyModeChanged;
        }

        public void Dispose()
        {
            // Disposing the broker drops its callback and releases any notification still waiting
            // at its gate.
            m_SubscriptionCallbackBroker.Dispose();
        }
    }
}
