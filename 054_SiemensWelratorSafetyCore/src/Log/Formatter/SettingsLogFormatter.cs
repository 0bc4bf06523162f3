/*
 * Writes one information entry saying whether the F-change log of the F program is active, using
 * the "SettingsHeader" resource with the CPU name and a state text. The logging gate always
 * passes, so switching the change log off is recorded too.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.PersistentLogging;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SafetyGlobalSettings;

namespace Siemens.Welrator.Safety.Core.Log.Formatter
{
    internal class SettingsLogFormatter : LogFormatterBase
    {
        public SettingsLogFormatter(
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

        private MultilingualText ConvertChangelogSettings()
        {
            // Maps IsFChangeLogActive to the matching active or inactive resource text from the
            // shared feedback table.
            if (!FCpu.FProgramSettings.IsFChangeLogActive)
            {
                return MultilingualTextFactory.CreateResourceBased("SettingsStateInactive", Dlcs.SafetyCoreDllName, "Siemens.Simatic.Safety.Core.Log.Formatter.FailsafeLogFeedback");
            }
            return MultilingualTextFactory.CreateResourceBased("SettingsStateActive", Dlcs.SafetyCoreDllName, "Siemens.Simatic.Safety.Core.Log.Formatter.FailsafeLogFeedback");

        }

        protected override bool IsLoggingActivated()
        {
            // Always true, so the entry is written even when the change log is off, which is
            // exactly the state this entry reports.
            return true;
        }

        protected override void WriteMessageToLog(IWriteableLog log)
        {
            log.Log(GetInformationLogEntryData(GetResourceBasedText(
                "SettingsHeader",
                GetFCpuName(),
                ConvertChangelogSettings()
                )));
        }
    }
}
