/*
 * Every derived DTO reports the fixed product "Safety", which is sent as each event's first field.
 */
namespace Siemens.Welrator.Safety.Telemetry.Dto
{
	public abstract class SafetyInformation
	{
		public string Product => "Safety";
	}
}
