/*
 * Classifies input and output contacts of a source element into functional element types by how
 * its identifier accesses data. The cases are local access, global data block access, or any other
 * reference. Elements without an identifier are classified as Neutral.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using BaseFunctionalElementDetection = global::Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation.BaseFunctionalElementDetection;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.SourceElementCreation
{
    internal class FNodeBasedFunctionalElementDetection : BaseFunctionalElementDetection
    {
        protected override FunctionalElementType DetectConcreteInputContact(ISourceElement sourceElement)
        {
            if (sourceElement.HasIdent)
            {
                // Local access is tested before global DB access, so an access matching both tests
                // is classified as local.
                if (IsLocalAccess(sourceElement.IdentDataAccess))
                {
                    return FunctionalElementType.InputLocal;
                }
                if (IsGlobalDBAccess(sourceElement.IdentDataAccess))
                {
                    return FunctionalElementType.DBReadAccess;
                }
                // For an input, any identifier that is neither local nor global DB access counts
                // as a reference read.
                return FunctionalElementType.InputRef;
            }
            return FunctionalElementType.Neutral;
        }

        protected override FunctionalElementType DetectConcreteOutputContact(ISourceElement sourceElement)
        {
            if (sourceElement.HasIdent)
            {
                // Unlike inputs, outputs are classified only when the access is a data access or a
                // DB block access. An identifier with neither falls through to Neutral.
                if (sourceElement.IdentDataAccess.IsDataAccess || sourceElement.IdentDataAccess.IsDBBlockAccess)
                {
                    if (IsLocalAccess(sourceElement.IdentDataAccess))
                    {
                        return FunctionalElementType.OutputLocal;
                    }
                    if (IsGlobalDBAccess(sourceElement.IdentDataAccess))
                    {
                        return FunctionalElementType.DBState;
                    }
                    return FunctionalElementType.OutputRef;
                }
            }
            return FunctionalElementType.Neutral;
        }
    }
}
