/*
 * Derives uint start and CRC seed values from a diverse F module, plus an offset value for the
 * in/out send part.
 */
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess
{
    internal interface ICodedIdentificationStartValues
    {
        uint CalculateStartValue(IDiverseFModule module);

        uint OffsetForInOutSendPart { get; }

        uint GetCrcSeedSupportedValue(IDiverseFModule module);
    }
}
