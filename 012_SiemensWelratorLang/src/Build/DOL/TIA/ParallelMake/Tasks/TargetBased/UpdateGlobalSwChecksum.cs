/*
 * Refreshes the GlobalSWChecksum fingerprint after an error-free make with Plc scope. Execute
 * returns early on compile errors or any other scope. It then updates the fingerprint when a full
 * rebuild is requested, or when the stored fingerprint is missing, disabled or invalid. The task
 * always succeeds and never aborts.
 */
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.MakeScope;
using Siemens.Welrator.PlcLanguages.Fingerprints;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.TargetBased
{
    internal class UpdateGlobalSwChecksum : IGlobalNonModifyingMakeTask
    {
        private readonly IFingerprintContainer m_FingerprintContainer;
        private readonly IUpdateFingerprints m_UpdateFingerprintsBL;

        public TaskPriority Priority { get; }

        public MakeTaskResult Init(IMakeContext context)
        {
            return new MakeTaskResult { AbortMake = false, Success = true };
        }

        public UpdateGlobalSwChecksum(TaskPriority priority, IFingerprintContainer fingerprintContainer, IUpdateFingerprints updateFingerprintsBL)
        {
            Priority = priority;
            // Both dependencies may be null, since they are used only through ?. below. A null
            // container makes the fingerprint count as invalid, and a null updater leaves the
            // checksum unchanged.
            m_FingerprintContainer = fingerprintContainer;
            m_UpdateFingerprintsBL = updateFingerprintsBL;
        }

        public MakeTaskResult Execute(IReadOnlyBlockContainer blockContainer, IMakeContext context)
        {
            if (context.CompileHasErrors)
            {
                // In case of ERROR/TERMINATE in BE or ST, Source->Link doesn't always work well, therefore 
                // checks which use checklink cannot be performed

                return new MakeTaskResult { AbortMake = false, Success = true };
            }

            if (context.Selection.Scope == ParallelMakeScope.Plc)
            {
                var globalSwChecksumId = new FingerprintId("GlobalSWChecksum");
                // RebuildAll forces the update even when the fingerprint is valid; otherwise a
                // valid fingerprint is kept as it is.
                if (context.BuildParameter.RebuildAll || !IsFingerprintValid(globalSwChecksumId))
                {
                    UpdateFingerprint(globalSwChecksumId);
                }
            }

            return new MakeTaskResult { Success = true, AbortMake = false };
        }

        private bool IsFingerprintValid(FingerprintId globalSwChecksumId)
        {
            var fingerprint = m_FingerprintContainer?.TryGetFingerprint(globalSwChecksumId);
            // All three conditions must hold, so a fingerprint that is present but disabled still
            // triggers an update.
            return fingerprint != null && fingerprint.IsEnabled && fingerprint.IsValid;
        }

        private void UpdateFingerprint(FingerprintId globalSwChecksumId)
        {
            m_UpdateFingerprintsBL?.Update(globalSwChecksumId);
        }
    }
}
