/*
 * Contract computing a UDT's interface signature with a caller-supplied CRC calculator and the
 * enclosing block's value data.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    internal interface IUdtInterfaceSignatureCalculator
    {
        IFSignatureValue CalculateUdtInterfaceSignature(IFSignatureCrc crcCalculator, IUdt udt, ValueDatas blockValues);
    }
}
