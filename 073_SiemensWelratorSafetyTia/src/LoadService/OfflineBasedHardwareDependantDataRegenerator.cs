/*
 * Regenerates the hardware-dependent data of the F-CPU from offline data plus values read online,
 * by handing the work to the offline-data-based upload regeneration service. The constructor
 * gathers every input: each block's interface signature, the CPU, the online program info, the
 * storage transfer storage and two values queried from the online service. Regenerate passes them
 * on and returns the service's result.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.OfflineDataBasedUploadRegenerationService;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class OfflineBasedHardwareDependantDataRegenerator : IDataRegenerator
    {
        private readonly IDictionary<IFBlock, uint> m_AllFBlocksWithInterfaceSignature;
        private readonly IFCpu m_FCpu;
        private readonly IOfflineDataBasedUploadRegenerationService
            m_OfflineDataBasedUploadRegenerationService;
        private readonly IStorageTransferStorage m_StorageTransferStorage;
        private readonly uint m_OnlineOverallSignature;
        private readonly IFailsafeProgramInfo m_OnlineFailsafeProgramInfo;
        private readonly uint m_OnlineFccConfig;

        public OfflineBasedHardwareDependantDataRegenerator(
            IOnlineRegenerationData onlineRegenerationData,
            IOfflineDataBasedUploadRegenerationService
                offlineDataBasedUploadRegenerationService,
            IStorageTransferStorage storageTransferStorage)
        {
            // ToDictionary keys by F-block and throws ArgumentException if the same block appears
            // twice in the online block data.
            this.m_AllFBlocksWithInterfaceSignature =
                onlineRegenerationData.OnlineRegenerationBlockData.ToDictionary(
                    t => t.FBlock, t => t.InterfaceSignature);
            this.m_FCpu = onlineRegenerationData.FCpu;
            this.m_OfflineDataBasedUploadRegenerationService =
                offlineDataBasedUploadRegenerationService;
            this.m_StorageTransferStorage = storageTransferStorage;
            this.m_OnlineFailsafeProgramInfo = onlineRegenerationData.OnlineFProgramInfo;
            // The overall signature and Fcc configuration are queried once, with false as the
            // argument, when the regenerator is built. Regenerate uses those values even if the
            // online state changes in between.
            this.m_OnlineOverallSignature = onlineRegenerationData.FailsafeOnlineService
                .GetOverallSignature(false);
            this.m_OnlineFccConfig = onlineRegenerationData.FailsafeOnlineService
                .GetFccConfig(false);
        }

        #region IDataRegenerator implementation

        public bool Regenerate()
        {
            return this.m_OfflineDataBasedUploadRegenerationService
                .RegenerateHardwareDependantDataFor(
                    this.m_AllFBlocksWithInterfaceSignature, this.m_FCpu,
                    this.m_OnlineOverallSignature, this.m_OnlineFailsafeProgramInfo,
                    this.m_OnlineFccConfig, this.m_StorageTransferStorage);
        }

        #endregion
    }
}
