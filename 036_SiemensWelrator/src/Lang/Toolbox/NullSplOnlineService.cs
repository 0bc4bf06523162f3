/*
 * Reports every target as permanently offline by implementing ISplOnlineService with fixed
 * answers. ServiceContainer hands out this class when the online service provider dlc cannot be
 * loaded. State queries return Offline, boolean checks return false and lookups return null. Event
 * subscriptions are discarded. The methods that link objects, register for online, or go online or
 * offline throw NotImplementedException, except UnregisterForOnline, which does nothing.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.PlcLanguages.Online;
using System;

namespace Siemens.Welrator.Lang.Toolbox
{
    internal class NullSplOnlineService : ISplOnlineService
    {
        /// <summary>
        /// The empty accessors store no handler, so neither event is ever raised and subscribing or
        /// unsubscribing has no effect.
        /// </summary>
        event EventHandler<OnlineStateChangedEventArgs> ISplOnlineService.OnlineStateChanged
        {
            add { }
            remove { }
        }

        event EventHandler<CompareStateChangedEventArgs> ISplOnlineService.CompareStateChanged
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Returns Offline whatever target is passed, including null.
        /// </summary>
        TargetOnlineState ISplOnlineService.GetOnlineState(ICoreObject target)
        {
            return TargetOnlineState.Offline;
        }

        /// <summary>
        /// The ignoreHSystem flag does not change the result.
        /// </summary>
        TargetOnlineState ISplOnlineService.GetOnlineState(ICoreObject target, bool ignoreHSystem)
        {
            return TargetOnlineState.Offline;
        }

        bool ISplOnlineService.IsOnline
        {
            get { return false; }
        }

        bool ISplOnlineService.IsOnlineDisconnected
        {
            get { return false; }
        }

        bool ISplOnlineService.IsOnlineObject(ICoreObject instance)
        {
            return false;
        }

        bool ISplOnlineService.HasOnlinePartnerType(ICoreObject offlineObject)
        {
            return false;
        }

        /// <summary>
        /// Returns null for every type, so callers must handle a missing online type.
        /// </summary>
        IObjectTypeInfo ISplOnlineService.GetOnlineType(IObjectTypeInfo offlineType)
        {
            return null;
        }

        bool ISplOnlineService.IsOnlineController(ICoreObject instance)
        {
            return false;
        }

        bool ISplOnlineService.IsOnlineTarget(ICoreObject instance)
        {
            return false;
        }

        bool ISplOnlineService.IsOfflineTarget(ICoreObject instance)
        {
            return false;
        }

        bool ISplOnlineService.IsLifelistNode(ICoreObject instance)
        {
            return false;
        }

        /// <summary>
        /// Returns null for any mode and initializeState, so no online object is ever produced.
        /// </summary>
        ICoreObject ISplOnlineService.GetOnlineObject(ICoreObject offlineObject, bool initializeState, OnlineCreateMode mode)
        {
            return null;
        }

        ICoreObject ISplOnlineService.CreateOnlineObject(IObjectTypeInfo onlineType, ICoreObject onlineParent, bool initializeState)
        {
            return null;
        }

        ICoreObject ISplOnlineService.FindOfflineObject(ICoreObject onlinePartner)
        {
            return null;
        }

        ICoreObject ISplOnlineService.FindOnlineObject(ICoreObject offlinePartner)
        {
            return null;
        }

        /// <summary>
        /// Throws instead of ignoring the call, even though the finder methods above never return
        /// an online partner to link.
        /// </summary>
        void ISplOnlineService.AddOffline2OnlineLink(ICoreObject offline, ICoreObject online)
        {
            throw new NotImplementedException();
        }

        void ISplOnlineService.RemoveOffline2OnlineLink(ICoreObject offline, ICoreObject online)
        {
            throw new NotImplementedException();
        }

        ICoreObject ISplOnlineService.FindOfflineTarget(ICoreObject startObject)
        {
            return null;
        }

        ICoreObject ISplOnlineService.FindOnlineTarget(ICoreObject startObject)
        {
            return null;
        }

        ICoreObject ISplOnlineService.FindOfflineController(ICoreObject startObject)
        {
            return null;
        }

        ICoreObject ISplOnlineService.FindOnlineController(ICoreObject startObject)
        {
            return null;
        }

        IOnlineItemAccess ISplOnlineService.FindOnlineItemProxy(ICoreObject startObject)
        {
            return null;
        }

        /// <summary>
        /// Both RegisterForOnline overloads throw, while UnregisterForOnline below accepts any
        /// target silently.
        /// </summary>
        void ISplOnlineService.RegisterForOnline(IOnlineNotification notificationTarget)
        {
            throw new NotImplementedException();
        }

        void ISplOnlineService.RegisterForOnline(IOnlineNotification notificationTarget, int priority)
        {
            throw new NotImplementedException();
        }

        void ISplOnlineService.UnregisterForOnline(IOnlineNotification notificationTarget)
        {
        }

        /// <summary>
        /// GoOnline throws for every target, and CanGoOffline below always answers false.
        /// </summary>
        void ISplOnlineService.GoOnline(ICoreObject offlineTarget)
        {
            throw new NotImplementedException();
        }

        bool ISplOnlineService.CanGoOffline(ICoreObject offlineTarget)
        {
            return false;
        }

        void ISplOnlineService.GoOffline(ICoreObject offlineTarget)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns false, so no item is ever treated as being compared with an online counterpart.
        /// </summary>
        bool ISplOnlineService.IsInCompareMode(ICoreObject offlineItem)
        {
            return false;
        }
    }
}
