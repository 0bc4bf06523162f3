namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
	using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

	/// <summary>
	/// Tells whether breakpoints are supported.
	/// </summary>
	[PublicUse]
	public interface IBreakpointSupport
	{
		/// <summary>
		/// Checks whether breakpoints are supported.
		/// </summary>
		/// <returns>True if breakpoints are supported, otherwise false.</returns>
		bool AreBreakpointsSupported();
	}
}
