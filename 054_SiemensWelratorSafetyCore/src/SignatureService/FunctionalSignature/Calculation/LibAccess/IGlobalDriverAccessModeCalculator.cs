/*
 * For a global DB member access, decides whether the access is relevant and derives a uint CRC
 * seed supported value.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess
{
    internal interface IGlobalDriverAccessModeCalculator
    {
        uint GetCrcSeedSupportedValue(IGlobalDbMemberIdentDataAccess identDataAccess);

        bool IsRelevantAccess(IGlobalDbMemberIdentDataAccess identDataAccess);
    }
}
