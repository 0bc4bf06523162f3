/*
 * Takes a newly created child element and, in a fixed order, creates the satellites it needs:
 * first a reference, then an impact, then a called block. For each kind that applies, it takes the
 * matching creator from the provider and lets it add the satellite. Nothing is created when no
 * kind applies.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using System;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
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

        public bool CheckAndAddNeededSatelliteElements(ICodeBlockFunctionalElement blockFElement, IFunctionalElement newChildFElement, IBasicBlock<IFunctionalElement> basicBlock)
        {
            // Each applicable step overwrites this flag, so the result is that of the last step
            // that ran. It stays false when none ran.
            bool handled = false;
            if (m_SatelliteElementsCreatorProvider.NeedsReferenceObject(newChildFElement))
            {
                // With SatelliteElementsCreatorProvider, DefaultReferenceObjectCreator accepts
                // every IReferenceObjectOwner, so a creator is found whenever this branch is
                // entered.
                handled = m_SatelliteElementsCreatorProvider.GetReferenceObjectCreator(newChildFElement)
                                                            .HandleObjectCreation(blockFElement, newChildFElement, basicBlock);
            }

            // An element can need both a reference and an impact. The default impact creator also
            // adds a reference for the new impact element itself when that element owns one.
            if (m_SatelliteElementsCreatorProvider.NeedsImpactObject(newChildFElement))
            {
                handled = m_SatelliteElementsCreatorProvider.GetImpactObjectCreator(newChildFElement)
                                                            .HandleObjectCreation(blockFElement, newChildFElement, basicBlock);
            }

            if (m_SatelliteElementsCreatorProvider.NeedsCalledBlockObject(newChildFElement))
            {
                handled = m_SatelliteElementsCreatorProvider.GetCalledBlockObjectCreator(newChildFElement)
                                                            .HandleObjectCreation(blockFElement, newChildFElement, basicBlock);
            }

            return handled;
        }
    }
}
