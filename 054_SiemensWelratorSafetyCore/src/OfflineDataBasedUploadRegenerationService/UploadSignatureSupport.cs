/*
 * Default upload signature checks, created by the regeneration service when the safety plug-in is
 * not installed. The class compares the hardware checksums from program info with the CPU's
 * expected values. It recalculates software and interface signatures and accepts them only when
 * they match the uploaded values, then writes the accepted values onto the CPU and its safety
 * program. Mismatches are reported as false results rather than exceptions.
 */
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Core.OfflineDataBasedUploadRegenerationService
{
  internal class UploadSignatureSupport : IUploadSignatureSupport
  {
    public bool HasSoftwareSignatureResetOnDiscrepancy(IFCpu cpu,
                                                       IFailsafeProgramInfo programInfo,
                                                       IFCpuSigning cpuSigning)
    {
      // The sum is a uint, so in the default unchecked context it wraps. For example, functional
      // 10 and system 5 give 15, and the state counts as consistent only when HWCCexpected and
      // HWCCactual both equal 15.
      uint expectedHardwareSignatureSum = cpu.FunctionalHardwareSignatureExpected + cpu.SystemHardwareSignatureExpected;
      if (programInfo.HWCCexpected == programInfo.HWCCactual && programInfo.HWCCactual == expectedHardwareSignatureSum)
        return false;
      // On any discrepancy the CPU's signatures are reset, and true reports that the reset
      // happened.
      cpuSigning.ResetSignatures(cpu.ExtractEncapsulatedCoreObject());
      return true;
    }
    public bool TryCompareAndSetSoftwareSignatures(IFCpu cpu,
                                                   IFailsafeProgramInfo programInfo,
                                                   IFailsafeSignatureService signatureService,
                                                   ITreeEnumeration failsafeMakeTrees,
                                                   uint overallFunctionalSignature)
    {
      uint overallSystemSignature = programInfo.OverallSystemSignature;
      // The service must also implement IPlainFunctionalSignatureService, otherwise this cast
      // throws InvalidCastException.
      IFunctionalSignaturesData<uint> withoutCompensatingIntegration = ((IPlainFunctionalSignatureService) signatureService).CalculateAndProvideAllSignaturesWithoutCompensatingIntegration(cpu, failsafeMakeTrees);
      if (CompareSignatures(withoutCompensatingIntegration, overallFunctionalSignature, overallSystemSignature))
      {
        // Only reached when both overall values match, so the uploaded overall values written here
        // equal the calculated ones.
        SetSignatures(cpu, withoutCompensatingIntegration, overallFunctionalSignature, overallSystemSignature);
        return true;
      }
      return false;
    }
    public bool OnlineFccCorrespondsToCalculatedValue(uint onlineFcc,
                                                      IFCpu cpu,
                                                      IFailsafeSignatureService signatureService)
    {
      return onlineFcc == signatureService.CalculateFccValue(cpu);
    }
    public bool TryRegenerateInterfaceSignatures(IDictionary<IFBlock, uint> allFBlocksWithInterfaceSignature,
                                                 IFProgram failsafeProgram,
                                                 IFailsafeSignatureService signatureService)
    {
      // Only blocks whose interface provides a signature are checked. With no such blocks the
      // method returns true.
      foreach (IFBlock fblock in failsafeProgram.UsedFBlocks.Where(t => t.BlockInterface.ProvidesSignature))
      {
        uint value;
        if (!allFBlocksWithInterfaceSignature.TryGetValue(fblock, out value))
        {
          // A block missing from the uploaded signatures fails the whole check, and blocks already
          // handled keep their updated signatures.
          return false;
        }
        if (fblock.FBlockExtension.IsPlainCodeBlockUserKnowHowProtectedAndLocked)
        {
          // Know-how protected and locked blocks are not recalculated; the uploaded value is taken
          // over as is.
          fblock.BlockInterface.Signature = value;
        }
        else
        {
          signatureService.CalculateInterfaceSignature(fblock);
          if ((int) value != (int) fblock.BlockInterface.Signature)
          {
            // A mismatching recalculated signature is cleared to 0 before the method fails. For
            // example, uploaded 0x1234 against calculated 0x5678 leaves the signature at 0.
            fblock.BlockInterface.Signature = 0;
            return false;
          }
        }
      }
      return true;
    }

    public bool TryUpdateHardwareSignatures(IFCpu cpu, IFCpuSigning signing)
    {
      return signing.UpdateSignatures(cpu.ExtractEncapsulatedCoreObject());
    }
    internal void SetSignatures(IFCpu cpu,
                                IFunctionalSignaturesData<uint> allSignaturesWithoutCompensatingIntegration,
                                uint overallFunctionalSignature,
                                uint overallSystemSignature)
    {
      cpu.FunctionalSoftwareSignatureActual = allSignaturesWithoutCompensatingIntegration.SoftwareFunctionalSignature;
      cpu.CommunicationAddressSignature = allSignaturesWithoutCompensatingIntegration.CommunicationAdressSignature;
      cpu.FunctionalHardwareSignatureActual = allSignaturesWithoutCompensatingIntegration.HardwareFunctionalSignature;
      cpu.SystemHardwareSignatureActual = allSignaturesWithoutCompensatingIntegration.HardwareSystemSignature;
      cpu.FailsafeProgram.OverallSystemSignature = overallSystemSignature;
      cpu.FailsafeProgram.OverallSignature = overallFunctionalSignature;
    }
    private bool CompareSignatures(IFunctionalSignaturesData<uint> allSignaturesWithoutCompensatingIntegration,
                                   uint overallFunctionalSignature,
                                   uint overallSystemSignature)
    {
      // The int casts keep the bit pattern, so these comparisons give the same result as comparing
      // the uint values.
      if ((int) allSignaturesWithoutCompensatingIntegration.OverallFunctionalSignature != (int) overallFunctionalSignature)
        return false;
      if ((int) allSignaturesWithoutCompensatingIntegration.OverallSystemSignature != (int) overallSystemSignature)
        return false;
      return true;
    }
  }
}
