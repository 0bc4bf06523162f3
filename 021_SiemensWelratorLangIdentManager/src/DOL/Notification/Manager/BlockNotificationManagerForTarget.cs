using System;
using System.Collections.Generic;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockModel;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;
using Siemens.Welrator.PlcLanguages.IdentManager;
using DataBlockData = Siemens.Welrator.Lang.Model.Blocks.DataBlockData;


namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager
{
	/// <summary>
	/// Responsible for handling spezified blocks for an given target and hold all their subscriptions
	/// </summary>  
  internal sealed class BlockNotificationManagerForTarget
  {
    #region data fields

    /// <summary>
    /// holds subscriptions
    /// </summary>
    private readonly List<IIdentLocalNotificationManager> m_Subscriptions;
    
    /// <summary>
    /// Observer for Block Create and Destroy events
    /// </summary>
    private IIecplObjectNotificationService m_NotificationService;
    /// <summary>
    /// Handle returned by the notification service for the create and delete subscription; it is
    /// passed back to UnsubscribeNotification once the last listener leaves.
    /// </summary>
    private int m_CreatedDeleted_NotificationId;

    /// <summary>
    /// Observer for Block Change events 
    /// </summary>
    private int m_ObjectChanged_NotificationId;

    /// <summary>
    /// The subscription for InternalBlockAttr changed events
    /// </summary>
    private IDisposable m_InternalBlockAttrSubscription;

    /// <summary>
    /// The subscription for DbLink changed events
    /// </summary>
    private IDisposable m_DbLinkSubscription;

    #endregion



    /// <summary>
    /// Initializes a new instance of the <see cref="BlockNotificationManagerForTarget"/> class. 
    /// </summary>
    public BlockNotificationManagerForTarget()
    {      
      // Listeners for this one target. The four service subscriptions exist only while this list
      // is not empty.
      m_Subscriptions = new List<IIdentLocalNotificationManager>();
    }

    #region private interface
    /// <summary>
    /// Handler for created and delete blocks for the specified target
    /// </summary>
    private void OnBlockCreatedDeletedHandler(NotificationType notificationtype, IecplObjectChangeTypes iecplobjectchangetypes,
                                       IIecplObjectChanges iecplobjectchanges)
    {
      //prepare notifications
      BlockCreatedDeletedNotificationManager blockCreatedDeletedManager = BlockCreatedDeletedNotificationManager.CreateInstance();
      // All listeners receive the same collected instance, so the changes are gathered once per
      // event and not once per listener.
      blockCreatedDeletedManager.CollectRelevantNotifications(iecplobjectchanges);

      //start notification process
      foreach (var subscribedNotificationHandler in CopySubscriptionList(m_Subscriptions))
      {
        subscribedNotificationHandler.HandleNotification(blockCreatedDeletedManager);
      }
    }

    /// <summary>
    /// Handler for changed data block links for the specified target
    /// </summary>
    private void OnDbLinkChangedHandler(IObjectChanges<IIECPLObject> obj)
    {
      //prepare notifications
      var dbLinkChangedManager = DbLinkChangedNotificationManager.CreateInstance();
      dbLinkChangedManager.CollectRelevantNotifications(obj);

      //start notification process
      foreach (var subscribedNotificationHandler in CopySubscriptionList(m_Subscriptions))
      {
        subscribedNotificationHandler.HandleNotification(dbLinkChangedManager);
      }
    }

    /// <summary>
    /// Handler for changed InternalBlockAttr for the specified target
    /// </summary>
    private void OnInternalBlockAttrChanged(IObjectChanges<IIECPLObject> obj)
    {
      //prepare notifications
      var blockChangedManager = InternalBlockAttrChangedNotificationManager.CreateInstance();
      blockChangedManager.CollectRelevantNotifications(obj);

      //start notification process
      foreach (var subscribedNotificationHandler in CopySubscriptionList(m_Subscriptions))
      {
        subscribedNotificationHandler.HandleNotification(blockChangedManager);
      }
    }

    /// <summary>
    /// Handler for changed blocks for the specified target
    /// </summary>
    private void OnBlockChangedHandler(NotificationType notificationtype, IecplObjectChangeTypes iecplobjectchangetypes, 
									   IIecplObjectChanges iecplobjectchanges)
    {
      //prepare notifications
      BlockChangedNotificationManager blockChangedManager = BlockChangedNotificationManager.CreateInstance();
      blockChangedManager.CollectRelevantNotifications(iecplobjectchanges);

      //start notification process
      foreach (var subscribedNotificationHandler in CopySubscriptionList(m_Subscriptions))
      {
        subscribedNotificationHandler.HandleNotification(blockChangedManager);
      }
    }


    /// <summary>
    /// Copies the contents of a given list for call to all referenced NotificationHandler
    /// </summary>
    private List<IIdentLocalNotificationManager> CopySubscriptionList(List<IIdentLocalNotificationManager> orgList)
    {
      // A shallow copy taken at the moment the event is handled. Listeners added during the loop
      // first receive the next event, and listeners removed during the loop still receive this
      // one.
      List<IIdentLocalNotificationManager> resultList = new List<IIdentLocalNotificationManager>();
      resultList.AddRange(orgList);

      return resultList;
    }
    #endregion

    #region public interface
    /// <summary>
    /// If this Instance has any sibscription
    /// </summary>
    public bool HasSubscriptions
    {
      // The owner uses this to drop the manager from its per-target table after the last
      // unsubscribe.
      get { return m_Subscriptions.Count != 0; }
    }

    /// <summary>
    /// Subscribes to notifications for the Block Folder Structure and all blocks within them
    /// </summary>
		public void Subscribe(IIdentLocalNotificationManager localNotificationManager, IRequiredServicesForDoNotificationSubscription serviceProvider)
    {
      if (localNotificationManager == null)
      {
        throw new ArgumentNullException("localNotificationManager");
      }

      if (serviceProvider == null)
      {
        throw new ArgumentNullException("serviceProvider");
      }

      //manager the user subscriptions
      if (m_Subscriptions.Count == 0)
      {
        //prepare notification features
        if(m_NotificationService == null)
        {
          // The service is looked up only once and kept for later resubscriptions. It is still
          // required, and also used in Unsubscribe.
          m_NotificationService = serviceProvider.TryGetIecplObjectNotificationService();
          if (m_NotificationService == null)
          {
            throw new IdentManagerException("RequiredService INotificationService was not available during notification subscription");
          }
        }

        //subscribe and persist handler for SW Blocks
				m_CreatedDeleted_NotificationId = m_NotificationService.SubscribeForObjectsInTarget(NotificationType.Finished,
                                                                                               IecplObjectChangeTypes.Create | IecplObjectChangeTypes.Delete,
                                                                                               localNotificationManager.Target,
                                                                                               OnBlockCreatedDeletedHandler);

        // Structure and property changes get their own subscription, separate from create and
        // delete, so each kind is sent through its own notification manager.
        m_ObjectChanged_NotificationId = m_NotificationService.SubscribeForObjectsInTarget(NotificationType.Finished,
                                                             IecplObjectChangeTypes.TargetStructure | IecplObjectChangeTypes.Property,
                                                             localNotificationManager.Target,
                                                             OnBlockChangedHandler);

        // subscribe InternalBlockAttr notification
        INotificationDescriptor internalBlockAttrDescr = m_NotificationService.Create(NotificationType.Finished);
        // Only changes of the compiler settings property are reported through this descriptor.
        internalBlockAttrDescr.AddProperty(IecplProperty.CompilerSettings);

        m_InternalBlockAttrSubscription = m_NotificationService.SubscribeForObjectsInTarget(localNotificationManager.Target, internalBlockAttrDescr, OnInternalBlockAttrChanged);

        // subscribe DbLink notification
        INotificationDescriptor dbLinkDescr = m_NotificationService.Create(NotificationType.Finished);
        // Both link relations are watched for every change type. The handler then filters on the
        // same two relation ids.
        dbLinkDescr.AddLink(new SimpleLinkChangeDescription(DataBlockData.IsGeneratedFrom, LinkChangeTypes.All));
        dbLinkDescr.AddLink(new SimpleLinkChangeDescription(DataBlockData.GeneratedFromMaster, LinkChangeTypes.All));

        m_DbLinkSubscription = m_NotificationService.SubscribeForObjectsInTarget(localNotificationManager.Target, dbLinkDescr, OnDbLinkChangedHandler);
      }

      //manager user subscriptions
      m_Subscriptions.Add(localNotificationManager);
    }

    /// <summary>
    /// Deletes the Notification subscribers for the block tree.
    /// </summary>
    /// <param name="localNotificationManager">The local notification manager.</param>
		public void Unsubscribe(IIdentLocalNotificationManager localNotificationManager)
    {
      // Removing a listener that was never added does nothing. The count check below still runs.
      if (m_Subscriptions.Contains(localNotificationManager))
      {
        m_Subscriptions.Remove(localNotificationManager);
      }

      // Once the last listener has gone, all four service subscriptions are released. A later
      // Subscribe creates them again.
      if (m_Subscriptions.Count == 0)
      {
        // This assumes m_NotificationService was set by an earlier Subscribe.
        m_NotificationService.UnsubscribeNotification(m_ObjectChanged_NotificationId);
        m_NotificationService.UnsubscribeNotification(m_CreatedDeleted_NotificationId);

        // Set back to null so that a second unsubscribe with an empty list does not dispose the
        // subscription twice.
        if (m_DbLinkSubscription != null)
        {
          m_DbLinkSubscription.Dispose();
          m_DbLinkSubscription = null;
        }

        if (m_InternalBlockAttrSubscription != null)
        {
          m_InternalBlockAttrSubscription.Dispose();
          m_InternalBlockAttrSubscription = null;
        }
      }
    }
    #endregion
  }
}
