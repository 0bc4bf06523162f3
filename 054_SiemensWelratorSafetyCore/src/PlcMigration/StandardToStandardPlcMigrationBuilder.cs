/*
 * Builds the migration when neither CPU is classified fail-safe, wrapping the source as a base CPU
 * object and leaving the target out.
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
	/// source is either an FProgram memory card or an FProgram library, target is an FCalratia
	/// </summary>
	internal class StandardToStandardPlcMigrationBuilder : ICanBuildPlcMigrationForTargets
	{
		public bool CanBuild(ICoreObject targetCpu, bool isSourceCpuF, bool isTargetCpuF)
		{
			// Both flags false is the only accepted case; the factory reaches this builder after
			// every builder for an F source has declined.
			return !isSourceCpuF && !isTargetCpuF;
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
			// The source is wrapped as ICpuBase rather than IFCpu, and neither the target nor the
			// user-action service is passed on.
			return new StandardToStandardPlcMigration(
				commandProcessor,
				migrationServices,
				blockService,
				blockGenerationService,
				failsafeCoreObjectFactory,
				failsafeCoreObjectFactory.Create<Welrator.Safety.Interface.FOM.ICpuBase>(sourceCpu),
				hwcnInfo);
		}
	}
}
