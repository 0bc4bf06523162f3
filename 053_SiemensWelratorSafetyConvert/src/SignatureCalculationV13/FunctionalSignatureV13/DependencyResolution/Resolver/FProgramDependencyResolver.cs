/*
 * Resolves the program's root element. After the container children, it resolves the IO wirings
 * and then the system-blocks handler, each with the program as parent. Its system signature
 * collects, in order, the system signatures of the IO wirings, the system blocks and every child.
 * Its element signature is only a signature list.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.DependencyResolution.Resolver
{
	internal class FProgramDependencyResolver : ContainerDependencyResolver
	{
		//============================================================

		public FProgramDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory) : base(feFactory, fSignatureFactory, fSignaturePartFactory)
		{
		}

		//============================================================

		public override void DefineSignatureContents(IFunctionalElement fElement)
		{
			IFSignatureContentDefinable fSigObj = fElement as IFSignatureContentDefinable;

			if (fSigObj != null)
			{
				fSigObj.AddSignaturePart(FSignatureType.ElementSignature, base.FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.SignatureList, fElement));
				// The element must implement IFProgramFETree; SystemBlocks is then cast to
				// IFunctionalElement to read its signature.
				fSigObj.AddSignaturePart(
					FSignatureType.SystemSignature,
					((IFProgramFETree) fElement).IoWirings.GetFElementFSignature(FSignatureType.SystemSignature).AsPart());
				fSigObj.AddSignaturePart(
					FSignatureType.SystemSignature,
					((IFunctionalElement) ((IFProgramFETree) fElement).SystemBlocks).GetFElementFSignature(FSignatureType.SystemSignature).AsPart());

                // Each child's system signature is appended after the IO wirings and system
                // blocks, in Children order.
                foreach(IFunctionalElement child in ((IContainerFunctionalElement)fElement).Children)
                {
                   fSigObj.AddSignaturePart(FSignatureType.SystemSignature, child.GetFElementFSignature(FSignatureType.SystemSignature).AsPart());
                }
			}
		}

		//============================================================

		public override void ResolveChildren(IFunctionalElement fElement, IDependencyResolution dependencyResolution)
		{
			// The children are resolved first, then the IO wirings, then the system blocks, which
			// are reached through ISystemBlocksOwner.SystemBlocksHandler while
			// DefineSignatureContents reads IFProgramFETree.SystemBlocks.
			base.ResolveChildren(fElement, dependencyResolution);
			dependencyResolution.ResolveElement((IContainerFunctionalElement) fElement, ((IFProgramFETree) fElement).IoWirings);
			dependencyResolution.ResolveElement((IContainerFunctionalElement) fElement, ((ISystemBlocksOwner) fElement).SystemBlocksHandler);
		}

		//============================================================
	}
}
