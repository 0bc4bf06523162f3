/*
 * Writes one information entry saying whether failsafe functionality is active on the CPU. The
 * entry uses the "FActivationHeader" resource with the CPU name and an active or inactive state
 * text. Its logging gate always passes, so the base ApplyFormat writes the entry even when the
 * F-change log setting is off.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.PersistentLogging;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SafetyGlobalSettings;

namespace Siemens.Welrator.Safety.Core.Log.Formatter
{
    internal class FActivationLogFormatter : LogFormatterBase
    {
        public FActivationLogFormatter(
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

        private MultilingualText ConvertFActivationSettings()
        {
            // A CPU that is not an F-CPU is reported as inactive.
            if (!IsFActivationEnabledInObjectFrame())
            {
                return MultilingualTextFactory.CreateResourceBased("FActivationStateInactive", Dlcs.SafetyCoreDllName, "Siemens.Simatic.Safety.Core.Log.Formatter.FailsafeLogFeedback");
            }
            return MultilingualTextFactory.CreateResourceBased("FActivationStateActive", Dlcs.SafetyCoreDllName, "Siemens.Simatic.Safety.Core.Log.Formatter.FailsafeLogFeedback");
        }

        private bool IsFActivationEnabledInObjectFrame()
        {
            // IsFCpu is evaluated first, so FCpu is only read once the factory is known to accept
            // this CPU.
            return IsFCpu() && FCpu.CpuInformation.IsFailsafeFunctionalityActive;
        }

        protected override void WriteMessageToLog(IWriteableLog log)
        {
            log.Log(GetInformationLogEntryData(GetResourceBasedText(
                "FActivationHeader",
                GetFCpuName(),
                ConvertFActivationSettings()
                )));
        }

        /// <summary>
        /// Always true, so the activation state is logged whatever the change-log setting of the F
        /// program is.
        /// </summary>
        protected override bool IsLoggingActivated()
        {
            return true;
        }
    }
}
