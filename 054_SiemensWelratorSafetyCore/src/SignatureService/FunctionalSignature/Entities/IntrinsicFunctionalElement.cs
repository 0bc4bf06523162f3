namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

    /// <summary>
    /// Base class for intrinsic functional elements.
    /// </summary>
    internal abstract class IntrinsicFunctionalElement : BaseFunctionalElement
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IntrinsicFunctionalElement"/> class.
        /// </summary>
        /// <param name="parentElement">Parent element to which this FE belongs to.</param>
        /// <param name="fSignatureFactory">Functional signature factory.</param>
        protected IntrinsicFunctionalElement(IContainerFunctionalElement parentElement, IFSignatureFactory fSignatureFactory) : base(parentElement, fSignatureFactory)
        {
        }
    }
}
