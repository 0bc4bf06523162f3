using System.Collections.Generic;
using Siemens.Automation.DomainObject;
using Siemens.Welrator.Lang.Build.DACPrivate;
using Siemens.Welrator.Lang.Build.DOLInternal;
using System;

namespace Siemens.Welrator.Lang.Build.DOL
{
	/// <summary>
	/// The DomainObject of a SPL Make dependency
	/// </summary>
	//
	//
	// The name "SplMakeDependency" and the namespace derive from:
	//   "SplMakeDependency" - the name of the DomainObject, whose data is accessed via the interface 'ISplMakeDependencyDataAccess'.
	internal class SplMakeDependency : ISplMakeDependency, IDomainObject
	{
		#region Members

		/// <summary>
		/// Access to the data of the object. Needs to be injected before the object can be used.
		/// </summary>
		private readonly ISplMakeDependencyDataAccess m_SplMakeDependencyDataAccess;

		/// <summary>
		/// Taken from the entity id once at construction. Id returns this same array typed as a
		/// read-only collection.
		/// </summary>
		private readonly byte[] m_Id;
		private readonly DomainEntityId m_DomainEntityId;
		private readonly SplMakeDependencyType m_SplMakeDependencyType;

		#endregion


		#region Properties and Methods

		DomainEntityId IDomainObject.EntityId
		{
			get
			{
				return m_DomainEntityId;
			}
		}

		IReadOnlyCollection<byte> ISplMakeDependency.Id
		{
			get
			{
				return m_Id;
			}
		}

		SplMakeDependencyType ISplMakeDependency.DependencyType
		{
			get
			{
				return this.m_SplMakeDependencyType;
			}
		}

		/// <summary>
		/// Not stored on this object: the relation collections are read from the data access on
		/// every call.
		/// </summary>
		ICollection<ISplMakeDependency> ISplMakeDependency.DependencyFrom
		{
			get
			{
				return m_SplMakeDependencyDataAccess.DependencyFrom;
			}
		}

		ICollection<ISplMakeDependency> ISplMakeDependency.DependencyTo
		{
			get
			{
				return m_SplMakeDependencyDataAccess.DependencyTo;
			}
		}

		bool ISplMakeDependency.IsSystemDefined
		{
			get
			{
				return m_SplMakeDependencyDataAccess.IsSystemDefined;
			}
		}

		#endregion


		#region Constructor

		internal SplMakeDependency(
			DomainEntityId domainEntityId,
			ISplMakeDependencyDataAccess splMakeDependencyDataAccess,
			SplMakeDependencyType splMakeDependencyType)
		{
            this.m_DomainEntityId = domainEntityId;
			// Uses domainEntityId before the null check on the data access, so the id is read even
			// if construction then throws.
			this.m_Id = domainEntityId.GetData();
			this.m_SplMakeDependencyDataAccess = splMakeDependencyDataAccess ?? throw new ArgumentNullException("splMakeDependencyDataAccess");
			this.m_SplMakeDependencyType = splMakeDependencyType;
		}

		#endregion
	}
}
