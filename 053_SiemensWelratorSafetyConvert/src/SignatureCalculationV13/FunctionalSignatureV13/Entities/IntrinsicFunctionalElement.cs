/*
 * Adds nothing of its own: an abstract layer between intrinsic elements and the base element that
 * forwards the parent and factory.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    internal abstract class IntrinsicFunctionalElement : BaseFunctionalElement
    {
        /// <summary>
        /// Here the parent may be any container, not only a code block.
        /// </summary>
        protected IntrinsicFunctionalElement(IContainerFunctionalElement parentElement, IFSignatureFactory fSignatureFactory)
            : base(parentElement, fSignatureFactory)
        {
        }
    }
}
