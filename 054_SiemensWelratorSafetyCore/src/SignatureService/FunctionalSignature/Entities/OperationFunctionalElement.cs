/*
 * Container for an operation's child elements, kept in an ordered dictionary keyed by object;
 * apart from its own type it adds nothing to the base container's behaviour.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    internal class OperationFunctionalElement : BaseContainerFunctionalElement<OrderedKeyDictionary<object, IFunctionalElement>, object, IFunctionalElement>
    {
        public OperationFunctionalElement(IContainerFunctionalElement parent, IFSignatureFactory fSignatureFactory, OrderedKeyDictionary<object, IFunctionalElement> elements, int estimatedChildrenCount = 3) : base(parent, fSignatureFactory, elements, estimatedChildrenCount)
        {

        }
    }
}
