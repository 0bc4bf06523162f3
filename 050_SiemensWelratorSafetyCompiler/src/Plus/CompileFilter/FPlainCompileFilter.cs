using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Safety.Interface.FOM;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.Plus.CompileFilter
{
	/// <summary>
	/// Represents a failsafe compilation filter which is matching standard (system) blocks or plain application blocks
	/// in a normal plain compilation scenario
	/// </summary>
	internal class FPlainCompileFilter : FCompileFilterBase
	{
		public FPlainCompileFilter(
			IFailsafeObjectFactory failsafeObjectFactory,
			IUnspecificCpu cpu) : base(
				failsafeObjectFactory,
				cpu)
		{
		}

		protected override bool OnIsMatching(IFBlock fBlock)
		{
			// normal safety blocks, dp/dp communication blocks and plain library blocks are always compilable
			return IsPlainSource(fBlock) || IsCommunicationCpuDpDp(fBlock) || IsPlainLibraryBlock(fBlock);
		}

		protected override bool DefaultForStandardBlock
		{
			get
			{
				return true;
			}
		}

		private bool IsPlainLibraryBlock(IFBlock fBlock)
		{
			IFBlock toBeChecked = fBlock;
			// An instance DB is judged by its function block, so instances of plain library FBs
			// compile with them.
			if (fBlock is IFInstanceDataBlock idb && idb.HasFunctionBlock)
			{
				toBeChecked = idb.FunctionBlock;
			}

			// Only library blocks with the App role are plain; other library blocks are left to
			// the coded phase.
			return toBeChecked.FBlockExtension.Origin == FBlockExtensions.BlockOrigin.FromLibrary
				&& toBeChecked.FBlockExtension.Role == FBlockExtensions.BlockMainRole.App;
		}
	}
}
