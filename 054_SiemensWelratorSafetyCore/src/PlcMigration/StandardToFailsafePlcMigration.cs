/*
 * Migrates from a non-fail-safe source, wrapped as a base CPU object, to a fail-safe target held
 * here. Before copying it deletes the target's runtime groups and clears its blocks, as the
 * all-fail-safe migration does. After copying it only converts the block access mode on the
 * target.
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
	/// source is either an FProgram memory card or an FProgram library, target is either an FPU or an FSPLC
	/// </summary>
	internal class StandardToFailsafePlcMigration : ConcretePlcMigrationBase<ICpuBase>
	{
		/// <summary>
		/// Kept here because the base class is given only the source.
		/// </summary>
		private readonly IFCpu m_TargetFCpu;

		public StandardToFailsafePlcMigration(
			ICommandProcessor commandProcessor,
			IFailsafePlcMigrationServices migrationServices,
			IBlockService blockService,
			IBlockGenerationService blockGenerationService,
			IFailsafeCoreObjectFactory failsafeCoreObjectFactory,
			ICpuBase sourceCpu,
			IFCpu targetFCpu,
			IHwcnInfo hwcnInfo) : base(commandProcessor, migrationServices, blockService, blockGenerationService, failsafeCoreObjectFactory, sourceCpu, hwcnInfo)
		{
			m_TargetFCpu = targetFCpu;
		}

		protected override void OnInitPlcMigration()
		{
			// Same order as in FailsafeToFailsafePlcMigration: runtime groups are deleted before
			// blocks are cleared.
			DeleteRuntimegroups(m_TargetFCpu);
			ClearBlocksOfCpu(m_TargetFCpu);
		}

		protected override void OnRunAfterCopyBlocksMigration()
		{
			// Unlike the all-fail-safe case, no Idbs, intents, signatures or runtime groups are
			// handled after copying.
			ConvertBlockAccessMode(m_TargetFCpu);
		}
	}
}
