using System;
using System.Collections.Generic;
using Siemens.Automation.DomainObject;
using Siemens.Welrator.Lang.Build.DOLInternal;

namespace Siemens.Welrator.Lang.Build.DOL
{
	/// <summary>
	/// Functional module to provide dependency information in a SPL Make.
	/// </summary>
	//
	//
	// The name "SplMakeDependencyProvider" and the namespace derive from:
	//   "SplMakeDependency" - a DomainObject type we are to implement - the data source for the entities this Provider provides.
	internal class SplMakeDependencyProvider : IDomainObjectProvider
	{
		#region Members

		/// <summary>
		/// Only an exact match counts. HashSet compares Type objects, so derived or implementing
		/// roles are not supported.
		/// </summary>
		private static readonly HashSet<System.Type> m_SupportedTypes = new HashSet<System.Type>
		{
			typeof(ISplMakeDependency)
		};

		/// <summary>
		/// Access to services the DomainObject type requires. Needs to be injected before the object can be used.
		/// </summary>
		private readonly IServices m_Services;
		#endregion


		#region Constructor

		internal SplMakeDependencyProvider( IServices services )
		{
		   this.m_Services = services ?? throw new ArgumentNullException("services");
		}
		#endregion


		#region Methods

		IDomainObject IDomainObjectProvider.TryGet( Type role, DomainEntityId domainEntityId)
		{
			if( role == null )
			{
				throw new ArgumentNullException("role");
            }

            // An unsupported role gives null instead of an error, so other providers can answer.
            if( !m_SupportedTypes.Contains( role ) )
            {
                return null;
            }

            // Always asks for the Root dependency type. The as-cast turns a result that is not an
            // IDomainObject into null.
            return this.m_Services.SplMakeDependencyRepository.TryGet( domainEntityId, SplMakeDependencyType.Root ) as IDomainObject;
		}

		/// <summary>
		/// Service interface from the offered DomainObject type perspective which has to be provided by the DI-Container.
		/// </summary>
		// This service has to be provided by the DI-Container, to serve the DomainObject type's constructor injection.
		internal interface IServices
		{
			ISplMakeDependencyRepository SplMakeDependencyRepository { get; }
		}

		#endregion
	}
}
