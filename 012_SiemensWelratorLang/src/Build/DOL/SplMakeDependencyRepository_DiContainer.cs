using Siemens.Automation.DomainObject;
using Siemens.Welrator.Lang.Build.DACPrivate;
using Siemens.Welrator.Lang.Build.DOLInternal;
using System;

namespace Siemens.Welrator.Lang.Build.DOL
{
	/// <summary>
	/// Functional module to persist dependency information in a SPL Make.
	/// </summary>
	//
	// This is a DI-Container class for creating a DI-Container object. It offers access to different services (instances) and does its own injection.
	//
	//
	// The name "SplMakeDependencyRepository_DiContainer" and the namespace derive from:
	// - DomainObjectRepository "SplMakeDependencyRepository" used as the starting point for constructing the DI-Container in C#-code.
	//       DomainObjectRepositories typically offer access to DomainObjects (here of type ISplMakeDependency).
	internal class SplMakeDependencyRepository_DiContainer : ISplMakeDependencyRepository_DiContainer, SplMakeDependencyRepository.IServices
	{
		/// <summary>
		/// Access to services the DI-Container requires. Needs to be injected before the DI-Container can be used.
		/// </summary>
		private readonly SplMakeDependencyRepository_DiContainer.IServices m_Services;

		/// <summary>
		/// Access to this object is provided by the property SplMakeDependencyRepository, where it will also be created on demand.
		///
		/// This instance is also the starting point of this DI-Container because this object is of the type named in the comment of this class.
		/// This instance is what users of the DI-Container are interested in.
		/// It is the entry point for all processing - they get all other instances as needed out of this one (constructor injection).
		///
		/// The instance uses internally the offered services of the DI-Container to work.
		/// </summary>
		private Lang.Build.DOLInternal.ISplMakeDependencyRepository m_SplMakeDependencyRepository;

        private ISplMakeDependencyDataAccessMapper m_SplMakeDependencyDataAccessMapper;

		/// <summary>
		/// Possibility to get the instance from the outside using a property.
		/// </summary>
		Lang.Build.DOLInternal.ISplMakeDependencyRepository ISplMakeDependencyRepository_DiContainer.SplMakeDependencyRepository
		{
			get
			{
				if( m_SplMakeDependencyRepository == null )
				{
					// Created once on first access and reused. This container serves as its
					// IServices, supplying the mapper and the factory for dependency objects.
					m_SplMakeDependencyRepository = new SplMakeDependencyRepository(this);
				}
				return m_SplMakeDependencyRepository;
			}
		}

		/// <summary>The repository, as the DLC takes it from the container.</summary>
		internal Lang.Build.DOLInternal.ISplMakeDependencyRepository SplMakeDependencyRepository => ((ISplMakeDependencyRepository_DiContainer)this).SplMakeDependencyRepository;

		ISplMakeDependencyDataAccessMapper SplMakeDependencyRepository.IServices.SplMakeDependencyDataAccessMapper
		{
			get
			{
				if( m_SplMakeDependencyDataAccessMapper == null )
				{
					// Cached after the first non-null value. A null value is fetched again on the
					// next access.
					m_SplMakeDependencyDataAccessMapper = m_Services.SplMakeDependencyDataAccessMapper;
				}
				return m_SplMakeDependencyDataAccessMapper;
			}
		}

		/// <summary>
		/// Provide (create) this module DI-Container using other existing services. Some services need to be injected via this method ("external dependencies").
		/// </summary>
		// This is a static factory method to create an instance of this type.
		public static SplMakeDependencyRepository_DiContainer Create( SplMakeDependencyRepository_DiContainer.IServices services )
		{
			return new SplMakeDependencyRepository_DiContainer(services);
		}

		/// <summary>
		/// Constructor only for use by Create().
		/// </summary>
		/// <param name="services">Service instance to be injected. This service will be used to access all required services of this DI-Container.</param>
		private SplMakeDependencyRepository_DiContainer( IServices services )
		{
			// Fails at construction, so every later access to m_Services can assume a value.
			m_Services = services ?? throw new ArgumentNullException("services");
			// Does nothing more than injecting the service instance.
		}

		// This service has to be provided by the creator of the DI-Container.
		internal interface IServices
		{
			ISplMakeDependencyDataAccessMapper SplMakeDependencyDataAccessMapper { get; }
		}

        #region Methods in SplMakeDependencyRepository.IServices

		/// <summary>
		/// Factory used by the repository, so the repository does not construct SplMakeDependency
		/// directly.
		/// </summary>
		Lang.Build.DOLInternal.ISplMakeDependency SplMakeDependencyRepository.IServices.Create_SplMakeDependency( DomainEntityId domainEntityId, ISplMakeDependencyDataAccess makeDependencyDataAccess, SplMakeDependencyType splMakeDependencyType )
		{
			return new SplMakeDependency( domainEntityId, makeDependencyDataAccess, splMakeDependencyType );
		}

        #endregion
    }
}
