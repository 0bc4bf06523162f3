using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Cleaner.DomainObject;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Cleaner.Factory;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Cleaner
{
	/// <summary>
	/// Domain object of a virtual device.
	/// </summary>
	internal class DxVirtualDeviceDomainObject : IDxVirtualDeviceDomainObject, IDxDomainObjectRemovable
	{
		/// <summary>
		/// Virtual device core object.
		/// </summary>
		private readonly ICoreObject m_VirtualDevice;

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
		/// <param name="virtualDevice">Virtual device core object.</param>
		/// <param name="domainObjectFactory">Factory to create other domain objects.</param>
		/// <param name="helper">Helper class to get data.</param>
		public DxVirtualDeviceDomainObject(ICoreObject virtualDevice, IDxDomainObjectFactory domainObjectFactory, IPnDxUtilityHelper helper)
		{
			// All three dependencies are checked before any field is set, so a half-built object
			// is never left behind.
			if (null == virtualDevice)
			{
				throw new ArgumentNullException("virtualDevice");
			}

			if (null == domainObjectFactory)
			{
				throw new ArgumentNullException("domainObjectFactory");
			}

			if (null == helper)
			{
				throw new ArgumentNullException("helper");
			}

			m_VirtualDevice = virtualDevice;
			m_DomainObjectFactory = domainObjectFactory;
			m_Helper = helper;
		}

		/// <summary>
		/// Gets all virtual modules of the virtual device.
		/// </summary>
		public IEnumerable<IDxVirtualModuleDomainObject> VirtualModules
		{
			// A new list is built on every read, so callers get a snapshot and never see later
			// changes to the device.
			get
			{
				IList<IDxVirtualModuleDomainObject> virtualModules = new List<IDxVirtualModuleDomainObject>();

				var virtualModuleCoreObjects = m_Helper.GetVirtualModules(m_VirtualDevice);
				foreach (ICoreObject virtualModuleCoreObject in virtualModuleCoreObjects)
				{
					// Each core object is wrapped through the factory so that modules carry the
					// same factory and helper as this device.
					IDxVirtualModuleDomainObject virtualModuleDomainObject = m_DomainObjectFactory.CreateVirtualModule(virtualModuleCoreObject);

					virtualModules.Add(virtualModuleDomainObject);
				}

				return virtualModules;
			}
		}

		/// <summary>
		/// Deletes the virtual device.
		/// </summary>
		public void Delete()
		{
			// Only this device core object is deleted here; modules and submodules are not touched
			// by this call.
			m_VirtualDevice.Delete();
		}
	}
}
