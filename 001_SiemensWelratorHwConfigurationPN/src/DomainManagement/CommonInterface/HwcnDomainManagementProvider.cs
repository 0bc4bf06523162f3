using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.MultipleMrp;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.CommonInterface
{
	/// <summary>
	/// Provides the domain management features and caches the created instances.
	/// </summary>
	public class HwcnDomainManagementProvider : IHwcnDomainManagementProvider
	{
		#region private

		/// <summary>
		/// Each feature interface maps to one factory. Lookup uses the exact type argument, so
		/// asking for an implementing class or any unlisted type returns default.
		/// </summary>
		private readonly IDictionary<Type, Func<object>> m_ProviderFactories;

		/// <summary>
		/// This holds the first instance built for each feature type. It is filled on request and
		/// never cleared.
		/// </summary>
		private readonly IDictionary<Type, object> m_InstanceCache = new Dictionary<Type, object>();

		#endregion

		#region constructor/destructor

		/// <summary>
		/// constructor
		/// </summary>
		public HwcnDomainManagementProvider()
		{
			// The two MRP helper factories call back into GetDomainManagementFeature. So
			// IMrpInstanceHelper receives the cached navigator, and IMrpInstanceHelperInternal is
			// the same object as the cached IMrpInstanceHelper. If that helper does not implement
			// the internal interface, "as" yields null, and null is cached for it.
			m_ProviderFactories = new Dictionary<Type, Func<object>>
			{
				[typeof(IDomainCreator)] = () => new DomainCreator(),
				[typeof(IDomainRemover)] = () => new DomainRemover(),
				[typeof(IDomainToSubnetNavigator)] = () => new DomainToSubnetNavigator(),
				[typeof(ISubnetToDomainNavigator)] = () => new SubnetToDomainNavigator(),
				[typeof(IDomainAssignments)] = () => new DomainAssignments(),
				[typeof(IDomainUtils)] = () => new DomainUtils(),
				[typeof(ISubnetUtils)] = () => new SubnetUtils(),
				[typeof(IDomainValidator)] = () => new DomainValidator(),
				[typeof(IMrpInstanceNavigator)] = () => new MrpInstanceNavigator(),
				[typeof(IMrpInstanceHelper)] = () => new MrpInstanceHelper(GetDomainManagementFeature<IMrpInstanceNavigator>()),
				[typeof(IMrpInstanceHelperInternal)] = () => GetDomainManagementFeature<IMrpInstanceHelper>() as IMrpInstanceHelperInternal
			};
		}

		#endregion

		#region public

		#region properties

		/// <summary>
		/// IDomainCreator interface for domain creational use cases
		/// </summary>
		public IDomainCreator DomainCreator
		{
			get
			{
				return GetDomainManagementFeature<IDomainCreator>();
			}
		}

		/// <summary>
		/// IDomainRemover interface for domain delete use cases
		/// </summary>
		public IDomainRemover DomainRemover
		{
			get
			{
				return GetDomainManagementFeature<IDomainRemover>();
			}
		}

		/// <summary>
		/// IDomainToSubnetNavigator interface for navigation 
		/// </summary>
		public IDomainToSubnetNavigator DomainToSubnetNavigator
		{
			get
			{
				return GetDomainManagementFeature<IDomainToSubnetNavigator>();
			}
		}

		/// <summary>
		/// ISubnetToDomainNavigator interface for navigation 
		/// </summary>
		public ISubnetToDomainNavigator SubnetToDomainNavigator
		{
			get
			{
				return GetDomainManagementFeature<ISubnetToDomainNavigator>();
			}
		}

		/// <summary>
		/// IDomainValidator interface for validation  
		/// </summary>
		public IDomainValidator DomainValidator
		{
			get
			{
				return GetDomainManagementFeature<IDomainValidator>();
			}
		}

		/// <summary>
		/// ISubnetUtils interface for subnet util tasks 
		/// </summary>
		public ISubnetUtils SubnetUtils
		{
			get
			{
				return GetDomainManagementFeature<ISubnetUtils>();
			}
		}

		/// <summary>
		/// IDomainAssignments interface for assignment tasks of domain participants
		/// </summary>
		public IDomainAssignments Assignments
		{
			get
			{
				return GetDomainManagementFeature<IDomainAssignments>();
			}
		}

		/// <summary>
		/// IDomainUtils tasks 
		/// </summary>
		public IDomainUtils DomainUtils
		{
			get
			{
				return GetDomainManagementFeature<IDomainUtils>();
			}
		}

		#endregion
		#region methods

		/// <summary>
		/// Get the requested domain manager feature. Instances that are not disposable are cached.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <returns>The feature or the default value if the feature is unknown.</returns>
		public T GetDomainManagementFeature<T>()
		{
			Type featureType = typeof(T);
			object cachedInstance;
			if (m_InstanceCache.TryGetValue(featureType, out cachedInstance))
			{
				return (T)cachedInstance;
			}

			Func<object> factory;
			if (m_ProviderFactories.TryGetValue(featureType, out factory))
			{
				object instance = factory();
				// Disposable instances are never cached; each request builds a new one that
				// nothing here keeps.
				if (!(instance is IDisposable))
				{
					m_InstanceCache.Add(featureType, instance);
				}
				return (T)instance;
			}

			// For an unknown feature the result is default(T), which is null for the interfaces
			// used here, and nothing is cached.
			return default(T);
		}

		#endregion

		#endregion
	}
}
