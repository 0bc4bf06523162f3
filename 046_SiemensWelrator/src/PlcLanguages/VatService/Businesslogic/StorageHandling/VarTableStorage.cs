/*
 * Wraps a persisted variable-table core object: it exposes the object's core and table attribute
 * sets as properties, writes the name, comment, monitor level, layout and id-manager state back to
 * them, and lazily builds the storage for the table's variable lines from the linked item
 * container. The constructor reads both attribute sets and loads a VatIdManager from the stored
 * current-id position and free-id list, and GetNextFreeId and RecycleObjectId write the manager
 * state back after they change it. EnableNotifications creates a
 * VarTableStorageNotificationHandling that subscribes to update and write notifications on the
 * core object. It routes each one, by notification type and change flags, to handlers that forward
 * attribute-specific and general events to the table notifier. Flush flushes the line storage, if
 * one was built, and then stamps the modified time.
 */
using System;
using System.Diagnostics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.PlcLanguages.VatService.Model;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.Lang.VatService.Businesslogic.IdentAccess;
using Siemens.Welrator.PlcLanguages.VatService.Layout;
using Siemens.Automation.ObjectFrame.Data;
using System.Globalization;
using IFlushable = Siemens.Welrator.PlcLanguages.BlockEditorFrame.IFlushable;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling
{
	/// <summary>
	/// Keeps the core object and its two attribute sets for its whole lifetime, and most properties
	/// read those sets directly, so they depend on the constructor having run with a valid table
	/// object.
	/// </summary>
	internal sealed class VarTableStorage : IVarTableStorage, IFlushable, IComparable<IVarTableStorage>, IVarTableStorageNotifications
	{
		/// <summary>
		/// Null until CreateVarLineCollection, GetVarLineCollectionStorage or GetLineNumber first
		/// builds it, then reused. Flush therefore has to tolerate it being null.
		/// </summary>
		private IVarLineCollectionStorage m_VarLineCollectionStorage;

		private ICoreObject m_CoreObject;
		private ICoreAttributes m_CoreAttributes;
		private IVarTableAttributeData m_VarTableData;

		private INotifyTable m_TableNotifier;

		/// <summary>
		/// Non-null only between EnableNotifications and DisableNotifications, and it holds the
		/// active subscription ids.
		/// </summary>
		private VarTableStorageNotificationHandling m_StorageNotificationHandling;

		/// <summary>
		/// Built lazily by the Layout getter from the stored layout blob, with StoreLayout passed
		/// to it as the write-back callback.
		/// </summary>
		private VarTableLayout m_Layout;

		/// <summary>
		/// In-memory id allocator whose NextFreeId and FreeIds StoreVatIdManagerData mirrors into
		/// PositionCurrentId and FreeIds of the table attribute data.
		/// </summary>
		private VatIdManager m_VatIdManager;

		/// <summary>
		/// Kept only in memory and never written to the attribute sets.
		/// </summary>
		private bool m_IsReadOnly;
		private IIdentAccessFactory m_IdentAccessFactory;

		#region properties

		public ICoreObject CoreObject
		{
			[DebuggerStepThrough()]
			get
			{
				return m_CoreObject;
			}
		}

		public ICoreObject ControllerTarget
		{
			[DebuggerStepThrough()]
			get
			{
				// Returns null instead of calling GetTarget when no core object is set.
				return (m_CoreObject != null) ? m_CoreObject.GetTarget() : null;
			}
		}

		public INotifyTable TableNotifier
		{
			[DebuggerStepThrough()]
			get
			{
				return m_TableNotifier;
			}
		}

		public string Author
		{
			[DebuggerStepThrough()]
			get
			{
				return m_CoreAttributes.Author;
			}
		}

		public long WebServerProperties
		{
			[DebuggerStepThrough()]
			get
			{
				return m_VarTableData.WebServerProperties;
			}
		}

		public string Name
		{
			[DebuggerStepThrough()]
			get
			{
				return m_CoreAttributes.Name;
			}
		}

		public Siemens.Welrator.Lang.Model.Debugging.MonOptLevel MonitorOptimizeLevel
		{
			[DebuggerStepThrough()]
			get
			{
				return m_VarTableData.MonOptLevel;
			}
		}

		public DateTime Created
		{
			[DebuggerStepThrough()]
			get
			{
				return m_CoreAttributes.CreationTime;
			}
		}

		public DateTime LastChanged
		{
			[DebuggerStepThrough()]
			get
			{
				return m_CoreAttributes.ModifiedTime;
			}
		}

		public VarTableLayout Layout
		{
			[DebuggerStepThrough()]
			get
			{
				// The layout is built only once. If the table data is null, the getter returns
				// null and the next call tries again.
				if (m_VarTableData != null && m_Layout == null)
				{
					m_Layout = new VarTableLayout(m_VarTableData.VarTableLayout, StoreLayout);
				}
				return m_Layout;
			}
		}

		public bool IsPersistanceOpen
		{
			[DebuggerStepThrough()]
			get
			{
				// Each link of the chain is checked, so the property returns false rather than
				// throwing when the object or its persistence is missing.
				if ((CoreObject != null) && (CoreObject.Persistence != null) && (CoreObject.Persistence.IsOpen))
				{
					return true;
				}
				return false;
			}
		}

		public VatIdManager IdManager
		{
			[DebuggerStepThrough()]
			get
			{
				return m_VatIdManager;
			}
		}

		public bool IsForceTable
		{
			[DebuggerStepThrough()]
			get
			{
				// Requires a non-null core object, because it is dereferenced here without a
				// check.
				return CoreObject.IsTypeOf(Siemens.Welrator.Lang.Model.Debugging.VarTableForceData.FullName);
			}
		}

		public int PositionCurrentId
		{
			[DebuggerStepThrough()]
			get
			{
				return m_VarTableData.PositionCurrentId;
			}
		}

		public System.Collections.Generic.IEnumerable<int> FreeIds
		{
			[DebuggerStepThrough()]
			get
			{
				return m_VarTableData.FreeIds;
			}
		}

		public bool IsReadOnly
		{
			[DebuggerStepThrough()]
			get
			{
				return m_IsReadOnly;
			}
			set
			{
				// The notifier is only told about real changes, so assigning the current value
				// raises no notification, and a missing notifier is skipped.
				if (m_IsReadOnly != value)
				{
					m_IsReadOnly = value;
					if (m_TableNotifier != null)
					{
						m_TableNotifier.NotifyReadOnlyChange();
					}
				}
			}
		}

		public bool MunichMode
		{
			get
			{
				// Returns exactly the value of IsForceTable.
				return IsForceTable;
			}
		}

		public bool IsPersistent
		{
			get
			{
				// Always true for this storage type.
				return true;
			}
		}

		#endregion

		#region construction/destruction

		/// <summary>
		/// Accepts core objects of the plain table type or the force table type only. The order of
		/// steps matters: LoadVatIdManager reads m_VarTableData, so the attribute sets must be
		/// fetched first, and the ident access factory receives this instance only after the id
		/// manager is loaded.
		/// </summary>
		public VarTableStorage(ICoreObject coreObject, INotifyTable tableNotifier)
		{
			// A null coreObject fails on this call with a NullReferenceException rather than the
			// ArgumentException below.
			if (!coreObject.IsTypeOf(Siemens.Welrator.Lang.Model.Debugging.VarTableData.FullName) && !coreObject.IsTypeOf(Siemens.Welrator.Lang.Model.Debugging.VarTableForceData.FullName))
			{
				// Note: could be removed if the method is only used with a known from of core object.
				throw new System.ArgumentException("Invalid argument of type '" + coreObject.GetType().FullName + "' passed. Expected: '" + Siemens.Welrator.Lang.Model.Debugging.VarTableData.FullName + "' or '" + Siemens.Welrator.Lang.Model.Debugging.VarTableForceData.FullName + "'.", "coreObject");
			}

			m_CoreObject = coreObject;
			m_TableNotifier = tableNotifier;

			// Both attribute sets are fetched once and cached, and all later property reads and
			// writes go through these cached references.
			m_VarTableData = (IVarTableAttributeData)m_CoreObject.GetAttributeSet(typeof(IVarTableAttributeData));
			m_CoreAttributes = (ICoreAttributes)m_CoreObject.GetAttributeSet(typeof(ICoreAttributes));

			LoadVatIdManager();

			m_IdentAccessFactory = new IdentAccessFactory(this);

		}
		#endregion

		#region methods

		public string StoreName(string name)
		{
			// The assignment expression yields the value just assigned, so the caller gets back
			// the name it passed in.
			return m_CoreAttributes.Name = name;
		}

		public void StoreMonitorOptimzeLevel(Siemens.Welrator.Lang.Model.Debugging.MonOptLevel optimzeLevel)
		{
			m_VarTableData.MonOptLevel = optimzeLevel;
		}

		/// <summary>
		/// Looks up the comment text for the given culture. A missing comment attribute and a
		/// missing entry for that culture both give an empty string, never null.
		/// </summary>
		public string GetComment(CultureInfo projectLanguage)
		{
			if (projectLanguage == null)
			{
				throw new ArgumentNullException("projectLanguage");
			}

			CoreTextAttribute textAttr = m_CoreAttributes.Comment;
			string comment = (textAttr != null) ? textAttr[projectLanguage] : null;

			if (comment != null)
			{
				return comment;
			}
			return string.Empty;
		}

		public string GetCommentOfDefaultLanguage()
		{
			// Requires CoreObject and its Context to be set, since both are dereferenced to find
			// the default language.
			return GetComment(CoreObject.Context.DefaultLanguage);
		}

		/// <summary>
		/// If no comment attribute exists yet, the factory creates one on the core object with the
		/// value in the given language, and coreObjectFactory is used only on that path. Otherwise
		/// the existing attribute gets the value for that language and is assigned back to Comment.
		/// </summary>
		public void SetComment(string value, CultureInfo projectLanguage, IVatCoreObjectFactory coreObjectFactory)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}

			CoreTextAttribute textAttr = m_CoreAttributes.Comment;

			if (textAttr == null)
			{
				CoreTextAttribute newAttribute = coreObjectFactory.CommentFactory.CreateCommentAttribute(CoreObject, false, value, projectLanguage);

				// Reads Comment from the attribute set again; if it is still missing after
				// creation, an error naming the table is thrown.
				if (m_CoreAttributes.Comment == null)
				{
					throw new VatServiceInvalidOperationException("Creating the comment for the table " + this.Name + " failed.");
				}
			}
			else
			{
				textAttr[projectLanguage] = value;
				m_CoreAttributes.Comment = textAttr;
			}
		}

		/// <summary>
		/// Called only by Flush, so every flush marks the table as modified, even when nothing else
		/// was written.
		/// </summary>
		private void TriggerLastChangedTimeStamp()
		{
			 // We must not use DateTime.Now because the CoreObject checks if its DateTime.kind is Utc.
			 // For times of daylight saving it may lead to problems.
			 m_CoreAttributes.ModifiedTime = DateTimeExtensions.EnhancedUtcNow;
		}

		/// <summary>
		/// Replaces the manager's in-memory state with the stored current position and the free-id
		/// array, after VatUtilities converts that array to a list.
		/// </summary>
		public void UpdateVatIdManagerFromStorage()
		{
			int positionCurrentId = m_VarTableData.PositionCurrentId;
			CoreArrayInt32 coreArrayFreeIds = m_VarTableData.FreeIds;
			System.Collections.Generic.List<int> freeIds = VatUtilities.GetIdListFromCoreArray(coreArrayFreeIds);

			m_VatIdManager.SetInitialValues(positionCurrentId, freeIds);
		}

		/// <summary>
		/// Writes the manager's next free id into PositionCurrentId and its free list back as a
		/// core array, which is the pair of values UpdateVatIdManagerFromStorage reads.
		/// </summary>
		private void StoreVatIdManagerData()
		{
			m_VarTableData.PositionCurrentId = m_VatIdManager.NextFreeId;
			m_VarTableData.FreeIds = VatUtilities.GetCoreArrayFromIdList(m_VatIdManager.FreeIds);
		}

		/// <summary>
		/// Each call wraps the same shared line storage in a new collection for the given parent.
		/// </summary>
		public IVarLineCollection CreateVarLineCollection(IVatParent parent)
		{
			CreateVarLineCollectionStorage();
			return new VarLineCollection(parent, m_VarLineCollectionStorage);
		}

		public IVarLineCollectionStorage GetVarLineCollectionStorage()
		{
			CreateVarLineCollectionStorage();
			return m_VarLineCollectionStorage;
		}

		public IIdentAccess CreateIdentAccess(bool withEventing)
		{
			return m_IdentAccessFactory.CreateIdentAccess(withEventing);
		}


		/// <summary>
		/// Builds the line storage once. It takes the first object linked through the aggregated
		/// item container link, checks that object's stored version against the current storage
		/// version, and wraps it. A null container throws a VatServiceException naming the table,
		/// and later calls return at once.
		/// </summary>
		private void CreateVarLineCollectionStorage()
		{
			if (m_VarLineCollectionStorage == null)
			{
				ICoreObject coreObjVarItemContainer = null;
				// The linked-object collection is disposed as soon as its first element is taken,
				// and only that element is kept.
				using (ICoreObjectCollection loSet1 = m_CoreObject.GetLinkedObjects(VarTableData.AggregatedVarItemContainer))
				{
					coreObjVarItemContainer = loSet1[0];
				}
				if (coreObjVarItemContainer == null)
				{
					throw new VatServiceException("VarItemContainer is not available in Table " + this.Name + ".");
				}
				
				// Check the version of the container and the values from the table
				string containerVersion = coreObjVarItemContainer.GetAttributeSet<IVarItemContainerAttributes>().Version;

				// This call should throws an exception if the versions are not equal
				StorageVersion.Current.ThrowIfNotEqual(containerVersion);				

				// The line storage receives a delegate that returns this table rather than the
				// table reference itself.
				m_VarLineCollectionStorage = new VarLineCollectionStorage(coreObjVarItemContainer, ()=>this);
			}
		}

		/// <summary>
		/// The handler field is simply overwritten, so call DisableNotifications before enabling
		/// again.
		/// </summary>
		public void EnableNotifications(INotificationService notificationService)
		{			
			m_StorageNotificationHandling = new VarTableStorageNotificationHandling(this, notificationService);
			m_StorageNotificationHandling.SignInStorageNotifications();
		}

		/// <summary>
		/// Does nothing when notifications are not enabled. After sign-out the handler is dropped,
		/// so the next EnableNotifications starts with empty subscription slots.
		/// </summary>
		public void DisableNotifications()
		{
			if (m_StorageNotificationHandling != null)
			{
				m_StorageNotificationHandling.SignOutStorageNotifications();
				m_StorageNotificationHandling = null;
			}
		}

		/// <summary>
		/// The line storage is flushed only if it has been created and implements IFlushable, while
		/// the modified time is stamped in every case.
		/// </summary>
		public void Flush()
		{
			IFlushable varLineCollectionStorage = m_VarLineCollectionStorage as IFlushable;
			if (varLineCollectionStorage != null)
			{
				varLineCollectionStorage.Flush();
			}

			TriggerLastChangedTimeStamp();
		}

		#endregion

		#region IComparable implementation

		/// <summary>
		/// A null other throws, and another table without a core object sorts after this one. The
		/// same core object compares equal. Otherwise names are compared ordinally ignoring case:
		/// "Tab1" against "tab2" is negative, and two different tables named "Motor" and "MOTOR"
		/// compare as 0.
		/// </summary>
		public int CompareTo(IVarTableStorage other)
		{
			if (other == null)
			{
				throw new ArgumentNullException("other");
			}
			
			if (other.CoreObject == null)
			{
				return -1;
			}

			if (CoreObject.Equals(other.CoreObject))
			{
				return 0;
			}

			return string.Compare(Name, other.Name, StringComparison.OrdinalIgnoreCase);

		}
		#endregion IComparable implementation

		#region IVarTableStorage implementation

		/// <summary>
		/// The stored id data is rewritten only when AddDeletedId returns true; otherwise storage
		/// is left untouched.
		/// </summary>
		public void RecycleObjectId(int value)
		{
			if (IdManager.AddDeletedId(value))
			{
				StoreVatIdManagerData();
			}
		}

		/// <summary>
		/// Hands out a fresh id and persists the manager state straight away, so storage matches
		/// after each allocation. With no manager or zero capacity it returns
		/// VatIdManager.OutOfRangeVal without writing anything.
		/// </summary>
		public int GetNextFreeId()
		{
			if ((IdManager != null) && (IdManager.Capacity > 0))
			{
				int newId = IdManager.GetNextFreeId();
				StoreVatIdManagerData();
				return newId;
			}
			else
			{
				return VatIdManager.OutOfRangeVal;
			}
		}

		/// <summary>
		/// Replaces the notifier that IsReadOnly uses, and also the one every notification handler
		/// uses, since they read TableNotifier when each event arrives.
		/// </summary>
		public void SetTableNotifier(INotifyTable tableNotifier)
		{
			m_TableNotifier = tableNotifier;
		}

		public int GetLineNumber(IVarLineStorage varLineStorage)
		{
			IVarLineCollectionStorage varLineCollectionStorage = this.GetVarLineCollectionStorage();
			int index = varLineCollectionStorage.IndexOf(varLineStorage);

			if (index == -1)
			{
				throw new VatServiceInvalidOperationException("The given IVarLineStorage instance is not contained in the storage.");
			}
				
			// The linenumber is one based - so we have to +1 here
			return index + 1;
		}
		#endregion IVarTableStorage implementation

		#region IVarTableStorageInternal implementation internal
		/// <summary>
		/// Serialises the layout through the Layout getter, which builds it if needed, and writes
		/// the blob into the table attribute data.
		/// </summary>
		public void StoreLayout()
		{
			CoreXmlBlob xmlBlob = this.Layout.GetCoreXmlBlobFromLayout();
			m_VarTableData.VarTableLayout = xmlBlob;
		}

		/// <summary>
		/// Creates a fresh manager with a CommonUIdProvider and fills it from storage. The
		/// constructor relies on this to make IdManager non-null.
		/// </summary>
		internal void LoadVatIdManager()
		{
			m_VatIdManager =  new VatIdManager(new CommonUIdProvider());
			UpdateVatIdManagerFromStorage();
		}

		/// <summary>
		/// Applies the single-object overload to each core object, so objects that are not of the
		/// plain table type pass through unchanged.
		/// </summary>
		internal static void ResetWebServerAttributesIn(System.Collections.Generic.IEnumerable<ICoreObject> tables)
		{
			foreach (ICoreObject tab in tables)
			{
				ResetWebServerAttributesIn(tab);    
			}
		}

		/// <summary>
		/// Applies the single-object overload to the core object of each storage.
		/// </summary>
		internal static void ResetWebServerAttributesIn(System.Collections.Generic.IEnumerable<IVarTableStorage> tables)
		{
			foreach(IVarTableStorage tab in tables)
			{
				ResetWebServerAttributesIn(tab.CoreObject);
			}
		}

		/// <summary>
		/// Only objects of the plain table type get WebServerProperties set to 0, and every other
		/// object, including force tables, is skipped.
		/// </summary>
		internal static void ResetWebServerAttributesIn(ICoreObject coreObject)
		{
			if (!coreObject.IsTypeOf(Siemens.Welrator.Lang.Model.Debugging.VarTableData.FullName))
			{
				return;
			}
			else
			{
				IVarTableAttributeData varTableData = (IVarTableAttributeData)coreObject.GetAttributeSet(typeof(IVarTableAttributeData));
				varTableData.WebServerProperties = 0;
			}
		}
		#endregion IVarTableStorageInternal implementation internal
	}

	/// <summary>
	/// Owns the two subscription ids for one storage. InvalidId marks an empty slot, which keeps
	/// repeated sign-in from subscribing twice and repeated sign-out from unsubscribing twice.
	/// </summary>
	class VarTableStorageNotificationHandling
	{
		private VarTableStorage m_Storage = null;
		private INotificationService m_NotificationService = null;

		private NotificationId m_UpdateBLNotificationId = 
			 NotificationId.InvalidId;
		private NotificationId m_WriteNotificationId =
			NotificationId.InvalidId;

		public VarTableStorageNotificationHandling(VarTableStorage storage, INotificationService notificationService)
		{
			m_Storage = storage;
			m_NotificationService = notificationService;
		}

		/// <summary>
		/// Subscribes the same callback for Update and for Write notifications covering object and
		/// attribute changes of the table's core object. Each slot is filled only while its id is
		/// InvalidId, and nothing happens without a core object.
		/// </summary>
		public void SignInStorageNotifications()
		{
			if (m_Storage.CoreObject == null)
			{
				return;
			}
			if (m_UpdateBLNotificationId == NotificationId.InvalidId)
			{
				m_UpdateBLNotificationId
				= m_NotificationService.SubscribeNotification(
				  Siemens.Automation.ObjectFrame.Notification.NotificationType.Update,
				  Siemens.Automation.ObjectFrame.Notification.ModelChangeTypes.CoreObject
				  | Siemens.Automation.ObjectFrame.Notification.ModelChangeTypes.CoreAttribute,
				  m_Storage.CoreObject,
				  OnCoreObjectModelChanged
				  );
			}

			if (m_WriteNotificationId == NotificationId.InvalidId)
			{
				m_WriteNotificationId
				= m_NotificationService.SubscribeNotification(
					Siemens.Automation.ObjectFrame.Notification.NotificationType.Write,
					Siemens.Automation.ObjectFrame.Notification.ModelChangeTypes.CoreObject
					| Siemens.Automation.ObjectFrame.Notification.ModelChangeTypes.CoreAttribute,
					m_Storage.CoreObject,
					OnCoreObjectModelChanged
					);
			}
		}

		/// <summary>
		/// Unsubscribes each active slot and resets it to InvalidId so a later sign-in can
		/// subscribe again.
		/// </summary>
		public void SignOutStorageNotifications()
		{
			if (m_Storage.CoreObject == null)
			{
				return;
			}
			if (m_UpdateBLNotificationId != NotificationId.InvalidId)
			{
				m_NotificationService.UnsubscribeNotification(
					  m_UpdateBLNotificationId);
				m_UpdateBLNotificationId 
					= NotificationId.InvalidId;
			}

			if (m_WriteNotificationId != NotificationId.InvalidId )
			{
				m_NotificationService.UnsubscribeNotification(
					  m_WriteNotificationId);
				m_WriteNotificationId 
					= NotificationId.InvalidId;
			}
		}

		/// <summary>
		/// For either notification type, the CoreObject flag leads to the changed handler and the
		/// CoreAttribute flag to the deleted handler. An Update carrying both flags calls
		/// OnCoreObjectChangedUpdateBL and then OnCoreObjectDeletedUpdateBL. Any type other than
		/// Write or Update throws.
		/// </summary>
		private void OnCoreObjectModelChanged(
			Siemens.Automation.ObjectFrame.Notification.NotificationType notificationType,
			Siemens.Automation.ObjectFrame.Notification.ModelChangeTypes modelChangeTypes,
			Siemens.Automation.ObjectFrame.Notification.IModelChanges modelChanges
			)
		{
			switch (notificationType)
			{
				case Siemens.Automation.ObjectFrame.Notification.NotificationType.Write:
					{
						if ((modelChangeTypes 
									& Siemens.Automation.ObjectFrame.Notification.ModelChangeTypes.CoreObject)
								> 0)
						{
							OnCoreObjectChangedWrite(
								notificationType,
								modelChangeTypes,
								modelChanges
								);
						}
				
						if ((modelChangeTypes 
									& Siemens.Automation.ObjectFrame.Notification.ModelChangeTypes.CoreAttribute) 
								> 0)
						{
							OnCoreObjectDeletedWrite(
								notificationType,
								modelChangeTypes,
								modelChanges
								);
						}

					}
					break;
				case Siemens.Automation.ObjectFrame.Notification.NotificationType.Update:
					{
						if ((modelChangeTypes 
									& Siemens.Automation.ObjectFrame.Notification.ModelChangeTypes.CoreObject)
								> 0)
						{
							OnCoreObjectChangedUpdateBL(
								notificationType,
								modelChangeTypes,
								modelChanges
								);
						}

						if ((modelChangeTypes 
									& Siemens.Automation.ObjectFrame.Notification.ModelChangeTypes.CoreAttribute)
								> 0)
						{
							OnCoreObjectDeletedUpdateBL(
								notificationType,
								modelChangeTypes,
								modelChanges
								);
						}

					}
					break;
				default:
					{
						throw new VatServiceInvalidOperationException
						("The NotificationType "
						 + notificationType
						 + " is not supported for table core objects.");
					}
			}				
		}

		/// <summary>
		/// Repeats the dispatcher's checks as preconditions, then fetches the changes recorded for
		/// this table's core object. With none, it returns without raising any event. Otherwise
		/// each changed attribute is mapped to a specific notifier call, followed by one general
		/// changed event.
		/// </summary>
		private void OnCoreObjectChangedUpdateBL(
			Siemens.Automation.ObjectFrame.Notification.NotificationType notificationType,
			Siemens.Automation.ObjectFrame.Notification.ModelChangeTypes modelChangeTypes,
			Siemens.Automation.ObjectFrame.Notification.IModelChanges modelChanges
			)
		{
			if (notificationType 
					!= Siemens.Automation.ObjectFrame.Notification.NotificationType.Update)
			{
				throw new VatServiceInvalidOperationException
					("OnCoreObjectChangedUpdateBL cannot be executed for NotificationType "
					 + notificationType 
					 + ".");
			}

			if ((modelChangeTypes 
					& Siemens.Automation.ObjectFrame.Notification.ModelChangeTypes.CoreObject)
					== 0)
			{
				throw new VatServiceInvalidOperationException
					("OnCoreObjectChangedUpdateBL cannot be executed for ModelChangeType "
					 + modelChangeTypes 
					 + ".");
			}

			if (modelChanges == null)
			{
				throw new System.ArgumentNullException("modelChanges", "OnCoreObjectChangedUpdateBL cannot be executed of the argument 'modelChanges' is null.");
			}

			Siemens.Automation.ObjectFrame.Notification.IObjectChanges objectChanges 
				= modelChanges.GetObjectChanges(m_Storage.CoreObject.Id);

			if (objectChanges == null)
			{
				return;
			}

			if (objectChanges.IsAttributesChanged)
			{
				var changedAttributes
						= objectChanges.GetChangedAttributes();

				var it 
					= changedAttributes.GetEnumerator();

				while (it.MoveNext())
				{
					// Attributes are matched by attribute set name first. In ICoreAttributes only
					// ModifiedTime is reported, and for every other set the attribute name alone
					// decides.
					switch (it.Current.AttributeSetInfo.Name)
					{
						case "ICoreAttributes":
							{
								switch (it.Current.AttributeName)
								{
									case "ModifiedTime":
									{
										m_Storage.TableNotifier.NotifyModifyTimeChanges();
										break;
									}
								}
							}
							break;
						default:
							{
								switch (it.Current.AttributeName)
								{
								case "Target":
								{
									ObjectId objectId = (ObjectId)it.Current.GetOldValue();

									// note: Identifier == 0 means LocalSystem					
									if (objectId.GetInstanceId() == 0)
									{
										m_Storage.TableNotifier.NotifyTargetObjectChanged();
									}
								}
									break;
								case "VarTableLayout":
									{
										// The new layout blob is read again from the core object's
										// attribute set rather than taken from the change record.
										m_Storage.TableNotifier.NotifyVarTableLayoutChanged(((IVarTableAttributeData)m_Storage.CoreObject.GetAttributeSet(typeof(IVarTableAttributeData))).VarTableLayout);
									}
									break;
								// VatIdManager changes
								case "FreeIds":
								// A change to either id attribute raises the same VatIdManager
								// notification, and the manager itself is not reloaded here.
								case "PositionCurrentId":
									{
										m_Storage.TableNotifier.NotifyVatIdManagerChanged();
									}
									break;
								}
								break;
							}
					}
				}
			}

			// Raised whenever object changes are present, after any attribute-specific
			// notifications.
			m_Storage.TableNotifier.NotifyChangedEvent(
				  new VarTableEventArgs(
						m_Storage.CoreObject,
						notificationType,
						modelChangeTypes,
						modelChanges)
					);
		} // OnCoreObjectChangedUpdateBL

		/// <summary>
		/// Only validates its arguments and raises the deleted event, passing the change details on
		/// without examining them.
		/// </summary>
		private void OnCoreObjectDeletedUpdateBL(
			Siemens.Automation.ObjectFrame.Notification.NotificationType notificationType,
			Siemens.Automation.ObjectFrame.Notification.ModelChangeTypes modelChangeTypes,
			Siemens.Automation.ObjectFrame.Notification.IModelChanges modelChanges
			)
		{
			if (notificationType 
					!= Siemens.Automation.ObjectFrame.Notification.NotificationType.Update)
			{
				throw new VatServiceInvalidOperationException
					("OnCoreObjectDeletedUpdateBL cannot be executed for NotificationType "
					 + notificationType 
					 + ".");
			}

			if ((modelChangeTypes 
					& Siemens.Automation.ObjectFrame.Notification.ModelChangeTypes.CoreAttribute)
					== 0)
			{
				throw new VatServiceInvalidOperationException
					("OnCoreObjectDeletedUpdateBL cannot be executed for ModelChangeType "
					 + modelChangeTypes 
					 + ".");
			}

			if (modelChanges == null)
			{
				throw new System.ArgumentNullException("modelChanges", "OnCoreObjectDeletedUpdateBL cannot be executed of the argument 'modelChanges' is null.");
			}

			m_Storage.TableNotifier.NotifyObjectDeletedEvent(
				new VarTableEventArgs(
					m_Storage.CoreObject,
					notificationType,
					modelChangeTypes,
					modelChanges)
			);
		}

		/// <summary>
		/// Counterpart of the update handler for Write notifications. It reacts only to Target and
		/// VarTableLayout and applies no set-name filter, so ModifiedTime and id changes raise no
		/// specific notification on write.
		/// </summary>
		private void OnCoreObjectChangedWrite(
			Siemens.Automation.ObjectFrame.Notification.NotificationType notificationType,
			Siemens.Automation.ObjectFrame.Notification.ModelChangeTypes modelChangeTypes,
			Siemens.Automation.ObjectFrame.Notification.IModelChanges modelChanges
			)
		{
			if (notificationType
					!= Siemens.Automation.ObjectFrame.Notification.NotificationType.Write)
			{
				throw new VatServiceInvalidOperationException
					("OnCoreObjectChangedWrite cannot be executed for NotificationType "
					 + notificationType
					 + ".");
			}

			if ((modelChangeTypes
				 & Siemens.Automation.ObjectFrame.Notification.ModelChangeTypes.CoreObject)
					== 0)
			{
				throw new VatServiceInvalidOperationException
					("OnCoreObjectChangedWrite cannot be executed for ModelChangeType "
					 + modelChangeTypes
					 + ".");
			}


			if (modelChanges == null)
			{
				throw new System.ArgumentNullException(
					"modelChanges", 
					"OnCoreObjectChangedWrite cannot be executed of the argument modelChanges is null.");
			}


			Siemens.Automation.ObjectFrame.Notification.IObjectChanges objectChanges
				= modelChanges.GetObjectChanges(m_Storage.CoreObject.Id);

			if (objectChanges == null)
			{
				return;
			}

			if (objectChanges.IsAttributesChanged)
			{
				var changedAttributes
						= objectChanges.GetChangedAttributes();

				var it
					= changedAttributes.GetEnumerator();

				while (it.MoveNext())
				{

					switch (it.Current.AttributeName)
					{
						case "Target":
							{
								// note: mainly for the sflushtool testing used
								if (it.Current.GetOldValue() is ObjectId)
								{
									// Reached only when the old value is an ObjectId, so a value
									// of another type skips the target notification instead of
									// failing the cast.
									ObjectId objectId =
										(ObjectId)it.Current.GetOldValue();

									// note: Identifier == 0 means LocalSystem					
									if (objectId.GetInstanceId() == 0)
									{
										m_Storage.TableNotifier.NotifyTargetObjectChanged();
									}
								}
							}
							break;
						case "VarTableLayout":
							{
								m_Storage.TableNotifier.NotifyVarTableLayoutChanged(((IVarTableAttributeData)m_Storage.CoreObject.GetAttributeSet(typeof(IVarTableAttributeData))).VarTableLayout);
							}
							break;
					}
				}
			}
			
			// As on update, the general changed event follows the specific ones.
			m_Storage.TableNotifier.NotifyChangedEvent(
				new VarTableEventArgs(
					m_Storage.CoreObject,
					notificationType,
					modelChangeTypes,
					modelChanges)
			);

		} // OnCoreObjectChangedWrite
		/// <summary>
		/// Mirrors OnCoreObjectDeletedUpdateBL, but accepts only Write notifications before raising
		/// the deleted event.
		/// </summary>
		private void OnCoreObjectDeletedWrite(
			Siemens.Automation.ObjectFrame.Notification.NotificationType notificationType,
			Siemens.Automation.ObjectFrame.Notification.ModelChangeTypes modelChangeTypes,
			Siemens.Automation.ObjectFrame.Notification.IModelChanges modelChanges
			)
		{
			if (notificationType 
					!= Siemens.Automation.ObjectFrame.Notification.NotificationType.Write)
			{
				throw new VatServiceInvalidOperationException
					("OnCoreObjectDeletedWrite cannot be executed for NotificationType "
					+ notificationType 
					+ ".");
			}

			if ((modelChangeTypes 
					& Siemens.Automation.ObjectFrame.Notification.ModelChangeTypes.CoreAttribute)
					== 0)
			{
				throw new VatServiceInvalidOperationException
					("OnCoreObjectDeletedWrite cannot be executed for ModelChangeType "
					 + modelChangeTypes 
					 + ".");
			}

			if (modelChanges == null)
			{
				throw new System.ArgumentNullException("modelChanges", "OnCoreObjectDeletedWrite cannot be executed of the argument 'modelChanges' is null.");
			}

			m_Storage.TableNotifier.NotifyObjectDeletedEvent(
				new VarTableEventArgs(
					m_Storage.CoreObject,
					notificationType,
					modelChangeTypes,
					modelChanges)
			);
		}
	}
}
