/*
 * Supplies the creator that builds each kind of satellite element for a functional element:
 * reference object, impact object or called-block object. The Needs methods test whether an
 * element requires each kind. The matching Get method walks an ordered list and returns the first
 * creator whose HandlesElement accepts the element, or null when none does. The lists are built
 * once in the constructor, and the impact and called-block creators receive this provider along
 * with the shared factory.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal class SatelliteElementsCreatorProvider : ISatelliteElementsCreatorProvider
    {
        private readonly IFunctionalElementFactory m_FunctionalElementFactory;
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
            // This must run in the constructor because every Get method iterates these lists.
            InitLists();
        }

        public bool NeedsReferenceObject(IFunctionalElement functionalElement)
        {
            // This uses the same test as DefaultReferenceObjectCreator.HandlesElement. So when it
            // returns true, the reference list holds a creator that accepts the element.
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

        public ISatelliteObjectCreator GetReferenceObjectCreator(IFunctionalElement functionalElement)
        {
            // The first match wins. For example, an element accepted by both
            // DbStateReferenceObjectCreator and the default creator gets the DbState one because
            // it is listed first.
            foreach (ISatelliteObjectCreator creator in m_ReferenceObjectCreators)
            {
                if (creator.HandlesElement(functionalElement))
                {
                    return creator;
                }
            }
            return null;
        }

        public ISatelliteObjectCreator GetImpactObjectCreator(IFunctionalElement functionalElement)
        {
            foreach (ISatelliteObjectCreator creator in m_ImpactObjectCreators)
            {
                if (creator.HandlesElement(functionalElement))
                {
                    return creator;
                }
            }
            return null;
        }

        public ISatelliteObjectCreator GetCalledBlockObjectCreator(IFunctionalElement functionalElement)
        {
            foreach (ISatelliteObjectCreator creator in m_CalledBlockObjectCreators)
            {
                if (creator.HandlesElement(functionalElement))
                {
                    return creator;
                }
            }
            return null;
        }

        private void InitLists()
        {
            m_ImpactObjectCreators = new List<ISatelliteObjectCreator>();
            m_ImpactObjectCreators.Add(new DBMemberImpactObjectCreator(this, m_FunctionalElementFactory));
            m_ImpactObjectCreators.Add(new IDBImpactObjectCreator(this, m_FunctionalElementFactory));
            m_ImpactObjectCreators.Add(new DefaultImpactObjectCreator(this, m_FunctionalElementFactory));

            m_ReferenceObjectCreators = new List<ISatelliteObjectCreator>();
            // List order is priority here. The default creator, which accepts every
            // IReferenceObjectOwner, is reached only when the DbState creator declines.
            m_ReferenceObjectCreators.Add(new DbStateReferenceObjectCreator(m_FunctionalElementFactory));
            m_ReferenceObjectCreators.Add(new DefaultReferenceObjectCreator(m_FunctionalElementFactory));

            m_CalledBlockObjectCreators = new List<ISatelliteObjectCreator>();
            m_CalledBlockObjectCreators.Add(new DefaultCalledBlockObjectCreator(this, m_FunctionalElementFactory));
        }
    }
}
