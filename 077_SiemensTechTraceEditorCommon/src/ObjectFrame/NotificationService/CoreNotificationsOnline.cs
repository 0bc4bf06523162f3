using System;
using System.Collections.Generic;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices.OnlineTreeService;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.TechTrace.Editor.Common.OnlineService;
using Siemens.TechTrace.Editor.Model;

namespace Siemens.TechTrace.Editor.Common.ObjectFrame.NotificationService;

/// <summary>
/// Watches measurement and job objects on controllers; subscriptions exist only while at least one
/// target is online, and only deletions are handled.
/// </summary>
internal class CoreNotificationsOnline : CoreNotificationsBase
{
    private IOnlineService m_OnlineService;
    private IOnlineStateChangedObserver m_OnlineStateChangeNotification;
    private IOnlineStateChangedProvider m_StateChangedProvider;
    private IList<ICoreObject> m_OnlineTarget;

    /// <summary>
    /// Maps the object deletion notification to the corresponfing service for switching DLCs
    /// </summary>
    protected override Dictionary<TypeId, string> TypeIdServiceIdMap
    {
        get
        {
            return m_TypeIdServiceIdMap;
        }
    }

    /// <summary>
    /// No ObjectCreated notification is handled online
    /// </summary>
    protected override TypeId[] ObjectCreatedTypes
    {
        get
        {
            // A null array makes the base skip this subscription.
            return null;
        }
    }

    /// <summary>
    /// No AttributeChanged notification is handled online
    /// </summary>
    protected override TypeId[] AttributeChangedTypes
    {
        get
        {
            return null;
        }
    }

    /// <summary>
    /// No LinkChanged notification is handled online
    /// </summary>
    protected override TypeId[] LinkChangedTypes
    {
        get
        {
            return null;
        }
    }

    /// <summary>
    /// These are the IDS coming from CoreContext. Maps the typeids to the serviceids for the different kinds of objects.
    /// </summary>
    private readonly Dictionary<TypeId, string> m_TypeIdServiceIdMap = new()
    {
        {TraceJobData.TypeId, DlcServiceId.DlcCoreTrace},
        {TraceMeasurementData.TypeId, DlcServiceId.DlcCoreTrace},
        {LttJobData.TypeId, DlcServiceId.DlcCoreTrace},
    };

    /// <summary>
    /// Types on which ObjectDeleted notification should be handled
    /// </summary>
    protected override TypeId[] ObjectDeletedTypes { get; } =
    {
        TraceJobData.TypeId,
        TraceMeasurementData.TypeId,
        LttJobData.TypeId
    };

    // Use the online device for register notifications. Because the of target is not available when we register notifications.
    protected override void OnPostAttach()
    {
        base.OnPostAttach();

        m_OnlineTarget = new List<ICoreObject>();
        // The online context does not exist yet at attach, so subscriptions wait for the first
        // go-online callback.
        SubscribeOnlineNotifications();
    }

    protected override void OnPreDetach()
    {
        // UnSubscribe online service events
        if (null != m_StateChangedProvider)
        {
            m_StateChangedProvider.UnRegisterForOnlineStateChanged(m_OnlineStateChangeNotification);
            m_StateChangedProvider = null;
        }

        // Unload online service
        if (null != m_OnlineService)
        {
            WorkingContext.DlcManager.Unload((IDlc)m_OnlineService);
            m_OnlineService = null;
        }

        // dispose online state change notify
        if (null != m_OnlineStateChangeNotification)
        {
            DisposeHelper.CallDispose(m_OnlineStateChangeNotification);
            m_OnlineStateChangeNotification = null;
        }

        base.OnPreDetach();
    }

    #region Notifications for Online Objects

