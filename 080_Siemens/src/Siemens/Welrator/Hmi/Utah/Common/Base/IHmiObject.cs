/*
 * Declares what every HMI object of a project exposes: where it sits (context, manager, parent,
 * device), its identity and names, its references in both directions, its flags and timestamps,
 * and the calls to rename, delete, restore, destroy, move, replace and load or unload its
 * children.
 */
using System;
using System.Collections;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// An object of an HMI project: named, owned by a manager, placed under a parent, with its
	/// references and its persistence.
	/// </summary>
	public interface IHmiObject
	{
		IContext Context { get; }
		IManagerHost ManagerHost { get; }
		IHmiObjects Manager { get; }
		Type HmiType { get; }
		Type SubType { get; }
		HmiObjectHandle Parent { get; }
		Guid Id { get; }
		HmiObjectHandle Handle { get; }
		IHmiObject Proxy { get; }
		/// <summary>The object as it is stored, behind any proxy.</summary>
		IHmiObject BaseHmiObject { get; }
		IHmiObject GetProxy(Type deviceType);
		IHmiObject InstanceProxy { get; }
		IHmiObject Device { get; }
		Type GetDeviceType();
		string Name { get; set; }
		string InternalName { get; }
		string UserFriendlyName { get; }
		string TechnologicalName { get; }
		string FullName { get; }
		string DisplayNameLocalized { get; set; }
		IHmiObjectReferences BackReferences { get; }
		IHmiObjectReferences ForwardReferences { get; }
		bool Undeletable { get; set; }
		bool Constant { get; set; }
		bool Internal { get; set; }
		int CreatorId { get; set; }
		DateTime CreateTime { get; }
		DateTime LastModified { get; }
		string Rename(string newName, bool modifyName, bool takeOverOpenReferences);
		string Rename(string newName, bool modifyName);
		string SetNameCore(string newName);
		/// <summary>
		/// Delete pairs with UnDelete to restore the object, while Destroy has no counterpart here.
		/// </summary>
		void Delete();
		void UnDelete();
		void Destroy();
		void Move(HmiObjectHandle newParent);
		void Move(string path);
		bool IsUnflushed { get; }
		void ObjectFlushed();
		IHmiPersistObject PersistObject { get; }
		void Replace(IHmiObject source, IReplacer copier);
		int DeviceNumber { get; }
		bool IsContainer { get; }
		IList GeneratorAssemblies { get; }
		/// <summary>
		/// Loading takes the child types as an array, but unloading takes them as an IList.
		/// </summary>
		void LoadChildren();
		void LoadChildren(Type[] childTypes);
		void UnloadChildren();
		void UnloadChildren(IList childTypes);
		/// <summary>
		/// These two flags also appear on IHmiObjectState, which adds Destroyed, Created and
		/// Modified.
		/// </summary>
		bool Deleted { get; }
		bool Prototype { get; }
	}
}
