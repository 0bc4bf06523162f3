using System;
using System.Collections;
using System.ComponentModel;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Database;
using Siemens.Welrator.Hmi.Utah.Device;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Members of the manager base that the derived managers (tags, texts, columns, axes, curves ...)
	/// use: counts, the default folder name, the project's services, devices and proxies.
	/// </summary>
	public partial class HmiObjectManager : IHmiObjectManagerCopySupport
	{
		/// <summary>How the manager's objects are kept (set by the derived managers).</summary>
		protected OperationModes operationMode;

		/// <summary>Marks the object to be saved with the project, as a change of it would.</summary>
		protected void SaveObject(IHmiObject hmiObject)
		{
			(hmiObject?.BaseHmiObject as HmiObject)?.Touch();
		}

		/// <summary>How many of the manager's objects the selector chooses.</summary>
		public int GetObjectCount(IHmiObjectMemberSelector memberSelector)
		{
			return this.Select(memberSelector).Count;
		}

		/// <summary>The object with the id; its proxy unless the base object is asked for.</summary>
		public IHmiObject GetHmiObject(Guid id, bool returnBase)
		{
			return this.GetHmiObject(id, returnBase, true, false);
		}

		/// <summary>The object with the path (its full name, or name); its proxy.</summary>
		public IHmiObject GetHmiObject(string path)
		{
			return this.GetHmiObject(path, false);
		}

		/// <summary>All of the manager's objects.</summary>
		public IHmiObjectCollection GetHmiObjectCollection()
		{
			return this.GetHmiObjectCollection((IHmiObjectMemberSelector)null);
		}

		public IHmiObjectCollection GetDynamicCollection(IHmiObjectCollectionEventFilter eventFilter, IHmiObjectMemberSelector memberSelector)
		{
			return this.GetDynamicCollection(eventFilter, memberSelector, false);
		}

		public IHmiObject CreateHmiObject(HmiObjectHandle parent, string name, IDictionary initData, CopyOptions options)
		{
			return this.CreateHmiObject(parent, name, initData, options, Guid.Empty, null);
		}

		public IHmiObject CreateHmiObject(HmiObjectHandle parent, string name, IDictionary initData, CopyOptions options, Guid id)
		{
			return this.CreateHmiObject(parent, name, initData, options, id, null);
		}

		/// <summary>The prototype for objects like the one of the handle (its prototype proxy).</summary>
		public IHmiObject GetHmiPrototype(HmiObjectHandle refHandle)
		{
			return this.GetHmiPrototypeProxy(refHandle);
		}

		/// <summary>The prototype of the sub type for the device of the parent.</summary>
		public IHmiObject GetHmiPrototype(HmiObjectHandle parent, Type subType)
		{
			return this.GetHmiPrototype(parent.GetHmiBaseObject(this.Context)?.Device, subType, null);
		}

		/// <summary>The icon of the name from the manager's resources (null where they lack it).</summary>
		public virtual System.Drawing.Icon GetIcon(string name)
		{
			try
			{
				return this.ResourceManager.GetObject(name) as System.Drawing.Icon;
			}
			catch (System.Resources.MissingManifestResourceException)
			{
				return null;
			}
		}

		/// <summary>The object of the name under the parent (compared without case); its proxy.</summary>
		public IHmiObject GetHmiObject(HmiObjectHandle parent, string name)
		{
			foreach (IHmiObject each in this.Select(null))
			{
				if (each.Parent == parent && string.Equals(each.Name, name, StringComparison.OrdinalIgnoreCase))
				{
					return each.Proxy ?? each;
				}
			}
			return null;
		}

		/// <summary>The prototype of the sub type, with the init data, for the device of the object of the handle.</summary>
		public IHmiObject GetHmiPrototype(HmiObjectHandle refHandle, Type subType, IDictionary initData)
		{
			return this.GetHmiPrototype(refHandle.GetHmiBaseObject(this.Context)?.Device, subType, initData);
		}

		CopyScenarios IHmiObjectManagerCopySupport.GetCopyScenario(IHmiObject source, ICopier copier)
		{
			return this.GetCopyScenario(source, copier);
		}

		/// <summary>Makes sure the manager's data access is set up and the objects the selector chooses are loaded.</summary>
		public void EnsureObjectsLoaded(IHmiObjectMemberSelector memberSelector)
		{
			this.InitializeDataAccess();
			this.LoadObjects(0, -1, memberSelector, true, false, false);
		}

		/// <summary>The objects with the ids (those the manager has).</summary>
		public IHmiObject[] GetHmiObjects(Guid[] ids)
		{
			IList found = this.GetObjects(null, ids, 0, -1, false, ContainerLoadOptions.None);
			IHmiObject[] hmiObjects = new IHmiObject[found.Count];
			found.CopyTo(hmiObjects, 0);
			return hmiObjects;
		}

		/// <summary>The system folders of the manager's type on the device of the object.</summary>
		public IList GetSystemFolders(IHmiObject hmiObject)
		{
			return hmiObject == null ? new ArrayList() : this.GetSystemFolders(hmiObject.Handle);
		}

		/// <summary>The name of the manager's default folder (from its resources; else its type's name).</summary>
		public virtual string GetDefaultFolderName(IHmiObject device = null)
		{
			string folderName = this.GetString("DefaultFolderName");
			return folderName == "DefaultFolderName" ? this.HmiTypeName : folderName;
		}

		/// <summary>
		/// The parent a new object of the manager's type gets near the object: the default system
		/// folder of the type on the object's device; else the object's own parent.
		/// </summary>
		public virtual HmiObjectHandle GetNearestParent(IHmiObject refObject)
		{
			if (refObject == null)
			{
				return HmiObjectHandle.Empty;
			}
			IHmiObject folder = this.GetDefaultSystemFolder(refObject);
			return folder != null ? folder.Handle : refObject.Parent;
		}

		/// <summary>Which objects the manager hands out.</summary>
		public virtual ProxyTypes ProxyType
		{
			get { return ProxyTypes.Common; }
		}

		/// <summary>Whether the manager is creating objects (its own create steps run).</summary>
		[Browsable(false)]
		public bool Creating { get; set; }

		/// <summary>Whether the project was converted from an older version on opening (set by the opening).</summary>
		[Browsable(false)]
		public bool IsProjectConverted { get; set; }

		/// <summary>The project's event manager.</summary>
		public IEventManager EventManager
		{
			get { return this.Context?.GetService(typeof(IEventManager)) as IEventManager; }
		}

		/// <summary>The project's device proxy service.</summary>
		public IDeviceProxyService DeviceProxyService
		{
			get { return this.Context?.GetService(typeof(IDeviceProxyService)) as IDeviceProxyService; }
		}

		/// <summary>The database's service of unique numbers and names.</summary>
		public IDatabaseNameService DatabaseNameService
		{
			get { return this.Context?.GetService(typeof(IDatabaseNameService)) as IDatabaseNameService; }
		}

		/// <summary>The UI thread's invoker of the project.</summary>
		public ISynchronizeInvoke Synchronizer
		{
			get { return this.Context?.GetService(typeof(ISynchronizeInvoke)) as ISynchronizeInvoke; }
		}

		/// <summary>The type of the device the handle's object is on (null where there is none).</summary>
		public Type GetDeviceType(HmiObjectHandle handle)
		{
			IHmiObject hmiObject = handle.GetHmiBaseObject(this.Context);
			IHmiObject device = hmiObject?.Device;
			return (device as IHmiDevice)?.DeviceType ?? hmiObject?.GetDeviceType();
		}

		/// <summary>The class of the proxy of the manager's type on the device type (null where there is none).</summary>
		public Type GetDeviceProxyType(Type deviceType)
		{
			return deviceType == null ? null : this.DeviceProxyService?.GetDeviceProxyType(this.hmiType, deviceType);
		}

		/// <summary>A page of the objects, sorted by name.</summary>
		protected IList SortObjects(IList hmiObjects, int startIndex, int count)
		{
			ArrayList sorted = new ArrayList(hmiObjects);
			sorted.Sort(new NameComparer());
			return Page(sorted, startIndex, count);
		}

		private sealed class NameComparer : IComparer
		{
			public int Compare(object x, object y)
			{
				return string.Compare((x as IHmiObject)?.Name, (y as IHmiObject)?.Name, StringComparison.CurrentCulture);
			}
		}
	}
}
