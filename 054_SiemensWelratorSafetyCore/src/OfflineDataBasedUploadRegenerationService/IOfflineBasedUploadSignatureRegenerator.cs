/*
 * Declares how an F-CPU's signatures are rebuilt from offline data after upload: resetting them,
 * updating them and finalizing. The update draws on the online overall functional signature, the
 * online FCC config value, per-block interface signatures, program info, upload signature support
 * and a restoring used-objects collector.
 */
using Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Core.OfflineDataBasedUploadRegenerationService
{
    interface IOfflineBasedUploadSignatureRegenerator
    {
        void ResetSignatures(IFCpu fCpu);
        bool UpdateSignatues(IFCpu fCpu, uint overallFunctionalSignature, uint onlineFccConfig,
            IDictionary<IFBlock, uint> allFBlocksWithInterfaceSignature, IFailsafeProgramInfo programInfo,
            IUploadSignatureSupport signatureSupport, IRestoringUsedObjectsCollector restoringUsedObjectsCollector);

        /// <summary>
        /// If failed, a WarningsDialog informs window user
        /// </summary>
        bool FinalizeFor(IFCpu fCpu);
    }
}
