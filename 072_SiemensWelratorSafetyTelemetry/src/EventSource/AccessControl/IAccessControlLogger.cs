/*
 * Logger contract for the access-control events, taking already flattened strings and ints instead
 * of DTOs.
 */
namespace Siemens.Welrator.Safety.Telemetry.EventSource.AccessControl
{
	interface IAccessControlLogger
	{
		void FProgramPasswordRemovedByUmac(string product, string projectId, string plcFamily, string message);

		void FlexibleFLinkParametersChanged(string product, string projectId, string plcFamily, string orderNumber, string connectionId, string direction, int fMonitoringTime, int udtSizeInBytes);
	}
}
