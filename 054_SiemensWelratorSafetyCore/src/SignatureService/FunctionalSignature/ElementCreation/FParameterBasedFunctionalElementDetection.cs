namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    using FunctionalSignature.Entities.Components;
    using Entities;
    using FunctionalSignature.Entities;
    using Siemens.Welrator.Safety.Interface.Common.Idents;
    using ISourceElement = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.ISourceElement;

    /// <summary>
    /// Base functional element detection based on further parameter information
    /// </summary>
    /// <seealso cref="Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.BaseFunctionalElementDetection" />
    internal class FParameterBasedFunctionalElementDetection : BaseFunctionalElementDetection
    {
        /// <summary>
        /// Detects an input contact
        /// </summary>
        /// <param name="sourceElement">source element to check</param>
        /// <returns>detect type</returns>
        protected override FunctionalElementType DetectConcreteInputContact(ISourceElement sourceElement)
        {
            IFParameterInfo parameterInfo = sourceElement as IFParameterInfo;

            if (parameterInfo != null && parameterInfo.HasIdent)
            {
                if (IsLocalAccess(parameterInfo.IdentDataAccess))
                {
                    return FunctionalElementType.InputLocal;
                }
                if (IsGlobalDBAccess(parameterInfo.IdentDataAccess))
                {
                    return FunctionalElementType.DBReadAccess;
                }
            }
            else if (parameterInfo != null && parameterInfo.IsDefaultParameter)
            {
                //Default Parameters are not "Reference". They are metaInformation to an Operation or ParameterTag. 
                //In this Moment we dont have the correct Redundance Structure to Handle the Operation for Consitency
                //Therefore we split the Consistency analyse. InputRef is catched by the Consitency_ContactConsitencyExtendedContext with 
                //the known operation
                return FunctionalElementType.Neutral;
            }

            // don't know: will resolve further
            return FunctionalElementType.InputRef;
        }

        /// <summary>
        /// Detects an input contact
        /// </summary>
        /// <param name="sourceElement">source element to check</param>
        /// <returns>detect type</returns>
        protected override FunctionalElementType DetectConcreteOutputContact(ISourceElement sourceElement)
        {
            IFParameterInfo parameterInfo = sourceElement as IFParameterInfo;

            if (parameterInfo != null && parameterInfo.HasIdent)
            {
                if(parameterInfo.IdentDataAccess.IsDataAccess || parameterInfo.IdentDataAccess.IsDBBlockAccess)
                {
                    if (IsLocalAccess(parameterInfo.IdentDataAccess))
                    {
                        return FunctionalElementType.OutputLocal;
                    }
                    if (IsGlobalDBAccess(parameterInfo.IdentDataAccess))
                    {
                        return FunctionalElementType.DBState;
                    }

                    return FunctionalElementType.OutputRef;
                }
            }

            // can be parameter tag or nested data block: ignore
            return FunctionalElementType.Undefined;
        }

    }
}
