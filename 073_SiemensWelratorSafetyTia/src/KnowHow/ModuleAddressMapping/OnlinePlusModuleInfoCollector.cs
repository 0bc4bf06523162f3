/*
 * Builds module infos from the channel driver infos that the online service reports for the
 * fail-safe program. It fetches those infos once, always closes temporary connections afterwards,
 * and groups them by module logical address. The creator is then called once per group with the
 * controller target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;

namespace Siemens.Welrator.Safety.Tia.KnowHow.ModuleAddressMapping
{
	//the information must be acquired by an online client(read/write) the the observer shouldn't be used
	internal class OnlinePlusModuleInfoCollector : IModuleInfoCollector
	{
		private readonly IFailsafeOnlineService m_FailsafeOnlineService;


		public OnlinePlusModuleInfoCollector(IFailsafeOnlineService failsafeOnlineService)
		{
			if (failsafeOnlineService == null)
				throw new ArgumentNullException("failsafeOnlineService");

			m_FailsafeOnlineService = failsafeOnlineService;
		}


		/// <summary>
		/// The finally block closes temporary connections even when the query throws. When no
		/// program info is available, an empty list is returned, so no modules are created.
		/// </summary>
		IList<IIoChannelDriverInfo> GetIoChannelDriverInfos()
		{
			try
			{
				//for K+2H CPU onlineDevices with firmware version 7, the fail-safe signal states cannot be read from F_FENGDB.
				//on newer CPU firmware versions all the required informations are available in F_FENGDB via F_FENGDB.FProgram.FFailCodesVal
				IFailsafeProgramInfo failsafeProgramInfo;
				if (m_FailsafeOnlineService.TryGetFailsafeProgramInfo(out failsafeProgramInfo, true))
				{
					return failsafeProgramInfo.FChannelDriverInfos;
				}

				return new List<IIoChannelDriverInfo>();
			}
			finally
			{
				m_FailsafeOnlineService.CloseTemporaryConnections();
			}
		}


		public IEnumerable<IFailsafeModuledataInfo> GetModuleInfos(ICoreObject controllerTarget, Func<ModuleDataCreationInfo, IFailsafeModuledataInfo> moduleInfoCreator)
		{
			IList<IIoChannelDriverInfo> channelDriverInfos = GetIoChannelDriverInfos();

			return CreateModuleInfosByChannelDriverInfos(channelDriverInfos, controllerTarget, moduleInfoCreator);
		}


		/// <summary>
		/// Groups appear in order of each address's first occurrence. For addresses [10, 20, 10],
		/// the first group holds both 10 entries and the second holds the 20 entry. Each pass
		/// removes at least the first element, so the loop ends. The list passed in is emptied by
		/// this method, including the list obtained from the program info.
		/// </summary>
		IList<IFailsafeModuledataInfo> CreateModuleInfosByChannelDriverInfos(IList<IIoChannelDriverInfo> channelDrivers, ICoreObject controllerTarget, Func<ModuleDataCreationInfo, IFailsafeModuledataInfo> moduleInfoCreator)
		{
			IList<IFailsafeModuledataInfo> moduleInfos = new List<IFailsafeModuledataInfo>();
			while (channelDrivers.Count > 0)
			{
				var dLogicalAddress = channelDrivers[0].LogicalAddressOfModule;

				var channelDriverInfosOfSingleModule =
					channelDrivers.Where(t => t.LogicalAddressOfModule == dLogicalAddress)
						.ToList();

				var moduleDataCreationInfo = new ModuleDataCreationInfo(controllerTarget, channelDriverInfosOfSingleModule);

				moduleInfos.Add(moduleInfoCreator.Invoke(moduleDataCreationInfo));

				foreach (var x in channelDriverInfosOfSingleModule)
				{
					channelDrivers.Remove(x);
				}
			}

			return moduleInfos;
		}
	}
}
