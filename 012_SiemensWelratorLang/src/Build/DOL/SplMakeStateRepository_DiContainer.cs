using Siemens.Automation.DomainObject;
using Siemens.Welrator.Lang.Build.DACPrivate;
using Siemens.Welrator.Lang.Build.DOLInternal;
using System;

namespace Siemens.Welrator.Lang.Build.DOL
{
	/// <summary>
	/// Functional module to persist the state information of a SPL Make.
	/// </summary>
	//
	// This is a DI-Container class for creating a DI-Container object. It offers access to different services (instances) and does its own injection.
	//
	//
	// The name "SplMakeStateRepository_DiContainer" and the namespace derive from:
	// - DomainObjectRepository "SplMakeStateRepository" used as the starting point for constructing the DI-Container in C#-code.
	//       DomainObjectRepositories typically offer access to DomainObjects (here of type ISplMakeState).
	internal class SplMakeStateRepository_DiContainer : ISplMakeStateRepository_DiContainer, SplMakeStateRepository.IServices
	{
		/// <summary>
		/// Access to services the DI-Container requires. Needs to be injected before the DI-Container can be used.
		/// </summary>
		private readonly SplMakeStateRepository_DiContainer.IServices m_Services;

		/// <summary>
		/// Access to this object is provided by the property SplMakeStateRepository, where it will also be created on demand.
		///
		/// This instance is also the starting point of this DI-Container because this object is of the type named in the comment of this class.
		/// This instance is what users of the DI-Container are interested in.
		/// It is the entry point for all processing - they get all other instances as needed out of this one (constructor injection).
		///
		/// The instance uses internally the offered services of the DI-Container to work.
		/// </summary>
		private Lang.Build.DOLInternal.ISplMakeStateRepository m_SplMakeStateRepository;

        private ISplMakeStateDataAccessMapper m_SplMakeStateDataAccessMapper;

		/// <summary>
		/// Possibility to get the instance from the outside using a property.
		/// </summary>
		Lang.Build.DOLInternal.ISplMakeStateRepository ISplMakeStateRepository_DiContainer.SplMakeStateRepository
		{
			get
			{
				if( m_SplMakeStateRepository == null )
				{
					// Created once on first access and reused. This container supplies the mapper
					// and the state factory.
					m_SplMakeStateRepository = new SplMakeStateRepository(this);
				}
				return m_SplMakeStateRepository;
			}
		}

		ISplMakeStateDataAccessMapper SplMakeStateRepository.IServices.SplMakeStateDataAccessMapper
		{
			get
			{
				if( m_SplMakeStateDataAccessMapper == null )
				{
					// Cached after the first non-null value. A null value is fetched again on the
					// next access.
					m_SplMakeStateDataAccessMapper = m_Services.SplMakeStateDataAccessMapper;
				}
				return m_SplMakeStateDataAccessMapper;
			}
		}

		/// <summary>
		/// Provide (create) this module DI-Container using other existing services. Some services need to be injected via this method ("external dependencies").
		/// </summary>
		// This is a static factory method to create an instance of this type.
		public static ISplMakeStateRepository_DiContainer Create( SplMakeStateRepository_DiContainer.IServices services)
		{
			return new SplMakeStateRepository_DiContainer(services);
		}

		/// <summary>
		/// Constructor only for use by Create().
		/// </summary>
		/// <param name="services">Service instance to be injected. This service will be used to access all required services of this DI-Container.</param>
		private SplMakeStateRepository_DiContainer( IServices services )
		{
			// Fails at construction, so a container never exists without its services.
			m_Services = services ?? throw new ArgumentNullException("services");
			// Does nothing more than injecting the service instance.
		}

		// This service has to be provided by the creator of the DI-Container.
		internal interface IServices
		{
			ISplMakeStateDataAccessMapper SplMakeStateDataAccessMapper { get; }
		}

		#region Methods in SplMakeStateRepository.IServices

        /// <summary>
        /// Factory used by the repository to build state objects.
        /// </summary>
        Lang.Build.DOLInternal.ISplMakeState SplMakeStateRepository.IServices.Create_SplMakeState( DomainEntityId domainEntityId, ISplMakeStateDataAccess makeStateDataAccess)
		{
			return new SplMakeState(domainEntityId, makeStateDataAccess);
		}

		#endregion
	}
}
