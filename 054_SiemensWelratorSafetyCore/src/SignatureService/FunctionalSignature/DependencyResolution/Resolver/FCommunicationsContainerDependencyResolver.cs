/*
 * Forwards the communication signatures of a container of communication elements to its parent.
 * ResolveSelf appends the container's address and properties signatures as parts to the parent's
 * signatures of the same types. It adds the container's system signature only when the container
 * has children. This class defines no signature contents of its own; those come from
 * ContainerDependencyResolver.
 */
using System.Linq;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver
{
    /// <summary>
    /// Resolver fuer Communications Element die nur Container fuer Kommunikationselemente sein koennen.
    /// Von allen vorhandenen Kommunikationselementen werden die Signaturen der Adress- und Properties-Daten an das
    /// uebergeordnete Containerelement der Kommunikationselemente (normalerweise der FMain-Baustein)
    /// des Programms (im Programm-FETree) uebergeben.
    /// </summary>
    class FCommunicationsContainerDependencyResolver : ContainerDependencyResolver
    {
        /// <summary>
        /// Passes the three factories to the base resolver unchanged.
        /// </summary>
        public FCommunicationsContainerDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory)
            : base(feFactory, fSignatureFactory, fSignaturePartFactory)
        { }

        /// <summary>
        /// The parent is expected to implement IFSignatureContentDefinable, and fElement to
        /// implement IContainerFunctionalElement.
        /// </summary>
        public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
        {
            (parentFElement as IFSignatureContentDefinable).AddSignaturePart(FSignatureType.CommunicationAddressSignature, fElement.GetFElementFSignature(FSignatureType.CommunicationAddressSignature).AsPart());
            (parentFElement as IFSignatureContentDefinable).AddSignaturePart(FSignatureType.CommunicationPropertiesSignature, fElement.GetFElementFSignature(FSignatureType.CommunicationPropertiesSignature).AsPart());
            // An empty container adds nothing to the parent's system signature, although its
            // address and properties parts are still passed on above.
            if ((fElement as IContainerFunctionalElement).Children.Any())
            {
                (parentFElement as IFSignatureContentDefinable).AddSignaturePart(FSignatureType.SystemSignature, fElement.GetFElementFSignature(FSignatureType.SystemSignature).AsPart());
            }
        }
    }
}
