/*
 * Declares the signature checks and updates used while regenerating an upload for an F-CPU. It
 * covers hardware signatures updated through a CPU signing object, software signatures compared
 * and set from make trees and an overall functional signature, the online FCC compared with a
 * calculated value, and regenerated block interface signatures. Each call reports its outcome as a
 * bool, and both upload regenerator interfaces receive this support as a parameter.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Plain;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Core.OfflineDataBasedUploadRegenerationService
{
    interface IUploadSignatureSupport
    {
        bool TryUpdateHardwareSignatures(IFCpu cpu, IFCpuSigning signing);

        bool HasSoftwareSignatureResetOnDiscrepancy(IFCpu cpu, IFailsafeProgramInfo programInfo, IFCpuSigning cpuSigning);

        bool TryCompareAndSetSoftwareSignatures(
            IFCpu cpu,
            IFailsafeProgramInfo programInfo,
            IFailsafeSignatureService signatureService,
            ITreeEnumeration failsafeMakeTrees,
            uint overallFunctionalSignature);

        bool OnlineFccCorrespondsToCalculatedValue(uint onlineFcc, IFCpu cpu, IFailsafeSignatureService signatureService);

        bool TryRegenerateInterfaceSignatures(IDictionary<IFBlock, uint> allFBlocksWithInterfaceSignature, IFProgram failsafeProgram, IFailsafeSignatureService signatureService);
    }
}
