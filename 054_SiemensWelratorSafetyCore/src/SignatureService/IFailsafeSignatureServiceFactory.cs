/*
 * Declares the factory for signature calculators, all returned behind ISignatureCalculator: the
 * overall signature per CPU, block interface checksum and CRC per F-block, one creator for each of
 * the six FCC Algorithm members, and the safety hardware signature per coded tree. It also gives
 * access to the overall signature calculator manager, an overall signature handler and the
 * hardware signature calculator for F-IO status.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Core.SignatureService.OverallSignature;
using Siemens.Welrator.Safety.Core.SignatureService.GenerationHardwareBlockSignature;
namespace Siemens.Welrator.Safety.Core.SignatureService
{
    internal interface IFailsafeSignatureServiceFactory
    {
        ISignatureCalculator CreateOverallSignatureCalculator(ICpuBase cpu);
        ISignatureCalculator CreateBlockInterfaceChecksumCalculator(IFBlock block);
        ISignatureCalculator CreateCrcCalculator(IFBlock block);
        ISignatureCalculator CreateFccActualCalculator(IProgrammableDevice device);
        ISignatureCalculator CreateFccConfigSoftwareCalculator(IProgrammableDevice device);
        ISignatureCalculator CreateFccConfigHardwareCalculator(IProgrammableDevice device);
        ISignatureCalculator CreateFccSwPartCalculator(IProgrammableDevice device);
        /// <summary>
        /// Unlike the four device-based FCC creators above, compensation and value calculators are
        /// created from a CPU.
        /// </summary>
        ISignatureCalculator CreateFccCompensationCalculator(ICpuBase cpu);
        ISignatureCalculator CreateFccValueCalculator(ICpuBase cpu);
        ISignatureCalculator CreateSafetyHardwareSignatureCalculator(ICodedTree codedTree);
        IOverallSignatureCalculatorManager GetOverallSignatureCalculatorManager();
        IOverallSignatureHandler CreateOverallSignatureHandler();
        IGenerationHardwareSignatureForFIOStatusCalculator GenerationHardwareSignatureForFIOStatusCalculator();
    }
}
