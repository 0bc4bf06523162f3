using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Cleaner.DomainObject;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Cleaner.Factory;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Cleaner
{
	/// <summary>
	/// Domain object of a virtual module.
	/// </summary>
	internal class DxVirtualModuleDomainObject : IDxVirtualModuleDomainObject, IDxDomainObjectRemovable
	{
		/// <summary>
		/// Virtual module core object.
		/// </summary>
		private readonly ICoreObject m_VirtualModule;

		/// <summary>
		/// Factory to create other domain objects.
		/// </summary>
		private readonly IDxDomainObjectFactory m_DomainObjectFactory;

		/// <summary>
		/// Helper class to get data.
		/// </summary>
		private readonly IPnDxUtilityHelper m_Helper;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="virtualModule">Virtual module core object.</param>
		/// <param name="domainObjectFactory">Factory to create other domain objects.</param>
		/// <param name="helper">Helper class to get data.</param>
		public DxVirtualModuleDomainObject(ICoreObject virtualModule, IDxDomainObjectFactory domainObjectFactory, IPnDxUtilityHelper helper)
		{
			// Null arguments are rejected before any assignment, which matches the device and
			// submodule wrappers.
			if (null == virtualModule)
			{
				throw new ArgumentNullException("virtualModule");
			}

			if (null == domainObjectFactory)
			{
				throw new ArgumentNullException("domainObjectFactory");
			}

			if (null == helper)
			{
				throw new ArgumentNullException("helper");
			}

			m_VirtualModule = virtualModule;
			m_DomainObjectFactory = domainObjectFactory;
			m_Helper = helper;
		}

		/// <summary>
		/// Gets the virtual submodule.
		/// </summary>
		public IDxVirtualSubmoduleDomainObject VirtualSubmodule
		{
			// The wrapper is created on each read and is not cached, so two reads give two
			// separate wrappers.
			get
			{
				IDxVirtualSubmoduleDomainObject virtualSubmoduleDomainObject = null;

				var virtualSubmoduleCoreObject = m_Helper.GetVirtualSubmodule(m_VirtualModule);
				// When the module has no virtual submodule, the property returns null rather than
				// throwing.
				if (null != virtualSubmoduleCoreObject)
				{
					virtualSubmoduleDomainObject = m_DomainObjectFactory.CreateVirtualSubmodule(virtualSubmoduleCoreObject);
				}

				return virtualSubmoduleDomainObject;
			}
		}

		/// <summary>
		/// Deletes the virtual module.
		/// </summary>
		public void Delete()
		{
			// Only this module core object is deleted; the submodule returned by VirtualSubmodule
			// is not deleted here.
			m_VirtualModule.Delete();
		}
	}
}
