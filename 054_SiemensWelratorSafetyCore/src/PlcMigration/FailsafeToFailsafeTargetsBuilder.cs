/*
 * Builds the migration for a pair in which both CPUs are classified fail-safe, wrapping each CPU
 * as a fail-safe object and creating a reset-signature user action for the target.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PlcMigration;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.UserAction;

namespace Siemens.Welrator.Safety.Core.PlcMigration
{
	/// <summary>
	/// source and target cpu is either an FPU or an FSPLC
	/// </summary>
	internal class FailsafeToFailsafeTargetsBuilder : ICanBuildPlcMigrationForTargets
	{
		public bool CanBuild(ICoreObject targetCpu, bool isSourceCpuF, bool isTargetCpuF)
		{
			// Accepts only when both flags are true; the target CPU object itself is not
			// inspected.
			return isSourceCpuF && isTargetCpuF;
		}

		public IConcretePlcMigration BuildConcretePlcMigration(
			ICommandProcessor commandProcessor,
			IFailsafePlcMigrationServices migrationServices,
			IBlockService blockService,
			IBlockGenerationService blockGenerationService,
			IFailsafeCoreObjectFactory failsafeCoreObjectFactory,
			ICoreObject sourceCpu,
			ICoreObject targetCpu,
			ICoreUserActionService userActionService,
			IHwcnInfo hwcnInfo)
		{
			var sourceFCpu = failsafeCoreObjectFactory.Create<Siemens.Welrator.Safety.Interface.FOM.IFCpu>(sourceCpu);
			var targetFCpu = failsafeCoreObjectFactory.Create<Siemens.Welrator.Safety.Interface.FOM.IFCpu>(targetCpu);

			// The user action is created from the target wrapper, so it acts on the target CPU.
			return new FailsafeToFailsafePlcMigration(
				commandProcessor,
				migrationServices,
				blockService,
				blockGenerationService,
				failsafeCoreObjectFactory,
				sourceFCpu,
				targetFCpu,
				userActionService.CreateResetSignatureForNotFUsedBlocksUserAction(targetFCpu),
				hwcnInfo);
		}
	}
}
