/*
 * Finishes regenerating the globally dependent data of the F-CPU by handing the work to the
 * offline-data-based upload regeneration service. The CPU is taken from the regeneration data at
 * construction. Regenerate returns the service's own result unchanged, so a false from
 * FinalizeGlobalDependantFor passes straight through to the caller.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.OfflineDataBasedUploadRegenerationService;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class GlobalDependantDataPostRegenerator : IDataRegenerator
    {
        private readonly IFCpu m_FCpu;
        private readonly IOfflineDataBasedUploadRegenerationService
            m_OfflineDataBasedUploadRegenerationService;

        public GlobalDependantDataPostRegenerator(
            IOnlineRegenerationData onlineRegenerationData,
            IOfflineDataBasedUploadRegenerationService
                offlineDataBasedUploadRegenerationService)
        {
            this.m_FCpu = onlineRegenerationData.FCpu;
            this.m_OfflineDataBasedUploadRegenerationService =
                offlineDataBasedUploadRegenerationService;
        }

        #region IDataRegenerator implementation

        public bool Regenerate()
        {
            return this.m_OfflineDataBasedUploadRegenerationService
                .FinalizeGlobalDependantFor(this.m_FCpu);
        }

        #endregion
    }
}
