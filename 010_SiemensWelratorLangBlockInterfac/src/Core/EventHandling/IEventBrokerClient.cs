/*
 * Adds to event management an external notification service that can be released, and an
 * OffsetsChanged event that uses the standard handler pattern.
 */
using System;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Notifications;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Core.EventHandling
{
    internal interface IEventBrokerClient : IEventManagement
    {
        IBlockInterfaceNotificationService ExternalNotificationServer { get; }

        void ReleaseExternalNotificationServer();
        event EventHandler<EventArgs> OffsetsChanged;
    }
}
