using System;
using System.Collections;
using System.ComponentModel;

using Siemens.Welrator.Hmi.Utah.Database;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.GraphX;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Members of the HMI object base that the derived objects (tags, texts, columns, axes ...) use:
	/// holding events back, changes by category, touching, the load checks of their references, the
	/// device's services and generation.
	/// </summary>
	public abstract partial class HmiObject : IHmiObjectParentNotification
	{
		private int suspendedEvents;

		/// <summary>The copier of the copy the object's properties are being taken in (null outside a copy).</summary>
		protected ICopier copier;

		/// <summary>Holds the object's change events back until <see cref="ResumeEvents"/>.</summary>
		public void SuspendEvents()
		{
			this.suspendedEvents++;
		}

		public void ResumeEvents()
		{
			if (this.suspendedEvents > 0)
			{
				this.suspendedEvents--;
			}
		}

		protected bool EventsSuspended
		{
			get { return this.suspendedEvents > 0; }
		}

		/// <summary>A change of the property in the given categories: the object is modified, the manager told.</summary>
		protected virtual void OnObjectChanged(AffectedCategories affectedCategory, string propertyName, object oldValue)
		{
			this.OnObjectModified(propertyName, oldValue);
			(this.manager as IInternalHmiObjectManager)?.ObjectChanged(affectedCategory, this,
				new ObjectChangedEventArgsCreator(() => new ObjectChangedEventArgs(this, propertyName, oldValue)), !this.EventsSuspended);
		}

		/// <summary>Marks the object modified (to be saved) without a change of a property.</summary>
		public void Touch()
		{
			this.modified = true;
			this.flushed = false;
			this.lastModified = DateTime.Now;
			(this.persistObject as IDictionary)?.Remove("LastModified");
		}

		/// <summary>SYSTEM: marks the object as a prototype (or not).</summary>
		protected void InternalSetPrototype(bool set)
		{
			this.prototype = set;
		}

		/// <summary>Whether the reference (a child) is of the child type being loaded.</summary>
		protected bool IsChildLoadNecessary4Type(HmiObjectHandle handle, Type currentChildType)
		{
			return IsHandleOfType(handle, currentChildType);
		}

		/// <summary>Whether the reference is of the type whose objects are being loaded.</summary>
		protected bool IsReferenceLoadNecessary4Type(HmiObjectHandle handle, Type currentChildType)
		{
			return IsHandleOfType(handle, currentChildType);
		}

		private static bool IsHandleOfType(HmiObjectHandle handle, Type type)
		{
			if (handle.IsEmpty || type == null)
			{
				return false;
			}
			Type handleType = handle.HmiType;
			return handleType != null ? type.IsAssignableFrom(handleType) : handle.HmiTypeFullName == type.FullName;
		}

		/// <summary>
		/// The reason a property is invalid, named with the property where it is read away from the
		/// property (on export or transfer); as it is elsewhere.
		/// </summary>
		protected MultiLanguageStringData WrapMessageForReason(string propertyName, MultiLanguageStringData invalidReason, ValidationScenario reason)
		{
			if (invalidReason == null || (reason & (ValidationScenario.Export | ValidationScenario.Transfer)) == 0)
			{
				return invalidReason;
			}
			return new MultiLanguageStringData(propertyName + ": " + invalidReason);
		}

		/// <summary>The children of the type (from the type's manager) under this object that the selector chooses.</summary>
		public IList GetChildren(Type childType, IHmiObjectMemberSelector memberSelector, bool returnBase, bool load)
		{
			ArrayList children = new ArrayList();
			if (this.ManagerHost?[childType] is HmiObjectManager childManager)
			{
				foreach (IHmiObject child in childManager.LoadObjects(0, -1, memberSelector, returnBase, false, false))
				{
					if ((child.BaseHmiObject ?? child).Parent == this.Handle)
					{
						children.Add(child);
					}
				}
			}
			return children;
		}

		/// <summary>The service of the device types' proxies (null outside a project).</summary>
		[Browsable(false)]
		public IDeviceProxyService DeviceProxyService
		{
			get { return this.Context?.GetService(typeof(IDeviceProxyService)) as IDeviceProxyService; }
		}

		/// <summary>The string of the name from the resources of the object's manager; the name where they lack it.</summary>
		public string GetString(string name)
		{
			return (this.manager as HmiObjectManager)?.GetString(name) ?? name;
		}

		/// <summary>The name of the object's type (its manager's).</summary>
		[Browsable(false)]
		public virtual string HmiTypeName
		{
			get { return (this.manager as HmiObjectManager)?.HmiTypeName ?? this.HmiType?.Name; }
		}

		public void TakeOverOpenReference(string newName)
		{
			this.TakeOverOpenReference(newName, false);
		}

		public void TakeOverOpenReference(IHmiObject deletedObject)
		{
			this.TakeOverOpenReference(deletedObject, false);
		}

		/// <summary>A change of a child: passed on as one with no notifications pending.</summary>
		public void OnChildObjectChanged(object child, ObjectChangedEventArgs args)
		{
			this.OnChildObjectChanged(child, args, 0);
		}

		/// <summary>Whether the object has the property (one it shows, or one its persist object keeps).</summary>
		public bool Contains(string propertyName)
		{
			return TypeDescriptor.GetProperties(this)[propertyName] != null || (this.persistObject?.Contains(propertyName) ?? false);
		}

		/// <summary>Gives the theme colours of the colour their values in the theme of the object's device (others stay).</summary>
		protected void SetThemeColorValue(ComplexColor color)
		{
			IHmiDevice device = this.Device as IHmiDevice;
			if (color == null || device == null || !color.TryGetThemeColors(out SimpleColor[] themeColors)
				|| !(this.ManagerHost?[TypeResolver.ThemeColor] is IHmiThemeColorManager themeManager))
			{
				return;
			}
			foreach (SimpleColor themeColor in themeColors)
			{
				foreach (IHmiThemeColor available in themeManager.AvailableThemeColors)
				{
					if (available.ColorName == themeColor.ThemeColor)
					{
						themeColor.ColorValue = available[device.Theme];
						break;
					}
				}
			}
		}

		/// <summary>The object's instance proxy.</summary>
		public IHmiObject GetInstanceProxy()
		{
			return this.InstanceProxy;
		}

		/// <summary>The proxy of the object's type on the device type, with the device's defaults (null where there is none).</summary>
		public IHmiObject GetInstanceProxy(Type deviceType)
		{
			return deviceType == null ? null : this.DeviceProxyService?.CreateHmiDeviceProxy(this.HmiType, deviceType);
		}

		/// <summary>The database's service of unique numbers and names.</summary>
		[Browsable(false)]
		public IDatabaseNameService DatabaseNameService
		{
			get { return this.Context?.GetService(typeof(IDatabaseNameService)) as IDatabaseNameService; }
		}

		/// <summary>The text that describes the object in messages.</summary>
		[Browsable(false)]
		public virtual string Info
		{
			get { return this.GetInfoText(); }
		}

		/// <summary>The generation of the object's device (its type-info "Device_Generation"); Undefined without a device.</summary>
		[Browsable(false)]
		public DeviceGeneration DeviceGeneration
		{
			get
			{
				IHmiDevice device = this.Device as IHmiDevice;
				return device?.GetDeviceTypeInfo("Device_Generation") is DeviceGeneration generation ? generation : DeviceGeneration.Undefined;
			}
		}

		/// <summary>The UI thread's invoker where a call from another thread must go through it; else null.</summary>
		protected ISynchronizeInvoke IsAsyncCallPossible()
		{
			ISynchronizeInvoke invoker = this.Context?.GetService(typeof(ISynchronizeInvoke)) as ISynchronizeInvoke;
			return invoker != null && invoker.InvokeRequired ? invoker : null;
		}

		/// <summary>The resources of the object's manager.</summary>
		protected System.Resources.ResourceManager ResourceManager
		{
			get { return (this.manager as HmiObjectManager)?.ResourceManager; }
		}

		/// <summary>
		/// The ids of the system folders of the type on the device of the object (where the numbers
		/// and names of the type must be unique); null where the device has none.
		/// </summary>
		public static ArrayList GetObjectFoldersOnDevice(IManagerHost managerHost, Type hmiType, IHmiObject hmiObject, bool includeDevice)
		{
			IHmiObjects manager = managerHost?[hmiType];
			IHmiObject device = hmiObject?.Device;
			if (manager == null || device == null)
			{
				return null;
			}
			ArrayList folders = new ArrayList();
			foreach (object folder in manager.GetSystemFolders(device.Handle))
			{
				if (folder is IHmiObject folderObject)
				{
					folders.Add(folderObject.Id);
				}
				else if (folder is HmiObjectHandle handle)
				{
					folders.Add(handle.Id);
				}
			}
			if (includeDevice)
			{
				folders.Add(device.Id);
			}
			return folders.Count == 0 ? null : folders;
		}
	}
}
