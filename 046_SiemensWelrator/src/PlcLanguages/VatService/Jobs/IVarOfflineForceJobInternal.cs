/*
 * Offline force job with a settable table and force job, lists of changed and added lines, and
 * separate rebuild steps for online and offline mode.
 */
using System.Collections.Generic;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;

namespace Siemens.Welrator.PlcLanguages.VatService.Jobs
{
    internal interface IVarOfflineForceJobInternal
    {
		IVarTableInternal Table { get; set; }

		IVarForceJob VarForceJob { get; set; }

 		List<IVarLine> ChangedVarLines { get; }
 		List<IVarLine> AddedVarLines { get; }

		void RebuildVarOfflineForceJob();

        void CleanUpAfterInstallation();

        void RebuildOfflineJobInOnlineMode();

        void RebuildOfflineJobInOfflineMode();
    }
}
