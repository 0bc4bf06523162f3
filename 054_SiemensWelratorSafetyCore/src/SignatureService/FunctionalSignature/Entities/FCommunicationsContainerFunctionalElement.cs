/*
 * Holds the F-communication elements of a container in an ordered dictionary keyed by object. It
 * adds no members to the base container and passes the supplied dictionary, together with a fixed
 * 7, straight to the base constructor.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    internal class FCommunicationsContainerFunctionalElement :
        BaseContainerFunctionalElement<OrderedKeyDictionary<object, IFCommunicationFunctionalElement>, object, IFCommunicationFunctionalElement>
    {

        /// <summary>
        /// The caller owns the dictionary's creation; this constructor only forwards it.
        /// </summary>
        public FCommunicationsContainerFunctionalElement(IContainerFunctionalElement parentElement,
            IFSignatureFactory fSignatureFactory, IHybridDictionary<object, IFCommunicationFunctionalElement> elements)
            : base(parentElement, fSignatureFactory, elements, 7)
        {
        }
    }
}
