/*
 * Wraps a core object and passes most calls straight through to it. While the wrapped object is
 * being deleted and is a DeviceItemData, the four creation and deletion flags all report false.
 * Every GetAttributeSet and TryGetAttributeSet overload whose result is an IFModuleInfo returns a
 * ModuleInfoOverwrittenState whose CoreObject is this wrapper, so code that walks back from the
 * module info keeps seeing the altered flags. The single-argument GetLinkedObjects wraps results
 * for the two relations between FModuleInfo and DeviceItemData in a
 * CoreObjectCollectionOverwrittenState.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Safety.Model;
namespace Siemens.Welrator.Safety.Facade.Workarounds
{
	/// <summary>
	/// Each interface member reaches the wrapped object, directly or through a cast of it or its
	/// Context; only Dispose, Equals and GetHashCode do their own work.
	/// </summary>
	internal class CoreObjectOverwrittenState : ICoreObject, IBusinessLogicConnector, IWorkingContextProvider, IDisposable, ICoreObjectEvents
	{
		/// <summary>
		/// The wrapped object: set once in the constructor, never null, and not disposed by this
		/// class.
		/// </summary>
		private readonly ICoreObject m_CoreObject;

		private bool m_Disposed;

		/// <summary>
		/// True only while the wrapped object is deleting and is a DeviceItemData; IsDeleting is
		/// checked first, so IsTypeOf runs only for objects being deleted.
		/// </summary>
		private bool WorkAroundForDeletingModuleCoresActive
		{
			get
			{
				return this.m_CoreObject.IsDeleting && this.m_CoreObject.IsTypeOf(typeof(DeviceItemData));
			}
		}

		public ICoreContext Context
		{
			get
			{
				return this.m_CoreObject.Context;
			}
		}

		public ObjectId Id
		{
			get
			{
				return this.m_CoreObject.Id;
			}
		}

		public Guid Guid
		{
			get
			{
				return this.m_CoreObject.Guid;
			}
		}

		public bool IsCreated
		{
			get
			{
				// Example: a DeviceItemData core being deleted has IsDeleting true, so this
				// returns false even if the wrapped object reports IsCreated true; any other type,
				// or a core that is not deleting, gets the wrapped value.
				if (this.WorkAroundForDeletingModuleCoresActive)
				{
					return false;
				}
				return this.m_CoreObject.IsCreated;
			}
		}

		public bool IsCreating
		{
			get
			{
				if (this.WorkAroundForDeletingModuleCoresActive)
				{
					return false;
				}
				return this.m_CoreObject.IsCreating;
			}
		}

		public bool IsDeleted
		{
			get
			{
				// While the workaround is active the wrapped IsDeleted is not consulted at all, so
				// a deleting DeviceItemData never appears deleted through this wrapper.
				if (this.WorkAroundForDeletingModuleCoresActive)
				{
					return false;
				}
				return this.m_CoreObject.IsDeleted;
			}
		}

		public bool IsDeleting
		{
			get
			{
				// Returns false exactly when the wrapped IsDeleting is true for a DeviceItemData,
				// so callers asking the wrapper see a module that is not being deleted while the
				// wrapped object itself still reports true.
				if (this.WorkAroundForDeletingModuleCoresActive)
				{
					return false;
				}
				return this.m_CoreObject.IsDeleting;
			}
		}

		/// <summary>
		/// The other state flags, such as IsModified, IsReadOnly and IsValid, pass through
		/// unchanged even during deletion.
		/// </summary>
		public bool IsModified
		{
			get
			{
				return this.m_CoreObject.IsModified;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return this.m_CoreObject.IsReadOnly;
			}
		}

		public bool IsTRef
		{
			get
			{
				return this.m_CoreObject.IsTRef;
			}
		}

		public bool IsTransient
		{
			get
			{
				return this.m_CoreObject.IsTransient;
			}
		}

		public bool IsType
		{
			get
			{
				return this.m_CoreObject.IsType;
			}
		}

		public bool IsTypeOf(string baseType)
		{
			return this.m_CoreObject.IsTypeOf(baseType);
		}

		public bool IsTypeOf(Type baseType)
		{
			return this.m_CoreObject.IsTypeOf(baseType);
		}

		public bool IsTypeOf(IObjectTypeInfo baseType)
		{
			return this.m_CoreObject.IsTypeOf(baseType);
		}

		public bool IsTypePart
		{
			get
			{
				return this.m_CoreObject.IsTypePart;
			}
		}

		public bool IsValid
		{
			get
			{
				return this.m_CoreObject.IsValid;
			}
		}

		public ICorePersistence Persistence
		{
			get
			{
				return this.m_CoreObject.Persistence;
			}
		}

		public IWorkingContext WorkingContext
		{
			get
			{
				// Reads Context through the wrapped object and casts it to IDlc; the explicit cast
				// throws InvalidCastException if that context does not implement IDlc.
				return ((IDlc)this.Context).WorkingContext;
			}
		}

		/// <summary>
		/// Marked obsolete as an error, so code calling it on this class fails to compile; the cast
		/// to ICoreObjectEvents throws InvalidCastException if the wrapped object lacks that
		/// interface.
		/// </summary>
		[Obsolete("According to the interface attribute", true)]
		public void SuspendEvents()
		{
			((ICoreObjectEvents)this.m_CoreObject).SuspendEvents();
		}

		[Obsolete("According to the interface attribute", true)]
		public void ResumeEvents()
		{
			((ICoreObjectEvents)this.m_CoreObject).ResumeEvents();
		}

		/// <summary>
		/// Handlers are attached to the wrapped object's event, not stored here, so adding or
		/// removing through the wrapper or directly on the wrapped object changes the same handler
		/// list; the three events below work the same way.
		/// </summary>
		public event ObjectChangedEventHandler ObjectChangedEvent
		{
			add
			{
				((ICoreObjectEvents)this.m_CoreObject).ObjectChangedEvent += value;
			}
			remove
			{
				((ICoreObjectEvents)this.m_CoreObject).ObjectChangedEvent -= value;
			}
		}

		public event CoreObjectEventHandler ObjectDeletedEvent
		{
			add
			{
				((ICoreObjectEvents)this.m_CoreObject).ObjectDeletedEvent += value;
			}
			remove
			{
				((ICoreObjectEvents)this.m_CoreObject).ObjectDeletedEvent -= value;
			}
		}

		public event CoreObjectEventHandler LinkCreatedEvent
		{
			add
			{
				((ICoreObjectEvents)this.m_CoreObject).LinkCreatedEvent += value;
			}
			remove
			{
				((ICoreObjectEvents)this.m_CoreObject).LinkCreatedEvent -= value;
			}
		}

		public event CoreObjectEventHandler LinkDeletedEvent
		{
			add
			{
				((ICoreObjectEvents)this.m_CoreObject).LinkDeletedEvent += value;
			}
			remove
			{
				((ICoreObjectEvents)this.m_CoreObject).LinkDeletedEvent -= value;
			}
		}

		public CoreObjectOverwrittenState(ICoreObject coreObject)
		{
			// A null core object throws ArgumentNullException, so every other member can use
			// m_CoreObject without a null check.
			this.m_CoreObject = (coreObject ?? throw new ArgumentNullException("coreObject"));
		}

		/// <summary>
		/// Builds a new ModuleInfoOverwrittenState on each call, so two lookups give two distinct
		/// wrappers; a null result fails the is test and is returned as null.
		/// </summary>
		private IAttributeSet WrapAttributeSetIfNeeded(IAttributeSet attributeSet)
		{
			if (attributeSet is IFModuleInfo)
			{
				// Fetches the module info afresh from the wrapped object rather than reusing the
				// found set, calling it on m_CoreObject so no second wrapping happens, and passes
				// this wrapper rather than the wrapped object as CoreObject so the overridden
				// flags follow the module info.
				return new ModuleInfoOverwrittenState(this.GetModuleInfo(this.m_CoreObject), this);
			}
			return attributeSet;
		}

		private ICoreObjectCollection WrapCoreObjectCollectionIfNeeded(ICoreObjectCollection coreObjectCollection, RelationId desiredRelationId)
		{
			// Only the two relations linking FModuleInfo and DeviceItemData, in either direction,
			// get a wrapped collection; any other relation returns the collection as is.
			if (desiredRelationId == FModuleInfo.FModuleInfoToDeviceItemData || desiredRelationId == FModuleInfo.InRelations.DeviceItemDataToFModuleInfo)
			{
				return this.WrapCoreObjectCollection(coreObjectCollection);
			}
			return coreObjectCollection;
		}

		/// <summary>
		/// Creates a new collection wrapper per call, so two lookups yield distinct wrapper
		/// objects.
		/// </summary>
		private ICoreObjectCollection WrapCoreObjectCollection(ICoreObjectCollection coreObjectCollection)
		{
			return new CoreObjectCollectionOverwrittenState(coreObjectCollection);
		}

		private IFModuleInfo GetModuleInfo(ICoreObject moduleInfoCore)
		{
			IFModuleInfo attributeSet = moduleInfoCore.GetAttributeSet<IFModuleInfo>();
			// A missing IFModuleInfo is raised here as an error instead of a null result, since
			// ModuleInfoOverwrittenState's constructor would reject a null module info anyway.
			if (attributeSet == null)
			{
				throw new InvalidOperationException("ModuleInfoCore has no IFModuleInfo!");
			}
			return attributeSet;
		}

		/// <summary>
		/// Only sets the flag; repeated calls do nothing more, and the wrapped object is left
		/// undisposed, so its owner stays responsible for it.
		/// </summary>
		public void Dispose()
		{
			if (!this.m_Disposed)
			{
				this.m_Disposed = true;
			}
		}

		public override bool Equals(object obj)
		{
			CoreObjectOverwrittenState coreObjectOverwrittenState = obj as CoreObjectOverwrittenState;
			// Equal only to another wrapper around an equal core object; comparing a wrapper with
			// the raw core object it wraps gives false here, while the raw object's own Equals
			// decides the reverse comparison.
			return coreObjectOverwrittenState != null && this.m_CoreObject.Equals(coreObjectOverwrittenState.m_CoreObject);
		}

		public override int GetHashCode()
		{
			// Offset by a fixed constant so the wrapper's hash always differs from the raw
			// object's, while two equal wrappers still hash alike; for a wrapped hash near
			// int.MaxValue the sum wraps around in the default unchecked context.
			return this.m_CoreObject.GetHashCode() + 4711;
		}

		/// <summary>
		/// Link edits, reference queries and deletion go straight to the wrapped object; the
		/// deletion workaround only alters the flags read back, not what Delete does.
		/// </summary>
		public int AddLink(string relation, ICoreObject linkItem)
		{
			return this.m_CoreObject.AddLink(relation, linkItem);
		}

		public int AddLink(RelationId relationId, ICoreObject linkItem)
		{
			return this.m_CoreObject.AddLink(relationId, linkItem);
		}

		public int AddLinks(string relation, ICoreObject[] linkItems)
		{
			return this.m_CoreObject.AddLinks(relation, linkItems);
		}

		public int AddLinks(RelationId relationId, ICoreObject[] linkItems)
		{
			return this.m_CoreObject.AddLinks(relationId, linkItems);
		}

		public ICoreObjectCollection BackReferences(BackReferenceParams parameters)
		{
			return this.m_CoreObject.BackReferences(parameters);
		}

		public ICoreObjectCollection BackReferences()
		{
			return this.m_CoreObject.BackReferences();
		}

		public void Delete(IDeleteParams deleteParams)
		{
			this.m_CoreObject.Delete(deleteParams);
		}

		public void Delete()
		{
			this.m_CoreObject.Delete();
		}

		public ICoreObjectCollection ForwardReferences(BackReferenceParams parameters)
		{
			return this.m_CoreObject.ForwardReferences(parameters);
		}

		/// <summary>
		/// Each of the eight GetAttributeSet and TryGetAttributeSet overloads fetches from the
		/// wrapped object and then routes the result through WrapAttributeSetIfNeeded, so all
		/// return the same kind of substitute for an IFModuleInfo.
		/// </summary>
		public IAttributeSet GetAttributeSet(IAttributeSetInfo attributeSetInfo, GenericInterfaceMode interfaceMode, GenericAccessMode accessMode, bool throwOnError)
		{
			return this.WrapAttributeSetIfNeeded(this.m_CoreObject.GetAttributeSet(attributeSetInfo, interfaceMode, accessMode, throwOnError));
		}

		public IAttributeSet GetAttributeSet(IAttributeSetInfo attributeSetInfo, GenericInterfaceMode interfaceMode, GenericAccessMode accessMode)
		{
			return this.WrapAttributeSetIfNeeded(this.m_CoreObject.GetAttributeSet(attributeSetInfo, interfaceMode, accessMode));
		}

		public IAttributeSet GetAttributeSet(Type attributeSetType, bool throwOnError)
		{
			return this.WrapAttributeSetIfNeeded(this.m_CoreObject.GetAttributeSet(attributeSetType, throwOnError));
		}

		public IAttributeSet GetAttributeSet(Type attributeSetType)
		{
			return this.WrapAttributeSetIfNeeded(this.m_CoreObject.GetAttributeSet(attributeSetType));
		}

		public IAttributeSet TryGetAttributeSet(IAttributeSetInfo attributeSetInfo, GenericInterfaceMode interfaceMode, GenericAccessMode accessMode, bool throwOnError)
		{
			return this.WrapAttributeSetIfNeeded(this.m_CoreObject.TryGetAttributeSet(attributeSetInfo, interfaceMode, accessMode, throwOnError));
		}

		public IAttributeSet TryGetAttributeSet(IAttributeSetInfo attributeSetInfo, GenericInterfaceMode interfaceMode, GenericAccessMode accessMode)
		{
			return this.WrapAttributeSetIfNeeded(this.m_CoreObject.TryGetAttributeSet(attributeSetInfo, interfaceMode, accessMode));
		}

		public IAttributeSet TryGetAttributeSet(Type attributeSetType, bool throwOnError)
		{
			return this.WrapAttributeSetIfNeeded(this.m_CoreObject.TryGetAttributeSet(attributeSetType, throwOnError));
		}

		public IAttributeSet TryGetAttributeSet(Type attributeSetType)
		{
			return this.WrapAttributeSetIfNeeded(this.m_CoreObject.TryGetAttributeSet(attributeSetType));
		}

		public ICoreObjectCollection GetClusterObjects(ILoadParams loadParams)
		{
			return this.m_CoreObject.GetClusterObjects(loadParams);
		}

		public ICoreObject GetClusterOwner()
		{
			return this.m_CoreObject.GetClusterOwner();
		}

		public object GetCoreService(Type serviceType)
		{
			return this.m_CoreObject.GetCoreService(serviceType);
		}

		public ICoreObject GetLibraryType()
		{
			return this.m_CoreObject.GetLibraryType();
		}

		public ICoreObject GetLinkedObject(string desiredRelation, GetLinkedObjectsFlags flags)
		{
			return this.m_CoreObject.GetLinkedObject(desiredRelation, flags);
		}

		public ICoreObject GetLinkedObject(RelationId desiredRelationId, GetLinkedObjectsFlags flags)
		{
			return this.m_CoreObject.GetLinkedObject(desiredRelationId, flags);
		}

		public ICoreObject GetLinkedObject(RelationId desiredRelationId)
		{
			return this.m_CoreObject.GetLinkedObject(desiredRelationId);
		}

		public ICoreObjectCollection GetLinkedObjects(string desiredRelation, IObjectTypeInfo[] typeInfos, GetLinkedObjectsFlags flags)
		{
			return this.m_CoreObject.GetLinkedObjects(desiredRelation, typeInfos, flags);
		}

		public ICoreObjectCollection GetLinkedObjects(RelationId desiredRelationId, IObjectTypeInfo[] typeInfos, GetLinkedObjectsFlags flags)
		{
			return this.m_CoreObject.GetLinkedObjects(desiredRelationId, typeInfos, flags);
		}

		public ICoreObjectCollection GetLinkedObjects(string desiredRelation, IObjectTypeInfo typeInfo, GetLinkedObjectsFlags flags)
		{
			return this.m_CoreObject.GetLinkedObjects(desiredRelation, typeInfo, flags);
		}

		public ICoreObjectCollection GetLinkedObjects(RelationId desiredRelationId, IObjectTypeInfo typeInfo, GetLinkedObjectsFlags flags)
		{
			return this.m_CoreObject.GetLinkedObjects(desiredRelationId, typeInfo, flags);
		}

		public ICoreObjectCollection GetLinkedObjects(string desiredRelation, GetLinkedObjectsFlags flags)
		{
			return this.m_CoreObject.GetLinkedObjects(desiredRelation, flags);
		}

		/// <summary>
		/// This and every other GetLinkedObject and GetLinkedObjects overload, including those
		/// taking a RelationId with flags or type filters, return the wrapped object's result
		/// unwrapped.
		/// </summary>
		public ICoreObjectCollection GetLinkedObjects(RelationId desiredRelationId, GetLinkedObjectsFlags flags)
		{
			return this.m_CoreObject.GetLinkedObjects(desiredRelationId, flags);
		}

		public ICoreObjectCollection GetLinkedObjects(RelationId desiredRelationId)
		{
			// Example: asking for FModuleInfo.FModuleInfoToDeviceItemData returns a
			// CoreObjectCollectionOverwrittenState around the wrapped result, while the same
			// relation passed with flags goes through the overload above and is not wrapped.
			return this.WrapCoreObjectCollectionIfNeeded(this.m_CoreObject.GetLinkedObjects(desiredRelationId), desiredRelationId);
		}

		public string GetObjectReference(ReferenceOptions options)
		{
			return this.m_CoreObject.GetObjectReference(options);
		}

		public string GetObjectReference()
		{
			return this.m_CoreObject.GetObjectReference();
		}

		public IObjectTypeInfo GetObjectType()
		{
			return this.m_CoreObject.GetObjectType();
		}

		public ICoreObject GetParent()
		{
			return this.m_CoreObject.GetParent();
		}

		public ICoreObject GetTarget()
		{
			return this.m_CoreObject.GetTarget();
		}

		public int InsertLink(string relation, ICoreObject linkItem, int pos)
		{
			return this.m_CoreObject.InsertLink(relation, linkItem, pos);
		}

		public int InsertLink(RelationId relationId, ICoreObject linkItem, int pos)
		{
			return this.m_CoreObject.InsertLink(relationId, linkItem, pos);
		}

		public ICoreCluster LoadCluster(ILoadParams loadParams)
		{
			return this.m_CoreObject.LoadCluster(loadParams);
		}

		public ICoreObject GetEnvironment()
		{
			return this.m_CoreObject.GetEnvironment();
		}

		public string GetName()
		{
			return this.m_CoreObject.GetName();
		}

		public object GetService(Type serviceType)
		{
			return this.m_CoreObject.GetService(serviceType);
		}

		/// <summary>
		/// TryGetLinkedObjects never wraps, even for the two FModuleInfo relations.
		/// </summary>
		public ICoreObjectCollection TryGetLinkedObjects(RelationId relationId)
		{
			return this.m_CoreObject.TryGetLinkedObjects(relationId);
		}

		public bool IsLink => this.m_CoreObject.IsLink;

		public bool SupportsMultiRelationQuery => this.m_CoreObject.SupportsMultiRelationQuery;

		public Siemens.Automation.Basics.Browsing.IBrowsableTypeInfo GetBrowsableType()
		{
			return this.m_CoreObject.GetBrowsableType();
		}

		public Siemens.Automation.Basics.Browsing.IBrowsableCollection GetRelatedObjects(string[] relationNames,
			Siemens.Automation.Basics.Browsing.IBrowsingFilter filter, Siemens.Automation.Basics.Browsing.IBrowsingSorter sorter,
			string[] preloadAttributes = null,
			Siemens.Automation.Basics.Browsing.BrowsableCollectionBehavior collectionBehavior = Siemens.Automation.Basics.Browsing.BrowsableCollectionBehavior.None)
		{
			return this.m_CoreObject.GetRelatedObjects(relationNames, filter, sorter, preloadAttributes, collectionBehavior);
		}

		public ICoreCluster LoadExtendedCluster(ILoadParams loadParams, IObjectTypeInfo[] extendedObjectTypes)
		{
			return this.m_CoreObject.LoadExtendedCluster(loadParams, extendedObjectTypes);
		}

		public void RemoveLink(string relation, ICoreObject linkItems)
		{
			this.m_CoreObject.RemoveLink(relation, linkItems);
		}

		public void RemoveLink(RelationId relationId, ICoreObject linkItems)
		{
			this.m_CoreObject.RemoveLink(relationId, linkItems);
		}

		public void RemoveLinks(string relation)
		{
			this.m_CoreObject.RemoveLinks(relation);
		}

		public void RemoveLinks(RelationId relationId)
		{
			this.m_CoreObject.RemoveLinks(relationId);
		}

		public void RemoveLinks(string relation, ICoreObject[] linkItems)
		{
			this.m_CoreObject.RemoveLinks(relation, linkItems);
		}

		public void RemoveLinks(RelationId relationId, ICoreObject[] linkItems)
		{
			this.m_CoreObject.RemoveLinks(relationId, linkItems);
		}

		public void SetAttributes(AttributeValueInfo[] attributeValues)
		{
			this.m_CoreObject.SetAttributes(attributeValues);
		}

		public void SetPersistent()
		{
			this.m_CoreObject.SetPersistent();
		}

		public ICoreObjectCollection TryGetLinkedObjects(string relationName, IObjectTypeInfo[] restrictionTypes, GetLinkedObjectsFlags flags)
		{
			return this.m_CoreObject.TryGetLinkedObjects(relationName, restrictionTypes, flags);
		}

		public ICoreObjectCollection TryGetLinkedObjects(string relationName, GetLinkedObjectsFlags flags)
		{
			return this.m_CoreObject.TryGetLinkedObjects(relationName, flags);
		}

		public ICoreObjectCollection TryGetLinkedObjects(RelationId relationId, IObjectTypeInfo[] restrictionTypes, GetLinkedObjectsFlags flags)
		{
			return this.m_CoreObject.TryGetLinkedObjects(relationId, restrictionTypes, flags);
		}

		public ICoreObjectCollection TryGetLinkedObjects(RelationId relationId, GetLinkedObjectsFlags flags)
		{
			return this.m_CoreObject.TryGetLinkedObjects(relationId, flags);
		}

		/// <summary>
		/// Each business-logic member fetches the connector anew from the wrapped object and
		/// forwards the call, so business logic set through the wrapper is stored on the wrapped
		/// object.
		/// </summary>
		public bool HasBusinessLogic()
		{
			return this.GetBusinessLogicConnector().HasBusinessLogic();
		}

		public bool HasBusinessLogic(string serviceId)
		{
			return this.GetBusinessLogicConnector().HasBusinessLogic(serviceId);
		}

		public bool HasBusinessLogic(int serviceCookie)
		{
			return this.GetBusinessLogicConnector().HasBusinessLogic(serviceCookie);
		}

		public IBusinessLogicObject GetBusinessLogic()
		{
			return this.GetBusinessLogicConnector().GetBusinessLogic();
		}

		public IBusinessLogicObject GetBusinessLogic(string serviceId)
		{
			return this.GetBusinessLogicConnector().GetBusinessLogic(serviceId);
		}

		public IBusinessLogicObject GetBusinessLogic(int serviceCookie)
		{
			return this.GetBusinessLogicConnector().GetBusinessLogic(serviceCookie);
		}

		public void SetBusinessLogic(IBusinessLogicObject businessLogic)
		{
			this.GetBusinessLogicConnector().SetBusinessLogic(businessLogic);
		}

		public void SetBusinessLogic(string serviceId, IBusinessLogicObject businessLogic)
		{
			this.GetBusinessLogicConnector().SetBusinessLogic(serviceId, businessLogic);
		}

		public void SetBusinessLogic(int serviceCookie, IBusinessLogicObject businessLogic)
		{
			this.GetBusinessLogicConnector().SetBusinessLogic(serviceCookie, businessLogic);
		}

		private IBusinessLogicConnector GetBusinessLogicConnector()
		{
			// Uses as, so it returns null when the wrapped object lacks IBusinessLogicConnector,
			// and the business-logic members above then throw NullReferenceException.
			return this.m_CoreObject as IBusinessLogicConnector;
		}
	}
}
