/*
 * Computes a UDT interface signature with a caller-supplied CRC calculator and the block's value
 * data. Overloads start from a UDT or from a compile interface member.
 * CalculateUdtInterfaceSignatureWithValue is a separate UDT-based entry point.
 */
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    interface IUdtInterfaceSignatureCalculator
    {
        IFSignatureValue CalculateUdtInterfaceSignature(IFSignatureCrc crcCalculator, IUdt udt, IValueDatas blockValues);

        IFSignatureValue CalculateUdtInterfaceSignature(IFSignatureCrc crcCalculator, ICompileInterfaceMember udtMember, IValueDatas blockValues);

        IFSignatureValue CalculateUdtInterfaceSignatureWithValue(IFSignatureCrc crcCalculator, IUdt udt, IValueDatas blockValues);
    }
}
