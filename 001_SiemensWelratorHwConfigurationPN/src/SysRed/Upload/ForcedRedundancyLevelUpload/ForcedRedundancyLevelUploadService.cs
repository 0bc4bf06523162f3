/*
 * Decides during upload whether switched S1 must be forced on a decentral interface. It combines
 * the AR type from uploaded communication data with the interface's current redundancy level, and
 * delegates the write to the setter.
 */
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.Upload.ForcedRedundancyLevelUpload
{
    internal class ForcedRedundancyLevelUploadService : IForcedRedundancyLevelUploadService
    {
        private readonly IArCommunicationDataDto m_ArCommunicationData;
        private readonly IDecentralInterfaceSystemRedundancy m_DecentralInterfaceSystemRedundancy;
        private readonly IForcedRedundancyLevelSetter m_ForcedRedundancyLevelSetter;

        public ForcedRedundancyLevelUploadService(IArCommunicationDataDto arCommunicationData,
                                                  IDecentralInterfaceSystemRedundancy decentralInterfaceSystemRedundancy,
                                                  IForcedRedundancyLevelSetter forcedRedundancyLevelSetter)
        {
            m_ArCommunicationData = arCommunicationData ?? throw new ArgumentNullException(nameof(arCommunicationData));
            m_DecentralInterfaceSystemRedundancy = decentralInterfaceSystemRedundancy ?? throw new ArgumentNullException(nameof(decentralInterfaceSystemRedundancy));
            m_ForcedRedundancyLevelSetter = forcedRedundancyLevelSetter ?? throw new ArgumentNullException(nameof(forcedRedundancyLevelSetter));
        }

        public bool TryUploadForcedRedundancyLevel()
        {
            const int switchedS1ArType = 1;
            // Short-circuits: the result is true without any write unless the AR type is 1 and the
            // interface currently is SwitchedS2. Only then does the setter run, and its success
            // decides the result. For an AR type of -1, the error code ArCommunicationDataDto
            // returns for data shorter than 12 bytes, nothing is written.
            return m_ArCommunicationData.ArType != switchedS1ArType ||
                m_DecentralInterfaceSystemRedundancy.RedundancyLevel() != RedundancyLevel.SwitchedS2 ||
                m_ForcedRedundancyLevelSetter.ForceSwitchedS1Redundancy();
        }
    }
}
