using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    /// <summary>
    /// Wiring group whose signature depends on child order, because it passes OrderVariant to the
    /// base group.
    /// </summary>
    internal class IoWiringsFunctionalElement : GroupFunctionalElement
    {
        public IoWiringsFunctionalElement(IContainerFunctionalElement parentElement, IFSignatureFactory fSignatureFactory, int estimatedChildrenCount = 3)
            : base(parentElement, fSignatureFactory, FSignatureOrderAlgorithm.OrderVariant, estimatedChildrenCount)
        {
        }
    }
}
