/*
 * Combines the broker and registry roles for online notifications with disposal, and raises events
 * when notifying starts or stops for a controller target.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.Online.Adapters.Connectivity.Oam;
using Siemens.Welrator.Lang.Online.DomainModel;

namespace Siemens.Welrator.Lang.Online.Notifications
{
    internal interface IOnlineNotificationService : IOnlineNotificationBrokerService, IOnlineNotificationRegistryService, IDisposable
    {
        event Action<ISwControllerTarget> NotifyingStarted;
        event Action<ISwControllerTarget> NotifyingStopped;
    }
}
