/*
 * Builds a communication element's address, properties and system signatures from its own data and
 * hands all three to its parent container. DefineSignatureContents fills each signature from one
 * factory part built from the element. ResolveSelf then appends each of those signatures as a part
 * to the parent's signature of the same type, so the parent gathers one part per communication
 * child and type.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver
{
    /// <summary>
    /// Resolver der fuer Kommunikationselementen die Uebergabe der Signaturen an das uebergeordnete Containerelement
    /// sicherstellt.
    /// </summary>
    class FCommunicationDependencyResolver : BaseDependencyResolver
    {
        public FCommunicationDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory)
            : base(feFactory, fSignatureFactory, fSignaturePartFactory)
        { }

        /// <summary>
        /// The parent is expected to implement IFSignatureContentDefinable, and each of the three
        /// signatures goes to the parent's signature of the same type.
        /// </summary>
        public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
        {
            (parentFElement as IFSignatureContentDefinable).AddSignaturePart(FSignatureType.CommunicationAddressSignature, fElement.GetFElementFSignature(FSignatureType.CommunicationAddressSignature).AsPart());
            (parentFElement as IFSignatureContentDefinable).AddSignaturePart(FSignatureType.CommunicationPropertiesSignature, fElement.GetFElementFSignature(FSignatureType.CommunicationPropertiesSignature).AsPart());
            (parentFElement as IFSignatureContentDefinable).AddSignaturePart(FSignatureType.SystemSignature, fElement.GetFElementFSignature(FSignatureType.SystemSignature).AsPart());
        }

        /// <summary>
        /// The element's system signature is built from CommunicationSystemPropertiesData, while
        /// the address and properties signatures come from their matching data parts.
        /// </summary>
        public override void DefineSignatureContents(IFunctionalElement fElement)
        {
            (fElement as IFSignatureContentDefinable).AddSignaturePart(FSignatureType.CommunicationAddressSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.CommunicationAddressData, fElement));
            (fElement as IFSignatureContentDefinable).AddSignaturePart(FSignatureType.CommunicationPropertiesSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.CommunicationPropertiesData, fElement));
            (fElement as IFSignatureContentDefinable).AddSignaturePart(FSignatureType.SystemSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.CommunicationSystemPropertiesData, fElement));
        }
    }
}
