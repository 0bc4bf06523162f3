/*
 * Declares a factory that creates one ISignatureCalculator for the interface checksum of a given F
 * block.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.InterfaceSignature
{
    internal interface IInterfaceChecksumCalculatorFactory
    {
        ISignatureCalculator CreateBlockInterfaceChecksumCalculator(IFBlock block);
    }
}
