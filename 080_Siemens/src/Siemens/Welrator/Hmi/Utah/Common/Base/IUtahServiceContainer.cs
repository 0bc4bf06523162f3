/*
 * Extends IServiceContainer and IEnumerable into a container whose GetService overloads look
 * services up by Type or by type-name string, with overloads that add a promote flag and
 * LoadOptions. It also declares starting services by instance type or name, queries of their load
 * state, events for services added, removed, constructed and loaded, an attach and detach
 * lifecycle against an IContext, and enumeration that can be flat or skip unloaded services.
 */
using System;
using System.Collections;
using System.ComponentModel.Design;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// A service container of the HMI engineering: services are found by type or type name, may be
	/// promoted to the parent container, are started on demand and attached and detached with it.
	/// </summary>
	public interface IUtahServiceContainer : IServiceContainer, IEnumerable
	{
		IContext TheContext { get; }
		object GetService(Type serviceType, bool promote);
		object GetService(Type serviceType, bool promote, LoadOptions loadOptions);
		object GetService(string serviceTypeName);
		object GetService(string serviceTypeName, bool promote);
		object GetService(string serviceTypeName, bool promote, LoadOptions loadOptions);
		object GetService(string serviceTypeName, Type serviceType, bool promote, LoadOptions loadOptions);
		void AddManualStartupService(Type serviceInstanceType);
		bool StartupService(Type serviceInstanceType);
		bool StartupService(string typeName);
		ServiceLoadStates GetServiceLoadState(string providerTypeName, bool promote);
		string GetServiceTypeName(string providerTypeName);
		bool EnsureServiceStarted(string providerTypeName);
		bool IsDetached { get; }
		event ServiceChangedEventHandler ServiceAddedEvent;
		event ServiceChangedEventHandler ServiceRemovedEvent;
		event ConstructServiceEventHandler ConstructServiceEvent;
		event ServiceChangedEventHandler ServiceLoadedEvent;
		/// <summary>
		/// Attach, PostAttach, PreDetach and Detach have the same signatures as the members of
		/// ILoadable, though this interface does not derive from it.
		/// </summary>
		bool Attach(IContext context);
		void PostAttach();
		PreDetachResult PreDetach(bool canCloseQuery);
		void Detach();
		IList AttachServices(IList types, bool force);
		bool DetachServices();
		IServiceContainer Parent { get; }
		/// <summary>
		/// The parameterless GetEnumerator that IEnumerable requires sits beside these overloads,
		/// which add the flat and skipUnloadedServices switches.
		/// </summary>
		IEnumerator GetEnumerator(bool flat, bool skipUnloadedServices);
		IEnumerator GetServiceTypeNameEnumerator();
		IEnumerator GetEnumerator(bool flat);
		ICollection GetTypes();
		int Count { get; }
		int GetCount(bool flat);
		IList GetUnloadedServiceTypes();
		bool HasBeenStartedBefore(Type serviceType);
		bool IsServiceLoaded(Type serviceType);
		IDictionary ServiceCreatorStates { get; }
		IList GetTypesFullName();
	}
}
