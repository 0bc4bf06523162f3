/*
 * Satellite-object creator for elements that have an impact. It makes an impact element for the
 * declaring element and adds it to the code-block element and the basic block. It then lets the
 * shared SatelliteElementsCreatorProvider decide whether the impact needs a reference object.
 * Derived classes can narrow the accepted elements by overriding HandlesElement, and can replace
 * the produced element by overriding CreateAppropriateImpactFunctionalElement. The
 * add-and-reference sequence in HandleObjectCreation stays fixed.
 */
using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;


namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal class DefaultImpactObjectCreator : ISatelliteObjectCreator
    {
        private readonly SatelliteElementsCreatorProvider m_SatelliteElementsCreatorProvider;
        protected readonly IFunctionalElementFactory m_FunctionalElementFactory;

        public DefaultImpactObjectCreator(SatelliteElementsCreatorProvider satelliteElementsCreatorProvider, IFunctionalElementFactory functionalElementFactory)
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

        public virtual bool HandlesElement(IFunctionalElement functionalElement)
        {
            // Accepts any element whose HasImpact is true, regardless of its FEType.
            return functionalElement.HasImpact;
        }

        /// <summary>
        /// Always returns true. The new impact element, not newFE, is what gets added and checked
        /// for a reference object.
        /// </summary>
        public bool HandleObjectCreation(ICodeBlockFunctionalElement blockFElem, IFunctionalElement newFE, IBasicBlock<IFunctionalElement> basicBlock)
        {
            var newBrokenImpact = CreateAppropriateImpactFunctionalElement(blockFElem, newFE);
            blockFElem.AddChildElement(newBrokenImpact);
            basicBlock.AddChildElement(newBrokenImpact);
            CreateReferenceObjectIfNeeded(blockFElem, newBrokenImpact, basicBlock);
            return true;
        }

        /// <summary>
        /// Override hook; the default asks the factory's GetImpactFunctionalElement with the
        /// code-block element as parent.
        /// </summary>
        protected virtual IFunctionalElement CreateAppropriateImpactFunctionalElement(ICodeBlockFunctionalElement parentFElement, IFunctionalElement declaringFElement)
        {
            return CreateImpactFunctionalElement(parentFElement, declaringFElement);
        }

        private IFunctionalElement CreateImpactFunctionalElement(ICodeBlockFunctionalElement parentFElement, IFunctionalElement declaringFElement)
        {
            return m_FunctionalElementFactory.GetImpactFunctionalElement(parentFElement, declaringFElement);
        }

        private void CreateReferenceObjectIfNeeded(ICodeBlockFunctionalElement blockFElem, 
            IFunctionalElement newImpact, IBasicBlock<IFunctionalElement> basicBlock)
        {
            // A provider answer without a creator is skipped silently, which leaves the impact
            // without a reference object.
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
