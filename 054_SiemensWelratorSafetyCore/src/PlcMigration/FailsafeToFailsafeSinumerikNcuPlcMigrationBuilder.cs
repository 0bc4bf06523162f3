/*
 * Handles a fail-safe source whose target is not classified fail-safe but is recognized as an NCU
 * by the injected capability-activation client. Building first switches on the F capability of the
 * target NCU through that client. It then wraps both CPUs as fail-safe objects and returns the
 * same migration used for two fail-safe CPUs.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PlcMigration;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Interface.Common.SafetyClient;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.UserAction;

namespace Siemens.Welrator.Safety.Core.PlcMigration
{
	/// <summary>
	/// source is FPU(f-sl) and target is a sinumerik ncu
	/// </summary>
	internal class FailsafeToFailsafeSinumerikNcuPlcMigrationBuilder : ICanBuildPlcMigrationForTargets
	{
		/// <summary>
		/// Supplied by the factory only when exactly one client is loaded; used both to recognize
		/// the NCU and to activate it.
		/// </summary>
		private readonly ISinumerikFCapabilityActivation m_SinumerikFCapabilityActivation;

		public FailsafeToFailsafeSinumerikNcuPlcMigrationBuilder(ISinumerikFCapabilityActivation sinumerikFCapabilityActivation)
		{
			m_SinumerikFCapabilityActivation = sinumerikFCapabilityActivation;
		}

		public bool CanBuild(ICoreObject targetCpu, bool isSourceCpuF, bool isTargetCpuF)
		{
			// Because of short-circuiting, the NCU check runs only for an F source with a non-F
			// target; a target already classified F is rejected before the client is asked.
			return isSourceCpuF && !isTargetCpuF && m_SinumerikFCapabilityActivation.IsCpuASinumerikNcu(targetCpu);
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
            // Activation happens before anything is wrapped or built; if it returns false, an
            // InvalidOperationException is thrown and no migration is created.
            if (!m_SinumerikFCapabilityActivation.EnableFCapabilityOnNcu(targetCpu))
            {
                throw new InvalidOperationException("The F-Activation on the target NCU can not be Activated");
            }

			var sourceFCpu = failsafeCoreObjectFactory.Create<Welrator.Safety.Interface.FOM.IFCpu>(sourceCpu);
			// The target is wrapped as IFCpu even though the classifier reported it as not
			// fail-safe, following the activation above.
			var targetFCpu = failsafeCoreObjectFactory.Create<Welrator.Safety.Interface.FOM.IFCpu>(targetCpu);

			// The reset-signature user action is created for the target CPU, the same way the
			// all-fail-safe builder does it.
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
