/*
 * Lifecycle variant that always synchronizes module infos with the hardware configuration and adds
 * no extra per-module model. It allows an update only when the safety system version check passes.
 * An update is needed when a non-default periphery update type was given, when the cached
 * consistency result is false, or when any module lacks a user-relevant schema or instance.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.PlcLanguages.UI.Common;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Common;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Common.FEngineDlc
{
    internal class ModuleModelLifecycleClassic : ModuleModelLifecycleBase
    {
        private readonly IConsistencyCheckService m_ConsistencyCheckService;
        private readonly PeripheryUpdateType m_PeripheryUpdateType;

        public ModuleModelLifecycleClassic(IFailsafeObjectFactory failsafeObjectFactory, IFCpu fCpu,
            IHwcnInfo hwcnInfo, IConsistencyCheckService consistencyCheckService,
            ILibraryKnowHowPlus knowledgebase, PeripheryUpdateType peripheryUpdateType)
            : base(failsafeObjectFactory, fCpu, hwcnInfo, knowledgebase)
        {
            m_ConsistencyCheckService =
                consistencyCheckService;
            m_PeripheryUpdateType = peripheryUpdateType;
        }

        protected override bool NeedsToSynchronizeFhwcnModel => true;

        protected override void CreateAdditionalModuleModel(ICoreObject periphery,
            ICoreObject moduleInfoCore)
        {
            // nothing to do in classic case
        }


        protected override bool CanBeUpdatedInternal(IFCpu fCpu,
            ICpuHardwareFeedback cpuHardwareFeedback)
        {
            if (!CheckIncompatibleSafetySystemVersion(fCpu, cpuHardwareFeedback))
            {
                return false;
            }

            return true;
        }


        protected override bool NeedsUpdateInternal(IFCpu fCpu)
        {
            // The operators short-circuit from left to right. A non-default update type skips the
            // consistency query, and the module scan runs only when both earlier tests find no
            // reason to update.
            return (m_PeripheryUpdateType != default(PeripheryUpdateType) ||
                    !m_ConsistencyCheckService.GetIsConsistentCached(fCpu)) ||
                   HasModulesWhichHaveNoUserRelevantInstance(fCpu);
        }

        /// <summary>
        /// Stops at the first module whose driver-concept module lacks either flag; a CPU with no
        /// modules gives false.
        /// </summary>
        private bool HasModulesWhichHaveNoUserRelevantInstance(IFCpu fCpu)
        {
            foreach (var fModule in fCpu.FModules)
            {
                var driverConceptModule = fModule.GetDriverConceptModule<IDriverConceptModule>();
                if (!driverConceptModule.HasUserRelevantSchema ||
                    !driverConceptModule.HasUserRelevantInstance)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
