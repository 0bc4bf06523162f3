using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Compiler;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal.Blocks;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
	/// <summary>
	/// Factory to create NonLibraryInstructionInfos and NonLibraryParameterInfos.
	/// </summary>
	internal partial class NonLibraryInstructionInfoFactory
	{
		/// <summary>
		/// The parameters of a non-library instruction. Their table is not in the tree: it covers every such
		/// instruction, more than all its callers together, so it stands in plainly (as the call parameters'
		/// expansion sequences do): an instruction that asks for it fails with NotSupportedException.
		/// </summary>
		internal NonLibraryInstructionInfo CreateNonLibraryInstructionInfo(InstructionEnum instruction)
		{
			throw new System.NotSupportedException("the non-library instructions' parameter table is not in the tree");
		}
	}
}
