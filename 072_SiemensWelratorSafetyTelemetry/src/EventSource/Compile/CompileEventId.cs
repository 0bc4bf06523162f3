/*
 * Event ids of the compile source, each tied to one Event attribute and one WriteEvent call.
 */
namespace Siemens.Welrator.Safety.Telemetry.EventSource.Compile
{
	static class CompileEventId
	{
		public const int FastCommissioningHardwareConfigurationChanged = 1;
		public const int GroupsWithGroupSignaturesWrittenToSystemInfoDb = 2;
		public const int ManagementOfFailsafeInSoftwareUnitsEnvironment = 3;
	}
}
