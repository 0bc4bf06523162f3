/*
 * Migrates between two CPUs that are both wrapped as fail-safe objects, with the source held by
 * the base class and the target held here. Before copying it empties the target of runtime groups
 * and blocks. After copying it runs a fixed sequence of steps on the target, including an injected
 * reset-signature user action.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PlcMigration;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM.SafetyAdministration;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.UserAction;

namespace Siemens.Welrator.Safety.Core.PlcMigration
{
	/// <summary>
	/// either the source or the target cpu has an FPU
	/// </summary>
	internal class FailsafeToFailsafePlcMigration : ConcretePlcMigrationBase<IFCpu>
	{
		/// <summary>
		/// The base constructor receives only the source, so the target must be kept here for both
		/// hooks.
		/// </summary>
		private readonly IFCpu m_TargetFCpu;
		private readonly IUserAction m_ResetSignatureForNotFUsedBlocksUserAction;

		public FailsafeToFailsafePlcMigration(
			ICommandProcessor commandProcessor,
			IFailsafePlcMigrationServices migrationServices,
			IBlockService blockService,
			IBlockGenerationService blockGenerationService,
			IFailsafeCoreObjectFactory failsafeCoreObjectFactory,
			IFCpu sourceFCpu,
			IFCpu targetFCpu,
			IUserAction resetSignatureForNotFUsedBlocksUserAction,
			IHwcnInfo hwcnInfo) : base(commandProcessor, migrationServices, blockService, blockGenerationService, failsafeCoreObjectFactory, sourceFCpu, hwcnInfo)
		{
			// Only the user action is null-checked; a missing one fails at construction rather
			// than partway through the after-copy sequence.
			if (resetSignatureForNotFUsedBlocksUserAction == null)
			{
				throw new ArgumentNullException("resetSignatureForNotFUsedBlocksUserAction");
			}
			m_TargetFCpu = targetFCpu;
			m_ResetSignatureForNotFUsedBlocksUserAction = resetSignatureForNotFUsedBlocksUserAction;
		}

		protected override void OnInitPlcMigration()
		{
			// Runtime groups are deleted before the target's blocks are cleared.
			DeleteRuntimegroups(m_TargetFCpu);
			ClearBlocksOfCpu(m_TargetFCpu);
		}

		protected override void OnRunAfterCopyBlocksMigration()
		{
			// The steps run in this order: the reset-signature action runs after the access-mode
			// conversion and before runtime groups are migrated, and the old-main-call warning is
			// logged last.
			RecreateKnowHowProtectedIdbs(SourceCpu, m_TargetFCpu);
			ResetTargetFailsafeIntents(SourceCpu, m_TargetFCpu);
			ConvertBlockAccessMode(m_TargetFCpu);
			m_ResetSignatureForNotFUsedBlocksUserAction.Do();
			MigrateRuntimegroups(SourceCpu, m_TargetFCpu);
			LogWarningMessageForOldMainCall(SourceCpu, m_TargetFCpu);
		}
	}
}
