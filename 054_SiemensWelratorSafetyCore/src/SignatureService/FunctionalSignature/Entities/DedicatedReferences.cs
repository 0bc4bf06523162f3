/*
 * Collects functional elements referenced by name in an ordered dictionary and exposes them
 * through the reference-handler interface, along with the parent handler given at construction.
 * The dictionary is created on first use, and the element's identifier is always its name.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    internal class DedicatedReferences : BaseFunctionalElement, IDedicatedReferenceHandler
    {
        private readonly IReferenceHandler m_ParentReferenceHandler;

        public DedicatedReferences(IContainerFunctionalElement parentElement, IReferenceHandler parentReferenceHandler, IFSignatureFactory fSignatureFactory)
            : base(parentElement, fSignatureFactory)
        {
            m_ParentReferenceHandler = parentReferenceHandler;
        }

        public override string Identifier
        {
            get => Name;
            // Assignments are ignored, so Identifier always returns Name whatever a caller or base
            // class tries to set.
            protected set
            {
            }
        }

        /// <summary>
        /// Stays null until References is first read; reading ReferencedElements also creates it.
        /// </summary>
        private OrderedKeyDictionary<string, IFunctionalElement> m_References;

        private OrderedKeyDictionary<string, IFunctionalElement> References
        {
            get { return m_References ?? (m_References = new OrderedKeyDictionary<string, IFunctionalElement>()); }
        }

        public IEnumerable<IFunctionalElement> ReferencedElements
        {
            get { return References; }
        }

        bool IReferenceHandler.AddReferencedElement(IFunctionalElement element)
        {
            // Keys by the element's Name, so a null element throws before anything is added; the
            // result of Add is passed straight back to the caller.
            return References.Add(element.Name, element);
        }

        int IReferenceHandler.GetEntryPosition(string identifier)
        {
            int position = References.GetPosition(identifier);
            // Maps a dictionary position p to -p - 1: position 0 gives -1, position 3 gives -4,
            // and a GetPosition result of -1 maps back to 0.
            return -position - 1;
        }

        IReferenceHandler IReferenceHandler.ParentReferenceHandler
        {
            get { return m_ParentReferenceHandler; }
        }

        public override void Visualize(IVisualizer visualizer, int level)
        {
            visualizer.Visualize(this);
        }
    }
}
