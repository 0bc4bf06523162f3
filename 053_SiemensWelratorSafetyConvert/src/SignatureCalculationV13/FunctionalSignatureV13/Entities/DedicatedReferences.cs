/*
 * Holds the global references of a single block in insertion order, keyed by element name. It is
 * used through IReferenceHandler: elements are added, and positions are read back encoded as
 * negative numbers. It keeps the parent handler given at construction so callers can reach the
 * next level of references. Its own identity is the factory's empty signature value, so it does
 * not add identity from its content.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    internal class DedicatedReferences : BaseFunctionalElement, IDedicatedReferenceHandler
    {
        /// <summary>
        /// Stored as given without a null check, and only returned through ParentReferenceHandler.
        /// </summary>
        private readonly IReferenceHandler m_ParentReferenceHandler;
        private OrderedKeyDictionary<string, IFunctionalElement> m_References;

        /// <summary>
        /// The identifier always equals Name, and the setter ignores any value assigned.
        /// </summary>
        public override string Identifier
        {
            get 
            { 
                return Name; 
            }
            protected set {}
        }

        protected override IFSignatureValue IdentityValue
        {
            get
            {
                return SignatureFactory.GetEmptySignatureValue();
            }
        }

        /// <summary>
        /// Created on first use, so ReferencedElements enumerates an empty dictionary rather than
        /// null.
        /// </summary>
        private OrderedKeyDictionary<string, IFunctionalElement> References
        {
            get
            {
                if (m_References == null)
                {
                    m_References = new OrderedKeyDictionary<string, IFunctionalElement>();
                }
                return m_References;
            }
        }

        public IEnumerable<IFunctionalElement> ReferencedElements
        {
            get { return References; }
        }

        public DedicatedReferences(IContainerFunctionalElement parentElement, IReferenceHandler parentReferenceHandler, IFSignatureFactory fSignatureFactory)
            : base(parentElement, fSignatureFactory)
        {
            m_ParentReferenceHandler = parentReferenceHandler;
        }

        #region IReferenceHandler members

        /// <summary>
        /// Keyed by element name. The result of the dictionary's Add is returned unchanged to the
        /// caller.
        /// </summary>
        bool IReferenceHandler.AddReferencedElement(IFunctionalElement element)
        {
            return References.Add(element.Name, element);
        }

        /// <summary>
        /// Encodes position p as -p - 1, so the first entry gives -1 and the third gives -3. This
        /// keeps every real position negative.
        /// </summary>
        int IReferenceHandler.GetEntryPosition(string identifier)
        {
            return References.GetPosition(identifier) * (-1) - 1;
        }

        IReferenceHandler IReferenceHandler.ParentReferenceHandler
        {
            get
            {
                return m_ParentReferenceHandler;
            }
        }

        #endregion

        public override void Visualize(IVisualizer visualizer, int level)
        {
            visualizer.Visualize(this);
        }
    }
}
