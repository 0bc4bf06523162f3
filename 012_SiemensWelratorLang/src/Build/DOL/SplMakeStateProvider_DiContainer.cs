using System;
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Welrator.Lang.Build.DOLInternal;

namespace Siemens.Welrator.Lang.Build.DOL
{
	/// <summary>
	/// Functional module to provide the state information of a SPL Make.
	/// </summary>
	//
	// This is a DI-Container class for creating a DI-Container object. It offers access to different services (instances) and does its own injection.
	//
	//
	// The name "SplMakeStateProvider_DiContainer" and the namespace derive from:
	// - DomainObjectProvider "SplMakeStateProvider" used as the starting point for constructing the DI-Container in C#-code.
	//       DomainObjectProviders typically offer access to DomainObjects (here of type ISplMakeState).
	//       DomainObjectProviders represents the data layer of our architecture when using DomainObject.
	internal class SplMakeStateProvider_DiContainer : ISplMakeStateProvider_DiContainer, SplMakeStateProvider.IServices, SplDomainToCoreObjectSupport.IServices
	{
		#region Members

		/// <summary>
		/// Access to services the DI-Container requires. Needs to be injected before the DI-Container can be used.
		/// </summary>
		private readonly IServices m_Services;

		private IDomainToCoreObjectSupport m_SplDomainToCoreObjectSupport;

		/// <summary>
		/// Access to this object is provided by the property SplMakeStateProvider, where it will also be created on demand.
		///
		/// This instance is also the starting point of this DI-Container because this object is of the type named in the comment of this class.
		/// This instance is what users of the DI-Container are interested in.
		/// It is the entry point for all processing - they get all other instances as needed out of this one (constructor injection).
		///
		/// The instance uses internally the offered services of the DI-Container to work.
		/// </summary>
		private IDomainObjectProvider m_SplMakeStateProvider;

		#endregion


		#region Properties and Methods

		/// <summary>
		/// Provide (create) this module DI-Container using other existing services. Some services need to be injected via this method ("external dependencies").
		/// </summary>
		// This is a static factory method to create an instance of this type.
		public static ISplMakeStateProvider_DiContainer Create( IServices services)
		{
			// Returned only through the interface; callers cannot reach the concrete container.
			return new SplMakeStateProvider_DiContainer(services);
		}

		/// <summary>
		/// Possibility to get the instance from the outside using a property.
		/// </summary>
		IDomainObjectProvider ISplMakeStateProvider_DiContainer.SplMakeStateProvider
		{
			get
			{
				if( m_SplMakeStateProvider == null )
				{
					// Created once on first access and reused, with this container supplying the
					// state repository.
					m_SplMakeStateProvider = new SplMakeStateProvider(this);
				}
				return m_SplMakeStateProvider;
			}
		}

		IDomainToCoreObjectSupport ISplMakeStateProvider_DiContainer.SplDomainToCoreObjectSupport {
			get
			{
				if( m_SplDomainToCoreObjectSupport == null )
				{
					// Created once on first access and reused, with this container supplying core
					// object access.
					m_SplDomainToCoreObjectSupport = new SplDomainToCoreObjectSupport(this);
				}
				return m_SplDomainToCoreObjectSupport;
			}
		}

		ISplMakeStateRepository SplMakeStateProvider.IServices.SplMakeStateRepository
		{
			get
			{
				// Forwarded on every access, not cached.
				return m_Services.SplMakeStateRepository;
			}
		}

		ICoreObjectSupport SplDomainToCoreObjectSupport.IServices.CoreObjectSupport
		{
			get
			{
				return m_Services.CoreObjectSupport;
			}
		}
		#endregion


		#region Constructor

		/// <summary>
		/// Constructor only for use by Create().
		/// </summary>
		/// <param name="services">Service instance to be injected. This service will be used to access all required services of this DI-Container.</param>
		private SplMakeStateProvider_DiContainer( IServices services )
		{
			// Fails at construction, so a container never exists without its services.
			m_Services = services ?? throw new ArgumentNullException("services");
			// Does nothing more than injecting the service instance.
		}

		/// <summary>
		/// Service interface from the DI-Container module perspective which has to be provided by the creator of the DI-Container.
		/// </summary>
		public interface IServices
		{
			ISplMakeStateRepository SplMakeStateRepository { get; }

			ICoreObjectSupport CoreObjectSupport { get; }

		}
		#endregion
	}
}
