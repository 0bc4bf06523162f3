using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Notification;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Tag;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Notifications;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.GlobalConstant;
using Siemens.Welrator.Lang.SharedServices.FeatureToggles;


namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager
{
	/// <summary>
	/// Responsible for managing all global notification subscribera and to call all the managers within the initial change process
	/// </summary>
  internal sealed class GlobalNotificationManager : DlcBase, IGlobalNotificationManager
  {
    #region data fields

    /// <summary>
    /// All subscribed BlockManager for a specified target
    /// </summary>
    private readonly IDictionary<ICoreObject, BlockNotificationManagerForTarget> m_TargetBlockHandlers;

    /// <summary>
    /// All subscribed BlockInterfaceManager for a block
    /// </summary>
    private readonly IDictionary<ICoreObject, BlockInterfaceNotificationManager> m_BlockInterfaceHandlers;

    /// <summary>
    /// All subscribed UnitNotificationManager for a unit
    /// </summary>
    private readonly IDictionary<ICoreObject, UnitNotificationManagerForTarget> m_UnitHandlers;

    /// <summary>
    /// All subscribed NamedValueTypeManager for a target
    /// </summary>
    private readonly IDictionary<ICoreObject, NamedValueTypeNotificationManagerForTarget> m_NamedValueTypeHandlersForTarget;

    /// <summary>
    /// Tag manager for automatic udpdate of tables
    /// </summary>
    private readonly ITagNotificationManager m_TagNotificationManager;

    /// <summary>
    /// Manager for global constant changes. Its concrete type depends on the same feature toggle as
    /// the tag manager.
    /// </summary>
    private readonly IGlobalConstantNotificationManager m_TagConstantNotificationManager;

    /// <summary>
    /// Specific manager for target mdd file handling
    /// </summary>
    private readonly PlcExchangedNotificationManagerForTarget m_TargetMddHandler;

    /// <summary>
    /// Specific manager for target library handling
    /// </summary>
    private readonly LibraryNotificationManager m_TargetLibHandler;

    /// <summary>
    /// Undo notification manager for Undo-/Redo function
    /// </summary>
    private IGlobalUndoNotificationManager m_UndoNotificationManager;

    #endregion


    #region auto properties

    /// <summary>
    /// Gets the BlockNotificationManagers.
    /// </summary>
    internal IDictionary<ICoreObject, BlockNotificationManagerForTarget> TargetBlockHandlers
    {
      // Exposes the live table. Callers see entries being added and removed.
      get { return m_TargetBlockHandlers; }
    }

    /// <summary>
    /// Gets the TagNotificationManager
    /// </summary>
    internal ITagNotificationManager TagNotificationManager
    {
      get { return m_TagNotificationManager; }
    }

    internal IGlobalConstantNotificationManager TagConstantNotificationManager 
    {
      get { return m_TagConstantNotificationManager; }
    }
    
    /// <summary>
    /// Gets the TargetMddHandler.
    /// </summary>
    internal PlcExchangedNotificationManagerForTarget TargetMddHandler
    {
      get { return m_TargetMddHandler; }
    }

    /// <summary>
    /// Gets the TargetLibHandler.
    /// </summary>
    internal LibraryNotificationManager TargetLibHandler
    {
      get { return m_TargetLibHandler; }
    }

    /// <summary>
    /// Gets the BlockInterfaceNotificationManagers.
    /// </summary>
    internal IDictionary<ICoreObject, BlockInterfaceNotificationManager> BlockInterfaceNotificationHandlers
    {
      get { return m_BlockInterfaceHandlers; }
    }

    /// <summary>
    /// Gets the UnitNotificationManagers.
    /// </summary>
    internal IDictionary<ICoreObject, UnitNotificationManagerForTarget> UnitHandlers
    {
      get { return m_UnitHandlers; }
    }

    /// <summary>
    /// Gets the NamedValueTypeHandlersForTarget.
    /// </summary>
    internal IDictionary<ICoreObject, NamedValueTypeNotificationManagerForTarget> NamedValueTypeHandlersForTarget
    {
      get { return m_NamedValueTypeHandlersForTarget; }
    }

    #endregion


    /// <summary>
    /// Initializes a new instance of the <see cref="GlobalNotificationManager"/> class. 
    /// </summary>
    public GlobalNotificationManager()
    {
      // Each table holds one shared manager per key, either a target or a context object. An entry
      // is removed when its manager has no listeners left.
      m_TargetBlockHandlers = new Dictionary<ICoreObject, BlockNotificationManagerForTarget>();
      m_BlockInterfaceHandlers = new Dictionary<ICoreObject, BlockInterfaceNotificationManager>();
      m_UnitHandlers = new Dictionary<ICoreObject, UnitNotificationManagerForTarget>();
      m_NamedValueTypeHandlersForTarget = new Dictionary<ICoreObject, NamedValueTypeNotificationManagerForTarget>();

      // The feature toggle is read only once, here. Changing it later has no effect on this
      // instance.
      if (FeatureIdentManager.IsUseTagServiceNotificationsEnabled())
      {
        m_TagNotificationManager = new Tag.TagNotificationManager();
        m_TagConstantNotificationManager = new GlobalConstant.GlobalConstantNotificationManager();
      }
      else
      {
        m_TagNotificationManager = new TagNotificationManager();
        // The fallback pair of tag managers is used when tag service notifications are disabled.
        m_TagConstantNotificationManager = new TagConstantNotificationManager();
      }

      m_TargetMddHandler = new PlcExchangedNotificationManagerForTarget();
      m_TargetLibHandler = new LibraryNotificationManager();

      // The undo manager is created only when the first undo listener subscribes, and dropped
      // after the last one leaves.
      m_UndoNotificationManager = null;
    }

    #region Subscriptions

    /// <summary>
    /// Subscribes the specified local notification manager.
    /// </summary>
    /// <param name="localNotificationManager">The local notification manager.</param>
    /// <param name="serviceProvider">The service provider.</param>
    public void Subscribe(IIdentLocalNotificationManager localNotificationManager, IRequiredServicesForDoNotificationSubscription serviceProvider)
    {
      if (localNotificationManager == null)
      {
        throw new System.ArgumentNullException("localNotificationManager");
      }

      if (serviceProvider == null)
      {
        throw new System.ArgumentNullException("serviceProvider");
      }

      // Target validation
      if (localNotificationManager.Target.IsDeleted || localNotificationManager.Target.IsDeleting || localNotificationManager.Target.IsTRef)
      {
        throw new IdentManagerException("Given IIdentLocalNotificationManager instance contains a Target in invalid state");
      }

      // ContextObject validation
      if (localNotificationManager.ContextObject.IsDeleted || localNotificationManager.ContextObject.IsDeleting || localNotificationManager.ContextObject.IsTRef)
      {
        throw new IdentManagerException("Given IIdentLocalNotificationManager instance contains a ContextObject in invalid state");
      }

      //subscribe to block notifications
      SubscribeForBlockNotifications(localNotificationManager,serviceProvider);

      //subscribe to block interface notifications
      SubscribeForInterfaceNotifications(localNotificationManager, serviceProvider);

      //subscribe to unit notifications
      SubscribeForUnitNotifications(localNotificationManager, serviceProvider);

      //subscribe to NamedValueType notifications
      SubscribeForNamedValueTypeNotifications(localNotificationManager, serviceProvider);

     //subscribe to plc import export notifications
      m_TargetMddHandler.Subscribe(localNotificationManager,serviceProvider);

     //subscribe to library import export notifications
      m_TargetLibHandler.Subscribe(localNotificationManager,serviceProvider);

     //subscribe to tag notifications
      m_TagNotificationManager.Subscribe(localNotificationManager,serviceProvider);
      // Every listener is registered with both tag managers, whichever pair the toggle selected.
      m_TagConstantNotificationManager.Subscribe(localNotificationManager,serviceProvider);
    }

    /// <summary>
    /// Unsubscribes the specified local notification manager.
    /// </summary>
    /// <param name="localNotificationManager">The local notification manager.</param>
    public void Unsubscribe(IIdentLocalNotificationManager localNotificationManager)
    {
      //unsubscribe from block notifications
      UnsubscribeFromBlockNotifications(localNotificationManager);
      //unsubscribe from block interface notifications
      UnsubscribeFromInterfaceNotifications(localNotificationManager);

      //unsubscribe from unit notifications
      UnsubscribeFromUnitNotifications(localNotificationManager);

      //unsubscribe from NamedValueType notifications
      UnsubscribeFromNamedValueTypeNotifications(localNotificationManager);

      //unsubscribe from plc import export notifications
      m_TargetMddHandler.UnSubscribe(localNotificationManager);

      //unsubscribe from library import export notifications
      m_TargetLibHandler.UnSubscribe(localNotificationManager);

      //unsubscribe from tag notifications
      m_TagNotificationManager.Unsubscribe(localNotificationManager);
      m_TagConstantNotificationManager.Unsubscribe(localNotificationManager);
    }

    /// <summary>
    /// Permits to subscribe for undo/redo notifications for a local notification manager instance.
    /// </summary>
    /// <param name="localNotificationManager">A local notification manager instance.</param>
    public void SubscribeForUndo(ILocalUndoNotificationManager localNotificationManager)
    {
      //create internal manager if not exists
      if (m_UndoNotificationManager == null)
      {
        // The undo manager is created lazily with the current working context.
        m_UndoNotificationManager = GlobalUndoNotificationManager.CreateInstance(WorkingContext);
      }

      //propagate call
      m_UndoNotificationManager.Subscribe(localNotificationManager);
    }

    /// <summary>
    /// Permits to subscribe for undo/redo notifications for a global notification handler instance.
    /// </summary>
    /// <param name="globalNotificationHandler">A global notification handler instance.</param>
    public void SubscribeForUndo(IGlobalUndoNotificationHandler globalNotificationHandler)
    {
      //create internal manager if not exists
      if (m_UndoNotificationManager == null)
      {
        m_UndoNotificationManager = GlobalUndoNotificationManager.CreateInstance(WorkingContext);
      }

      //propagate call
      m_UndoNotificationManager.Subscribe(globalNotificationHandler);
    }

    /// <summary>
    /// Permits to unsubscribe for undo/redo notifications for a local notification manager instance.
    /// </summary>
    /// <param name="localNotificationManager">A local notification manager instance.</param>
    public void UnsubscribeForUndo(ILocalUndoNotificationManager localNotificationManager)
    {
      // This assumes a matching SubscribeForUndo came first. Otherwise m_UndoNotificationManager
      // is null.
      m_UndoNotificationManager.Unsubscribe(localNotificationManager);

      if(!m_UndoNotificationManager.HasSubscriptions)
      {
        // Setting the field to null lets the next subscribe create a new manager.
        m_UndoNotificationManager = null;
      }
    }

    /// <summary>
    /// Permits to unsubscribe for undo/redo notifications for a global notification handler instance.
    /// </summary>
    /// <param name="globalNotificationHandler">A global notification handler instance.</param>
    public void UnsubscribeForUndo(IGlobalUndoNotificationHandler globalNotificationHandler)
    {
      m_UndoNotificationManager.Unsubscribe(globalNotificationHandler);

      if (!m_UndoNotificationManager.HasSubscriptions)
      {
        m_UndoNotificationManager = null;
      }
    }

    /// <summary>
    /// Manages all the Block subscription for the given NotificationManager
    /// </summary>
    private void SubscribeForBlockNotifications(IIdentLocalNotificationManager localNotificationManager, IRequiredServicesForDoNotificationSubscription servcieProvider)
    {
      BlockNotificationManagerForTarget blockNotificationManager;
      // There is one block manager per target. All listeners on the same target share its service
      // subscriptions.
      if (!m_TargetBlockHandlers.ContainsKey(localNotificationManager.Target))
      {
        blockNotificationManager = new BlockNotificationManagerForTarget();
        blockNotificationManager.Subscribe(localNotificationManager, servcieProvider);
        m_TargetBlockHandlers.Add(localNotificationManager.Target, blockNotificationManager);
      }
      else
      {
        blockNotificationManager = (BlockNotificationManagerForTarget)m_TargetBlockHandlers[localNotificationManager.Target];
        blockNotificationManager.Subscribe(localNotificationManager, servcieProvider);
      }
    }

    /// <summary>
    /// Manages all the Block Interface subscription for the give NotificationManagerId
    /// </summary>
    private void SubscribeForInterfaceNotifications(IIdentLocalNotificationManager localNotificationManager, IRequiredServicesForDoNotificationSubscription servcieProvider)
    {
      //only subscribe if user context supports block interfaces
      if (!localNotificationManager.IsBlockInterfaceAccessible)
      {
        return;
      }

      // Block interface managers are keyed by context object, not by target.
      if (!m_BlockInterfaceHandlers.ContainsKey(localNotificationManager.ContextObject))
      {
        //request service for notification subscription
        var blockInterfaceNotificationService = servcieProvider.TryGetBlockInterfaceNotificationService();

        // The service is only required when a new interface manager has to be created. Listeners
        // joining an existing one do not need it.
        if (blockInterfaceNotificationService == null)
        {
          throw new IdentManagerException("RequiredService IBlockInterfaceNotificationService was not available during notification subscription");
        }

        // The manager is added to the table before Subscribe runs. If Subscribe throws, the entry
        // stays with no listeners.
        var blockInterfaceNotifiacionManager = new BlockInterfaceNotificationManager(blockInterfaceNotificationService);
        m_BlockInterfaceHandlers.Add(localNotificationManager.ContextObject, blockInterfaceNotifiacionManager);

        blockInterfaceNotifiacionManager.Subscribe(localNotificationManager);
      }
      else
      {
        m_BlockInterfaceHandlers[localNotificationManager.ContextObject].Subscribe(localNotificationManager);
      }
    }

    /// <summary>
    /// Manages all the Unit subscription for the give NotificationManagerId
    /// </summary>
    private void SubscribeForUnitNotifications(IIdentLocalNotificationManager localNotificationManager, IRequiredServicesForDoNotificationSubscription servcieProvider)
    {
			// When the target does not support units, no unit manager is created. Unsubscribe then
			// finds no entry and does nothing.
			if (localNotificationManager.AreUnitsSupported)
			{
				UnitNotificationManagerForTarget unitNotificationManager;
				if (!m_UnitHandlers.ContainsKey(localNotificationManager.Target))
				{
					// A unit manager gets the target and the services when it is built, while the
					// listener is added separately.
					unitNotificationManager = new UnitNotificationManagerForTarget(localNotificationManager.Target, servcieProvider);
					m_UnitHandlers.Add(localNotificationManager.Target, unitNotificationManager);
				}
				else
				{
					unitNotificationManager = m_UnitHandlers[localNotificationManager.Target];
				}

				unitNotificationManager.Subscribe(localNotificationManager);
			}
		}

		/// <summary>
		/// Subscribe for target specific NamedValueType notifications.
		/// </summary>
		/// <param name="localNotificationManager">The local notification manager.</param>
		/// <param name="serviceProvider">The service provider.</param>
		private void SubscribeForNamedValueTypeNotifications(IIdentLocalNotificationManager localNotificationManager, IRequiredServicesForDoNotificationSubscription serviceProvider)
		{
      NamedValueTypeNotificationManagerForTarget namedValueTypeNotificationManager;
      ICoreObject target = localNotificationManager.Target;

			NamedValueTypeNotificationManagerForTarget v;
      // One NamedValueType manager per target, created when first needed. The services are passed
      // with each Subscribe call.
      if(!m_NamedValueTypeHandlersForTarget.TryGetValue(target, out v)){
				namedValueTypeNotificationManager = new NamedValueTypeNotificationManagerForTarget();
				m_NamedValueTypeHandlersForTarget.Add(target, namedValueTypeNotificationManager);
			}
			else
			{
				namedValueTypeNotificationManager = m_NamedValueTypeHandlersForTarget[target];
			}

			namedValueTypeNotificationManager.Subscribe(localNotificationManager, serviceProvider);
		}

		/// <summary>
		/// Removes all the Subscription of the given NotificationManager for Block Notifications
		/// </summary>
		private void UnsubscribeFromBlockNotifications(IIdentLocalNotificationManager localNotificationManager)
    {
      // Removing a listener from a target that has no handler does nothing.
      if (m_TargetBlockHandlers.ContainsKey(localNotificationManager.Target))
      {
        var blockNotificationManager = (BlockNotificationManagerForTarget)m_TargetBlockHandlers[localNotificationManager.Target];
        blockNotificationManager.Unsubscribe(localNotificationManager);

        // Dropping the emptied manager means the next subscriber for this target builds a fresh
        // one.
        if (!blockNotificationManager.HasSubscriptions)
        {
          m_TargetBlockHandlers.Remove(localNotificationManager.Target);
        }
      }
    }


    /// <summary>
    /// Removes all the Subscription of the given NotificationManager for Block Interface Notifications
    /// </summary>
    private void UnsubscribeFromInterfaceNotifications(IIdentLocalNotificationManager localNotificationManager)
    {
      // This must match the check in SubscribeForInterfaceNotifications. Otherwise entries in the
      // interface table would never be removed.
      if (!localNotificationManager.IsBlockInterfaceAccessible)
      {
        return;
      }

      BlockInterfaceNotificationManager blockInterfaceNotificationManager;
      if (m_BlockInterfaceHandlers.TryGetValue(localNotificationManager.ContextObject, out blockInterfaceNotificationManager))
      {
        blockInterfaceNotificationManager.Unsubscribe(localNotificationManager);
        if (!blockInterfaceNotificationManager.HasSubscriptions)
        {
          m_BlockInterfaceHandlers.Remove(localNotificationManager.ContextObject);
        }
      }
    }

    /// <summary>
    /// Removes all the Subscription of the given NotificationManager for Unit Notifications
    /// </summary>
    private void  UnsubscribeFromUnitNotifications(IIdentLocalNotificationManager localNotificationManager)
    {
      if (m_UnitHandlers.ContainsKey(localNotificationManager.Target))
      {
        UnitNotificationManagerForTarget unitNotificationManager = m_UnitHandlers[localNotificationManager.Target];
        unitNotificationManager.Unsubscribe(localNotificationManager);

        if (!unitNotificationManager.HasSubscriptions)
        {
          m_UnitHandlers.Remove(localNotificationManager.Target);
        }
      }
    }

		/// <summary>
		/// Removes all subscriptions of the given NotificationManager for NamedValueType Notifications
		/// </summary>
		/// <param name="localNotificationManager"></param>
		private void UnsubscribeFromNamedValueTypeNotifications(IIdentLocalNotificationManager localNotificationManager)
		{
      ICoreObject target = localNotificationManager.Target;
			NamedValueTypeNotificationManagerForTarget v;
      if (m_NamedValueTypeHandlersForTarget.TryGetValue(target, out v))
			{
				NamedValueTypeNotificationManagerForTarget namedValueTypeNotificationManager = m_NamedValueTypeHandlersForTarget[target];
				namedValueTypeNotificationManager.Unsubscribe(localNotificationManager);

				// Once no listeners remain, the target entry is removed, so the table only holds
				// targets that are still observed.
				if (!namedValueTypeNotificationManager.HasSubscriptions)
				{
					m_NamedValueTypeHandlersForTarget.Remove(target);
				}
			}
		}

    #endregion

  }
}
