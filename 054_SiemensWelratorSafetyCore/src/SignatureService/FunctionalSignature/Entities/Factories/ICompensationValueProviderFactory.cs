namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories
{
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;

    /// <summary>
    /// Factory for the creation of signature compensation value providers.
    /// </summary>
    internal interface ICompensationValueProviderFactory
    {
        /// <summary>
        /// Retrieves a compensation value provider for a functional signature.  
        /// </summary>
        /// <param name="functionalElementType">FE type.</param>
        /// <returns>Compensation value provider for a functional signature</returns>
        IFSignatureCompensationValueProvider GetFSignatureCompensationValueProvider(FunctionalElementType functionalElementType);

        /// <summary>
        /// Retrieves a compensation value provider for an interface.
        /// </summary>
        /// <returns>Compensation value provider for an interface.</returns>
        IInterfaceCompensationValueProvider GetInterfaceCompensationValueProvider();
    }
}
