/*
 * Event source for compile telemetry with three manifest events, created once through the lazy
 * Logger singleton. Each method writes only when IsActivated is true and a listener has enabled
 * the source. Calls made while tracing is off therefore produce no output.
 */
using System;

using Siemens.Welrator.Safety.Telemetry.Dto;

namespace Siemens.Welrator.Safety.Telemetry.EventSource.Compile
{
	[System.Diagnostics.Tracing.EventSource(Name = "Siemens-Welrator-Safety-Compile")]
	internal sealed class CompileEventSource : System.Diagnostics.Tracing.EventSource, ICompileLogger, IEventSourceActivator
	{
		/// <summary>
		/// Defaults to true; false blocks writes whatever the listeners request.
		/// </summary>
		public bool IsActivated { get; set; } = true;

		private CompileEventSource()
		{ }

		public static ICompileLogger Logger => s_SingletonLogger.Value;

		[System.Diagnostics.Tracing.Event(CompileEventId.FastCommissioningHardwareConfigurationChanged)]
		public void FastCommissioningHardwareConfigurationChanged(string product, string projectId, string plcFamily, string message)
		{
			if (IsActivated && IsEnabled())
			{
				WriteEvent(CompileEventId.FastCommissioningHardwareConfigurationChanged, product, projectId, plcFamily, message);
			}
		}

		[System.Diagnostics.Tracing.Event(CompileEventId.GroupsWithGroupSignaturesWrittenToSystemInfoDb)]
		public void GroupsWithGroupSignaturesWrittenToSystemInfoDb(string product, string projectId, string plcFamily, int groupCountAll, int groupCountOnRootLevel, int groupCountOnLevel1, int groupCountOnLevel2, int groupCountOnLevel3, int groupCountOnLevel4, int groupCountOnLevel5)
		{
			if (IsActivated && IsEnabled())
			{
				// With ten mixed arguments, this call resolves to the params object[] overload of
				// WriteEvent, so every int is boxed. The argument order must stay the same as the
				// parameter list.
				WriteEvent(CompileEventId.GroupsWithGroupSignaturesWrittenToSystemInfoDb, product, projectId, plcFamily, groupCountAll, groupCountOnRootLevel, groupCountOnLevel1, groupCountOnLevel2, groupCountOnLevel3, groupCountOnLevel4, groupCountOnLevel5);
			}
		}

		[System.Diagnostics.Tracing.Event(CompileEventId.ManagementOfFailsafeInSoftwareUnitsEnvironment)]
		public void ManagementOfFailsafeInSoftwareUnitsEnvironment(string product, string projectId, bool safetyUnitsEnabled, string firmwareVersion, string plcFamily, string orderNumber, string message)
		{
			if (IsActivated && IsEnabled())
			{
				// The mixed string and bool arguments also use the object[] overload; the bool
				// goes in third position, right after projectId.
				WriteEvent(CompileEventId.ManagementOfFailsafeInSoftwareUnitsEnvironment, product, projectId, safetyUnitsEnabled, firmwareVersion, plcFamily, orderNumber, message);
			}
		}

		/// <summary>
		/// Built once on first access to Logger; the private constructor prevents any other
		/// instance.
		/// </summary>
		private static readonly Lazy<ICompileLogger> s_SingletonLogger = new Lazy<ICompileLogger>(() =>
			{
				return new CompileEventSource();
			});
	}
}
