/*
 * PLC family wrapper used as input by five of the seven telemetry methods.
 */
namespace Siemens.Welrator.Safety.Telemetry.Dto
{
	public sealed class PlcInformation : SafetyInformation
	{
		public string PlcFamily { get; }

		public PlcInformation(string plcFamily)
		{
			PlcFamily = plcFamily;
		}

	}
}
