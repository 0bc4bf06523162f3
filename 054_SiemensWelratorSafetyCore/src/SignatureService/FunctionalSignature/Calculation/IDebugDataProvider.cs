/*
 * Supplies debug information; several signature data providers in this namespace extend it.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{

    interface IDebugDataProvider
    {

        IDebugInfoData GetDebugInfo();
    }
}
