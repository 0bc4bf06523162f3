using System;
using System.Collections;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The manager of the HMI objects of one type in a project: finds, creates and copies them,
	/// hands out their prototype, system folders and filters.
	/// </summary>
	public interface IHmiObjects
	{
		IContext Context { get; }
		Type HmiType { get; }
		IHmiObject GetHmiObject(Guid id);
		IHmiObject GetHmiObject(Guid id, bool returnBase);
		IHmiObject GetHmiObject(string path);
		IHmiObject GetHmiObject(HmiObjectHandle parent, string name);
		/// <summary>The object with the path (its full name); its proxy unless the base object is asked for.</summary>
		IHmiObject GetHmiObject(string path, bool returnBase);
		/// <summary>The objects the selector chooses (as they are now).</summary>
		IHmiObjectCollection GetHmiObjectCollection(IHmiObjectCollectionEventFilter eventFilter, IHmiObjectMemberSelector memberSelector);
		/// <summary>The system folder of the manager's objects on the device (the object is the device or one of its objects).</summary>
		IHmiObject GetDefaultSystemFolder(IHmiObject deviceOrObject);
		/// <summary>The children of the parent, sorted by the sorter.</summary>
		IHmiObjectCollection GetHmiObjectCollection(IHmiObjectCollectionEventFilter eventFilter, HmiObjectHandle parent, string sorter);
		IHmiObject CreateHmiObject(HmiObjectHandle parent);
		IHmiObject CreateHmiObject(HmiObjectHandle parent, string name);
		IHmiObject CreateHmiObject(HmiObjectHandle parent, string name, IDictionary initData);
		IHmiObject CreateHmiObject(HmiObjectHandle parent, string name, IDictionary initData, CopyOptions options, Guid id, Type subType);
		IHmiObject CreateHmiObject(HmiObjectHandle parent, string name, IDictionary initData, CopyOptions options);
		IHmiObject CreateHmiObject(HmiObjectHandle parent, string name, IDictionary initData, CopyOptions options, Guid id);
		IHmiObject GetHmiPrototype(HmiObjectHandle refHandle);
		IHmiObject GetHmiPrototype(HmiObjectHandle parent, Type subType);
		IHmiObject CopyHmiObject(IHmiObject source, HmiObjectHandle parent);
		IHmiObject CopyHmiObject(IHmiObject source, HmiObjectHandle parent, string name, IDictionary initData);
		IHmiObject CopyHmiObject(IHmiObject source, HmiObjectHandle parent, string name, CopyOptions options, IDictionary initData, Guid id, ICopier copier);
		IHmiObject GetHmiPrototype();
		IHmiObject GetHmiPrototype(IHmiObject device, Type subType, IDictionary initData);
		IHmiObject GetHmiPrototypeProxy(HmiObjectHandle refHandle);
		IHmiObject GetDefaultSystemFolder(HmiObjectHandle handle);
		IList GetSystemFolders(HmiObjectHandle handle);
		IList GetSystemFolders(IHmiObject hmiObject);
		IList GetAllSystemFolders();
		IMemberSelectorFilter GetMemberSelectorFilter(string type, params object[] parameters);
		int GetObjectCount(IHmiObjectMemberSelector memberSelector);
		int GetUserObjectCount(IHmiObject refObject);
		IHmiObject[] GetHmiObjects(Guid[] ids);
		HmiObjectHandle GetNearestParent(IHmiObject refObject);
		ProxyTypes ProxyType { get; }
		Type GetDeviceProxyType(Type deviceType);
		IHmiObjectCollection GetStaticCollection(IHmiObjectCollectionEventFilter eventFilter, IHmiObjectMemberSelector memberSelector, bool loadContainedChildren);
		IHmiObjectCollection GetDynamicCollection(IHmiObjectCollectionEventFilter eventFilter, IHmiObjectMemberSelector memberSelector, bool loadContainedChildren);
		bool HasUniqueNames { get; }
		/// <summary>The manager's settings by name (e.g. "VisibleInInstanceView").</summary>
		IDictionary Info { get; }
	}
}
