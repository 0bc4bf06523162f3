/*
 * Writes one information entry listing the F-CPU's serial numbers with the CPU name. A 1500H
 * system lists all serial numbers joined by " & " under "SerialNumberHeaderHf". Any other CPU
 * gives only the first serial number under "SerialNumberHeader". The logging gate is inherited
 * unchanged, so the entry is written only for an F-CPU whose change log is active.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.PersistentLogging;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SafetyGlobalSettings;
using System.Linq;

namespace Siemens.Welrator.Safety.Core.Log.Formatter
{
    internal class SerialNumberLogFormatter : LogFormatterBase
    {
        public SerialNumberLogFormatter(
            IUnspecificCpu cpu,
            IFailsafeObjectFactory failsafeObjectFactory,
            ILogCreator logCreator,
            ILogListProvider logListProvider,
            IFailsafeLogService failsafeLogService,
            IFailsafeReleaseManagementService releaseManagementService,
            ISafetyGlobalSettings globalSettings) :
            base(
                cpu,
                failsafeObjectFactory,
                logCreator,
                logListProvider,
                failsafeLogService,
                releaseManagementService,
                globalSettings)
        {
        }

        protected override void WriteMessageToLog(IWriteableLog log)
        {
            MultilingualText serialNumbers;
            string text;

            if (FCpu.TypeInformation.Is1500HSystem)
            {
                // Two serial numbers A and B become the single text "A & B".
                serialNumbers = MultilingualTextFactory.CreateStringBased(string.Join(" & ", FCpu.FProgramSettings.SerialNumbers));
                text = "SerialNumberHeaderHf";
            }
            else
            {
                // Enumerable.First throws InvalidOperationException when SerialNumbers is empty;
                // this branch has no fallback for that case.
                serialNumbers = MultilingualTextFactory.CreateStringBased(FCpu.FProgramSettings.SerialNumbers.First());
                text = "SerialNumberHeader";
            }

            log.Log(GetInformationLogEntryData(GetResourceBasedText(
                text,
                GetFCpuName(),
                serialNumbers
                )));

        }
    }
}
