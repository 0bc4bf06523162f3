/*
 * Treats a CPU as usable only if it is non-null and valid and its failsafe functionality is
 * active; missing CpuInformation counts as inactive.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Openness
{
	internal static class OpennessFCpuValidator
	{
		public static bool IsFCpuValid(IFCpu cpu)
		{
			return cpu != null && cpu.IsValid && (cpu.CpuInformation?.IsFailsafeFunctionalityActive).GetValueOrDefault();
		}
	}
}
