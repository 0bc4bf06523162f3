using Siemens.Welrator.Lang.Blocks.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Compiler.Service
{
	/// <summary>
	/// Patches the interface time stamp in the loadable binary of a know-how protected block of a classic controller. The
	/// make asks for it after it has adapted such a block's interface to its environment (BlockPatcher.UpdateBlockInterface),
	/// since the protected block is not compiled anew; the header field is the one the classic blocks write when their time
	/// stamps change (ClassicCodeBlock, ClassicDataBlock: SetLastModifiedInterface).
	/// </summary>
	internal static class BlockInterfaceTimeStampPatcher
	{
		/// <summary>
		/// Returns false, and leaves the block alone, for a block that is not know-how protected or has no classic binary.
		/// </summary>
		internal static bool PatchClassicKHPBlockIfNeeded(IBlock codeBlock)
		{
			if (!codeBlock.IsKnowHowProtected || !(codeBlock.LoadableBinary is IClassicLoadableBinaryInternal classicBinary))
			{
				return false;
			}
			classicBinary.SetLastModifiedInterface(codeBlock.TimeStamps.InterfaceModified);
			return true;
		}
	}
}
