/*
 * Contract for global DB member accesses: decides whether an access is relevant and gives its CRC
 * seed value as uint.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.LibAccess
{
    internal interface IGlobalDriverAccessModeCalculator
    {
        uint GetCrcSeedSupportedValue(IGlobalDbMemberIdentDataAccess identDataAccess);
        bool IsRelevantAccess(IGlobalDbMemberIdentDataAccess identDataAccess);
    }
}
