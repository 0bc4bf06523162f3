/*
 * Migrates from a fail-safe source to a non-fail-safe target. It passes only the source, wrapped
 * as a fail-safe CPU, to the base class and overrides neither migration hook, so every step comes
 * from the base class.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface.UserAction;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PlcMigration;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM.SafetyAdministration;

namespace Siemens.Welrator.Safety.Core.PlcMigration
{
	/// <summary>
	/// source is an F-Cpu for the target either an FPU or an FSPLC
	/// </summary>
	internal class FailsafeToStandardPlcMigration : ConcretePlcMigrationBase<IFCpu>
	{
		/// <summary>
		/// No target CPU is accepted here; the base class gets the fail-safe source and the shared
		/// services unchanged.
		/// </summary>
		public FailsafeToStandardPlcMigration(
			ICommandProcessor commandProcessor,
			IFailsafePlcMigrationServices migrationServices,
			IBlockService blockService,
			IBlockGenerationService blockGenerationService,
			IFailsafeCoreObjectFactory failsafeCoreObjectFactory,
			IFCpu fCpu,
			IHwcnInfo hwcnInfo) : base(commandProcessor, migrationServices, blockService, blockGenerationService, failsafeCoreObjectFactory, fCpu, hwcnInfo)
		{
		}
	}
}
