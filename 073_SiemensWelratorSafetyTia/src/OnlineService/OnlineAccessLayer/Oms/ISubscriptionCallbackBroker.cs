/*
 * Declares a delegate that checks a session against a legitimation level, and a disposable broker
 * that receives subscription callbacks and can start routing blocked ones.
 */
using System;
using Siemens.Automation.OMSPlus.Managed;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms
{
    /// <summary>
    /// The bool result tells whether the session passes the given level.
    /// </summary>
    internal delegate bool LegitimateForSpecificLevelDelegate(ServiceLegitimationLevel legitLvl,
        Automation.OnlineAccess.OnlineInterface.IOMSConnection clientSession);

    internal interface ISubscriptionCallbackBroker : IDisposable
    {
        void StartRouteBlockedCallbacks();

        void Callback(ServiceCBData callbackdata, Automation.OMSPlus.Managed.Object subscriptionobject, int changedelements);
    }
}
