/*
 * Satellite creator for block-invoking elements. For each invoke it adds a called-block element to
 * both the code block and the basic block. It then asks the provider whether that new element
 * needs its own reference object and, if so, delegates to the creator the provider returns.
 * Library invokes and library communication-block invokes get a called library block element,
 * while plain and system block invokes get a called user block element. Both read the called
 * block's identity through the IBlockCaller interface.
 */
using System;

using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
	sealed class DefaultCalledBlockObjectCreator : ISatelliteObjectCreator
	{
		private readonly SatelliteElementsCreatorProvider m_SatelliteElementsCreatorProvider;
		private readonly IFunctionalElementFactory m_FunctionalElementFactory;

		public DefaultCalledBlockObjectCreator(SatelliteElementsCreatorProvider satelliteElementsCreatorProvider, IFunctionalElementFactory functionalElementFactory)
		{
			if (functionalElementFactory == null)
			{
				throw new ArgumentNullException("functionalElementFactory");
			}
			if (satelliteElementsCreatorProvider == null)
			{
				throw new ArgumentNullException("satelliteElementsCreatorProvider");
			}
			m_FunctionalElementFactory = functionalElementFactory;
			m_SatelliteElementsCreatorProvider = satelliteElementsCreatorProvider;
		}

		public bool HandlesElement(IFunctionalElement functionalElement)
		{
			// Any of the four invoke types qualifies only if the element also implements
			// IBlockCaller, which the later casts depend on.
			return (functionalElement.FEType == FunctionalElementType.InvokeBlock
					|| functionalElement.FEType == FunctionalElementType.InvokeLib
					|| functionalElement.FEType == FunctionalElementType.InvokeLibCommBlock
					|| functionalElement.FEType == FunctionalElementType.InvokeSystemBlock)
				&& functionalElement is IBlockCaller;
		}

		public bool HandleObjectCreation(ICodeBlockFunctionalElement blockFElem, IFunctionalElement newFE, IBasicBlock<IFunctionalElement> basicBlock)
		{
			var newImpact = CreateAppropriateCalledBlockFunctionalElement(blockFElem, newFE);
			// Added to the code block before the basic block, the same order BaseParserHandler
			// uses for ordinary children.
			blockFElem.AddChildElement(newImpact);
			basicBlock.AddChildElement(newImpact);

			CreateReferenceObjectIfNeeded(blockFElem, newImpact, basicBlock);

			// Returns true unconditionally, whether or not a reference object was created.
			return true;
		}

		private IFunctionalElement CreateAppropriateCalledBlockFunctionalElement(ICodeBlockFunctionalElement parentFElement, IFunctionalElement declaringFElement)
		{
			// InvokeLib and InvokeLibCommBlock take the library path; InvokeBlock,
			// InvokeSystemBlock and any other type fall through to the user-block path.
			if (declaringFElement.FEType == FunctionalElementType.InvokeLib
				|| declaringFElement.FEType == FunctionalElementType.InvokeLibCommBlock)
			{
				return CreateCalledLibBlockFunctionalElement(parentFElement, declaringFElement);
			}
			return CreateCalledUserBlockFunctionalElement(parentFElement, declaringFElement);
		}

		private IFunctionalElement CreateCalledUserBlockFunctionalElement(ICodeBlockFunctionalElement parentFElement,
			IFunctionalElement declaringFElement)
		{
			return m_FunctionalElementFactory.GetCalledUserBlockFunctionalElement(parentFElement,
				declaringFElement, ((IBlockCaller)declaringFElement).CalledBlockIdentDataAccess);
		}

		private IFunctionalElement CreateCalledLibBlockFunctionalElement(ICodeBlockFunctionalElement parentFElement,
			IFunctionalElement declaringFElement)
		{
			return m_FunctionalElementFactory.GetCalledLibBlockFunctionalElement(parentFElement,
				declaringFElement, ((IBlockCaller)declaringFElement).CalledBlockIdentDataAccess);
		}

		private void CreateReferenceObjectIfNeeded(ICodeBlockFunctionalElement blockFElem, IFunctionalElement newImpact,
			IBasicBlock<IFunctionalElement> basicBlock)
		{
			// The new called-block element is checked here, not the invoking one; a null creator
			// from the provider is skipped by the null-conditional call.
			if (m_SatelliteElementsCreatorProvider.NeedsReferenceObject(newImpact))
			{
				var satelliteElementCreator = m_SatelliteElementsCreatorProvider.GetReferenceObjectCreator(newImpact);
				satelliteElementCreator?.HandleObjectCreation(blockFElem, newImpact, basicBlock);
			}
		}
	}
}
