/*
 * Assembles the signatures of a program tree and resolves its IO wirings and system blocks after
 * its regular children. DefineSignatureContents puts the communication properties and a signature
 * list into the element signature, and the system signatures of the IO wirings and system blocks
 * into the system signature. It then appends each child's system, communication properties and
 * communication address signatures, and finally the two hardware signatures. ResolveChildren runs
 * the base child resolution first and then resolves IoWirings and SystemBlocksHandler with the
 * program as their parent.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver
{
    class FProgramDependencyResolver : ContainerDependencyResolver
    {
        public FProgramDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory)
            : base(feFactory, fSignatureFactory, fSignaturePartFactory)
        {
        }

        public override void DefineSignatureContents(IFunctionalElement fElement)
        {
            IFSignatureContentDefinable definableFElement = fElement as IFSignatureContentDefinable;
            if (definableFElement != null)
            {
                // The element signature starts with the program's own communication properties
                // signature, ahead of the signature list part.
                definableFElement.AddSignaturePart(FSignatureType.ElementSignature, fElement.GetFElementFSignature(FSignatureType.CommunicationPropertiesSignature).AsPart());
                definableFElement.AddSignaturePart(FSignatureType.ElementSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.SignatureList, fElement));
                // fElement must be an IFProgramFETree, and the system signature gets the IO
                // wirings part before the system blocks part.
                definableFElement.AddSignaturePart(FSignatureType.SystemSignature, (fElement as IFProgramFETree).IoWirings.GetFElementFSignature(FSignatureType.SystemSignature).AsPart());
                definableFElement.AddSignaturePart(FSignatureType.SystemSignature, ((fElement as IFProgramFETree).SystemBlocks as IFunctionalElement).GetFElementFSignature(FSignatureType.SystemSignature).AsPart());

                // For each child, in order, three signatures are appended to the program's
                // signatures of the same types.
                foreach (IFunctionalElement childFunctionalElement in (fElement as IContainerFunctionalElement).Children)
                {
                    AddSignaturePartFromChild(definableFElement, childFunctionalElement, FSignatureType.SystemSignature);
                    AddSignaturePartFromChild(definableFElement, childFunctionalElement, FSignatureType.CommunicationPropertiesSignature);
                    AddSignaturePartFromChild(definableFElement, childFunctionalElement, FSignatureType.CommunicationAddressSignature);
                }
                // The function hardware and system hardware signatures are filled last, each from
                // one factory part built from the program.
                definableFElement.AddSignaturePart(FSignatureType.FuncHardwareSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.ModuleDriverHWData, fElement));
                definableFElement.AddSignaturePart(FSignatureType.SystemHardwareSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.SystemHardwareSignature, fElement));
            }
        }
        /// <summary>
        /// Appends the child's signature of the given type as a part to the signature of the same
        /// type on defElem.
        /// </summary>
        private void AddSignaturePartFromChild(IFSignatureContentDefinable defElem, IFunctionalElement childFunctionalElement, FSignatureType signatureType)
        {
            defElem.AddSignaturePart(signatureType, childFunctionalElement.GetFElementFSignature(signatureType).AsPart());
        }
        public override void ResolveChildren(IFunctionalElement fElement, IDependencyResolution dependencyResolution)
        {
            base.ResolveChildren(fElement, dependencyResolution);
            // The IO wirings and then the system blocks handler are resolved after all regular
            // children, with this program as parent, so fElement must also be an
            // ISystemBlocksOwner.
            dependencyResolution.ResolveElement(fElement as IContainerFunctionalElement, (fElement as IFProgramFETree).IoWirings);
            dependencyResolution.ResolveElement(fElement as IContainerFunctionalElement, (fElement as ISystemBlocksOwner).SystemBlocksHandler);
        }
    }
}
