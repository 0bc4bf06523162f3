/*
 * Adds to FOnlineBlock a lookup of failsafe module data infos, which the access proxy answers.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer;

namespace Siemens.Welrator.Safety.Tia.OnlineService.Blocks
{
	class FOnlineEngineDb : FOnlineBlock, IFOnlineEngineDb
	{
		#region ut helper
		// for ut, this default constructor is used
		[UsedImplicitly]
		public FOnlineEngineDb()
		{ }
		#endregion

		public FOnlineEngineDb(IFOnlineAccessProxy accessProxy) :
			base(accessProxy)
		{ }

		/// <summary>
		/// Passes the try pattern straight through: the proxy's return value says whether
		/// failsafeModuleDataInfos was filled, and the out value is whatever the proxy assigned.
		/// </summary>
		public bool TryGetFailsafeModuleDataInfos(out IEnumerable<IFailsafeModuledataInfo> failsafeModuleDataInfos)
		{
			return OnlineAccessProxy.TryGetFailsafeModuleDataInfos(out failsafeModuleDataInfos);
		}
	}
}
