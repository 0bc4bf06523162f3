/*
 * Builds and owns an OMS+ subscription that watches two attributes. TrySubscribeFor creates it on
 * a client session with the given callback and sets its cycle time. The two TryAdd methods add
 * on-change attribute references and return their handles through ref. TryDownloadSubscriptionFor
 * then sends the subscription through the session. Each step reports failure as false, and
 * SubscriptionCallbackAnalyzer.InitFilter compares notifications against the subscription RID and
 * those handles.
 */
using System;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Safety.Tia.OnlineService.Blocks;


namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms
{
    /// <summary>
    ///     Container for encapsulating OMS-Plus <c>Subscription</c> object.
    /// </summary>
    internal class SubscriptionContainer : IDisposable
    {
        /// <summary>
        /// Passed both as the subscription's base value and as a Rid in the program-change
        /// reference.
        /// </summary>
        private const uint FunctionClassIdForIecpl = 1;
        private Subscription m_Subscription;

        internal SubscriptionContainer()
        {
            m_Subscription = new Subscription();
        }

        internal bool TrySubscribeFor(ClientSession clientSession, ClientSession.NoticeCBHandler cbHandler)
        {
            var subscriptionRouteMode = SubscriptionRouteMode.ROUTE_MODE_LOCAL_CALLBACK | SubscriptionRouteMode.ROUTE_MODE_BLOCKED_CALLBACK;

            const uint base1 = FunctionClassIdForIecpl;

            // The callback handler is registered here, and m_Subscription is passed by ref so the
            // session can fill or replace it.
            var createSubscriptionError = clientSession.CreateSubscription(ref m_Subscription, subscriptionRouteMode, base1, cbHandler);
            if (createSubscriptionError.Failed)
            {
                return false;
            }

            // False is returned when either the creation or the cycle-time setting fails, and the
            // caller cannot tell which.
            var cycleError = m_Subscription.SetCycleTime(7000);
            if (cycleError.Failed)
            {
                return false;
            }

            return true;
        }

        internal bool TryAddLastModiFProgAttributeReference(ref uint fProgChangedRefHandle)
        {
            const uint lastModiFProgAid = 7730;
            const uint dbCountId = 3;

            // The handle written through ref is what the analyzer matches in later notifications;
            // only on-change transmission is requested.
            var addAttributeReferenceError = m_Subscription.AddAttributeReference(
                ref fProgChangedRefHandle,
                new Rid(dbCountId),
                new Aid(lastModiFProgAid),
                new Rid(FunctionClassIdForIecpl),
                (byte)SubscriptionTransmitMode.TRANSMIT_MODE_ON_CHANGE);
            return addAttributeReferenceError.Succeeded;
        }

        internal bool TryAddSafetyModeAttributeReference(ref uint safetyModeChangedRefHandle)
        {
            const uint safetyModeAid = 7989;
            const uint dbCountId = 3;

            // Unlike the program-change reference, the object Rid comes from
            // FailsafeControl.ObjectRid and dbCountId is the fourth argument.
            var addAttributeReferenceError = m_Subscription.AddAttributeReference(
                ref safetyModeChangedRefHandle,
                new Rid(FailsafeControl.ObjectRid),
                new Aid(safetyModeAid),
                new Rid(dbCountId),
                (byte)SubscriptionTransmitMode.TRANSMIT_MODE_ON_CHANGE);
            return addAttributeReferenceError.Succeeded;
        }
        internal bool TryDownloadSubscriptionFor(ClientSession clientSession)
        {
            const byte flags = 0;
            const uint safetyModeAid = 7989;
            var foundCounter = -1;
            var dummyValue = new Value();
            // The safety-mode attribute is read once into a throwaway Value before the download;
            // if that read fails, the subscription is not downloaded.
            var getVariableRemoteError = clientSession.GetVariableRemote(new Rid(FailsafeControl.ObjectRid), new Aid(safetyModeAid),
                ref dummyValue, ref foundCounter);
            // The Value is disposed whether or not the read succeeded.
            dummyValue?.Dispose();
            if (getVariableRemoteError.Failed)
            {
                return false;
            }

            // foundCounter starts at -1 and carries the value left by the remote read into the
            // download call.
            var downloadSubscriptionError = clientSession.DownloadSubscription(m_Subscription, flags, ref foundCounter);
            if (downloadSubscriptionError.Failed)
            {
                return false;
            }

            return true;
        }

        internal uint GetFProgramChangedSubscriptionRid()
        {
            // This is the subscription's own RID, which SubscriptionCallbackAnalyzer compares
            // against each notified object's RID.
            return m_Subscription.RID.RID;
        }

        public void Dispose()
        {
            if (m_Subscription != null)
            {
                m_Subscription.Dispose();
            }

            GC.SuppressFinalize(this);
        }
    }
}
