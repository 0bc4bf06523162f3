/*
 * Callback receiver with two notifications: one for a changed online value, one for a multi-ES
 * subscription status.
 */
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.OnlineService.EventHandler
{
    internal interface ICpuGranularCallbackbroker
    {
        void NotifyOnlineValueChanged(OnlineValueChanged onlineValueChanged);

        void NotifySubscriptionStatus(OnlineMultiEsSubscriptionStatus multiEsSubscriptionStatus);
    }
}
