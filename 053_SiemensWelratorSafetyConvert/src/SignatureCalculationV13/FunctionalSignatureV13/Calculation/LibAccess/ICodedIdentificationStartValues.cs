/*
 * Contract giving per diverse F-module start values and CRC seed values as uint, plus a fixed
 * offset for the in/out send part.
 */
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.LibAccess
{
    internal interface ICodedIdentificationStartValues
    {
        uint CalculateStartValue(IDiverseFModule module);
        uint OffsetForInOutSendPart { get; }
        uint GetCrcSeedSupportedValue(IDiverseFModule module);
    }
}
