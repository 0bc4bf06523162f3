/*
 * Refreshes the F-module I/O addresses of a failsafe CPU after a hardware or software compile.
 * When that refresh fails, it fills the shared CPU hardware feedback with messages about modules
 * that the CPU's safety system version cannot support. The update mode is fixed at construction
 * and checked again in HandleUpdate, so an instance built for another mode throws there. The
 * feedback is cleared at the start of each update, so it only holds the results of the latest run.
 */
using System;
using System.Linq;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Common.FEngineDlc;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;

namespace Siemens.Welrator.Safety.Core
{
    internal class HwcnUpdateLogicOnCompile : IHwcnUpdateLogic
    {
        #region Private Member Fields

        private readonly IFEnginePeripheryBl m_FEnginePeripheryBl;
        private readonly ICpuHardwareFeedback m_CpuHardwareFeedback;
        private readonly HwcnUpdateMode m_ActualMode;

        #endregion

        #region Construction

        public HwcnUpdateLogicOnCompile(HwcnUpdateMode hwcnUpdateMode, ICpuHardwareFeedback cpuHardwareFeedback, IFEnginePeripheryBl fEnginePeripheryBl)
        {
            if (cpuHardwareFeedback == null)
            {
                throw new ArgumentNullException("cpuHardwareFeedback");
            }

            if (fEnginePeripheryBl == null)
            {
                throw new ArgumentNullException("fEnginePeripheryBl");
            }

            m_ActualMode = hwcnUpdateMode;
            m_CpuHardwareFeedback = cpuHardwareFeedback;
            m_FEnginePeripheryBl = fEnginePeripheryBl;
        }

        #endregion

        #region IHwcnUpdateLogic Members

        /// <summary>
        /// True for both compile kinds; the factory uses this to choose the logic.
        /// </summary>
        public bool CanHandleMode(HwcnUpdateMode mode)
        {
            return (mode == HwcnUpdateMode.HardwareCompile || mode == HwcnUpdateMode.SoftwareCompile);
        }

        public void HandleUpdate(IFCpu fCpu)
        {
            // The factory builds this class for every mode, so the stored mode decides whether an
            // update may run.
            if (!CanHandleMode(m_ActualMode))
            {
                throw new InvalidOperationException("cannot handle mode");
            }

            // Clearing first keeps messages from an earlier update out of this run, since the
            // periphery update receives the same feedback object and the checks below add to it.
            m_CpuHardwareFeedback.Clear();

            if (!m_FEnginePeripheryBl.Update(fCpu, m_CpuHardwareFeedback, PeripheryUpdateType.UpdateIoAddresses))
            {
                CreateHardwareFeedback(fCpu);
            }
        }
        #endregion

        #region Private methods

        private void CreateHardwareFeedback(IFCpu fCpu)
        {
            // Only special CPUs distinguish between 'old' and 'new' (F/Flx)-F-Modules
            // Other CPUs do not allow / create old / deprecated modules
            if (fCpu.TypeInformation.IsClassic)
            {
                return;
            }

            // Every module is checked against the CPU's configured safety system version; one
            // module can yield two entries, one for each failed check.
            string actualSafetySystemVersion = fCpu.FProgramSettings.SafetySystemVersion;

            foreach (var mod in fCpu.FModules)
            {
                var coverModule = mod.GetDriverConceptModule<ICoverModule>();

                if (!coverModule.IsSupportedBySafetySystemVersion(actualSafetySystemVersion))
                {
                    var modCoreObject = mod.ExtractEncapsulatedCoreObject();
                    var cpuCoreObject = fCpu.ExtractEncapsulatedCoreObject();

                    // This entry is keyed by the module's id but navigates to the CPU, using the
                    // CPU's core object and name; the message takes the version and the module's
                    // configuration name as parameters.
                    var fbEntry = m_CpuHardwareFeedback.CreateNavigationEntry(modCoreObject.Id, "FeedbackFCompiler",
                        FeedbackMessageMap.Default.GetFeedbackMessageId(FeedbackMessage.IOLegacyModuleInSafetysystemversion),
                        FailsafeLeaf.FCpu, cpuCoreObject, fCpu.Name);

                    fbEntry.MessageParameterMapping = new[] { actualSafetySystemVersion, mod.HwcnName };

                    m_CpuHardwareFeedback.AddEntry(fbEntry);
                }

                if (!coverModule.IsChannelStructureSupported(actualSafetySystemVersion))
                {
                    var modCoreObject = mod.ExtractEncapsulatedCoreObject();

                    IHardwareFeedbackEntry incompatibleStatusEntry;

                    // For versions in the unsupported dynamic driver list, the legacy-module
                    // message with version and module name is used; for any other version, the
                    // deprecated-type message takes only the module name.
                    if (CoverConstants.UnsupportedDynamicXpDriverSafetySystemVersions.Contains(actualSafetySystemVersion))
                    {
                        incompatibleStatusEntry = m_CpuHardwareFeedback.CreateEntry(modCoreObject.Id, "FeedbackFCompiler",
                         FeedbackMessageMap.Default.GetFeedbackMessageId(FeedbackMessage.IOLegacyModuleInSafetysystemversion));

                        incompatibleStatusEntry.MessageParameterMapping = new[] { actualSafetySystemVersion, mod.HwcnName };
                    }
                    else
                    {
                        incompatibleStatusEntry = m_CpuHardwareFeedback.CreateEntry(modCoreObject.Id, "FeedbackFCompiler",
                       FeedbackMessageMap.Default.GetFeedbackMessageId(FeedbackMessage.FpdaModuleOfDeprecatedTypeIncompatible));

                        incompatibleStatusEntry.MessageParameterMapping = new[] {  mod.HwcnName };
                    }

                    // A created entry is only stored once it is added here.
                    m_CpuHardwareFeedback.AddEntry(incompatibleStatusEntry);
                }
            }
        }
        #endregion
    }
}
