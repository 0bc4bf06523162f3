/*
 * Keeps three ordered lists of satellite creators, for impact, reference and called-block
 * elements. For an element it returns the first creator in the matching list whose HandlesElement
 * accepts it, or null when none does. The Needs methods decide which kind of satellite applies: a
 * reference for an IReferenceObjectOwner, an impact when HasImpact is set, and a called block for
 * an IBlockCaller. The provider passes itself to the impact and called-block creators, which lets
 * an impact creator ask it for a reference creator for the element it has just made.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    internal class SatelliteElementsCreatorProvider : ISatelliteElementsCreatorProvider
    {
        private readonly IFunctionalElementFactory m_FunctionalElementFactory;
        /// <summary>
        /// These lists are assigned only in InitLists and are not changed afterwards.
        /// </summary>
        private IList<ISatelliteObjectCreator> m_ReferenceObjectCreators;
        private IList<ISatelliteObjectCreator> m_ImpactObjectCreators;
        private IList<ISatelliteObjectCreator> m_CalledBlockObjectCreators;

        public SatelliteElementsCreatorProvider(IFunctionalElementFactory functionalElementFactory)
        {
            if (functionalElementFactory == null)
            {
                throw new ArgumentNullException("functionalElementFactory");
            }

            m_FunctionalElementFactory = functionalElementFactory;
            // Must run after the factory field is set: the creators receive it, and the default
            // creators throw ArgumentNullException on a null factory.
            InitLists();
        }

        public bool NeedsReferenceObject(IFunctionalElement functionalElement)
        {
            return functionalElement is IReferenceObjectOwner;
        }

        public bool NeedsImpactObject(IFunctionalElement functionalElement)
        {
            return functionalElement.HasImpact;
        }

        public bool NeedsCalledBlockObject(IFunctionalElement functionalElement)
        {
            return functionalElement is IBlockCaller;
        }

        /// <summary>
        /// The first match wins, so a creator's position in its list decides which one handles an
        /// element that several would accept.
        /// </summary>
        public ISatelliteObjectCreator GetReferenceObjectCreator(IFunctionalElement functionalElement)
        {
            foreach (var objectCreator in m_ReferenceObjectCreators)
            {
                if (objectCreator.HandlesElement(functionalElement))
                {
                    return objectCreator;
                }
            }

            return null;
        }

        public ISatelliteObjectCreator GetImpactObjectCreator(IFunctionalElement functionalElement)
        {
            foreach (var objectCreator in m_ImpactObjectCreators)
            {
                if (objectCreator.HandlesElement(functionalElement))
                {
                    return objectCreator;
                }
            }

            return null;
        }

        public ISatelliteObjectCreator GetCalledBlockObjectCreator(IFunctionalElement functionalElement)
        {
            foreach (var objectCreator in m_CalledBlockObjectCreators)
            {
                if (objectCreator.HandlesElement(functionalElement))
                {
                    return objectCreator;
                }
            }

            return null;
        }

        /// <summary>
        /// DefaultImpactObjectCreator accepts every element with HasImpact, and
        /// DefaultReferenceObjectCreator accepts every IReferenceObjectOwner. Placing them last
        /// gives the creators before them the first chance, and the defaults catch every element
        /// that reaches them.
        /// </summary>
        private void InitLists()
        {
            m_ImpactObjectCreators = new List<ISatelliteObjectCreator>();
            m_ImpactObjectCreators.Add(new DBMemberImpactObjectCreator(this, m_FunctionalElementFactory));
            m_ImpactObjectCreators.Add(new IDBImpactObjectCreator(this, m_FunctionalElementFactory));
            m_ImpactObjectCreators.Add(new DefaultImpactObjectCreator(this, m_FunctionalElementFactory));

            m_ReferenceObjectCreators = new List<ISatelliteObjectCreator>();
            m_ReferenceObjectCreators.Add(new DbStateReferenceObjectCreator(m_FunctionalElementFactory));
            m_ReferenceObjectCreators.Add(new DefaultReferenceObjectCreator(m_FunctionalElementFactory));

            m_CalledBlockObjectCreators = new List<ISatelliteObjectCreator>();
            // With a single called-block creator, the lookup returns it or null, depending only on
            // its own HandlesElement.
            m_CalledBlockObjectCreators.Add(new DefaultCalledBlockObjectCreator(this, m_FunctionalElementFactory));
        }
    }
}
