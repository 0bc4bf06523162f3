using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The base of the HMI objects: name, id, parent, manager and context, the object's state
	/// (created, deleted, destroyed, modified ...), its persisted properties, its references and
	/// the events it raises when it changes. The Do... methods and the virtual members are the
	/// places a derived object hooks in.
	/// </summary>
	public abstract partial class HmiObject : IInternalHmiObject, IHmiObjectEvents, IPropertyTable, IPropertyAccess, ICustomTypeDescriptor, IHmiObjectState, IHmiObjectResources, IInternalObjectAccess, ICachedObject
	{
		protected internal IHmiObjects manager;
		private Guid id;
		private string name;
		private string originalName;
		private HmiObjectHandle parent = HmiObjectHandle.Empty;
		private Type subType;
		private bool created;
		private bool creating;
		private bool deleted;
		private bool destroyed;
		private bool modified;
		private bool locked;
		private bool prototype;
		private bool flushed = true;
		private DateTime createTime = DateTime.Now;
		private DateTime lastModified = DateTime.Now;
		protected HmiObjectReferences backReferences;
		protected HmiObjectReferences forwardReferences;

		protected HmiObject()
		{
			this.backReferences = new HmiObjectReferences(this, false);
			this.forwardReferences = new HmiObjectReferences(this, true);
		}

		#region events
		public event HmiObjectEventHandler ObjectCreatedEvent;
		public event ObjectChangedEventHandler ObjectChangedEvent;
		public event ObjectRenamedEventHandler ObjectRenamedEvent;
		public event HmiObjectEventHandler ObjectDeletedEvent;
		public event HmiObjectEventHandler ObjectUnDeletedEvent;
		public event HmiObjectEventHandler ObjectAddedEvent;
		public event HmiObjectEventHandler ObjectRemovedEvent;
		#endregion

		#region identity
		[Browsable(false)]
		public virtual IContext Context
		{
			get { return this.manager?.Context; }
		}

		[Browsable(false)]
		public IManagerHost ManagerHost
		{
			get { return this.Context?.GetService(typeof(IManagerHost)) as IManagerHost; }
		}

		[Browsable(false)]
		public IHmiObjects Manager
		{
			get { return this.manager; }
		}

		[Browsable(false)]
		public virtual Type HmiType
		{
			get { return this.manager?.HmiType ?? this.GetType(); }
		}

		[Browsable(false)]
		public Type SubType
		{
			get { return this.subType; }
		}

		[Browsable(false)]
		public virtual HmiObjectHandle Parent
		{
			get { return this.parent; }
			set { this.parent = value; }
		}

		[Browsable(false)]
		public Guid Id
		{
			// An object the manager did not create (a tag's member proxy) has the id put in its persisted properties.
			get { return this.id == Guid.Empty && this.persistObject is IDictionary table && table["Id"] is Guid persistedId ? persistedId : this.id; }
		}

		[Browsable(false)]
		public HmiObjectHandle Handle
		{
			get { return new HmiObjectHandle(this.HmiType, this.id); }
		}

		/// <summary>The object as it is stored: an object without a proxy is its own base object.</summary>
		[Browsable(false)]
		public IHmiObject BaseHmiObject
		{
			get { return this; }
		}

		[Browsable(false)]
		public IHmiObject Proxy
		{
			get { return this; }
		}

		public IHmiObject GetProxy(Type deviceType)
		{
			return this;
		}

		/// <summary>
		/// Whether the property may be cloned: it has no NotCloned attribute (among the given
		/// attributes, or the descriptor's where none are given).
		/// </summary>
		protected static bool CheckNotClonedAttribute(System.ComponentModel.PropertyDescriptor descriptor, System.ComponentModel.AttributeCollection attributes)
		{
			System.ComponentModel.AttributeCollection checkedAttributes = attributes ?? descriptor?.Attributes;
			return checkedAttributes == null || checkedAttributes[typeof(NotClonedAttribute)] == null;
		}

		/// <summary>
		/// A copy of a property's value: values and strings as they are, cloneable objects cloned;
		/// null where the value can't be copied.
		/// </summary>
		protected static object CloneReferenceType(object value)
		{
			if (value == null || value is string || value.GetType().IsValueType)
			{
				return value;
			}
			ICloneable cloneable = value as ICloneable;
			return cloneable?.Clone();
		}

		/// <summary>The object's proxy (made where asked and there is none yet).</summary>
		public IHmiObject GetProxy(bool create)
		{
			return this.Proxy;
		}

		[Browsable(false)]
		public IHmiObject InstanceProxy
		{
			get { return this; }
		}

		/// <summary>The device of the parent chain.</summary>
		[Browsable(false)]
		public virtual IHmiObject Device
		{
			get { return this.ParentObject?.Device; }
		}

		/// <summary>The device type of the object's device (the device's DeviceType).</summary>
		public Type GetDeviceType()
		{
			return (this.Device as Siemens.Welrator.Hmi.Utah.Device.IHmiDevice)?.DeviceType;
		}

		[Browsable(false)]
		public int DeviceNumber
		{
			get { return 0; }
		}

		/// <summary>The parent object, found through the context.</summary>
		protected IHmiObject ParentObject
		{
			get { return this.Parent.IsEmpty ? null : this.Parent.GetHmiBaseObject(this.Context); }
		}
		#endregion

		#region names
		public virtual string Name
		{
			get { return this.name; }
			set { this.Rename(value, false); }
		}

		[Browsable(false)]
		public virtual string InternalName
		{
			get { return this.Name; }
		}

		[Browsable(false)]
		public virtual string UserFriendlyName
		{
			get { return this.Name; }
		}

		[Browsable(false)]
		public virtual string TechnologicalName
		{
			get { return this.Name; }
		}

		/// <summary>The names of the parent chain and this object's name, joined by '\'.</summary>
		[Browsable(false)]
		public string FullName
		{
			get
			{
				IHmiObject parentObject = this.ParentObject;
				return parentObject == null ? this.Name : parentObject.FullName + "\\" + this.Name;
			}
		}

		[Browsable(false)]
		public virtual string DisplayNameLocalized { get; set; }

		/// <summary>Whether the names under one parent must differ.</summary>
		[Browsable(false)]
		public virtual bool HasUniqueNames
		{
			get { return true; }
		}

		public string Rename(string newName, bool modifyName)
		{
			return this.Rename(newName, modifyName, false);
		}

		/// <summary>
		/// Renames the object; with modifyName, a number is appended until the name is free under
		/// the parent. Raises the rename event and returns the name the object got.
		/// </summary>
		public virtual string Rename(string newName, bool modifyName, bool takeOverOpenReferences)
		{
			if (newName == this.name)
			{
				return this.name;
			}
			if (modifyName && this.HasUniqueNames)
			{
				string baseName = newName;
				for (int i = 1; this.NameIsTaken(newName); i++)
				{
					newName = baseName + "_" + i;
				}
			}
			string oldName = this.name;
			this.PrepareModification();
			this.SetNameCore(newName);
			if (oldName != null)
			{
				this.OnObjectRenamed(oldName);
			}
			if (takeOverOpenReferences)
			{
				this.TakeOverOpenReference(newName, false);
			}
			return this.name;
		}

		public string SetNameCore(string newName)
		{
			this.name = newName;
			return this.name;
		}

		private bool NameIsTaken(string candidate)
		{
			if (this.manager == null)
			{
				return false;
			}
			IHmiObjectCollection siblings = this.ParentObject is HmiObject parentObject
				? parentObject.GetChildCollection(null, this.HmiType)
				: null;
			if (siblings == null)
			{
				// Without a parent (or its children's manager) the names are unique in the manager.
				IHmiObject other = this.Parent.IsEmpty ? this.manager.GetHmiObject(candidate, true) : null;
				return other != null && other.Id != this.id;
			}
			foreach (IHmiObject sibling in siblings)
			{
				if (sibling != null && sibling.Id != this.id && string.Equals(sibling.Name, candidate, StringComparison.OrdinalIgnoreCase))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>SYSTEM: called before the object gets marked as deleted; frees its name.</summary>
		protected virtual void SetDeletedName()
		{
			this.originalName = this.name;
			this.name = this.id.ToString();
		}

		/// <summary>SYSTEM: called after an object gets undeleted; restores its name.</summary>
		protected virtual void SetOriginalName()
		{
			if (this.originalName != null)
			{
				this.name = this.originalName;
				this.originalName = null;
			}
		}

		protected virtual bool WouldHaveUniqueNames(HmiObjectHandle newParent)
		{
			return true;
		}

		public virtual void TakeOverOpenReference(string newName, bool ignoreUniqueNames)
		{
		}

		public virtual void TakeOverOpenReference(IHmiObject deletedObject, bool ignoreUniqueNames)
		{
		}

		protected virtual IList GetOpenReferenceMatchesByName(string newName)
		{
			return new ArrayList();
		}
		#endregion

		#region state
		[Browsable(false)] public bool Undeletable { get; set; }
		[Browsable(false)] public bool Constant { get; set; }
		[Browsable(false)] public bool Internal { get; set; }
		[Browsable(false)] public int CreatorId { get; set; }

		[Browsable(false)]
		public DateTime CreateTime
		{
			get { return this.createTime; }
		}

		[Browsable(false)]
		public DateTime LastModified
		{
			// The date of the last change the persisted properties hold (stored by an older project) until the object changes.
			get { return this.persistObject is IDictionary table && table["LastModified"] is DateTime stored ? stored : this.lastModified; }
		}

		[Browsable(false)] public virtual bool Created { get { return this.created; } }
		[Browsable(false)] public virtual bool Creating { get { return this.creating; } }
		[Browsable(false)] public virtual bool Deleted { get { return this.deleted; } }
		[Browsable(false)] public virtual bool Destroyed { get { return this.destroyed; } }
		[Browsable(false)] public virtual bool Modified { get { return this.modified; } }
		[Browsable(false)] public virtual bool Locked { get { return this.locked; } }
		[Browsable(false)] public virtual bool Prototype { get { return this.prototype; } }
		[Browsable(false)] public virtual bool Flushed { get { return this.flushed; } }
		[Browsable(false)] public virtual bool ReadOnly { get { return this.Constant; } }
		[Browsable(false)] public virtual bool Removable { get { return !this.Undeletable; } }
		[Browsable(false)] public virtual bool AddToParent { get { return true; } }
		[Browsable(false)] public virtual bool CanCut { get { return this.CanDelete; } }
		[Browsable(false)] public virtual bool CanDelete { get { return this.Removable && !this.ReadOnly; } }
		[Browsable(false)] public virtual bool CanPaste { get { return !this.ReadOnly; } }
		[Browsable(false)] public virtual bool CanReplace { get { return !this.ReadOnly; } }
		[Browsable(false)] public virtual DragDropEffects AllowedDragDropEffects { get { return DragDropEffects.Copy | DragDropEffects.Move; } }
		[Browsable(false)] public virtual InstanceIconUsages InstanceIconUsage { get { return InstanceIconUsages.None; } }
		[Browsable(false)] public bool IsUnflushed { get { return !this.Flushed; } }
		[Browsable(false)] public bool IsContainer { get { return false; } }
		[Browsable(false)] public IList GeneratorAssemblies { get { return new ArrayList(); } }

		public void ObjectFlushed()
		{
			this.flushed = true;
		}

		/// <summary>
		/// Prepares the object for a change: locks it on the first change. Returns whether the lock
		/// was taken now.
		/// </summary>
		protected virtual LockTypes PrepareModification(bool internalModification)
		{
			if (this.locked || this.creating || this.prototype)
			{
				return LockTypes.UnChanged;
			}
			this.locked = true;
			(this.manager as IInternalHmiObjectManager)?.ObjectLocked(this, new ObjectLockedEventArgsCreator(() => new HmiObjectEventArgs(this)));
			return LockTypes.Locked;
		}

		protected LockTypes PrepareModification()
		{
			return this.PrepareModification(false);
		}

		protected virtual void InternalSetDeleted(bool set)
		{
			this.deleted = set;
		}
		#endregion

		#region life cycle
		/// <summary>SYSTEM: the manager creates the object under the parent, with its id and name.</summary>
		public virtual void Create(IHmiObjects manager, HmiObjectHandle parent, Guid id, string name, Type subType)
		{
			this.manager = manager;
			this.parent = parent;
			this.id = id == Guid.Empty ? Guid.NewGuid() : id;
			this.subType = subType;
			this.creating = true;
			this.name = name;
			this.DoCreate();
			this.creating = false;
			this.created = true;
			this.modified = true;
			this.flushed = false;
		}

		/// <summary>SYSTEM: the manager creates the type's prototype (for a device or device type).</summary>
		public virtual void CreatePrototype(IInternalHmiObjectManager manager, HmiObjectHandle parent, Guid id, object deviceOrDeviceType, Type subType)
		{
			this.manager = manager;
			this.parent = parent;
			this.id = id == Guid.Empty ? Guid.NewGuid() : id;
			this.subType = subType;
			this.prototype = true;
			this.DoCreatePrototype();
			Type deviceType = deviceOrDeviceType as Type ?? deviceOrDeviceType?.GetType();
			if (deviceType != null)
			{
				this.SetDeviceDefaults(deviceType, subType);
			}
		}

		protected virtual void DoCreate()
		{
		}

		protected virtual void DoCreatePrototype()
		{
		}

		/// <summary>Sets the prototype's properties from the init data.</summary>
		public virtual void InitializePrototype(IDictionary initData)
		{
			if (initData == null)
			{
				return;
			}
			foreach (DictionaryEntry entry in initData)
			{
				this.SetProperty(entry.Key as string, entry.Value);
			}
		}

		public virtual void SetDeviceDefaults(Type deviceType, Type subType)
		{
		}

		/// <summary>SYSTEM: called when the object is created; raises the created event.</summary>
		public virtual void ObjectCreated()
		{
			this.ObjectCreatedEvent?.Invoke(this, new HmiObjectEventArgs(this));
		}

		/// <summary>SYSTEM: called when the object was loaded from the store.</summary>
		public virtual void ObjectLoaded(bool firstTime)
		{
			this.modified = false;
			this.flushed = true;
		}

		public void Delete()
		{
			this.Delete(true);
		}

		public virtual void Delete(bool root)
		{
			if (this.deleted)
			{
				return;
			}
			this.PrepareModification();
			this.SetDeletedName();
			this.InternalSetDeleted(true);
			this.OnObjectDeleted(root);
		}

		public void UnDelete()
		{
			this.UnDelete(true);
		}

		public virtual void UnDelete(bool root)
		{
			if (!this.deleted)
			{
				return;
			}
			this.PrepareModification();
			this.InternalSetDeleted(false);
			this.SetOriginalName();
			this.OnObjectUnDeleted(root);
		}

		public virtual void Destroy()
		{
			this.Destroy(true, true);
		}

		public virtual void Destroy(bool destroyReferences, bool root)
		{
			if (this.destroyed)
			{
				return;
			}
			this.DoDestroy();
			this.destroyed = true;
			(this.manager as IInternalHmiObjectManager)?.ObjectDestroyed(this);
		}

		protected virtual void DoDestroy()
		{
		}

		public virtual void Move(HmiObjectHandle newParent)
		{
			if (newParent == this.Parent)
			{
				return;
			}
			HmiObjectHandle oldParent = this.Parent;
			this.PrepareModification();
			this.Parent = newParent;
			this.OnObjectChanged("Parent", oldParent);
		}

		public void Move(string path)
		{
			IHmiObject newParent = this.manager?.GetHmiObject(path, true);
			if (newParent != null)
			{
				this.Move(newParent.Handle);
			}
		}

		public void Replace(IHmiObject source, IReplacer copier)
		{
			this.CopyProperties(source, null, null);
		}

		protected virtual PreDetachResult DoPreDetach(bool canCloseQuery)
		{
			return PreDetachResult.OK;
		}

		protected virtual void DoInitializeDataAccess()
		{
		}
		#endregion

		#region notifications
		protected virtual void OnObjectChanged(string propertyName, object oldValue)
		{
			this.OnObjectModified(propertyName, oldValue);
			(this.manager as IInternalHmiObjectManager)?.ObjectChanged(AffectedCategories.Property, this,
				new ObjectChangedEventArgsCreator(() => new ObjectChangedEventArgs(this, propertyName, oldValue)), true);
		}

		/// <summary>Marks the object modified and raises its change event, without telling the manager.</summary>
		protected void OnObjectModified(string propertyName, object oldValue)
		{
			this.modified = true;
			this.flushed = false;
			this.lastModified = DateTime.Now;
			(this.persistObject as IDictionary)?.Remove("LastModified");
			this.ObjectChangedEvent?.Invoke(this, new ObjectChangedEventArgs(this, propertyName, oldValue));
		}

		/// <summary>A change of the object's internal state (e.g. its deleted flag): raised like a change.</summary>
		protected void OnInternalObjectChanged(string propertyName, object oldValue)
		{
			this.OnObjectChanged(propertyName, oldValue);
		}

		protected virtual void OnObjectRenamed(string oldName)
		{
			this.OnObjectModified("Name", oldName);
			ObjectRenamedEventArgs args = new ObjectRenamedEventArgs(this, oldName, this.name);
			this.ObjectRenamedEvent?.Invoke(this, args);
			(this.manager as IInternalHmiObjectManager)?.ObjectRenamed(this, new ObjectRenamedEventArgsCreator(() => args), true);
		}

		protected virtual void OnObjectDeleted(bool root)
		{
			this.OnObjectModified("Deleted", false);
			this.ObjectDeletedEvent?.Invoke(this, new HmiObjectEventArgs(this));
			(this.manager as IInternalHmiObjectManager)?.ObjectDeleted(this, new HmiObjectEventArgsCreator(() => new HmiObjectEventArgs(this)), root);
		}

		protected virtual void OnObjectUnDeleted(bool root)
		{
			this.OnObjectModified("Deleted", true);
			this.ObjectUnDeletedEvent?.Invoke(this, new HmiObjectEventArgs(this));
		}

		/// <summary>Raises the added or removed event for a child of this object.</summary>
		protected void OnChildAddedOrRemoved(IHmiObject child, bool added)
		{
			(added ? this.ObjectAddedEvent : this.ObjectRemovedEvent)?.Invoke(this, new HmiObjectEventArgs(child));
		}

		/// <summary>A child of this object changed.</summary>
		public void OnChildObjectChanged(object child, ObjectChangedEventArgs args, int pendingNotifications)
		{
			this.DoOnChildObjectChanged(child, args, pendingNotifications);
		}

		/// <summary>An object this one refers to changed.</summary>
		public void OnReferredObjectChanged(object sender, ObjectChangedEventArgs args, int pendingNotifications)
		{
			this.DoOnReferredObjectChanged(sender, args, pendingNotifications);
		}

		protected virtual void DoOnChildObjectChanged(object child, ObjectChangedEventArgs args, int pendingNotifications)
		{
		}

		protected virtual void DoOnReferredObjectChanged(object sender, ObjectChangedEventArgs args, int pendingNotifications)
		{
		}

		/// <summary>An object this one refers to was renamed.</summary>
		public void OnReferredObjectRenamed(object sender, ObjectRenamedEventArgs args, int pendingNotifications)
		{
			this.DoOnReferredObjectRenamed(sender, args, pendingNotifications);
		}

		protected virtual void DoOnReferredObjectRenamed(object sender, ObjectRenamedEventArgs args, int pendingNotifications)
		{
		}

		/// <summary>A child of this object was deleted.</summary>
		public void OnChildObjectDeleted(object child, ObjectDeletedEventArgs args, int pendingNotifications)
		{
			this.DoOnChildObjectDeleted(child, args, pendingNotifications);
		}

		/// <summary>A deleted child of this object was restored.</summary>
		public void OnChildObjectUnDeleted(object child, ObjectUnDeletedEventArgs args, int pendingNotifications)
		{
			this.DoOnChildObjectUnDeleted(child, args, pendingNotifications);
		}

		/// <summary>An object this one refers to was deleted.</summary>
		public void OnReferredObjectDeleted(object sender, ObjectDeletedEventArgs args, int pendingNotifications)
		{
			this.DoOnReferredObjectDeleted(sender, args, pendingNotifications);
		}

		/// <summary>A deleted object this one refers to was restored.</summary>
		public void OnReferredObjectUnDeleted(object sender, ObjectUnDeletedEventArgs args, int pendingNotifications)
		{
			this.DoOnReferredObjectUnDeleted(sender, args, pendingNotifications);
		}

		protected virtual void DoOnChildObjectDeleted(object child, ObjectDeletedEventArgs args, int pendingNotifications)
		{
		}

		protected virtual void DoOnChildObjectUnDeleted(object child, ObjectUnDeletedEventArgs args, int pendingNotifications)
		{
		}

		protected virtual void DoOnReferredObjectDeleted(object sender, ObjectDeletedEventArgs args, int pendingNotifications)
		{
		}

		protected virtual void DoOnReferredObjectUnDeleted(object sender, ObjectUnDeletedEventArgs args, int pendingNotifications)
		{
		}

		protected virtual void StateHasChanged(IDictionary oldState, IDictionary newState)
		{
		}
		#endregion

		#region references
		[Browsable(false)]
		public IHmiObjectReferences BackReferences
		{
			get { return this.backReferences; }
		}

		[Browsable(false)]
		public IHmiObjectReferences ForwardReferences
		{
			get { return this.forwardReferences; }
		}

		public void AddBackReference(HmiObjectHandle handle)
		{
			if (this.backReferences.Add(handle))
			{
				this.BackReferenceAdded(handle);
			}
		}

		public void RemoveBackReference(HmiObjectHandle handle)
		{
			if (this.backReferences.Remove(handle))
			{
				this.BackReferenceRemoved(handle);
			}
		}

		public void AddForwardReference(HmiObjectHandle handle)
		{
			if (this.forwardReferences.Add(handle))
			{
				this.ForwardReferenceAdded(handle);
			}
		}

		protected virtual void BackReferenceAdded(HmiObjectHandle handle)
		{
		}

		protected virtual void BackReferenceRemoved(HmiObjectHandle handle)
		{
		}

		protected virtual void ForwardReferenceAdded(HmiObjectHandle handle)
		{
		}

		protected virtual HmiObjectIterator Iterator
		{
			get { return new HmiObjectIterator(this); }
		}

		protected virtual bool ForceCopyReference(ObjectIteratorState state)
		{
			return false;
		}

		protected virtual ObjectIteratorResults DeleteReference(ObjectIteratorState state)
		{
			return ObjectIteratorResults.Default;
		}

		protected virtual bool IsReusableReference(IHmiObject source, ObjectIteratorState state)
		{
			return false;
		}

		protected virtual bool IsChildLoadNecessary(Type currentChildType)
		{
			return true;
		}

		/// <summary>Whether the children of the type must be loaded for this object.</summary>
		protected bool ChildLoadNecessary(Type currentChildType)
		{
			return this.IsChildLoadNecessary(currentChildType);
		}

		protected virtual bool IsReferenceLoadNecessary(Type currentChildType)
		{
			return true;
		}

		protected virtual HmiObjectHandle[] FilterForwardReferencesForCompare(HmiObjectHandle[] handleList, IContext context)
		{
			return handleList;
		}
		#endregion

		#region children
		/// <summary>The objects of the type whose parent is this object, chosen by the selector.</summary>
		public virtual IHmiObjectCollection GetChildCollection(IHmiObjectMemberSelector selector, Type hmiType)
		{
			IHmiObjectManagerDataAccess childManager = this.ManagerHost?[hmiType] as IHmiObjectManagerDataAccess;
			return childManager == null ? null : new HmiObjectCollection(childManager, null, new MemberSelector(selector, new ParentFilter(this.Handle)), false);
		}

		/// <summary>
		/// Where the object goes among its siblings in a tree, given the position it would get;
		/// objects that sort themselves (e.g. by kind and name) override it.
		/// </summary>
		public virtual int GetSortedIndex(int preIndex, int? firstPosition = null)
		{
			return preIndex;
		}

		public virtual bool HasChildren(Type hmiType)
		{
			using (IHmiObjectCollection children = this.GetChildCollection(null, hmiType))
			{
				return children != null && children.Count > 0;
			}
		}

		public virtual IHmiObjectHandleList GetCustomChildren()
		{
			return null;
		}

		public void LoadChildren()
		{
		}

		public void LoadChildren(Type[] childTypes)
		{
		}

		public void UnloadChildren()
		{
		}

		public void UnloadChildren(IList childTypes)
		{
		}
		#endregion

		#region properties
		/// <summary>The object's persisted properties; the derived objects keep their values in it.</summary>
		protected IHmiPersistObject persistObject;

		/// <summary>The persisted properties of the object; set, the object takes them as its state.</summary>
		[Browsable(false)]
		public virtual IHmiPersistObject Properties
		{
			get
			{
				return this.StampedPersistObject();
			}
			set
			{
				if (value == null)
				{
					return;
				}
				this.persistObject = value;
				this.name = value.Name;
				if (value is IDictionary table)
				{
					if (table["Id"] is Guid newId)
					{
						this.id = newId;
					}
					if (table["Parent"] is HmiObjectHandle newParent)
					{
						this.parent = newParent;
					}
				}
			}
		}

		[Browsable(false)]
		public IHmiPersistObject PersistObject
		{
			// Not through the derived Properties: a text's Properties reads its PersistObject.
			get { return this.StampedPersistObject(); }
		}

		/// <summary>The persisted properties, made on first use, with the object's name, id and parent.</summary>
		private IHmiPersistObject StampedPersistObject()
		{
			if (this.persistObject == null)
			{
				this.persistObject = this.GetHmiObjectPersistObject();
			}
			// An object without a name or id of its own (a tag's member proxy) keeps the ones put in its persisted properties.
			if (this.name != null)
			{
				this.persistObject.Name = this.name;
			}
			if (this.persistObject is IDictionary table)
			{
				table["Id"] = this.Id;
				table["Parent"] = this.parent;
			}
			return this.persistObject;
		}

		protected virtual HmiObjectPersistObject GetHmiObjectPersistObject()
		{
			return new HmiObjectPersistObject(this.HmiType);
		}

		/// <summary>The object's properties now (a copy of its persisted properties).</summary>
		public IDictionary GetCurrentState()
		{
			IDictionary properties = this.Properties as IDictionary;
			return properties == null ? new Hashtable() : new Hashtable(properties);
		}

		/// <summary>Sets the object's state; returns the state it had before.</summary>
		protected virtual IDictionary SetCurrentState(IDictionary newState, ICopier copier, bool fireStateHasChanged, bool updateBackRefs, bool calledFromReplace)
		{
			IDictionary oldState = this.GetCurrentState();
			HmiObjectPersistObject state = this.GetHmiObjectPersistObject();
			foreach (DictionaryEntry entry in newState)
			{
				state[entry.Key] = entry.Value;
			}
			this.Properties = state;
			if (fireStateHasChanged)
			{
				this.StateHasChanged(oldState, newState);
			}
			return oldState;
		}

		public object this[string propertyName]
		{
			get { return this.GetProperty(propertyName); }
			set { this.SetProperty(propertyName, value); }
		}

		public object GetProperty(string propertyName)
		{
			return this.DoGetProperty(propertyName, out PropertyResults result, false, false);
		}

		public PropertyResults SetProperty(string propertyName, object propertyValue)
		{
			return this.DoSetProperty(propertyName, propertyValue, false);
		}

		public object GetProperty(string propertyName, out PropertyResults propertyResult)
		{
			return this.DoGetProperty(propertyName, out propertyResult, false, false);
		}

		public object GetProperty(string propertyName, out PropertyResults propertyResult, bool cloneReference)
		{
			return this.DoGetProperty(propertyName, out propertyResult, cloneReference, false);
		}

		/// <summary>The names of the object's properties.</summary>
		[Browsable(false)]
		public ICollection PropertyNames
		{
			get
			{
				ArrayList names = new ArrayList();
				foreach (PropertyDescriptor descriptor in TypeDescriptor.GetProperties(this))
				{
					names.Add(descriptor.Name);
				}
				return names;
			}
		}

		/// <summary>The values of the named properties; the result of each read by its name.</summary>
		public IDictionary GetProperties(ICollection propertyNames, out IDictionary propertyNameResult)
		{
			Hashtable values = new Hashtable();
			propertyNameResult = new Hashtable();
			foreach (string propertyName in propertyNames)
			{
				values[propertyName] = this.DoGetProperty(propertyName, out PropertyResults result, false, false);
				propertyNameResult[propertyName] = result;
			}
			return values;
		}

		/// <summary>Sets each named property; the result of each by its name, and the first that failed (OK where none did).</summary>
		public PropertyResults SetProperties(IDictionary propertyNameValue, out IDictionary propertyNameResult)
		{
			PropertyResults first = PropertyResults.OK;
			propertyNameResult = new Hashtable();
			foreach (DictionaryEntry entry in propertyNameValue)
			{
				PropertyResults result = this.DoSetProperty((string)entry.Key, entry.Value, false);
				propertyNameResult[entry.Key] = result;
				if (first == PropertyResults.OK)
				{
					first = result;
				}
			}
			return first;
		}

		/// <summary>The default value of the property (its DefaultValue attribute).</summary>
		public object GetDefaultProperty(string propertyName, out PropertyResults propertyResult, bool cloneReference)
		{
			DefaultValueAttribute defaultValue = TypeDescriptor.GetProperties(this)[propertyName]?.Attributes[typeof(DefaultValueAttribute)] as DefaultValueAttribute;
			propertyResult = defaultValue == null ? PropertyResults.PropertyNotFound : PropertyResults.OK;
			return cloneReference ? CloneReferenceType(defaultValue?.Value) : defaultValue?.Value;
		}

		public bool IsValid(string propertyName)
		{
			return this.DoIsValid(propertyName, false, false, out MultiLanguageStringData invalidReason);
		}

		/// <summary>
		/// Reads the public property of the name; the static ones too, which give the type's limits (e.g. a table
		/// column's MaxNrOfColumns) where no device proxy tells them.
		/// </summary>
		protected virtual object DoGetProperty(string propertyName, out PropertyResults propertyResult, bool cloneReference, bool raw)
		{
			PropertyInfo info = this.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy);
			if (info == null || !info.CanRead || info.GetIndexParameters().Length > 0)
			{
				propertyResult = PropertyResults.PropertyNotFound;
				return null;
			}
			propertyResult = PropertyResults.OK;
			object value = info.GetValue(this, null);
			// The persisted properties are read as a copy: a caller merges its values into them.
			return propertyName == "Properties" && value is ICloneable properties ? properties.Clone() : value;
		}

		/// <summary>Writes the public property of the name.</summary>
		protected virtual PropertyResults DoSetProperty(string propertyName, object propertyValue, bool cloneReference)
		{
			PropertyInfo info = this.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);
			if (info == null || !info.CanWrite || info.GetIndexParameters().Length > 0)
			{
				return PropertyResults.PropertyNotFound;
			}
			if (this.IsReadonly(propertyName))
			{
				return PropertyResults.Denied;
			}
			info.SetValue(this, propertyValue, null);
			return PropertyResults.OK;
		}

		public bool IsReadonly(string propertyName)
		{
			return this.ReadOnly || this.DoIsReadonly(propertyName);
		}

		protected virtual bool DoIsReadonly(string propertyName)
		{
			return false;
		}

		public bool IsValid(string propertyName, object valueToValidate, out MultiLanguageStringData invalidReason, ValidationScenario reason)
		{
			return this.DoIsValid(propertyName, valueToValidate, out invalidReason, reason);
		}

		public bool IsValid(string propertyName, bool raw, bool bReasonRequested, out MultiLanguageStringData invalidReason)
		{
			return this.DoIsValid(propertyName, raw, bReasonRequested, out invalidReason);
		}

		protected virtual bool DoIsValid(string propertyName, object valueToValidate, out MultiLanguageStringData invalidReason, ValidationScenario reason)
		{
			invalidReason = null;
			return true;
		}

		protected virtual bool DoIsValid(string propertyName, bool raw, bool bReasonRequested, out MultiLanguageStringData invalidReason)
		{
			invalidReason = null;
			return true;
		}

		public IUserInputConstraints GetUserInputConstraints(string propertyName)
		{
			return this.DoGetUserInputConstraints(propertyName);
		}

		protected virtual IUserInputConstraints DoGetUserInputConstraints(string propertyName)
		{
			return null;
		}

		public IHmiObjectMemberSelector AdditionalFilterEx(string propertyName, Type applicableType)
		{
			return this.DoAdditionalFilterEx(propertyName, applicableType);
		}

		protected virtual IHmiObjectMemberSelector DoAdditionalFilterEx(string propertyName, Type applicableType)
		{
			return null;
		}

		public IDictionary InitData(Type typeToCreate, string propertyName, string filter)
		{
			return this.DoInitData(typeToCreate, propertyName, filter);
		}

		protected virtual IDictionary DoInitData(Type typeToCreate, string propertyName, string filter)
		{
			return null;
		}

		protected virtual void FillAttributes(IList attributeList)
		{
		}

		public virtual object GetData()
		{
			return this.id + " " + (this.name ?? "-");
		}

		public virtual string GetInfoText()
		{
			return this.FullName;
		}

		/// <summary>The situation the copier copies in (its extended copy info "CopyScenario"); Unknown where it gives none.</summary>
		protected static CopyScenarios GetCopyScenario(IHmiObject source, ICopier copier)
		{
			return copier?.ExtendedCopyInfo("CopyScenario") is CopyScenarios scenario ? scenario : CopyScenarios.Unknown;
		}

		/// <summary>The name shown for the object: its localized display name where it has one.</summary>
		public virtual string GetDisplayName()
		{
			return string.IsNullOrEmpty(this.DisplayNameLocalized) ? this.Name : this.DisplayNameLocalized;
		}

		/// <summary>What a property without a value shows: nothing.</summary>
		public virtual string GetUndefinedString(string propertyName)
		{
			return string.Empty;
		}

		public virtual Icon GetIcon(string name)
		{
			return null;
		}

		/// <summary>The icon of the object.</summary>
		[Browsable(false)]
		public virtual Icon Icon
		{
			get { return this.GetIcon(null); }
		}
		#endregion

		#region copy and compare
		/// <summary>Takes the source's properties (not its id, name or parent), then its references.</summary>
		public virtual void CopyProperties(IHmiObject source, IDictionary initData, ICopier copier)
		{
			this.copier = copier;
			this.DoCopyProperties(source, initData);
			this.DoCopyReferences(source, initData, copier);
			this.copier = null;
		}

		/// <summary>Takes the source's properties for an object that stands in for an open reference.</summary>
		public virtual void CopyPropertiesForOpenReference(IHmiObject source, IDictionary initData)
		{
			this.DoCopyProperties(source, initData);
		}

		protected virtual void DoCopyProperties(IHmiObject source, IDictionary initData)
		{
			if (source is HmiObject sourceObject && sourceObject.Properties is IDictionary sourceProperties)
			{
				HmiObjectPersistObject state = this.GetHmiObjectPersistObject();
				foreach (DictionaryEntry entry in sourceProperties)
				{
					state[entry.Key] = entry.Value;
				}
				state.Name = this.name;
				state["Id"] = this.id;
				state["Parent"] = this.parent;
				this.Properties = state;
			}
			if (initData != null)
			{
				foreach (DictionaryEntry entry in initData)
				{
					// The object's place and identity are its manager's (another object's properties can be the init data).
					if (!(entry.Key is "Parent" || entry.Key is "Id" || entry.Key is "HmiType"))
					{
						this.SetProperty(entry.Key as string, entry.Value);
					}
				}
			}
		}

		protected virtual bool DoCopyReferences(IHmiObject source, IDictionary initData, ICopier copier)
		{
			return true;
		}

		protected virtual bool DoCopyReference(ICopier copier, IHmiObject source, IReferenceInfo info, IHmiObject sourceReference, CopyModes copyMode, bool forceCopy)
		{
			return copier?.CopyReference(sourceReference, copyMode, forceCopy) != null;
		}

		public virtual bool FixReferences(ICopier copier, CopyTypes copyType, IHmiObject source)
		{
			return true;
		}

		public virtual bool CompareObject(ICopier copier, IHmiObject source, CopyModes copyMode)
		{
			return source != null && this.DoCompareAttributes(source);
		}

		/// <summary>Compares the object's own attributes (not its properties and references) with the source's.</summary>
		protected bool CompareAttributes(IHmiObject source, CopyModes copyMode)
		{
			return source != null && this.DoCompareAttributes(source);
		}

		protected virtual bool DoCompareAttributes(IHmiObject hmiObject)
		{
			return string.Equals(this.Name, hmiObject.Name, StringComparison.Ordinal);
		}
		#endregion

		#region ICustomTypeDescriptor
		public virtual PropertyDescriptorCollection GetPropertyCollection(Attribute[] attributes)
		{
			return TypeDescriptor.GetProperties(this, attributes, true);
		}

		public virtual EventDescriptorCollection EventFilter(Attribute[] attributes, EventDescriptorCollection proxyEvents)
		{
			return proxyEvents;
		}

		public virtual PropertyDescriptorCollection GetProperties()
		{
			return this.GetPropertyCollection(null);
		}

		public virtual PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			return this.GetPropertyCollection(attributes);
		}

		AttributeCollection ICustomTypeDescriptor.GetAttributes() { return TypeDescriptor.GetAttributes(this, true); }
		string ICustomTypeDescriptor.GetClassName() { return TypeDescriptor.GetClassName(this, true); }
		string ICustomTypeDescriptor.GetComponentName() { return this.Name; }
		TypeConverter ICustomTypeDescriptor.GetConverter() { return TypeDescriptor.GetConverter(this, true); }
		EventDescriptor ICustomTypeDescriptor.GetDefaultEvent() { return TypeDescriptor.GetDefaultEvent(this, true); }
		PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty() { return TypeDescriptor.GetDefaultProperty(this, true); }
		object ICustomTypeDescriptor.GetEditor(Type editorBaseType) { return TypeDescriptor.GetEditor(this, editorBaseType, true); }
		EventDescriptorCollection ICustomTypeDescriptor.GetEvents() { return this.EventFilter(null, TypeDescriptor.GetEvents(this, true)); }
		EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes) { return this.EventFilter(attributes, TypeDescriptor.GetEvents(this, attributes, true)); }
		object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd) { return this; }
		#endregion

		public override string ToString()
		{
			return this.Name ?? base.ToString();
		}
	}
}
