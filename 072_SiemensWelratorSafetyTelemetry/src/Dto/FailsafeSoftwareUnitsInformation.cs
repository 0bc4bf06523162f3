/*
 * Immutable snapshot of a PLC's failsafe software-unit settings, which is forwarded field by field
 * to the compile event. Values are stored as given, null included, and Product comes from the base
 * class.
 */
namespace Siemens.Welrator.Safety.Telemetry.Dto
{
	public sealed class FailsafeSoftwareUnitsInformation : SafetyInformation
	{
		public string OrderNumber { get; }

		public string PlcFamily { get; }

		public string FirmwareVersion { get; }

		public bool SafetyUnitsEnabled { get; }

		public FailsafeSoftwareUnitsInformation(string orderNumber, string plcFamily, bool safetyUnitsEnabled, string firmwareVersion)
		{
			OrderNumber         = orderNumber;
			PlcFamily           = plcFamily;
			SafetyUnitsEnabled  = safetyUnitsEnabled;
			FirmwareVersion     = firmwareVersion;
		}
	}
}
