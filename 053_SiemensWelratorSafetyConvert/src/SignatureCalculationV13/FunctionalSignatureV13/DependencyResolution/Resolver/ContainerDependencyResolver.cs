/*
 * Provides the default child traversal for container resolvers. Each child of a container element
 * is handed back to the dependency resolution with the container as parent, so the resolution
 * drives the recursion. Elements that are not containers resolve no children.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.DependencyResolution.Resolver
{
	internal class ContainerDependencyResolver : BaseDependencyResolver
	{
		//============================================================

		public ContainerDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory)
			: base(feFactory, fSignatureFactory, fSignaturePartFactory)
		{
		}

		//============================================================

		public override void ResolveChildren(IFunctionalElement fElement, IDependencyResolution dependencyResolution)
		{
			// A non-container element is skipped rather than rejected, so subclasses can call this
			// base without checking first.
			if (fElement is IContainerFunctionalElement)
			{
				foreach (IFunctionalElement child in ((IContainerFunctionalElement) fElement).Children)
				{
					// Children are visited in the order the Children enumeration yields them.
					dependencyResolution.ResolveElement((IContainerFunctionalElement) fElement, child);
				}
			}
		}
		//============================================================

	}
}
