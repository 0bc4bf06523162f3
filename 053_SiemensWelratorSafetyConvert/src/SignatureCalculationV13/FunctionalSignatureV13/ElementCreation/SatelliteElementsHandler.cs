/*
 * Adds the satellite elements that a new child element needs within its code block. For each kind
 * the provider reports as needed, it fetches the matching creator and lets it create and register
 * the satellite. The kinds are checked in this order: reference, impact, called block.
 */
using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal class SatelliteElementsHandler : ISatelliteElementsHandler
    {
        private readonly ISatelliteElementsCreatorProvider m_SatelliteElementsCreatorProvider;

        public SatelliteElementsHandler(ISatelliteElementsCreatorProvider satelliteElementsCreatorProvider)
        {
            if (satelliteElementsCreatorProvider == null)
            {
                throw new ArgumentNullException("satelliteElementsCreatorProvider");
            }
            m_SatelliteElementsCreatorProvider = satelliteElementsCreatorProvider;
        }

        public bool CheckAndAddNeededSatelliteElements(ICodeBlockFunctionalElement blockFElement,
            IFunctionalElement newChildFElement, IBasicBlock<IFunctionalElement> basicBlock)
        {
            // Each branch that runs overwrites this flag, so the result is the answer of the last
            // creator invoked. For example, an element needing both a reference and an impact
            // object returns the impact creator's answer. The result stays false when none of the
            // three kinds is needed.
            bool newElementHandled = false;

            if (m_SatelliteElementsCreatorProvider.NeedsReferenceObject(newChildFElement))
            {
                newElementHandled = m_SatelliteElementsCreatorProvider
                    .GetReferenceObjectCreator(newChildFElement)
                    .HandleObjectCreation(blockFElement, newChildFElement, basicBlock);
            }
            if (m_SatelliteElementsCreatorProvider.NeedsImpactObject(newChildFElement))
            {
                newElementHandled = m_SatelliteElementsCreatorProvider
                    .GetImpactObjectCreator(newChildFElement)
                    .HandleObjectCreation(blockFElement, newChildFElement, basicBlock);
            }
            if (m_SatelliteElementsCreatorProvider.NeedsCalledBlockObject(newChildFElement))
            {
                newElementHandled = m_SatelliteElementsCreatorProvider
                    .GetCalledBlockObjectCreator(newChildFElement)
                    .HandleObjectCreation(blockFElement, newChildFElement, basicBlock);
            }
            return newElementHandled;
        }
    }
}
