/*
 * Resolves the children of a container element. Each direct child and then each additional element
 * is handed to the dependency resolution with the container as its parent. An element that is not
 * a container gets no child resolution.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver
{
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;

    internal class ContainerDependencyResolver : BaseDependencyResolver
    {
        public ContainerDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory)
            : base(feFactory, fSignatureFactory, fSignaturePartFactory)
        {
        }

        public override void ResolveChildren(IFunctionalElement fElement, IDependencyResolution dependencyResolution)
        {
            var container = fElement as IContainerFunctionalElement;
            if (container != null)
            {
                // Direct children are always resolved before additional elements.
                foreach (var child in ((IContainerFunctionalElement)fElement).Children)
                {
                    dependencyResolution.ResolveElement((IContainerFunctionalElement)fElement, child);
                }

                // The foreach casts each additional element to IContainerFunctionalElement, so an
                // element that does not implement it makes the loop throw an InvalidCastException.
                foreach (IContainerFunctionalElement additonalChild in ((IContainerFunctionalElement)fElement).AdditionalElements.Elements)
                {
                    dependencyResolution.ResolveElement((IContainerFunctionalElement)fElement, additonalChild);
                }
            }
        }
    }
}
