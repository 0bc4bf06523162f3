using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Safety.Interface.FOM;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.Plus.CompileFilter
{
	/// <summary>
	/// A <see cref="CompileController" /> which determines compatibility to requested compile phase
	/// specification in method <see cref="OnIsMatching" />.
	/// The method <see cref="CanCompileObject" /> trys to create a <see cref="IFBlock" />-instance form given source block.
	/// If the source is a standard (system) block and no creation of <see cref="IFBlock" /> is possible
	/// the return value of <see cref="DefaultForStandardBlock" /> is returned.
	/// </summary>
	internal abstract class FCompileFilterBase : CompileController
	{
		private IFailsafeObjectFactory FailsafeObjectFactory { get; }

		protected FCompileFilterBase(
			IFailsafeObjectFactory failsafeObjectFactory,
			IUnspecificCpu cpu,
			IecplCompilePhase phase = IecplCompilePhase.Plain) : base(
				((IFObject)cpu).ExtractEncapsulatedCoreObject(),
				phase)
		{
			if (failsafeObjectFactory is null)
			{
				throw new ArgumentNullException(nameof(failsafeObjectFactory));
			}

			this.FailsafeObjectFactory = failsafeObjectFactory;
		}

		/// <summary>
		/// Blocks the factory recognizes are decided by the shared always-compilable rule and then
		/// by the phase rule; all other blocks get the phase's fixed default.
		/// </summary>
		public override bool CanCompileObject(ICoreObject subject)
		{
			if ((FailsafeObjectFactory.TryCreate(subject, out IFBlock fBlock)))
			{
				// Cover blocks, system info DBs and the create interface DB pass in every phase,
				// even where OnIsMatching returns false.
				return IsPlainAndCoded(fBlock) || OnIsMatching(fBlock);
			}
			else
			{
				return DefaultForStandardBlock;
			}
		}

		protected bool IsPlainSource(IFBlock fBlock)
		{
			// CPU DP/DP communication blocks count as plain sources even though their role is Lib,
			// not App.
			return (fBlock.FBlockExtension.Role == FBlockExtensions.BlockMainRole.App
				&& fBlock.FBlockExtension.Group == FBlockExtensions.BlockGroup.SimaticSafety)
				|| IsCommunicationCpuDpDp(fBlock);
		}

		protected bool IsCommunicationCpuDpDp(IFBlock fBlock)
		{
			return (fBlock.FBlockExtension.Role == FBlockExtensions.BlockMainRole.Lib
				&& fBlock.FBlockExtension.Group == FBlockExtensions.BlockGroup.CommunicationCpuDp);
		}

		protected abstract bool OnIsMatching(IFBlock fBlock);

		/// <summary>
		/// Result for subjects the factory cannot convert into an IFBlock, usually ordinary
		/// non-safety blocks.
		/// </summary>
		protected abstract bool DefaultForStandardBlock { get; }

		private bool IsPlainAndCoded(IFBlock fBlock)
		{
			//cover blocks, system info dbs or the create interface db are always compilable
			return fBlock.FBlockExtension.IsCoverBlock
				|| fBlock.FBlockExtension is FBlockExtensions.IFSystemInfoDb
				|| fBlock.FBlockExtension.BlockName == FBlockExtensions.BlockName.CreateInterfaceDb;
		}
	}
}
