namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    /// <summary>
    /// Provider interface for signature compensation values for functional signatures.
    /// </summary>
    internal interface IFSignatureCompensationValueProvider
    {
        /// <summary>
        /// Reads the signature compensation data of a functional element, and updates the values in the original functional element signatures 
        /// based on the signature compensation data read.
        /// </summary>
        /// <param name="element">Functional element.</param>
        void GetCompensationValues(IFunctionalElement element);
    }
}
