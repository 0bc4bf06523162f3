/*
 * Writes one information entry using the "UploadHeader" resource with the CPU name. The logging
 * gate always passes, so the entry is written whatever the change-log setting is.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.PersistentLogging;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SafetyGlobalSettings;

namespace Siemens.Welrator.Safety.Core.Log.Formatter
{
    internal class UploadLogFormatter : LogFormatterBase
    {
        public UploadLogFormatter(
            IUnspecificCpu cpu,
            IFailsafeObjectFactory failsafeObjectFactory,
            ILogCreator logCreator,
            ILogListProvider logListProvider,
            IFailsafeLogService failsafeLogService,
            IFailsafeReleaseManagementService releaseManagementService,
            ISafetyGlobalSettings globalSettings
            )
            : base(
            cpu,
            failsafeObjectFactory,
            logCreator,
            logListProvider,
            failsafeLogService,
            releaseManagementService,
            globalSettings)
        {
        }

        protected override bool IsLoggingActivated()
        {
            // Overrides the base gate, so neither an F-CPU nor an active change log is needed.
            return true;
        }

        protected override void WriteMessageToLog(IWriteableLog log)
        {
            // Only one insert is passed, so GetResourceBasedText uses its single-insert overload.
            log.Log(GetInformationLogEntryData(GetResourceBasedText(
                "UploadHeader",
                GetFCpuName()
                )));
        }
    }
}