    private void SubscribeOnlineNotifications()
    {
        // Online service is per layer obligatory.
        IDlc onlineServiceDlc = BusinessLogicHelper.LoadDlc<IDlc>(WorkingContext.DlcManager, DlcServiceId.OnlineTreeService, false);

        if (null != onlineServiceDlc)
        {
            m_OnlineService = BusinessLogicHelper.GetService<IOnlineService>(onlineServiceDlc);
            m_StateChangedProvider = BusinessLogicHelper.GetService<IOnlineStateChangedProvider>(onlineServiceDlc);

            if (null != m_StateChangedProvider)
            {
                // create an online change notification for mapped drive
                m_OnlineStateChangeNotification = new OnlineStateChangeNotification(m_StateChangedProvider,
                    OnOnlineServiceGoneOnline,
                    (onlineTarget) =>
                    {
                        // The go_min()-event is not handled, because only an offline target is available here.
                    },
                    OnOnlineServiceGoneOffline);

                //register for online state changed events, instance notifications don't work for us
                m_StateChangedProvider.RegisterForOnlineStateChanged(m_OnlineStateChangeNotification);
            }
        }
    }

    // Handles the 'go online or redundancy failover event' callback
    private void OnOnlineServiceGoneOnline(ICoreObject offlineTarget)
    {
        // The callback is expected to pass an offline target; any other object throws.
        if (false == m_OnlineService.IsOfflineTarget(offlineTarget))
        {
            throw new InvalidOperationException("OfflineTarget id is expected.");
        }
        // Only the master of a redundant pair adds subscriptions.
        if (TargetOnlineState.OnlineMaster != m_OnlineService.GetOnlineState(offlineTarget))
        {
            return;
        }

        ICoreObject onlineTarget = m_OnlineService.FindOnlineTarget(offlineTarget);
        if (null == onlineTarget)
        {
            return;
        }

        // Consider the multi-projects editing. Use target in active layer instead of the target in session layer.
        ICoreObject swTarget = BusinessLogicHelper.GetSWTarget(WorkingContext, offlineTarget, m_OnlineService);

        // Remove the target, it's already called after failover.
        if (true == m_OnlineTarget.Contains(swTarget))
        {
            // After a failover the same target can arrive online again; removing it first keeps it
            // from being counted twice.
            RemoveTarget(swTarget);
        }

        AddTarget(onlineTarget, swTarget);
    }

    // Handles the 'go offline or redundancy failover event' callback
    private void OnOnlineServiceGoneOffline(ICoreObject offlineTarget)
    {
        // Assumption: The RemoveOnlineTarget always be called after OnGoneOnline.
        //             So that we don't care the status of target.
        // ReCalculate the target in case of encountering the multi-projects scenario.
        ICoreObject swTarget = BusinessLogicHelper.GetSWTarget(WorkingContext, offlineTarget, m_OnlineService);

        RemoveTarget(swTarget);
    }

    private void AddTarget(ICoreObject onlineTarget, ICoreObject swTarget)
    {
        // The first online target supplies the context and starts the subscriptions; later targets
        // only increase the count.
        if (0 == m_OnlineTarget.Count)
        {
            CoreContext = onlineTarget.Context;
            AddSubscriptions();
        }
        m_OnlineTarget.Add(swTarget);
    }

    private void RemoveTarget(ICoreObject offlineTarget)
    {
        // Subscriptions stay until the last target leaves, for example with two targets online the
        // first going offline keeps them.
        m_OnlineTarget.Remove(offlineTarget);
        if (0 == m_OnlineTarget.Count)
        {
            CoreContext = null;
            ReleaseSubscriptions();
        }
    }

    private void AddSubscriptions()
    {
        // Subscribe for notifications
        SubscribeObjectCreated();
        SubscribeObjectDeleted();
        SubscribeAttributeChanged();
        SubscribeLinkChanged();
    }

    private void ReleaseSubscriptions()
    {
        UnsubscribeObjectCreated();
        UnsubscribeObjectDeleted();
        UnsubscribeAttributeChanged();
        UnsubscribeLinkChanged();

        // Clears the map so the next first target can add the same keys again.
        ClearNotificationDataMap();
    }

    #endregion
}
