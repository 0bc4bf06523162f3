/*
 * Satellite-object creator for block-call elements. It accepts InvokeBlock, InvokeLib,
 * InvokeLibCommBlock or InvokeSystemBlock elements that implement IBlockCaller, and creates a
 * matching called-block element from the caller's CalledBlockIdentDataAccess. Library calls get a
 * called-lib-block element, and the other accepted kinds get a called-user-block element. The new
 * element is added to the code-block element and to the given basic block. The shared
 * SatelliteElementsCreatorProvider is then asked whether that element needs a reference object,
 * and if so the work goes to the creator the provider returns.
 */
using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;


namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal sealed class DefaultCalledBlockObjectCreator : ISatelliteObjectCreator
    {
        private readonly SatelliteElementsCreatorProvider m_SatelliteElementsCreatorProvider;
        private readonly IFunctionalElementFactory m_FunctionalElementFactory;

        public DefaultCalledBlockObjectCreator(SatelliteElementsCreatorProvider satelliteElementsCreatorProvider, IFunctionalElementFactory functionalElementFactory)
        {
            if (functionalElementFactory == null)
            {
                throw new ArgumentNullException(nameof(functionalElementFactory));
            }

            if (satelliteElementsCreatorProvider == null)
            {
                throw new ArgumentNullException(nameof(satelliteElementsCreatorProvider));
            }
            m_FunctionalElementFactory = functionalElementFactory;
            m_SatelliteElementsCreatorProvider = satelliteElementsCreatorProvider;
        }

        public bool HandlesElement(IFunctionalElement functionalElement)
        {
            // Both conditions are needed. The kind check selects call elements, and the
            // IBlockCaller check guarantees that the casts in the creation helpers succeed.
            return (functionalElement.FEType == FunctionalElementType.InvokeBlock ||
                    functionalElement.FEType == FunctionalElementType.InvokeLib ||
                    functionalElement.FEType == FunctionalElementType.InvokeLibCommBlock ||
                    functionalElement.FEType == FunctionalElementType.InvokeSystemBlock) &&
                   functionalElement is IBlockCaller;
        }

        /// <summary>
        /// Expects HandlesElement(newFE) to have returned true, otherwise the IBlockCaller cast can
        /// throw. Always returns true.
        /// </summary>
        public bool HandleObjectCreation(ICodeBlockFunctionalElement blockFElem, IFunctionalElement newFE, IBasicBlock<IFunctionalElement> basicBlock)
        {
            var calledUserFunctionalElement = CreateAppropriateCalledBlockFunctionalElement(blockFElem, newFE);
            blockFElem.AddChildElement(calledUserFunctionalElement);
            basicBlock.AddChildElement(calledUserFunctionalElement);
            // Runs after both adds and receives the new called-block element rather than newFE.
            // The reference-object decision therefore concerns the called block, not the calling
            // element.
            CreateReferenceObjectIfNeeded(blockFElem, calledUserFunctionalElement, basicBlock);
            return true;
        }

        private IFunctionalElement CreateAppropriateCalledBlockFunctionalElement(ICodeBlockFunctionalElement parentFElement, IFunctionalElement declaringFElement)
        {
            // Example: an InvokeLibCommBlock element takes this branch, while InvokeBlock and
            // InvokeSystemBlock fall through to the user-block path.
            if (declaringFElement.FEType == FunctionalElementType.InvokeLib ||
               declaringFElement.FEType == FunctionalElementType.InvokeLibCommBlock)
            {
                //es erfolgt eine Unterscheidung, ob es sich um einen call Block oder einen Systemblock handelt, wird hier nicht gemacht.
                return CreateCalledLibBlockFunctionalElement(parentFElement, declaringFElement);
            }
            else
            {
                return CreateCalledUserBlockFunctionalElement(parentFElement, declaringFElement);
            }
        }

        private IFunctionalElement CreateCalledUserBlockFunctionalElement(ICodeBlockFunctionalElement parentFElement, IFunctionalElement declaringFElement)
        {
            // The cast relies on HandlesElement having confirmed IBlockCaller. The caller's
            // CalledBlockIdentDataAccess identifies the called block for the factory.
            return m_FunctionalElementFactory.GetCalledUserBlockFunctionalElement(parentFElement, declaringFElement,
                    ((IBlockCaller)declaringFElement).CalledBlockIdentDataAccess);
        }

        private IFunctionalElement CreateCalledLibBlockFunctionalElement(ICodeBlockFunctionalElement parentFElement, IFunctionalElement declaringFElement)
        {
            return m_FunctionalElementFactory.GetCalledLibBlockFunctionalElement(parentFElement, declaringFElement,
                ((IBlockCaller)declaringFElement).CalledBlockIdentDataAccess);
        }

        private void CreateReferenceObjectIfNeeded(ICodeBlockFunctionalElement blockFElem, 
            IFunctionalElement newImpact, IBasicBlock<IFunctionalElement> basicBlock)
        {
            // If the provider reports a need but returns no creator, nothing is created and no
            // error is raised.
            if (m_SatelliteElementsCreatorProvider.NeedsReferenceObject(newImpact))
            {
                var refObjectCreator = m_SatelliteElementsCreatorProvider.GetReferenceObjectCreator(newImpact);
                if (refObjectCreator != null)
                {
                    refObjectCreator.HandleObjectCreation(blockFElem, newImpact, basicBlock);
                }
            }
        }
    }
}
