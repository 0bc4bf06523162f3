using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Safety.Interface.FOM;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.Plus.CompileFilter
{
	/// <summary>
	/// Represents a failsafe compilation filter for the coded compilation phase, which matches all blocks
	/// that are not 'plain' sources as well as special required coded blocks.
	/// </summary>
	internal class FCodedCompileFilter : FCompileFilterBase
	{
		public FCodedCompileFilter(
			IFailsafeObjectFactory failsafeObjectFactory,
			IUnspecificCpu cpu) : base(
				failsafeObjectFactory,
				cpu,
				IecplCompilePhase.Coded)
		{
		}

		/// <summary>
		/// Plain application sources are excluded, but the used system ack instances, library
		/// blocks and CPU DP/DP communication blocks are pulled back in because the coded phase
		/// needs them.
		/// </summary>
		protected override bool OnIsMatching(IFBlock fBlock)
		{
			// plain app -> false, special coded blocks / compiler interface -> true
			return !IsPlainSource(fBlock) || IsUsedSystemAckOp(fBlock) || IsLibraryBlock(fBlock) || IsCommunicationCpuDpDp(fBlock);
		}

		/// <summary>
		/// Blocks that are not safety blocks are skipped in the coded phase.
		/// </summary>
		protected override bool DefaultForStandardBlock
		{
			get
			{
				return false;
			}
		}

		private bool IsLibraryBlock(IFBlock fBlock)
		{
			IFBlock toBeChecked = fBlock;
			// An instance DB takes its origin from its function block, so instances of library FBs
			// count as library blocks.
			if (fBlock is IFInstanceDataBlock idb && idb.HasFunctionBlock)
			{
				toBeChecked = idb.FunctionBlock;
			}

			return toBeChecked.FBlockExtension.Origin == FBlockExtensions.BlockOrigin.FromLibrary;
		}

		private bool IsUsedSystemAckOp(IFBlock fBlock)
		{
			bool isOpInstance = fBlock is IFInstanceDataBlock;
			// The type check runs first so the runtime group scan only happens for instance DBs.
			return isOpInstance && GetUsedSystemAckOpInstances(fBlock.FCpu).Contains(fBlock);
		}

		private IEnumerable<IFInstanceDataBlock> GetUsedSystemAckOpInstances(IFCpu fCpu)
		{
			// Only runtime groups that actually have a system ack instance contribute, so the
			// accessor is never read on groups without one.
			return fCpu
				.FailsafeProgram
				.Runtimegroups
				.Where(t => t.FrameLogicBlocks.HasSystemAckOpInstance)
				.Select(t => t.FrameLogicBlocks.SystemAckOpInstance);
		}
	}
}
