/*
 * Logger contract for the compile events; SafetyTelemetry fills in the product and project id. The
 * group method expects the total first, followed by the root count and the five level counts, all
 * derived in GroupInformation.
 */
namespace Siemens.Welrator.Safety.Telemetry.EventSource.Compile
{
	interface ICompileLogger
	{
		void FastCommissioningHardwareConfigurationChanged(string product, string projectId, string plcFamily, string message);

		void GroupsWithGroupSignaturesWrittenToSystemInfoDb(string product, string projectId, string plcFamily, int groupCountAll, int groupCountOnRootLevel, int groupCountOnLevel1, int groupCountOnLevel2, int groupCountOnLevel3, int groupCountOnLevel4, int groupCountOnLevel5);

		void ManagementOfFailsafeInSoftwareUnitsEnvironment(string product, string projectId, bool safetyUnitsEnabled, string firmwareVersion, string plcFamily, string orderNumber, string message);
	}
}
