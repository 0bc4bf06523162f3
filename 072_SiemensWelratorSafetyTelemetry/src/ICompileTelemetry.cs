/*
 * Public compile telemetry contract backed by SafetyTelemetry. Through this interface both message
 * parameters default to "N/A", and a null PLC or DTO makes the call do nothing.
 */
using Siemens.Automation.Basics;

using Siemens.Welrator.Safety.Telemetry.Dto;

namespace Siemens.Welrator.Safety.Telemetry
{
	[DlcServiceId(Dlcs.CompileTelemetry)]
	public interface ICompileTelemetry
	{
		void FastCommissioningHardwareConfigurationChanged(PlcInformation plcInformation, string message = Dlc.SafetyTelemetry.NotAvailable);

		void GroupsWithGroupSignaturesWrittenToSystemInfoDb(PlcInformation plcInformation, GroupInformation groupInformation);

		void ManagementOfFailsafeInSoftwareUnitsEnvironment(FailsafeSoftwareUnitsInformation softwareUnitsInformation, string message = Dlc.SafetyTelemetry.NotAvailable);
	}
}
