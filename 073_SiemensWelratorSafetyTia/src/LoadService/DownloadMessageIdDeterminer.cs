/*
 * Picks the message id string for a safety download from three inputs, checked in a fixed order. A
 * complete download wins first. A non-plus PLC then gets one of two classic ids, chosen by whether
 * the download is consistent. A plus PLC gets one of three plus ids, chosen by the target's
 * fast-commissioning settings and the current safety mode. The injected utilities wrapper,
 * failsafe object factory and safety mode service are used only to answer these checks.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class DownloadMessageIdDeterminer
    {
        private const string NormalMessageId = "NormalDownload";
        private const string SelectiveMessageId = "SelectiveDownload";

        private const string NormalPlusMessageId = "NormalDownloadPlus";
        private const string NormalPlusFastCommissioningMessageId = "NormalDownloadPlusFastCommissioning";
        private const string NormalPlusConsistentCommissioningModeId = "NormalDownloadPlusConsistentCommissioning";
        private const string AllSafetyBlockMessageId = "AllSafetyBlocks";

        private readonly IIecplUtilitiesWrapper m_IecplUtilitiesWrapper;
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
        private readonly ISafetyModeService m_SafetyModeService;

        public DownloadMessageIdDeterminer(IIecplUtilitiesWrapper iecplUtilitiesWrapper, IFailsafeObjectFactory failsafeObjectFactory, ISafetyModeService safetyModeService)
        {
            this.m_IecplUtilitiesWrapper = iecplUtilitiesWrapper ?? throw new ArgumentNullException(nameof(iecplUtilitiesWrapper));
            this.m_FailsafeObjectFactory = failsafeObjectFactory ?? throw new ArgumentNullException(nameof(failsafeObjectFactory));
            this.m_SafetyModeService = safetyModeService ?? throw new ArgumentNullException(nameof(safetyModeService));
        }

        public string GetMessageId(ICoreObject offlineTarget, bool downloadAll, bool isConsistentDownload)
        {
            // This check comes first, so it overrides the PLC kind and the consistency flag; for
            // example, downloadAll true on a plus PLC still returns AllSafetyBlocks.
            if (downloadAll)
            {
                return DownloadMessageIdDeterminer.AllSafetyBlockMessageId;
            }

            if (!this.m_IecplUtilitiesWrapper.IsPlusPLC(offlineTarget))
            {
                return DownloadMessageIdDeterminer.GetClassicMessageId(isConsistentDownload);
            }

            return this.GetPlusMessageId(offlineTarget);
        }

        /// <summary>
        /// Only classic PLCs use isConsistentDownload; the plus path never reads it.
        /// </summary>
        private static string GetClassicMessageId(bool isConsistentDownload)
        {
            if (!isConsistentDownload)
            {
                return DownloadMessageIdDeterminer.SelectiveMessageId;
            }

            return DownloadMessageIdDeterminer.NormalMessageId;
        }

        private string GetPlusMessageId(ICoreObject offlineTarget)
        {
            // If the target does not yield an F-CPU, the outer if is skipped and the method falls
            // through to NormalDownloadPlus.
            if (this.m_FailsafeObjectFactory.TryCreate(offlineTarget, out IFCpu fCpu))
            {
                // Because && short-circuits, the synchronous safety mode query runs only when fast
                // commissioning is enabled; if the mode is not Active, the result is
                // NormalDownloadPlus even with fast commissioning on.
                if (fCpu.FProgramSettings.FastCommissioningEnabled && this.m_SafetyModeService.GetSafetyModeStateSync().Equals(SafetyModeState.Active))
                {
                    if (fCpu.FProgramSettings.FastCommissioningCompileKind.Equals(FastCommissioningCompileKind.FastCommissioningMode))
                    {
                        return DownloadMessageIdDeterminer.NormalPlusFastCommissioningMessageId;
                    }

                    // Any compile kind other than FastCommissioningMode leads here and gets the
                    // consistent-commissioning id.
                    return DownloadMessageIdDeterminer.NormalPlusConsistentCommissioningModeId;
                }
            }
            return DownloadMessageIdDeterminer.NormalPlusMessageId;
        }
    }
}
