/*
 * Group element for I/O wirings that always builds its signatures with OrderVariant; callers
 * choose the parent, factory, children and capacity estimate but not the order.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    internal class IoWiringsFunctionalElement : GroupFunctionalElement
    {
        public IoWiringsFunctionalElement(IContainerFunctionalElement parentElement, IFSignatureFactory fSignatureFactory, OrderedKeyDictionary<object,IFunctionalElement>  elements, int estimatedChildrenCount = 3) : base(parentElement, fSignatureFactory, elements, FSignatureOrderAlgorithm.OrderVariant, estimatedChildrenCount)
        {
        }
    }
}
