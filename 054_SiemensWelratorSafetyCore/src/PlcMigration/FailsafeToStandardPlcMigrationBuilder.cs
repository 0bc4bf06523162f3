/*
 * Builds the migration for a fail-safe source and a non-fail-safe target, wrapping only the source
 * as a fail-safe CPU object.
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
	/// source is an F-Cpu for the target either an FPU or an FSPLC
	/// </summary>
	internal class FailsafeToStandardPlcMigrationBuilder : ICanBuildPlcMigrationForTargets
	{
		public bool CanBuild(ICoreObject targetCpu, bool isSourceCpuF, bool isTargetCpuF)
		{
			// This also matches NCU targets, so the factory places it after the NCU builder; when
			// no capability client is loaded, NCU targets end up here.
			return isSourceCpuF && !isTargetCpuF;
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
			// The target CPU and the user-action service are not passed on, since this migration
			// takes no target.
			return new FailsafeToStandardPlcMigration(
				commandProcessor,
				migrationServices,
				blockService,
				blockGenerationService,
				failsafeCoreObjectFactory,
				failsafeCoreObjectFactory.Create<Welrator.Safety.Interface.FOM.IFCpu>(sourceCpu),
				hwcnInfo);
		}
	}
}
