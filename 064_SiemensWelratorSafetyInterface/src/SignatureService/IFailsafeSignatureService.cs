/*
 * Block and interface signatures work on an IFBlock, overall and FCC compensation on ICpuBase, FCC
 * values on an IProgrammableDevice, and both resets on an IFCpu.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.SignatureService
{
  /// <summary>
  /// Provides the calculation of the signatures and collective checksums of the safety program.
  /// </summary>
  public interface IFailsafeSignatureService
  {
    void CalculateInterfaceSignature(IFBlock block);
    void CalculateBlockSignature(IFBlock block);
    /// <summary>
    /// This and CalculateFunctionalSignatures and both CalculateFccActual overloads default
    /// useCachingIfPossible to true; callers opt out by passing false.
    /// </summary>
    uint CalculateOverallSignature(ICpuBase cpu, bool useCachingIfPossible = true);
    IFunctionalSignatures CalculateFunctionalSignatures(IFCpu fCpu, bool useCachingIfPossible = true);
    uint CalculateFccActual(IProgrammableDevice device, bool useCachingIfPossible = true);
    uint CalculateFccActual(IProgrammableDevice device, IFailsafeConnection connection, bool useCachingIfPossible = true);
    /// <summary>
    /// The hardware config takes the online software part, while CalculateFccConfigSoftware takes
    /// the expected online hardware signature.
    /// </summary>
    uint CalculateFccConfigHardware(IProgrammableDevice device, uint onlineSwPartOfFccConfig);
    uint CalculateFccConfigSoftware(IProgrammableDevice device, uint onlineSafetyHardwareSignatureExpected);
    uint CalculateFccSwPart(IProgrammableDevice device);
    void CalculateFccCompensation(ICpuBase cpu);
    uint CalculateFccValue(ICpuBase cpu);
    void ResetOverallSignature(IFCpu fCpu);
    void ResetCachedSignature(IFCpu cpu);
  }
}
