/*
 * Event ids for the access-control source; each one must match its Event attribute and its
 * WriteEvent call.
 */
namespace Siemens.Welrator.Safety.Telemetry.EventSource.AccessControl
{
	static class AccessControlEventId
	{
		public const int FProgramPasswordRemovedByUmac = 1;
		public const int FlexibleFLinkParametersChanged = 2;
	}
}
