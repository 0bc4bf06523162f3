/*
 * Subscribes to and unsubscribes from change notifications on an OMS client session taken from a
 * connection surrogate. A subscription is created with one attribute reference and a callback,
 * then downloaded to the target. On success the returned object carries the subscription's RID,
 * which UnsubscribeFromContentChanges later uses to delete it. The local OMS Subscription object
 * is disposed once setup ends, whether or not setup succeeded, and client-session errors are
 * logged through the feedback context instead of being thrown.
 */
using System;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.RequiredServices;

namespace Siemens.Welrator.Lang.Online.Adapters.Connectivity.Oms
{
    internal class OnlineTargetOmsAccess : IOnlineTargetAccess
    {
        private readonly IOmsFeedbackContext m_feedbackContext;

        public OnlineTargetOmsAccess(IOmsFeedbackContext feedbackContext)
        {
            if (feedbackContext == null)
            {
                throw new ArgumentNullException(nameof(feedbackContext));
            }
            m_feedbackContext = feedbackContext;
        }

        public void SubscribeToContentChanges(IConnectionSurrogate connectionSurrogate, Action<IOnlineSubscription> subscribingFinishedCallback, Action contentChangedCallback)
        {
            if (connectionSurrogate == null)
            {
                throw new ArgumentNullException(nameof(connectionSurrogate));
            }
            if (!(connectionSurrogate is IOmsConnectionSurrogate))
            {
               throw new ArgumentException($"{nameof(connectionSurrogate)} is not type of {nameof(IOmsConnectionSurrogate)}", nameof(connectionSurrogate));
            }
            if (subscribingFinishedCallback == null)
            {
                throw new ArgumentNullException(nameof(subscribingFinishedCallback));
            }
            if (contentChangedCallback == null)
            {
                throw new ArgumentNullException(nameof(contentChangedCallback));
            }
            // The finished callback is invoked synchronously and receives null when creating or
            // downloading failed.
            var clientSession = ((IOmsConnectionSurrogate)connectionSurrogate).ClientSession;
            var subscription = SubscribeToContentChanges(clientSession, contentChangedCallback);
            subscribingFinishedCallback(subscription);
        }

        private IOnlineSubscription SubscribeToContentChanges(ClientSession clientSession, Action contentChangedCallback)
        {
            // Kept in a local so that the finally block can dispose whatever object the ref calls
            // leave in it, including when an exception is thrown.
            Subscription omsSubscription = null;
            try
            {
                omsSubscription = new Subscription();
                return CreateAndDownloadSubscription(clientSession, contentChangedCallback, ref omsSubscription);
            }
            finally
            {
                if (omsSubscription != null)
                {
                    // After success only the RID copied into the returned subscription remains;
                    // this OMS object itself is never handed out.
                    omsSubscription.Dispose();
                    omsSubscription = null;
                }
            }
        }

        private IOnlineSubscription CreateAndDownloadSubscription(ClientSession clientSession, Action contentChangedCallback, ref Subscription omsSubscription)
        {
            // Wraps the caller's callback; its OnOmsCounterChanged method is what the client
            // session calls on each notice.
            var changeCounterSubscription = new ChangeCounterSubscription(contentChangedCallback);
            var error = CreateSubscription(clientSession, new ClientSession.NoticeCBHandler(changeCounterSubscription.OnOmsCounterChanged), ref omsSubscription);
            if (error.Failed)
            {
                m_feedbackContext.LogOmsError(error);
                // Returns before the download step, so a subscription that failed to be created is
                // never sent.
                return null;
            }

            byte requestCode = (byte) RequestCode.CreateAndDownload;
            // Passed by ref for the client session to fill in; its value is not read afterwards.
            int position = -1;
            error = clientSession.DownloadSubscription(omsSubscription, requestCode, ref position);
            if (error.Succeeded)
            {
                // The RID is read only after a successful download, and it is copied before the
                // OMS object is disposed.
                changeCounterSubscription.Rid = (uint) omsSubscription.RID;
                return changeCounterSubscription;
            }
            m_feedbackContext.LogOmsError(error);
            return null;
        }

        private Error CreateSubscription(ClientSession clientSession, ClientSession.NoticeCBHandler subscriptionCallback, ref Subscription omsSubscription)
        {
            uint blockSize = 1u;
            // Creation may replace the object passed by ref; the name and attribute reference are
            // added only if creation succeeded, and the error from whichever step ran last is
            // returned.
            var error = clientSession.CreateSubscription(ref omsSubscription, SubscriptionRouteMode.Redundant, blockSize, subscriptionCallback);
            if (error.Succeeded)
            {
                omsSubscription.Name = "SPL_PlcProgram_ChangeCounter";
                uint position = 0;
                error = omsSubscription.AddAttributeReference(ref position, new Rid(3u), new Aid(2479u), new Rid(1u), 5);
            }
            return error;
        }

        public void UnsubscribeFromContentChanges(IConnectionSurrogate connectionSurrogate, IOnlineSubscription subscription)
        {
            if (connectionSurrogate == null)
            {
                throw new ArgumentNullException(nameof(connectionSurrogate));
            }
            if (!(connectionSurrogate is IOmsConnectionSurrogate))
            {
                throw new ArgumentException(nameof(connectionSurrogate) + " is not type of " + nameof(IOmsConnectionSurrogate), nameof(connectionSurrogate));
            }
            if (subscription == null)
            {
                throw new ArgumentNullException(nameof(subscription));
            }
            // Deletion is keyed by the stored RID alone, with an empty delegate as the callback; a
            // failure is only logged, so the caller cannot tell it from success.
            var error = ((IOmsConnectionSurrogate)connectionSurrogate).ClientSession.DeleteSubscriptionCB(new Rid(subscription.Rid), delegate {});
            if (error.Failed)
            {
                m_feedbackContext.LogOmsError(error);
            }
        }
    }
}
