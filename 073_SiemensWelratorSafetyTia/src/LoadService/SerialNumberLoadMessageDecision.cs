/*
 * Decides once per load preview which serial number messages appear, by comparing the serial
 * numbers stored in the offline F-CPU's program settings with those read from the online service.
 * It picks the two-number H-system generator or the single-number generator from the CPU type and
 * keeps it in LoadMessageGeneratorBase. It then hands that generator either the matching or the
 * mismatching case, and the generator builds the line under SerialNumberHeadlineId.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.OnlineService;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    /// <summary>
    /// This class checks serial numbers and describes the decision of the mismatch.
    /// </summary>
    internal class SerialNumberLoadMessageDecision : ISerialNumberLoadMessageDecision
    {
        /// <summary>
        /// Null until a call gets past both early returns, then replaced by a new generator on each
        /// such call.
        /// </summary>
        internal SerialNumberLoadMessageGeneratorBase LoadMessageGeneratorBase { get; private set; }
        private readonly ICommandProcessor m_CommandProcessor;
        private readonly Func<ICoreObject, IFLoadServiceNotifications> m_DownloadFLoadServiceNotifications;

        public SerialNumberLoadMessageDecision(ICommandProcessor commandProcessor,
            Func<ICoreObject, IFLoadServiceNotifications> downloadFLoadServiceNotifications)
        {
            m_CommandProcessor = commandProcessor;
            m_DownloadFLoadServiceNotifications = downloadFLoadServiceNotifications;
        }

        /// <summary>
        /// This method creates the LoadPreview messages and depending on the serial number this will fill all needed parameters.
        /// After that it will call the Message Creation.
        /// </summary>
        public void GetOrCreateSerialNumberLoadPreviewMessages(IFailsafeOnlineService failsafeOnlineService,
            ILoadServiceData loadServiceData)
        {
            // Card reader downloads get no serial number check and no messages.
            if (loadServiceData.DownloadType.IsCardReader)
                return;

            // The generators add their line under this id, so its presence means the check already
            // ran for this load preview, and both the comparison and a new generator are skipped.
            if (loadServiceData.LoadMessageHeadline[SerialNumberLoadMessageGeneratorBase.SerialNumberHeadlineId] != null)
                return;

            IFCpu fCpu = loadServiceData.LoadServiceOfflineTargetData.FCpu;
            bool isHSystem = fCpu.TypeInformation.Is1500HSystem;

            LoadMessageGeneratorBase = GetSerialNumberLoadMessageGenerator(isHSystem);

            var saeSerialNumbers = fCpu.FProgramSettings.SerialNumbers;
            var onlineSerialNumbers = failsafeOnlineService.GetSerialNumbers();
            // Only the mismatch branch leads the generators to call InitBaseMembers, so their
            // stored numbers and load data are filled only in that case.
            if (SerialNumberUtilities.Compare(saeSerialNumbers, onlineSerialNumbers))
            {
                LoadMessageGeneratorBase.GenerateLoadPreviewMessageForMatchingSerialNumbers(
                    onlineSerialNumbers, loadServiceData);
                return;
            }

            LoadMessageGeneratorBase.GenerateLoadPreviewMessageForDifferentSerialNumbers(onlineSerialNumbers, saeSerialNumbers, loadServiceData);
        }

        /// <summary>
        /// H-system CPUs get the generator that reads two serial numbers, and every other CPU gets
        /// the one that reads the first number only.
        /// </summary>
        private SerialNumberLoadMessageGeneratorBase GetSerialNumberLoadMessageGenerator(bool isHSystem)
        {
            SerialNumberLoadMessageGeneratorBase result;
            if (isHSystem)
                result = new SerialNumberLoadMessageGeneratorHFPlc(m_CommandProcessor, m_DownloadFLoadServiceNotifications);
            else
                result = new SerialNumberLoadMessageGeneratorPlusPlc(m_CommandProcessor, m_DownloadFLoadServiceNotifications);
            return result;
        }
    }
}
