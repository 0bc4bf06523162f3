/*
 * Disposable handler that, given an existing connection and a legitimation delegate, begins
 * opening a connection and subscribing to multi-ES changes.
 */
using System;
using Siemens.Automation.OnlineAccess.OnlineInterface;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms
{
    internal interface IBackgroundSubscriptionHandler : IDisposable
    {
        void BeginOpenConnectionAndSubscribeForMultiEsChanges(IConnection existingConnection, LegitimateForSpecificLevelDelegate legitimationDelegate);
    }
}
