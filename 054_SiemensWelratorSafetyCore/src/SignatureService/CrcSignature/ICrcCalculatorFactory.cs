/*
 * Declares creation of a CRC signature calculator bound to one F-block.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.CrcSignature
{
    internal interface ICrcCalculatorFactory
    {
        ISignatureCalculator CreateCrcCalculator(IFBlock block);
    }
}
