using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    /// <summary>
    /// Detects functional element types based on SCS FNodes.
    /// </summary>
    internal class FNodeBasedFunctionalElementDetection : BaseFunctionalElementDetection
    {
        /// <summary>
        /// Detects the hardware access <see cref="FunctionalElementType"/>.
        /// </summary>
        /// <param name="sourceElement">Instance of <see cref="ISourceElement"/>.</param>
        /// <returns>The evaluation result.</returns>
        protected override FunctionalElementType DetectConcreteInputContact(ISourceElement sourceElement)
        {
            // An element without an ident has no data access to classify, so it counts as neutral.
            if (sourceElement.HasIdent)
            {
                // The order matters: a local access is classified as local input before the global
                // DB check is made, and only what remains counts as a reference input.
                if (IsLocalAccess(sourceElement.IdentDataAccess))
                {
                    return FunctionalElementType.InputLocal;
                }

                if (IsGlobalDBAccess(sourceElement.IdentDataAccess))
                {
                    return FunctionalElementType.DBReadAccess;
                }

                return FunctionalElementType.InputRef;
            }

            return FunctionalElementType.Neutral;
        }

        /// <summary>
        /// Detects the DB (memory) <see cref="FunctionalElementType"/> state.
        /// </summary>
        /// <param name="sourceElement">Instance of <see cref="ISourceElement"/>.</param>
        /// <returns>The evaluation result.</returns>
        protected override FunctionalElementType DetectConcreteOutputContact(ISourceElement sourceElement)
        {
            // Unlike the input case, an output is classified only when it is a data access or a DB
            // block access; any other identified target is neutral.
            if (sourceElement.HasIdent && (sourceElement.IdentDataAccess.IsDataAccess || sourceElement.IdentDataAccess.IsDBBlockAccess))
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

            return FunctionalElementType.Neutral;
        }
    }
}
