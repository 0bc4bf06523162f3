/*
 * Collects module infos from offline project data. It wraps the controller target as a fail-safe
 * CPU through the injected factory. For each fail-safe module it passes that module's immediate
 * I/O assignment core object to the caller's creator, with no channel driver infos.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Tia.KnowHow.ModuleAddressMapping
{
	internal class OfflineModuleInfoCollector : IModuleInfoCollector
	{
		private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;


		public OfflineModuleInfoCollector(IFailsafeObjectFactory failsafeObjectFactory)
		{
			if (failsafeObjectFactory == null)
				throw new ArgumentNullException("failsafeObjectFactory");

			m_FailsafeObjectFactory = failsafeObjectFactory;
		}


		/// <summary>
		/// Produces one result per F-module in the CPU's enumeration order. The results are
		/// gathered into a list before returning, so the creator runs eagerly during this call.
		/// </summary>
		public IEnumerable<IFailsafeModuledataInfo> GetModuleInfos(ICoreObject controllerTarget, Func<ModuleDataCreationInfo, IFailsafeModuledataInfo> moduleInfoCreator)
		{
			var infos = new List<IFailsafeModuledataInfo>();

			var fCpu = m_FailsafeObjectFactory.Create<IFCpu>(controllerTarget);

			foreach (var fModule in fCpu.FModules)
			{
				var iCoreObject = fModule.GetAdditionalCoreObject(AdditionalCoreObjects.ImmediateIoAssignment);

				var info = new ModuleDataCreationInfo(iCoreObject);

				infos.Add(moduleInfoCreator.Invoke(info));
			}

			return infos;
		}
	}
}
