namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	/// <summary>
	/// Base implementation for all AWL+/FUP+/LAD+ block compilers.
	/// </summary>
	public abstract class SimaticPlusMultiNetworkBlockCompilerBase : SimaticPlusBlockCompilerBase
	{
	}
}
