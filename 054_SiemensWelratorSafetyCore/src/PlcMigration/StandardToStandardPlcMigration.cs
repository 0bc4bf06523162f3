/*
 * Migrates between two non-fail-safe CPUs. Only the source, wrapped as a base CPU object, reaches
 * the base class, and since no hook is overridden, every step comes from there.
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
	/// source is either an FProgram memory card or an FProgram library, target is an FCalratia
	/// </summary>
	internal class StandardToStandardPlcMigration : ConcretePlcMigrationBase<ICpuBase>
	{
		/// <summary>
		/// The target CPU is not taken, so nothing here acts on it directly.
		/// </summary>
		public StandardToStandardPlcMigration(
			ICommandProcessor commandProcessor,
			IFailsafePlcMigrationServices migrationServices,
			IBlockService blockService,
			IBlockGenerationService blockGenerationService,
			IFailsafeCoreObjectFactory failsafeCoreObjectFactory,
			ICpuBase sourcePlc,
			IHwcnInfo hwcnInfo) : base(commandProcessor, migrationServices, blockService, blockGenerationService, failsafeCoreObjectFactory, sourcePlc, hwcnInfo)
		{
		}
	}
}
