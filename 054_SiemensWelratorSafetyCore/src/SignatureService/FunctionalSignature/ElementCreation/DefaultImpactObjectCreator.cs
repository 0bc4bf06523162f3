using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using System;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    /// <summary>
    /// Impact creator used when no more specific impact creator in the provider's list accepts the
    /// element, since it accepts every element whose HasImpact is true.
    /// </summary>
    internal class DefaultImpactObjectCreator : ISatelliteObjectCreator
    {
        private readonly SatelliteElementsCreatorProvider m_SatelliteElementsCreatorProvider;
        protected readonly IFunctionalElementFactory m_FunctionalElementFactory;

        /// <summary>
        /// Both arguments are required; a null for either throws before any field is set.
        /// </summary>
        public DefaultImpactObjectCreator(SatelliteElementsCreatorProvider satelliteElementsCreatorProvider, IFunctionalElementFactory functionalElementFactory)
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

        /// <summary>
        /// Virtual so that more specific impact creators can narrow the match; the provider asks
        /// them first and picks the first that answers true.
        /// </summary>
        public virtual bool HandlesElement(IFunctionalElement functionalElement)
        {
            return functionalElement.HasImpact;
        }

        /// <summary>
        /// Creates a FunctionalElement which represents the impact of some existing FunctionalElement. The method expects that the given codeBlock FunctionalElement
        /// supports a child element as a result of some code analysis of its coded code block. Finally a method adds the created element as a child to the given
        /// code block element and to the basic block, because every FunctionalElement required a BasicBlock element as special functional element which contains
        /// all classified elements of a code block
        /// </summary>
        /// <param name="blockFElem">A functional element which represents the coded code block.</param>
        /// <param name="newFE">The new child functional element as a result of some code analysis for the given block functional element.</param>
        /// <param name="basicBlock">The basic block to which the new functional element should be added as well.</param>
        public bool HandleObjectCreation(ICodeBlockFunctionalElement blockFElem, IFunctionalElement newFE, IBasicBlock<IFunctionalElement> basicBlock)
        {
            // The impact element goes into both the code block and the basic block, and only then
            // is a reference object considered for it, so the reference creator sees an impact
            // that is already attached.
            IFunctionalElement impactFElement = CreateAppropriateImpactFunctionalElement(blockFElem, newFE);
            blockFElem.AddChildElement(impactFElement);
            basicBlock.AddChildElement(impactFElement);
            CreateReferenceObjectIfNeeded(blockFElem, impactFElement, basicBlock);

            // Always reports success; a failure inside the factory or the reference creator
            // surfaces as an exception, not as false.
            return true;
        }

        /// <summary>
        /// Override point for derived creators that need a different kind of impact element; the
        /// default defers to the factory.
        /// </summary>
        protected virtual IFunctionalElement CreateAppropriateImpactFunctionalElement(ICodeBlockFunctionalElement parentFElement, IFunctionalElement declaringFElement)
        {
            return CreateImpactFunctionalElement(parentFElement, declaringFElement);
        }

        private IFunctionalElement CreateImpactFunctionalElement(ICodeBlockFunctionalElement parentFElement, IFunctionalElement declaringFElement)
        {
            return m_FunctionalElementFactory.GetImpactFunctionalElement(parentFElement, declaringFElement);
        }

        /// <summary>
        /// A missing reference creator is tolerated here: the step is skipped silently instead of
        /// throwing.
        /// </summary>
        private void CreateReferenceObjectIfNeeded(ICodeBlockFunctionalElement blockFElem, IFunctionalElement newImpact, IBasicBlock<IFunctionalElement> basicBlock)
        {
            if (m_SatelliteElementsCreatorProvider.NeedsReferenceObject(newImpact))
            {
                ISatelliteObjectCreator referenceObjectCreator = m_SatelliteElementsCreatorProvider.GetReferenceObjectCreator(newImpact);
                if (referenceObjectCreator != null)
                {
                    referenceObjectCreator.HandleObjectCreation(blockFElem, newImpact, basicBlock);
                }
            }
        }
    }
}
