/*
 * Prepares the failsafe program for a fast-commissioning compile and then checks whether the
 * compile may proceed. DispCompileInternal runs fixed steps in order: unlock locked system-origin
 * blocks, remove invalid blocks through the cleaner, zero the signatures, run the pre-compile
 * condition checks, and finally run the fast-commissioning checks. A condition check result above
 * Warning ends the run at once and is returned; otherwise the returned value is CompileResult,
 * which the fast-commissioning checks may raise to Error.
 */
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Compiler.Plus.CompileFilter;
using Siemens.Welrator.Safety.Compiler.Plus.Datas;
using Siemens.Welrator.Safety.Compiler.Plus.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck;
using Siemens.Welrator.Safety.Compiler.Plus.PreCompile.Blocks;
using Siemens.Welrator.Safety.Compiler.Plus.PreCompile.PreCompileConditionChecks;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Siemens.Welrator.Safety.Compiler.Plus.PreCompile
{
	internal class FastCommissioningPreCompile : DisposableCompileBase
	{
		private readonly IFastCommissioningCheckService m_FastCommissioningCheckService;

		private readonly IFailsafeKnowHowProtection m_FailsafeKnowHowProtection;

		private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

		private readonly IInvalidBlocksCleaner m_InvalidBlocksCleaner;

		/// <summary>
		/// Set to Success at the start of every run and raised to Error by
		/// RunFastCommissioningChecks.
		/// </summary>
		private CompileReturnValue CompileResult { get; set; }

		public FastCommissioningPreCompile(IFCompileData fCompileData, IPlusCompileBlFactory plusCompilerBlFactory, IFailsafeKnowHowProtection failsafeKnowHowProtection, IFailsafeObjectFactory failsafeObjectFactory, IInvalidBlocksCleaner invalidBlocksCleaner, IFastCommissioningCheckService fastCommissioningCheckService)
			: this(fCompileData, plusCompilerBlFactory, failsafeKnowHowProtection, fastCommissioningCheckService)
		{
			// The public constructor chains to the private one for the base data, know-how
			// protection and check service, then adds the factory and cleaner; the know-how
			// protection is the one dependency stored without a null check.
			m_FailsafeObjectFactory = failsafeObjectFactory ?? throw new ArgumentNullException("failsafeObjectFactory");
			m_InvalidBlocksCleaner = invalidBlocksCleaner ?? throw new ArgumentNullException("invalidBlocksCleaner");
		}

		private FastCommissioningPreCompile(IFCompileData fCompileData, IPlusCompileBlFactory plusCompilerBlFactory, IFailsafeKnowHowProtection failsafeKnowHowProtection, IFastCommissioningCheckService fastCommissioningCheckService)
			: base(fCompileData, plusCompilerBlFactory)
		{
			m_FailsafeKnowHowProtection = failsafeKnowHowProtection;
			m_FastCommissioningCheckService = fastCommissioningCheckService ?? throw new ArgumentNullException("fastCommissioningCheckService");
		}

		protected override CompileReturnValue DispCompileInternal()
		{
			CompileResult = CompileReturnValue.Success;
			UnlockCompileGeneratedSystemBlocks();
			RemoveInvalidFobBlocks();
			ResetOverlallSignatureAndFunctionalSWSignature();
			CompileReturnValue compileReturnValue = PreCompileCheck();
			// A Warning from the condition checks does not stop the run, and the value then
			// returned is CompileResult, not that Warning.
			if (compileReturnValue > CompileReturnValue.Warning)
			{
				return compileReturnValue;
			}
			RunFastCommissioningChecks();
			return CompileResult;
		}

		private void ResetOverlallSignatureAndFunctionalSWSignature()
		{
			// The functional software signature is always zeroed; the overall signature is zeroed
			// only when the program has compilation info.
			base.FCompileData.FCpu.FunctionalSoftwareSignatureActual = 0u;
			IFProgram failsafeProgram = base.FCompileData.FCpu.FailsafeProgram;
			if (failsafeProgram.HasCompilationInfo)
			{
				failsafeProgram.OverallSignature = 0u;
			}
		}

		private void RunFastCommissioningChecks()
		{
			// Any returned entry marks the whole compile as Error, and all entries are sent as
			// feedback together.
			IEnumerable<IFeedbackEntry> enumerable = m_FastCommissioningCheckService.RunChecks(base.FCompileData.FCpu, FastCommissioningCheckLocation.PreCompile, null);
			if (enumerable.Any())
			{
				CompileResult = CompileReturnValue.Error;
				((ITiaFeedback)ProgressFeedback).Send(enumerable.ToArray());
			}
		}

		protected override bool CheckOverallCompileResult => false;

		private IFProgram FProgram => base.FCompileData.FProgram;

		/// <summary>
		/// A new filter is created from the factory on every read of this property.
		/// </summary>
		public override FCompileFilterBase FCompileFilter => base.PlusCompilerBlFactory.CreateFCodedAndPlainWithStandardCompileFilter(base.FCompileData.Cpu);

		public override CompileFilterType FCompileFilterType => CompileFilterType.Init;

		[MethodImpl(MethodImplOptions.NoInlining)]
		private CompileReturnValue PreCompileCheck()
		{
			// Checks run in the factory's order, and the first result above Warning stops the loop
			// so later checks are skipped; if none exceeds Warning the result is Success, even
			// when some returned Warning.
			foreach (IPreCompileConditionCheck item in base.PlusCompilerBlFactory.CreatePreCompileConditionChecks(ProgressFeedback))
			{
				CompileReturnValue compileReturnValue = item.Check(FProgram.FCpu);
				if (compileReturnValue > CompileReturnValue.Warning)
				{
					return compileReturnValue;
				}
			}
			return CompileReturnValue.Success;
		}

		private void UnlockCompileGeneratedSystemBlocks()
		{
			FCompileData.FProgram.GetAllFBlocks().Where(CanBeUnlocked).ForEach(delegate(IFBlock t)
			{
				m_FailsafeKnowHowProtection.UnlockBlock(t);
			});
		}

		private bool CanBeUnlocked(IFBlock fBlock)
		{
			// HasBlockExtension is tested first so FBlockExtension is read only when an extension
			// exists, and blocks that are already unlocked are skipped.
			return fBlock.HasBlockExtension && IsSystemModifiable(fBlock.FBlockExtension) && fBlock.IsLocked;
		}

		private bool IsSystemModifiable(IFBlockExtension fBlockExtension)
		{
			// System-origin blocks that are user know-how protected stay locked.
			return fBlockExtension.Origin == BlockOrigin.System && !fBlockExtension.IsPlainCodeBlockUserKnowHowProtected;
		}

		private void RemoveInvalidFobBlocks()
		{
			m_InvalidBlocksCleaner.RemoveInvalidFobBlocks(m_FailsafeObjectFactory, FProgram.FCpu);
		}
	}
}
