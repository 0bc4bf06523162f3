/*
 * Contract deciding whether access to a given F data block counts as system concept access.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal interface IFunctionalSignatureSystemConcept
    {
        bool IsAccessToSystemConcept(IFDataBlock dataBlock);
    }
}
