using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal.Blocks;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
	/// <summary>
	/// Factory to create NonLibraryInstructionInfos and NonLibraryParameterInfos.
	/// </summary>
	internal partial class NonLibraryInstructionInfoFactory
	{
	}
}
