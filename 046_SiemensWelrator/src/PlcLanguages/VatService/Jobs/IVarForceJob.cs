/*
 * Force job that offline force jobs are installed into and removed from. It can hand out a copy of
 * its offline job along with per-value debug values in an out dictionary.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;

namespace Siemens.Welrator.PlcLanguages.VatService.Jobs
{
	internal interface IVarForceJob
	{
		void Install(IVarOfflineForceJobInternal varOfflineForceJob);
		void RemoveVarOfflineForceJob(IVarOfflineForceJobInternal varOfflineForceJob);
        IDebugModifyJob GetCopyOfOfflineDebugForceJob(out Dictionary<IVarValue, Welrator.PlcLanguages.PLInterface.PLDebug.IDebugValue> forceJobOfflineValueList);

        bool IsJobRunning { get; set; }
		bool IsOwnerOfPhysicalForceJob { get; set; }
	}
}
