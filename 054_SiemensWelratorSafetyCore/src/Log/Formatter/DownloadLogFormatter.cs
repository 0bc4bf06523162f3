/*
 * Writes the change-log entry for a download, which is a single information entry with no details
 * for each block.
 */
using Siemens.Automation.CommonServices.PersistentLogging;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SafetyGlobalSettings;

namespace Siemens.Welrator.Safety.Core.Log.Formatter
{
	internal class DownloadLogFormatter : LogFormatterBase
	{
		public DownloadLogFormatter(IUnspecificCpu cpu, IFailsafeObjectFactory failsafeObjectFactory, ILogCreator logCreator, ILogListProvider logListProvider, IFailsafeLogService failsafeLogService, IFailsafeReleaseManagementService releaseManagementService, ISafetyGlobalSettings globalSettings) : base(cpu, failsafeObjectFactory, logCreator, logListProvider, failsafeLogService, releaseManagementService, globalSettings)
		{
		}

		protected override void WriteMessageToLog(IWriteableLog log)
		{
			// The "DownloadHeader" text takes no arguments, so both argument slots are passed as
			// null.
			log.Log(base.GetInformationLogEntryData(base.GetResourceBasedText("DownloadHeader", null, null)));
		}
	}
}
