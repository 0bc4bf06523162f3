/*
 * Declares the host that hands out a project's object managers by HMI type or type name, either
 * through the indexers or through GetManager with explicit load options. It also switches
 * background loading and saving and the device creation listener on and off.
 */
using System;
using System.Collections;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Holds the managers of a project's HMI objects, one per object type, and loads them.
	/// </summary>
	public interface IManagerHost : IUtahServiceContainer
	{
		bool IsBackgroundLoadPaused { get; }
		IHmiObjects this[Type hmiType] { get; }
		IHmiObjects this[string typeName] { get; }
		/// <summary>
		/// Unlike the indexers, these take LoadOptions, a flags enum, so values such as ForceLoad
		/// and DoNotCreate can be combined in one call.
		/// </summary>
		IHmiObjects GetManager(Type hmiType, LoadOptions loadOptions);
		IHmiObjects GetManager(string typeName, LoadOptions loadOptions);
		void ReloadFormerlyLoadedManagers();
		void DeactivateDeviceCreationListener();
		void ActivateDeviceCreationListener();
		void SingleSystemFolderCreated(IHmiObject folder);
		bool HasCreatedDefaultObjects(Type serviceType);
		void SetHasCreatedDefaultObjects(Type serviceType, bool set);
		void LoadManagersWithDefaultObjects();
		IDictionary CustomData { get; }
		void AddContainerRelation(string hmiObjectTypeFullName, string containerTypeFullName);
		void StartBackgroundSave();
		void StopBackgroundSave();
		void StartBackgroundLoad();
		void StopBackgroundLoad();
		bool IsBackgroundLoadFinished();
	}
}
