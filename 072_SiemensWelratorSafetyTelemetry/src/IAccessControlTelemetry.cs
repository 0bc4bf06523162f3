/*
 * Public access-control telemetry contract whose calls resolve to SafetyTelemetry;
 * FProgramPasswordRemovedByUmac sends "N/A" when no message is given.
 */
using Siemens.Automation.Basics;

using Siemens.Welrator.Safety.Telemetry.Dto;

namespace Siemens.Welrator.Safety.Telemetry
{
	[DlcServiceId(Dlcs.AccessControlTelemetry)]
	public interface IAccessControlTelemetry
	{
		void FProgramPasswordRemovedByUmac(PlcInformation plcInformation, string message = Dlc.SafetyTelemetry.NotAvailable);

		void FlexibleFLinkParametersChanged(PlcInformation plcInformation, FlexibleFLinkInformation fLinkInformation);
	}
}
