using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PlcMigration;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.UserAction;

namespace Siemens.Welrator.Safety.Core.PlcMigration
{
    /// <summary>
    /// Checks whether a failsafe migration can be built for the target. The result depends on
    /// whether the source and the target CPU are failsafe, as set out in the table below.
    /// </summary>
    internal interface ICanBuildPlcMigrationForTargets
    {
        /// <summary>
        /// Depending on their type (failsafe, standard, host),
        /// source and target devices have a certain relationship to each other.
        /// Headline:
        /// 
        /// TargetCpu = F-CPU,
        /// StandardCPU -> FCPU (TargetCpu F) - copy standard block in F-block
        /// FailsafeCPU -> StandardCPU (TargetCpu not F) - copy F-block in standard block
        /// FailsafeCPU -> FailsafeCPU (TargetCpu F)
        /// 
        /// TargetCpu = F-Host,
        /// StandardCPU -> FCPU (TargetCpu not F) - copy standard block in F-block
        /// FailsafeCPU -> StandardCPU (TargetCpu not F) - copy F-block in F-Host (not possible ([F-Host-told-this-always])
        /// FailsafeCPU -> FailsafeCPU (TargetCpu F)
        /// </summary>
        bool CanBuild(ICoreObject targetCpu, bool isSourceCpuF, bool isTargetCpuF);

        /// <summary>
        /// Build an concrete failsafe plc migration
        /// </summary>
        IConcretePlcMigration BuildConcretePlcMigration(
            ICommandProcessor commandProcessor,
            IFailsafePlcMigrationServices migrationServices,
            IBlockService blockService,
			IBlockGenerationService blockGenerationService,
			IFailsafeCoreObjectFactory failsafeCoreObjectFactory,
            ICoreObject sourceCpu,
            ICoreObject targetCpu,
            ICoreUserActionService userActionService,
			IHwcnInfo hwcnInfo);
    }
}
