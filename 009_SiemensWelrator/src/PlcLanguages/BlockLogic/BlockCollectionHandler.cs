using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	/// <summary>
	/// Handler for creation, deletion and changes of program blocks 
	/// stored within an IecCollection of an IecController.
	/// </summary>
	internal sealed class BlockCollectionHandler
	{
		/// <summary>
		/// The controller target instance
		/// </summary>
		private readonly ICoreObject m_ControllerTarget;

		/// <summary>
		/// The working context of the controller target
		/// </summary>
		private readonly IWorkingContext m_WorkingContext;

		/// <summary>
		/// Sender passed to the collection event handlers
		/// </summary>
		private readonly object m_CollectionEvents;

		/// <summary>
		/// Provides access to NotificationService
		/// </summary>
		private INotificationServiceIecplObjects NotificationServiceIecplObjects
		{
			get
			{
				// While the working context is detaching or detached no service is looked up;
				// callers treat null as "do nothing", so subscribe and unsubscribe become no-ops
				// then.
				if (m_WorkingContext.IsDetaching || m_WorkingContext.IsDetached)
				{
					return null;
				}

				return ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<INotificationServiceIecplObjects>(m_WorkingContext);
			}
		}

		/// <summary>
		/// The ControllerTarget
		/// </summary>
		private ICoreObject ControllerTarget
		{
			get { return m_ControllerTarget; }
		}

		/// <summary>
		/// Is at least one event for creation, deletion or changes in the target specified
		/// </summary>
		public bool HasHandler
		{
			get 
			{
				// True as soon as any per-kind or global event has a subscriber; filters do not
				// count.
				foreach(BlockTypeAddedHandler typeAddedHandler in m_TypeAddedEvents.Values)
				{
					if (typeAddedHandler.HasHandler)
					{
						return true;
					}
				}
				foreach(BlockTypeDeletedHandler typeDeletedHandler in m_TypeDeletedEvents.Values)
				{
					if (typeDeletedHandler.HasHandler)
					{
						return true;
					}
				}
				foreach(BlockTypeModifiedHandler typeModifiedHandler in m_TypeModifiedEvents.Values)
				{
					if (typeModifiedHandler.HasHandler)
					{
						return true;
					}
				}
				// An event with no subscribers is null, so the null test alone already decides;
				// the length test adds nothing but matches the other checks.
				if (this.BlockAddedEvent != null && this.BlockAddedEvent.GetInvocationList().Length > 0)
				{
					return true;
				}
				if (this.BlockDeletedEvent != null && this.BlockDeletedEvent.GetInvocationList().Length > 0)
				{
					return true;
				}
				if (this.BlockModifiedEvent != null && this.BlockModifiedEvent.GetInvocationList().Length > 0)
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Global event for creation of blocks in the target
		/// </summary>
		private event BlockAddedEventHandler BlockAddedEvent;

		/// <summary>
		/// Global event for deletion of blocks in the target
		/// </summary>
		private event BlockDeletedEventHandler BlockDeletedEvent;

		/// <summary>
		/// Global event for changes of blocks in the target
		/// </summary>
		private event BlockModifiedEventHandler BlockModifiedEvent;

		/// <summary>
		/// Events for creation of all blocks of a BlockType
		/// </summary>
		private readonly PEDictionary<BlockClass, BlockTypeAddedHandler> m_TypeAddedEvents =
			new PEDictionary<BlockClass, BlockTypeAddedHandler>();

		/// <summary>
		/// Events for deletion of all blocks of a BlockType
		/// </summary>
		private readonly PEDictionary<BlockClass, BlockTypeDeletedHandler> m_TypeDeletedEvents =
			new PEDictionary<BlockClass, BlockTypeDeletedHandler>();

		/// <summary>
		/// Events for changes of all blocks of a BlockType
		/// </summary>
		private readonly PEDictionary<BlockClass, BlockTypeModifiedHandler> m_TypeModifiedEvents =
			new PEDictionary<BlockClass, BlockTypeModifiedHandler>();

		/// <summary>
		/// Service for filtering Modified Events.
		/// </summary>
		private readonly PEDictionary<BlockModifiedEventHandler, string[]> m_HandlerBlockFilter = new PEDictionary<BlockModifiedEventHandler, string[]>();

		/// <summary>
		/// Identifier for the write Notification of DO collection changes
		/// </summary>
		private int m_WriteNotificationId = -1;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="controllerTarget">The controller target instance.</param>
		public BlockCollectionHandler(ICoreObject controllerTarget)
		{
			m_ControllerTarget = controllerTarget;
			m_WorkingContext = CoreExtensions.GetWorkingContext(controllerTarget);
			// The subscription is made at once, so news flows even before any handler is added;
			// UnregisterEventHandlers ends it.
			RegisterCollectionChangedEvents();
		}

		/// <summary>
		/// Invokes the BlockModifiedEvent for the specified block with the
		/// logic that only global or handlers with correct filter installed are called
		/// </summary>
		/// <param name="block">block which is changed</param>
		/// <param name="type">type of the block</param>
		/// <param name="attributeSet">attributeset of the changed attribute</param>
		/// <param name="attributeName">name of the changed attribute</param>
		public void InvokeBlockModifiedEvent(ICoreObject block, BlockClass type, string attributeSet, string attributeName)
		{
			// Modified news for a block of kind Unknown reaches no handler at all, not even the
			// global ones, so a caller must resolve the kind before calling.
			if (type != BlockClass.Unknown)
			{
				// Invoke event handlers for specialized events
				BlockTypeModifiedHandler typeSpecificHandler;
				if (m_TypeModifiedEvents.TryGetValue(type, out typeSpecificHandler))
				{
					typeSpecificHandler.Invoke(block, attributeSet, attributeName);
				}

				if (this.BlockModifiedEvent != null)
				{
					// The filter key joins set and name with a dot, e.g. set "Interface" and name
					// "Name" give "Interface.Name"; filter entries must use this exact,
					// case-sensitive form.
					string attrName = attributeSet + "." + attributeName;

					// Invoke event handlers for global block event
					foreach (BlockModifiedEventHandler globalHandler in this.BlockModifiedEvent.GetInvocationList())
					{
						string[] blockFilter;

						// A global handler with a filter is called at most once per change, even
						// if the key occurs several times in its filter; a handler without a
						// filter entry gets every change.
						if (m_HandlerBlockFilter.TryGetValue(globalHandler, out blockFilter)) 
						{
							// filter must pass
							for (int i = 0; i < blockFilter.Length; ++i)
							{
								if (blockFilter[i] == attrName) {
									globalHandler(block, attributeSet, attributeName);
									break;
								}
							}
						} else {
							// no filter; so call each ModifiedEvent
							globalHandler(block, attributeSet, attributeName);
						}
					}
				}
			}
		}

		/// <summary>
		/// Global event for creation of blocks in the target
		/// </summary>
		public void AddBlockAddedHandler(BlockClass type, BlockAddedEventHandler handler)
		{
			if (handler != null)
			{
				BlockTypeAddedHandler typedHandler = null;
				// Unknown stands for "all block kinds" and goes to the global event; any other
				// kind gets its own handler object, created on first use.
				if ((type != BlockClass.Unknown) && !m_TypeAddedEvents.TryGetValue(type, out typedHandler))
				{
					typedHandler = new BlockTypeAddedHandler();
					m_TypeAddedEvents.Add(type, typedHandler);
				}
				else if (type == BlockClass.Unknown)
				{
					this.BlockAddedEvent += handler;
				}
				if (typedHandler != null)
				{
					typedHandler.AddedEvent += handler;
				}
			}
		}

		/// <summary>
		/// Remove the created event handler corresponding to the specified target.
		/// </summary>
		/// <param name="type">The block type.</param>
		/// <param name="handler">The handler that should be unregistered.</param>
		public void RemoveBlockAddedHandler(BlockClass type, BlockAddedEventHandler handler)
		{
			if (handler != null)
			{
				BlockTypeAddedHandler typedHandler;
				// Removing for a kind that was never registered does nothing; the per-kind object
				// stays in the table even when it has no handlers left.
				if ((type != BlockClass.Unknown) && m_TypeAddedEvents.TryGetValue(type, out typedHandler))
				{
					typedHandler.AddedEvent -= handler;
				}
				else if (type == BlockClass.Unknown)
				{
					this.BlockAddedEvent -= handler;
				}
			}
		}

		/// <summary>
		/// Global event for deletion of blocks in the target
		/// </summary>
		public void AddBlockDeletedHandler(BlockClass type, BlockDeletedEventHandler handler)
		{
			if (handler != null)
			{
				BlockTypeDeletedHandler typedHandler = null;
				if ((type != BlockClass.Unknown) && !m_TypeDeletedEvents.TryGetValue(type, out typedHandler))
				{
					typedHandler = new BlockTypeDeletedHandler();
					m_TypeDeletedEvents.Add(type, typedHandler);
				}
				else if (type == BlockClass.Unknown)
				{
					this.BlockDeletedEvent += handler;
				}
				if (typedHandler != null)
				{
					typedHandler.DeletedEvent += handler;
				}
			}
		}

		/// <summary>
		/// Remove the deleted event handler corresponding to the specified target.
		/// </summary>
		/// <param name="type">The block type.</param>
		/// <param name="handler">The handler that should be unregistered.</param>
		public void RemoveBlockDeletedHandler(BlockClass type, BlockDeletedEventHandler handler)
		{
			if (handler != null)
			{
				BlockTypeDeletedHandler typedHandler;
				if ((type != BlockClass.Unknown) && m_TypeDeletedEvents.TryGetValue(type, out typedHandler))
				{
					typedHandler.DeletedEvent -= handler;
				}
				else if (type == BlockClass.Unknown)
				{
					this.BlockDeletedEvent -= handler;
				}
			}
		}

		/// <summary>
		/// Global event for block changes of the target
		/// </summary>
		public void AddBlockModifiedHandler(BlockClass type, BlockModifiedEventHandler handler, string[] attributesFilter)
		{
			if (handler != null)
			{
				BlockTypeModifiedHandler typedHandler = null;
				if ((type != BlockClass.Unknown) && !m_TypeModifiedEvents.TryGetValue(type, out typedHandler))
				{
					// A kind gets its modified handler object only on the first registration, and
					// the handler and filter are handed to its constructor; later registrations
					// are added to that object.
					typedHandler = new BlockTypeModifiedHandler(handler, attributesFilter);
					m_TypeModifiedEvents.Add(type, typedHandler);
				}
				else if (type != BlockClass.Unknown)
				{
					typedHandler.AddHandler(handler, attributesFilter);
				}
				else if (type == BlockClass.Unknown)
				{
					this.BlockModifiedEvent += handler;

					if (attributesFilter != null)
					{
						// The filter is keyed by the delegate, so a second registration of an
						// equal delegate with a filter makes the dictionary Add call run into an
						// existing key.
						m_HandlerBlockFilter.Add(handler, attributesFilter);
					}
				}
			}
		}

		/// <summary>
		/// Remove the modified event handler corresponding to the specified target.
		/// </summary>
		/// <param name="type">The block type.</param>
		/// <param name="handler">The handler that should be unregistered.</param>
		public void RemoveBlockModifiedHandler(BlockClass type, BlockModifiedEventHandler handler)
		{
			if (handler != null)
			{
				BlockTypeModifiedHandler typedHandler;
				if ((type != BlockClass.Unknown) && m_TypeModifiedEvents.TryGetValue(type, out typedHandler))
				{
					typedHandler.ModifiedEvent -= handler;
				}
				else if (type == BlockClass.Unknown)
				{
					this.BlockModifiedEvent -= handler;
				}
				// The filter entry is dropped whatever the kind, since the global filter table is
				// shared by all registrations of the same delegate.
				m_HandlerBlockFilter.Remove(handler);
			}
		}

		/// <summary>
		/// Unregisters all currently registered temporary event handlers.
		/// </summary>
		public void UnregisterEventHandlers()
		{
			// Per-kind objects are emptied but kept in their tables, so HasHandler turns false
			// while later additions reuse them.
			foreach(BlockTypeAddedHandler typeAddedHandler in m_TypeAddedEvents.Values)
			{
				typeAddedHandler.UnregisterEvents();
			}
			foreach(BlockTypeDeletedHandler typeDeletedHandler in m_TypeDeletedEvents.Values)
			{
				typeDeletedHandler.UnregisterEvents();
			}
			foreach(BlockTypeModifiedHandler typeModifiedHandler in m_TypeModifiedEvents.Values)
			{
				typeModifiedHandler.UnregisterEvents();
			}

			if (this.BlockAddedEvent != null)
			{
				// The invocation list is a snapshot, so removing each delegate while looping over
				// it is allowed.
				foreach (BlockAddedEventHandler eventHandlerDelegate in this.BlockAddedEvent.GetInvocationList())
				{
					this.BlockAddedEvent -= eventHandlerDelegate;
				}
			}
			if (this.BlockDeletedEvent != null)
			{
				foreach (BlockDeletedEventHandler eventHandlerDelegate in this.BlockDeletedEvent.GetInvocationList())
				{
					this.BlockDeletedEvent -= eventHandlerDelegate;
				}
			}
			if (this.BlockModifiedEvent != null)
			{
				foreach (BlockModifiedEventHandler eventHandlerDelegate in this.BlockModifiedEvent.GetInvocationList())
				{
					this.BlockModifiedEvent -= eventHandlerDelegate;
				}
			}
			this.m_HandlerBlockFilter.Clear();
			// The service subscription is ended last, after all handlers are gone, so no news is
			// passed on to a half-cleared handler set.
			UnregisterCollectionChangedEvents();
		}

		/// <summary>
		/// Register collection changed event handlers
		/// </summary>
		private void RegisterCollectionChangedEvents()
		{
			// The id -1 marks "not subscribed"; checking it keeps a second call from adding a
			// second subscription to the same target.
			if (NotificationServiceIecplObjects != null && m_WriteNotificationId == -1)
			{
				m_WriteNotificationId = NotificationServiceIecplObjects.SubscribeForObjectsInTarget(
					NotificationType.NotifyBeforeChanges,
					IecplObjectChangeTypes.ObjectAdded | IecplObjectChangeTypes.ObjectRemoved,
					this.ControllerTarget,
					OnCollectionChanged);
			}
		}

		/// <summary>
		/// Deregister collection changed event handlers
		/// </summary>
		private void UnregisterCollectionChangedEvents()
		{
			// The id goes back to -1 only after a successful unsubscribe, so a later register call
			// may subscribe again.
			if (NotificationServiceIecplObjects != null && m_WriteNotificationId != -1)
			{
				NotificationServiceIecplObjects.UnsubscribeNotification(m_WriteNotificationId);
				m_WriteNotificationId = -1;
			}
		}

		/// <summary>
		/// Handle the OnCollectionChangedEvent of the Target.
		/// </summary>
		/// <param name="notificationType">The notification type.</param>
		/// <param name="changeTypes">The kinds of changes.</param>
		/// <param name="objectChanges">The changed objects.</param>
		public void OnCollectionChanged(NotificationType notificationType, IecplObjectChangeTypes changeTypes, IIecplObjectChanges objectChanges)
		{
			// Only before-change notifications are handled, matching the single kind this class
			// subscribes with.
			if((notificationType != NotificationType.NotifyBeforeChanges))
			{
				return;
			}

			// The subscription asks only for added and removed objects, and this mask check keeps
			// any other change kind from being turned into collection news.
			if((changeTypes & (IecplObjectChangeTypes.ObjectAdded | IecplObjectChangeTypes.ObjectRemoved)) != 0)
			{
				foreach(IIecplObjectChange e in objectChanges.GetChangedIecplObjects())
				{
					// Added is tested before Removed, so a change that carries both flags is
					// reported only as an addition; entries whose core object is null raise
					// nothing.
					if((e.ChangeTypes & IecplObjectChangeTypes.ObjectAdded) != 0 && e.ChangedObject.CoreObject != null)
					{
						// The two zero arguments are the index values passed to the collection
						// event args; this handler has no position to report.
						CoreObjectCollectionEventArgs coreObjectCollectionEventArgs = new CoreObjectCollectionEventArgs(e.ChangedObject.CoreObject, CollectionEventReason.Add,
							0, 0);
						BlockTypeAddedHandler typedHandler;
						// The per-kind handlers run before the global event for the same object,
						// so per-kind subscribers see each addition first.
						if (m_TypeAddedEvents.TryGetValue(e.ChangedObject.Blocktype, out typedHandler) && (typedHandler != null))
						{
							typedHandler.Invoke(m_CollectionEvents, coreObjectCollectionEventArgs);
						}
						if (this.BlockAddedEvent != null)
						{
							BlockAddedEvent(m_CollectionEvents, coreObjectCollectionEventArgs);
						}
					}
					else if((e.ChangeTypes & IecplObjectChangeTypes.ObjectRemoved) != 0 && e.ChangedObject.CoreObject != null)
					{
						CoreObjectCollectionEventArgs coreObjectCollectionEventArgs = new CoreObjectCollectionEventArgs(e.ChangedObject.CoreObject, CollectionEventReason.Remove,
							0, 0);
						BlockTypeDeletedHandler typedHandler;
						// Removal news is raised here, before the change is applied, because the
						// subscription uses NotifyBeforeChanges, so handlers can still read the
						// block.
						if (m_TypeDeletedEvents.TryGetValue(e.ChangedObject.Blocktype, out typedHandler) && (typedHandler != null))
						{
							typedHandler.Invoke(m_CollectionEvents, coreObjectCollectionEventArgs);
						}
						if (this.BlockDeletedEvent != null)
						{
							BlockDeletedEvent(m_CollectionEvents, coreObjectCollectionEventArgs);
						}
					}
				}
			}
		}

		#region private/local classes and callback methods for event handling
		/// <summary>
		/// Event handler collection for a specific block type
		/// </summary>
		private sealed class BlockTypeAddedHandler
		{
			#region Event
			/// <summary>
			/// The impl event.
			/// </summary>
			private event BlockAddedEventHandler m_BlockAddedEvent;

			public event BlockAddedEventHandler AddedEvent
			{
				add
				{
					if (value != null)
					{
						// A delegate already in the list is not added again, so one subscriber
						// gets each piece of news once per kind; the global events have no such
						// check.
						if (m_BlockAddedEvent == null || Array.IndexOf(m_BlockAddedEvent.GetInvocationList(), value) < 0)
						{
							m_BlockAddedEvent += value;
						}
					}
				}
				remove
				{
					if (value != null)
					{
						m_BlockAddedEvent -= value;
					}
				}
			}
			#endregion

			/// <summary>
			/// Is at least one event handler for event registered
			/// </summary>
			public bool HasHandler
			{
				get
				{
					if (this.m_BlockAddedEvent != null && this.m_BlockAddedEvent.GetInvocationList().Length > 0)
					{
						return true;
					}
					return false;
				}
			}

			public BlockTypeAddedHandler()
			{
			}

			/// <summary>
			/// invokes all registered handler with the specified arguments
			/// </summary>
			public void Invoke(object sender, CoreObjectCollectionEventArgs args)
			{
				if (this.m_BlockAddedEvent != null)
				{
					this.m_BlockAddedEvent(sender, args);
				}
			}

			/// <summary>
			/// unregisters all currently registered handler
			/// </summary>
			public void UnregisterEvents()
			{
				if (this.m_BlockAddedEvent != null)
				{
					foreach (BlockAddedEventHandler eventHandlerDelegate in this.m_BlockAddedEvent.GetInvocationList())
					{
						this.m_BlockAddedEvent -= eventHandlerDelegate;
					}
				}
			}
		}
		private sealed class BlockTypeDeletedHandler
		{
			#region Event
			/// <summary>
			/// The impl event.
			/// </summary>
			private event BlockDeletedEventHandler m_BlockDeletedEvent;

			public event BlockDeletedEventHandler DeletedEvent
			{
				add
				{
					if (value != null)
					{
						if (m_BlockDeletedEvent == null || Array.IndexOf(m_BlockDeletedEvent.GetInvocationList(), value) < 0)
						{
							m_BlockDeletedEvent += value;
						}
					}
				}
				remove
				{
					if (value != null)
					{
						m_BlockDeletedEvent -= value;
					}
				}
			}
			#endregion

			/// <summary>
			/// Is at least one event handler for event registered
			/// </summary>
			public bool HasHandler
			{
				get
				{
					if (this.m_BlockDeletedEvent != null && this.m_BlockDeletedEvent.GetInvocationList().Length > 0)
					{
						return true;
					}
					return false;
				}
			}

			public BlockTypeDeletedHandler()
			{
			}

			/// <summary>
			/// invokes all registered handler with the specified arguments
			/// </summary>
			public void Invoke(object sender, CoreObjectCollectionEventArgs args)
			{
				if (this.m_BlockDeletedEvent != null)
				{
					this.m_BlockDeletedEvent(sender, args);
				}
			}

			/// <summary>
			/// unregisters all currently registered handler
			/// </summary>
			public void UnregisterEvents()
			{
				if (this.m_BlockDeletedEvent != null)
				{
					foreach (BlockDeletedEventHandler eventHandlerDelegate in this.m_BlockDeletedEvent.GetInvocationList())
					{
						this.m_BlockDeletedEvent -= eventHandlerDelegate;
					}
				}
			}
		}

		/// <summary>
		/// Class encapsulating collection changed routines for specific block type  used by BlockCollectionHandler
		/// </summary>
		private sealed class BlockTypeModifiedHandler
		{
			#region Event
			/// <summary>
			/// The impl event.
			/// </summary>
			private event BlockModifiedEventHandler m_BlockModifiedEvent;

			public event BlockModifiedEventHandler ModifiedEvent
			{
				add
				{
					if (value != null)
					{
						if (m_BlockModifiedEvent == null || Array.IndexOf(m_BlockModifiedEvent.GetInvocationList(), value) < 0)
						{
							m_BlockModifiedEvent += value;
						}
					}
				}
				remove
				{
					if (value != null)
					{
						m_BlockModifiedEvent -= value;
					}
				}
			}
			#endregion

			/// <summary>
			/// Is at least one event handler for event registered
			/// </summary>
			public bool HasHandler
			{
				get
				{
					if (this.m_BlockModifiedEvent != null && this.m_BlockModifiedEvent.GetInvocationList().Length > 0)
					{
						return true;
					}
					return false;
				}
			}

			/// <summary>
			/// Filters for this block kind only; they are separate from the global filter table of
			/// the outer class.
			/// </summary>
			private readonly IDictionary<BlockModifiedEventHandler, string[]> m_HandlerBlockFilter = new PEDictionary<BlockModifiedEventHandler, string[]>();

			public BlockTypeModifiedHandler(BlockModifiedEventHandler handler, string[] attributeFilter)
			{
				// The event is always empty in the constructor, so this test always passes and the
				// first handler is always added.
				if (m_BlockModifiedEvent == null || Array.IndexOf(m_BlockModifiedEvent.GetInvocationList(), handler) < 0)
				{
					m_BlockModifiedEvent += handler;
				}
				// An empty filter array is not stored, so that handler receives every change, as
				// if it had no filter.
				if (attributeFilter != null && attributeFilter.Length > 0)
				{
					m_HandlerBlockFilter.Add(handler, attributeFilter);
				}
			}

			/// <summary>
			/// adds a handler with its optional filter
			/// </summary>
			public void AddHandler(BlockModifiedEventHandler handler, string[] attributeFilter)
			{
				ModifiedEvent += handler;
				if (attributeFilter != null && attributeFilter.Length > 0)
				{
					m_HandlerBlockFilter[handler] = attributeFilter;
				}
			}

			/// <summary>
			/// invokes all registered handler with the specified arguments
			/// </summary>
			public void Invoke(object sender, string attributeSet, string attributeName)
			{
				if (this.m_BlockModifiedEvent != null)
				{
					string attrName = attributeSet + "." + attributeName;
					// Each handler is tested against its own filter, using the same dotted key and
					// rule as the global handlers.
					foreach (BlockModifiedEventHandler blockModifiedEventHandler in this.m_BlockModifiedEvent.GetInvocationList())
					{
						string[] blockFilter = null;
						if (m_HandlerBlockFilter.TryGetValue(blockModifiedEventHandler, out blockFilter))
						{
							for (int i = 0; i < blockFilter.Length; ++i)
							{
								if (blockFilter[i] == attrName)
								{
									blockModifiedEventHandler(sender, attributeSet, attributeName);
									break;
								}
							}
						}
						else
						{
							blockModifiedEventHandler(sender, attributeSet, attributeName);
						}
					}
				}
			}

			/// <summary>
			/// Unregister all events
			/// </summary>
			public void UnregisterEvents()
			{
				if (this.m_BlockModifiedEvent != null)
				{
					foreach (BlockModifiedEventHandler eventHandlerDelegate in this.m_BlockModifiedEvent.GetInvocationList())
					{
						this.m_BlockModifiedEvent -= eventHandlerDelegate;
					}
				}
				// Filters are cleared along with the handlers so that a delegate added again later
				// starts without an old filter.
				m_HandlerBlockFilter.Clear();
			}
		}
		#endregion
	}
}
