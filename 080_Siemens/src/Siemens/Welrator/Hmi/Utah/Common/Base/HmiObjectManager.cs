using System;
using System.Collections;
using Siemens.Welrator.Hmi.Utah.Common.Base.DataAccess;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.Project;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The base of the object managers: holds the objects of one HMI type in a project, creates,
	/// finds, copies and lists them, keeps the type's prototype, and hands the objects' events on
	/// to its listeners. A manager is attached to its context like a service.
	/// </summary>
	public partial class HmiObjectManager : IInternalHmiObjectManager, IHmiObjectManagerDataAccess, IHmiObjectManagerEvents, ISnapIn, IManager, IInternalContext, IInternalDataAccess, IHmiDataAccessController, IHmiObjectManagerCollections, IHmiObjectManagerResources, ILoadable
	{
		private readonly Type hmiType;
		private readonly Hashtable objects = new Hashtable();
		private readonly ArrayList order = new ArrayList();
		private IContext context;
		private IHmiObject prototype;
		private HmiDataAccess dataAccess;
		private int suspendCount;

		/// <summary>The manager's settings by name (e.g. "VisibleInInstanceView"), as its snap-in sets them.</summary>
		public IDictionary Info { get; } = new Hashtable();

		public HmiObjectManager(Type hmiType)
		{
			this.hmiType = hmiType;
		}

		#region events
		public event HmiObjectEventHandler ObjectCreatingEvent;
		public event HmiObjectEventHandler ObjectCreatedEvent;
		public event ObjectChangedEventHandler ObjectChangedEvent;
		public event ObjectRenamedEventHandler ObjectRenamedEvent;
		public event HmiObjectEventHandler ObjectDeletedEvent;
		public event HmiObjectEventHandler ObjectUnDeletedEvent;
		public event HmiObjectEventHandler ObjectAddedEvent;
		public event HmiObjectEventHandler ObjectRemovedEvent;
		public event HmiObjectEventHandler ObjectModifiedEvent;
		public event HmiObjectEventHandler ObjectLoadedEvent;

		/// <summary>Holds the manager's events back until <see cref="ResumeEvents"/>.</summary>
		public void SuspendEvents()
		{
			this.suspendCount++;
		}

		public void ResumeEvents()
		{
			if (this.suspendCount > 0)
			{
				this.suspendCount--;
			}
		}

		protected bool EventsSuspended
		{
			get { return this.suspendCount > 0; }
		}
		#endregion

		#region attach and detach
		public virtual IContext Context
		{
			get { return this.context; }
		}

		public Type HmiType
		{
			get { return this.hmiType; }
		}

		public IManagerHost ManagerHost
		{
			get { return this.Context?.GetService(typeof(IManagerHost)) as IManagerHost; }
		}

		public INameService NameService
		{
			get { return this.Context?.GetService(typeof(INameService)) as INameService; }
		}

		/// <summary>The proxy of the manager's type on the device type, from the project's device proxy service.</summary>
		public IHmiObject GetDeviceProxy(IHmiObject hmiObject, Type deviceType)
		{
			IDeviceProxyService deviceProxyService = this.Context?.GetService(typeof(IDeviceProxyService)) as IDeviceProxyService;
			return deviceProxyService?.CreateHmiDeviceProxy(this.hmiType, deviceType);
		}

		[System.ComponentModel.Browsable(false)]
		public virtual InstanceIconUsages InstanceIconUsage
		{
			get { return InstanceIconUsages.None; }
		}

		/// <summary>
		/// Attaches the manager to its context. Its data access is set up when first asked for
		/// (EnsureObjectsLoaded, the managers' own calls), not here: setting it up looks up other
		/// managers, which the host does not attach while it attaches this one.
		/// </summary>
		public bool Attach(IContext context)
		{
			this.context = context;
			return true;
		}

		public virtual void PostAttach()
		{
			this.DoPostAttach();
		}

		public PreDetachResult PreDetach(bool canCloseQuery)
		{
			return this.DoPreDetach(canCloseQuery);
		}

		public void Detach()
		{
			this.DoDetach();
			this.context = null;
		}

		protected virtual void DoPostAttach()
		{
		}

		protected virtual PreDetachResult DoPreDetach(bool canCloseQuery)
		{
			return PreDetachResult.OK;
		}

		protected virtual void DoDetach()
		{
		}

		protected virtual void InitializeDataAccess()
		{
			this.DataAccess.EnsureDatabaseAccessInitialized();
		}

		/// <summary>The data access of the manager's objects, created on first use.</summary>
		public HmiDataAccess DataAccess
		{
			get { return this.dataAccess ?? (this.dataAccess = this.CreateDataAccess(this)); }
		}

		/// <summary>Creates the data access of the manager's objects; the controller is called back by it.</summary>
		protected virtual HmiDataAccess CreateDataAccess(IHmiDataAccessController controller)
		{
			return new HmiDataAccess(controller);
		}

		void IHmiDataAccessController.InitializeDatabaseAccess()
		{
			this.DoInitializeDataAccess();
		}

		IList IHmiDataAccessController.SelectObjects(IHmiObjectMemberSelector selector)
		{
			return this.Select(selector);
		}

		/// <summary>Drops the data access's kept answers once the manager's objects have changed.</summary>
		private void ObjectsChanged()
		{
			this.dataAccess?.ResetQueryCaches(null, true, true, true, true);
		}

		protected virtual void DoInitializeDataAccess()
		{
		}

		protected virtual void LoadFromDatabaseFinished()
		{
		}

		/// <summary>Prepares the objects for a save; the state tells whether it has finished.</summary>
		public AsyncState PrepareSave()
		{
			return this.DoPrepareSave();
		}

		protected virtual AsyncState DoPrepareSave()
		{
			return AsyncState.Completed;
		}

		public virtual bool MemoryIsLow(int level)
		{
			return false;
		}
		#endregion

		#region folders and types
		public virtual void AddFolderInformation(IFolderInfo folderInfo)
		{
			folderInfo?.AddType(this.hmiType);
		}

		/// <summary>Whether the names of the manager's objects must differ under one parent.</summary>
		public virtual bool HasUniqueNames
		{
			get { return true; }
		}

		public virtual ArrayList AddForAllAllowedHmiTypes(ArrayList forAllAllowedHmiTypes)
		{
			return forAllAllowedHmiTypes;
		}

		public virtual Type AllowHmiTypeForAllOtherHmiTypesAsParent()
		{
			return null;
		}

		protected virtual void OnSystemFolderCreated(IHmiFolder newSystemFolder)
		{
		}

		/// <summary>
		/// Told by the system folder handler (through INameServiceSupport) that a system folder
		/// of this manager's objects was created; passes it to OnSystemFolderCreated.
		/// </summary>
		public void DoSystemFolderCreated(IHmiObject systemFolder)
		{
			this.OnSystemFolderCreated(systemFolder as IHmiFolder);
		}

		public IHmiObject GetDefaultSystemFolder(IHmiObject deviceOrObject)
		{
			return deviceOrObject == null ? null : this.GetDefaultSystemFolder(deviceOrObject.Handle);
		}

		/// <summary>The first system folder of the manager's type on the device of the object of the handle.</summary>
		public IHmiObject GetDefaultSystemFolder(HmiObjectHandle handle)
		{
			IList folders = this.GetSystemFolders(handle);
			return folders.Count == 0 ? null : (IHmiObject)folders[0];
		}

		/// <summary>
		/// The system folders of the manager's type on the device of the object of the handle (the
		/// project's own ones where the object is on no device, or is none of the project's).
		/// </summary>
		public IList GetSystemFolders(HmiObjectHandle handle)
		{
			IHmiObject device = handle.GetHmiBaseObject(this.Context)?.Device;
			ArrayList folders = new ArrayList();
			foreach (IHmiFolder folder in this.GetAllSystemFolders())
			{
				if (folder.Device?.Id == device?.Id)
				{
					folders.Add(folder);
				}
			}
			return folders;
		}

		/// <summary>The system folders of the manager's type among the project's folders, on every device.</summary>
		public IList GetAllSystemFolders()
		{
			ArrayList folders = new ArrayList();
			foreach (object each in this.ManagerHost?[TypeResolver.Folder]?.GetStaticCollection(null, null, false) ?? (IEnumerable)new ArrayList())
			{
				if (each is IHmiFolder folder && folder.IsRoot && folder.SourceHmiType == this.hmiType)
				{
					folders.Add(folder);
				}
			}
			return folders;
		}

		public virtual IMemberSelectorFilter GetMemberSelectorFilter(string type, params object[] parameters)
		{
			return null;
		}
		#endregion

		#region find
		public IHmiObject GetHmiObject(Guid id)
		{
			return this.GetHmiObject(id, false, true, false);
		}

		public virtual IHmiObject GetHmiObject(Guid id, bool returnBase, bool performDBLoad, bool loadChildren)
		{
			IHmiObject found = this.objects[id] as IHmiObject;
			return found == null || returnBase ? found : (found.Proxy ?? found);
		}

		/// <summary>The object whose full name (or, failing that, name) is the path.</summary>
		public virtual IHmiObject GetHmiObject(string path, bool returnBase)
		{
			if (string.IsNullOrEmpty(path))
			{
				return null;
			}
			IHmiObject byName = null;
			foreach (IHmiObject each in this.order)
			{
				if (string.Equals(each.FullName, path, StringComparison.OrdinalIgnoreCase))
				{
					return returnBase ? each : (each.Proxy ?? each);
				}
				if (byName == null && string.Equals(each.Name, path, StringComparison.OrdinalIgnoreCase))
				{
					byName = each;
				}
			}
			return byName == null || returnBase ? byName : (byName.Proxy ?? byName);
		}

		public virtual Guid GetGuid(IHmiObject hmiObject)
		{
			return hmiObject == null ? Guid.Empty : hmiObject.Id;
		}

		/// <summary>
		/// The live objects the selector chooses, in the order of its sorter (properties, each
		/// "ASC" or "DESC", e.g. "SortIndex ASC, LastModified DESC"), else in the order they were created.
		/// </summary>
		protected IList Select(IHmiObjectMemberSelector memberSelector)
		{
			IList selected = this.SelectUnsorted(memberSelector);
			string sorter = memberSelector?.Sorter;
			if (string.IsNullOrEmpty(sorter) || selected.Count < 2)
			{
				return selected;
			}
			// A stable sort: objects the sorter can't tell apart keep their order.
			ArrayList sorted = new ArrayList();
			foreach (int each in System.Linq.Enumerable.OrderBy(System.Linq.Enumerable.Range(0, selected.Count), i => i, new SorterComparer(selected, sorter)))
			{
				sorted.Add(selected[each]);
			}
			return sorted;
		}

		private sealed class SorterComparer : System.Collections.Generic.IComparer<int>
		{
			private readonly IList objects;
			private readonly string[] sortKeys;

			public SorterComparer(IList objects, string sorter)
			{
				this.objects = objects;
				this.sortKeys = sorter.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			}

			public int Compare(int x, int y)
			{
				foreach (string sortKey in this.sortKeys)
				{
					string[] parts = sortKey.Trim().Split(' ');
					int result = Comparer.Default.Compare(Value(this.objects[x], parts[0]), Value(this.objects[y], parts[0]));
					if (result != 0)
					{
						return parts.Length > 1 && parts[parts.Length - 1].Equals("DESC", StringComparison.OrdinalIgnoreCase) ? -result : result;
					}
				}
				return x.CompareTo(y);
			}

			/// <summary>The object's property of the name; null where it has none (e.g. a database column).</summary>
			private static object Value(object hmiObject, string propertyName)
			{
				return System.ComponentModel.TypeDescriptor.GetProperties(hmiObject)[propertyName]?.GetValue(hmiObject) as IComparable;
			}
		}

		private IList SelectUnsorted(IHmiObjectMemberSelector memberSelector)
		{
			ArrayList result = new ArrayList();
			foreach (IHmiObject each in this.order)
			{
				HmiObject hmiObject = each as HmiObject;
				if (hmiObject != null && hmiObject.Destroyed)
				{
					continue;
				}
				if (memberSelector == null
					|| ((!memberSelector.ExcludeDeleted || hmiObject == null || !hmiObject.Deleted)
						&& (!memberSelector.ExcludeInternal || !each.Internal)
						&& memberSelector.MatchesFilter(each)))
				{
					result.Add(each);
				}
			}
			return result;
		}

		public virtual IList LoadHandles(int startIndex, int count, IHmiObjectMemberSelector memberSelector, bool storeToResultsCache)
		{
			ArrayList handles = new ArrayList();
			foreach (IHmiObject each in Page(this.Select(memberSelector), startIndex, count))
			{
				handles.Add(each.Handle);
			}
			return handles;
		}

		/// <summary>The objects the selector chooses, a page of them (all of them where the count is 0).</summary>
		public IList LoadObjects(int startIndex, int count, IHmiObjectMemberSelector memberSelector, bool returnBase, bool sorted, bool storeToResultsCache)
		{
			return this.GetObjects(memberSelector, null, startIndex, count == 0 ? -1 : count, returnBase, ContainerLoadOptions.None);
		}

		public virtual IList GetObjects(IHmiObjectMemberSelector memberSelector, IList ids, int startIndex, int count, bool returnBase, ContainerLoadOptions loadOptions)
		{
			ArrayList result = new ArrayList();
			IList source = ids == null ? this.Select(memberSelector) : this.ById(ids);
			foreach (IHmiObject each in Page(source, startIndex, count))
			{
				result.Add(returnBase ? each : (each.Proxy ?? each));
			}
			return result;
		}

		private IList ById(IList ids)
		{
			ArrayList result = new ArrayList();
			foreach (object id in ids)
			{
				object key = id is HmiObjectHandle handle ? handle.Id : id;
				if (this.objects[key] is IHmiObject found)
				{
					result.Add(found);
				}
			}
			return result;
		}

		private static IList Page(IList list, int startIndex, int count)
		{
			if (startIndex <= 0 && (count < 0 || count >= list.Count))
			{
				return list;
			}
			ArrayList page = new ArrayList();
			for (int i = Math.Max(0, startIndex); i < list.Count && (count < 0 || page.Count < count); i++)
			{
				page.Add(list[i]);
			}
			return page;
		}

		int IHmiObjectManagerDataAccess.GetObjectCount(IHmiObjectMemberSelector selector)
		{
			return this.Select(selector).Count;
		}

		int IHmiObjectManagerDataAccess.IndexOfObject(IHmiObjectMemberSelector selector, Guid id)
		{
			IList selected = this.Select(selector);
			for (int i = 0; i < selected.Count; i++)
			{
				if (((IHmiObject)selected[i]).Id == id)
				{
					return i;
				}
			}
			return -1;
		}

		IList IHmiObjectManagerDataAccess.LoadIds(int start, int count, IHmiObjectMemberSelector selector, bool sorted)
		{
			ArrayList ids = new ArrayList();
			foreach (IHmiObject each in Page(this.Select(selector), start, count))
			{
				ids.Add(each.Id);
			}
			return ids;
		}

		IList IHmiObjectManagerDataAccess.GetObjects(IHmiObjectMemberSelector selector, IList ids, int start, int count, bool load, bool sorted)
		{
			return this.GetObjects(selector, ids, start, count, true, ContainerLoadOptions.None);
		}

		/// <summary>How many objects refer to the object.</summary>
		public virtual int GetUserObjectCount(IHmiObject refObject)
		{
			return refObject?.BackReferences.Count ?? 0;
		}

		public virtual IList FindMatchingObjects(ICopier copier, IHmiObject source, CopyModes copyMode)
		{
			ArrayList matches = new ArrayList();
			IHmiObject byName = source == null ? null : this.GetHmiObject(source.FullName, true);
			if (byName != null && byName.Id != source.Id)
			{
				matches.Add(byName);
			}
			return matches;
		}

		public virtual IList FindMatchingObjectsForReplace(IReplacer replacer, IHmiObject source)
		{
			return this.FindMatchingObjects(null, source, CopyModes.Clone);
		}

		/// <summary>Adds the attributes of the manager's type to the list.</summary>
		protected virtual void FillAttributes(IList attributeList)
		{
			foreach (Attribute each in Attribute.GetCustomAttributes(this.hmiType, true))
			{
				attributeList.Add(each);
			}
		}

		protected virtual IList DoCreateReferenceInfos(IList list)
		{
			return list;
		}
		#endregion

		#region collections
		public IHmiObjectCollection GetHmiObjectCollection(IHmiObjectCollectionEventFilter eventFilter, IHmiObjectMemberSelector memberSelector)
		{
			return this.GetStaticCollection(eventFilter, memberSelector, false);
		}

		public IHmiObjectCollection GetHmiObjectCollection(IHmiObjectMemberSelector memberSelector)
		{
			return new HmiObjectCollection(this, null, memberSelector, true);
		}

		public IHmiObjectCollection GetHmiObjectCollection(IHmiObjectCollectionEventFilter eventFilter, HmiObjectHandle parent, string sorter)
		{
			MemberSelector selector = new MemberSelector(new ParentFilter(parent), sorter) { ExcludeDeleted = true };
			return new HmiObjectCollection(this, eventFilter, selector, true);
		}

		public IHmiObjectCollection GetStaticCollection(IHmiObjectCollectionEventFilter eventFilter, IHmiObjectMemberSelector memberSelector)
		{
			return this.GetStaticCollection(eventFilter, memberSelector, false);
		}

		/// <summary>The objects the selector chooses now; the collection does not follow later changes.</summary>
		public IHmiObjectCollection GetStaticCollection(IHmiObjectCollectionEventFilter eventFilter, IHmiObjectMemberSelector memberSelector, bool loadContainedChildren)
		{
			return new HmiObjectCollection(this, eventFilter, memberSelector, false) { LoadContainedChildren = loadContainedChildren };
		}

		/// <summary>The objects the selector chooses now, sorted by the sorter.</summary>
		public IHmiObjectCollection GetStaticCollection(IHmiObjectCollectionEventFilter eventFilter, IHmiObjectMemberSelector memberSelector, string sorter, bool loadContainedChildren)
		{
			IHmiObjectMemberSelector sorted = (memberSelector?.Clone() as IHmiObjectMemberSelector) ?? new MemberSelector();
			sorted.Sorter = sorter;
			return this.GetStaticCollection(eventFilter, sorted, loadContainedChildren);
		}

		/// <summary>The objects the selector chooses; the collection follows the objects created, changed and deleted later.</summary>
		public IHmiObjectCollection GetDynamicCollection(IHmiObjectCollectionEventFilter eventFilter, IHmiObjectMemberSelector memberSelector, bool loadContainedChildren)
		{
			return new HmiObjectCollection(this, eventFilter, memberSelector, true) { LoadContainedChildren = loadContainedChildren };
		}

		/// <summary>The situation the copier copies in (its extended copy info "CopyScenario"); Unknown where it gives none.</summary>
		protected CopyScenarios GetCopyScenario(IHmiObject source, ICopier copier)
		{
			return copier?.ExtendedCopyInfo("CopyScenario") is CopyScenarios scenario ? scenario : CopyScenarios.Unknown;
		}

		#region resources
		private System.Resources.ResourceManager resourceManager;

		/// <summary>The name of the manager's object type.</summary>
		public virtual string HmiTypeName
		{
			get { return this.hmiType.Name; }
		}

		/// <summary>The resources of the manager's class.</summary>
		public System.Resources.ResourceManager ResourceManager
		{
			get { return this.resourceManager ?? (this.resourceManager = new System.ComponentModel.ComponentResourceManager(this.GetType())); }
		}

		/// <summary>The icon of the manager's objects (from the snap-in of their type); null where there is none.</summary>
		public virtual System.Drawing.Icon GetInstanceIcon()
		{
			ISnapInHost snapInHost = this.Context?.GetService(typeof(ISnapInHost)) as ISnapInHost;
			return (snapInHost?.GetSnapIn(this.hmiType, LoadOptions.None) as SnapInBase)?.GetIcon(IconTypes.NodeImage, this.hmiType);
		}

		/// <summary>The string of the name from the manager's resources; the name where they lack it.</summary>
		public string GetString(string name)
		{
			try
			{
				return this.ResourceManager.GetString(name) ?? name;
			}
			catch (System.Resources.MissingManifestResourceException)
			{
				return name;
			}
		}

		public virtual string GetUndefinedString()
		{
			return string.Empty;
		}

		public virtual string GetUndefinedString(string propertyName)
		{
			return this.GetUndefinedString();
		}

		/// <summary>The internal name of an object name shown localized (the default names of the manager's resources).</summary>
		public virtual string LocalizedNameToInternalName(string localizedName)
		{
			return localizedName;
		}
		#endregion

		protected virtual IHmiObjectCollectionAdapter CreateCollectionAdapter(IHmiObjectCollectionEventFilter eventFilter, IHmiObjectMemberSelector memberSelector)
		{
			return new HmiObjectCollectionAdapter(this, eventFilter, memberSelector);
		}
		#endregion

		#region create and copy
		/// <summary>A new object of the manager's default name: a top-level one (the const value manager refuses Default, a local copy's option).</summary>
		public IHmiObject CreateHmiObject(HmiObjectHandle parent)
		{
			return this.CreateHmiObject(parent, null, null, CopyOptions.TopLevel, Guid.Empty, null);
		}

		public IHmiObject CreateHmiObject(HmiObjectHandle parent, string name)
		{
			return this.CreateHmiObject(parent, name, null, CopyOptions.Default, Guid.Empty, null);
		}

		public IHmiObject CreateHmiObject(HmiObjectHandle parent, string name, IDictionary initData)
		{
			return this.CreateHmiObject(parent, name, initData, CopyOptions.Default, Guid.Empty, null);
		}

		/// <summary>
		/// Creates an object of the manager's type under the parent: named as given, or by the type
		/// name and a number that is free; the init data set as its properties. Its sub type is the one
		/// given where that differs from the manager's type, else the manager's type.
		/// </summary>
		public virtual IHmiObject CreateHmiObject(HmiObjectHandle parent, string name, IDictionary initData, CopyOptions options, Guid id, Type subType)
		{
			subType = subType ?? this.hmiType;
			// Where the manager's names are unique, a name taken under the parent gets a number (as a renamed object's does).
			string given = name;
			for (int i = 1; name != null && this.HasUniqueNames && this.Select(ParentSelector.Create(new NameFilter(name), parent, null, null, null, null)).Count > 0; i++)
			{
				name = given + "_" + i;
			}
			PropertyTable data = new PropertyTable();
			data["Name"] = name;
			data["ParentHmiType"] = this.TypeOf(parent);
			data["SubType"] = subType;
			this.Fire(this.ObjectCreatingEvent, null);
			IInternalHmiObject created = this.DoCreateHmiObject(data);
			HmiObject hmiObject = created as HmiObject;
			if (hmiObject == null)
			{
				return created;
			}
			hmiObject.Create(this, parent, id, name ?? this.FreeName(this.hmiType.Name), subType);
			if (initData != null)
			{
				foreach (DictionaryEntry entry in initData)
				{
					// The object's place and identity are the manager's (another object's properties can be the init data).
					if (!(entry.Key is "Parent" || entry.Key is "Id" || entry.Key is "HmiType"))
					{
						hmiObject.SetProperty((string)entry.Key, entry.Value);
					}
				}
			}
			this.Add(hmiObject);
			this.OnObjectCreated(hmiObject);
			hmiObject.ObjectCreated();
			this.Fire(this.ObjectCreatedEvent, hmiObject);
			return hmiObject;
		}

		/// <summary>Creates the object for the data (its name, parent type and subtype): an instance of the manager's type.</summary>
		protected virtual IInternalHmiObject DoCreateHmiObject(IPropertyTable data)
		{
			return Activator.CreateInstance(this.hmiType, true) as IInternalHmiObject;
		}

		protected virtual void OnObjectCreated(IInternalHmiObject obj)
		{
		}

		/// <summary>Takes an object into the manager (created or loaded).</summary>
		protected void Add(IHmiObject hmiObject)
		{
			if (!this.objects.ContainsKey(hmiObject.Id))
			{
				this.order.Add(hmiObject);
			}
			this.objects[hmiObject.Id] = hmiObject;
			this.ObjectsChanged();
			if (!this.EventsSuspended)
			{
				this.ObjectAddedEvent?.Invoke(this, new HmiObjectEventArgs(hmiObject));
			}
		}

		private Type TypeOf(HmiObjectHandle handle)
		{
			return handle.IsEmpty || handle.HmiType == null ? null : (this.context?.GetService(typeof(IManagerHost)) as IManagerHost)?[handle.HmiType]?.HmiType;
		}

		private string FreeName(string baseName)
		{
			for (int i = 1; ; i++)
			{
				string candidate = baseName + "_" + i;
				if (this.GetHmiObject(candidate, true) == null)
				{
					return candidate;
				}
			}
		}

		public IHmiObject CopyHmiObject(IHmiObject source, HmiObjectHandle parent)
		{
			return this.CopyHmiObject(source, parent, null, CopyOptions.Default, null, Guid.Empty, null);
		}

		public IHmiObject CopyHmiObject(IHmiObject source, HmiObjectHandle parent, string name, IDictionary initData)
		{
			return this.CopyHmiObject(source, parent, name, CopyOptions.Default, initData, Guid.Empty, null);
		}

		/// <summary>Creates an object under the parent that takes the source's properties.</summary>
		public virtual IHmiObject CopyHmiObject(IHmiObject source, HmiObjectHandle parent, string name, CopyOptions options, IDictionary initData, Guid id, ICopier copier)
		{
			if (source == null)
			{
				return null;
			}
			HmiObjectHandle parentHandle = parent;
			IHmiObject copied = this.BeforeCopying(copier, source, ref parentHandle, ref options);
			if (copied != null)
			{
				return copied;
			}
			string newName = name ?? (this.GetHmiObject(source.Name, true) == null ? source.Name : this.FreeName(source.Name));
			IHmiObject target = this.CreateHmiObject(parentHandle, newName, null, options, id, source.SubType);
			if (target is HmiObject hmiObject)
			{
				hmiObject.CopyProperties(source.BaseHmiObject ?? source, initData, copier);
			}
			return target;
		}

		/// <summary>Lets a manager copy an object its own way; null copies as usual.</summary>
		public virtual IHmiObject BeforeCopying(ICopier copier, IHmiObject source, ref HmiObjectHandle parentHandle, ref CopyOptions options)
		{
			return null;
		}

		public virtual IHmiObject ReplaceHmiObject(IHmiObject source, IHmiObject target, IReplacer copier)
		{
			target?.Replace(source, copier);
			return target;
		}

		public IHmiObject GetHmiPrototype()
		{
			return this.GetHmiPrototype(null, null, null);
		}

		/// <summary>The type's prototype, created on first use.</summary>
		public virtual IHmiObject GetHmiPrototype(IHmiObject device, Type subType, IDictionary initData)
		{
			if (this.prototype == null && Activator.CreateInstance(this.hmiType, true) is HmiObject created)
			{
				created.CreatePrototype(this, HmiObjectHandle.Empty, Guid.Empty, device, subType ?? this.hmiType);
				this.prototype = created;
			}
			return this.prototype;
		}

		public virtual IHmiObject GetHmiPrototypeProxy(HmiObjectHandle refHandle)
		{
			return this.GetHmiPrototype();
		}

		public virtual IHmiPersistObject GetHmiPersistObject(PersistObjectCreateContext context)
		{
			return new HmiObjectPersistObject(this.hmiType);
		}
		#endregion

		#region notifications from the objects
		public virtual void ObjectChanged(AffectedCategories affectedCategory, IInternalHmiObject o, ObjectChangedEventArgsCreator creator, bool sendManagerEvents)
		{
			this.ObjectsChanged();
			if (sendManagerEvents && !this.EventsSuspended && creator?.EventArgs is ObjectChangedEventArgs args)
			{
				this.ObjectChangedEvent?.Invoke(o, args);
				this.Fire(this.ObjectModifiedEvent, o);
			}
		}

		public virtual void ObjectRenamed(IInternalHmiObject o, ObjectRenamedEventArgsCreator creator, bool sendManagerEvents)
		{
			this.ObjectsChanged();
			if (sendManagerEvents && !this.EventsSuspended && creator?.EventArgs is ObjectRenamedEventArgs args)
			{
				this.ObjectRenamedEvent?.Invoke(o, args);
			}
		}

		public virtual void ObjectDeleted(IInternalHmiObject o, HmiObjectEventArgsCreator creator, bool sendManagerEvents)
		{
			this.ObjectsChanged();
			if (sendManagerEvents && !this.EventsSuspended)
			{
				this.ObjectDeletedEvent?.Invoke(o, creator?.EventArgs as HmiObjectEventArgs ?? new HmiObjectEventArgs(o));
			}
		}

		public virtual void ObjectDestroyed(IInternalHmiObject o)
		{
			if (o != null && this.objects.ContainsKey(o.Id))
			{
				this.objects.Remove(o.Id);
				this.order.Remove(o);
				this.ObjectsChanged();
				this.Fire(this.ObjectRemovedEvent, o);
			}
		}

		public virtual void ObjectLocked(IInternalHmiObject o, ObjectLockedEventArgsCreator creator)
		{
		}

		/// <summary>Raises an object event of the manager unless its events are held back.</summary>
		private void Fire(HmiObjectEventHandler handler, IHmiObject hmiObject)
		{
			if (!this.EventsSuspended)
			{
				handler?.Invoke(this, new HmiObjectEventArgs(hmiObject));
			}
		}
		#endregion

		/// <summary>The data an object is created from, by name.</summary>
		private sealed class PropertyTable : IPropertyTable
		{
			private readonly Hashtable values = new Hashtable();

			public object this[string propertyName]
			{
				get { return this.values[propertyName]; }
				set { this.values[propertyName] = value; }
			}

			public bool Contains(string propertyName)
			{
				return this.values.ContainsKey(propertyName);
			}
		}
	}
}
