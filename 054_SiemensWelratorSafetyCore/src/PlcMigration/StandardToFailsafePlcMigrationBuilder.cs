/*
 * Builds the migration for a non-fail-safe source and a fail-safe target, wrapping the source as a
 * base CPU object and the target as a fail-safe one.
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
	/// source is either an FProgram memory card or an FProgram library, target is either an FPU or an FSPLC
	/// </summary>
	internal class StandardToFailsafePlcMigrationBuilder : ICanBuildPlcMigrationForTargets
	{
		public bool CanBuild(ICoreObject targetCpu, bool isSourceCpuF, bool isTargetCpuF)
		{
			// Accepts only a non-F source with an F target; no NCU check or other check is made on
			// the target.
			return !isSourceCpuF && isTargetCpuF;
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
			// No reset-signature user action is created in this case, unlike the builders for
			// fail-safe-to-fail-safe pairs.
			var targetFCpu = failsafeCoreObjectFactory.Create<Welrator.Safety.Interface.FOM.IFCpu>(targetCpu);

			return new StandardToFailsafePlcMigration(
				commandProcessor,
				migrationServices,
				blockService,
				blockGenerationService,
				failsafeCoreObjectFactory,
				failsafeCoreObjectFactory.Create<Welrator.Safety.Interface.FOM.ICpuBase>(sourceCpu),
				targetFCpu,
				hwcnInfo);
		}
	}
}
