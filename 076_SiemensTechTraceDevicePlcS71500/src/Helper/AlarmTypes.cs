namespace Siemens.TechTrace.Device.Plc.S71500.Helper
{
	/// <summary>
	/// Constant strings for alarm types.
	/// Alarm types are returned by TODiagnostics.
	/// </summary>
	internal class AlarmTypes
	{
		public const string McFatalAlarm = "MC Fatal Alarm";

		public const string McAlarm = "MC Alarm";

		public const string McWarning = "MC Warning";

		public const string ProgramAlarm = "Program alarm";
	}
}
