using Siemens.Welrator.Safety.F_AL.BL.Implementations;

namespace Siemens.Welrator.Safety.FAL.CLR
{
	/// <summary>
	/// The status of one F-Module as it reported it.
	/// </summary>
	public interface IModuleInformation_Wrapper
	{
		System.UInt16 CommandVersion { get; }

		System.UInt32 SessionId { get; }

		ModuleStatus ModuleStatus { get; }
	}
}
