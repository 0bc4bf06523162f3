/*
 * Keeps program-wide reference bookkeeping in two structures: named child lists of dedicated
 * references, created on demand, and an ordered dictionary of referenced elements keyed by name.
 * Callers get the list for an identifier from GetDedicatedReferenceList and register elements
 * through AddReferencedElement. They can then look up an element's position with GetEntryPosition
 * or enumerate ReferencedElements. The element has no parent container, and its
 * ParentReferenceHandler is null.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;
using Enumerable = System.Linq.Enumerable;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    internal class GlobalReferences : BaseContainerFunctionalElement<SortedKeyDictionary<string, IDedicatedReferenceHandler>, string, IDedicatedReferenceHandler>, IGlobalReferenceHandler, IReferenceHandler, IContainerVisualizable
    {
        /// <summary>
        /// Builds the dedicated reference lists on first request; it is required, so the
        /// constructor rejects null.
        /// </summary>
        private readonly IFunctionalElementFactory m_FeFactory;

        private OrderedKeyDictionary<string, IFunctionalElement> m_References;

        /// <summary>
        /// Passes null as the parent because this element has no container above it.
        /// </summary>
        public GlobalReferences(IFSignatureFactory fSignatureFactory,IFunctionalElementFactory feFactory, IHybridDictionary<string, IDedicatedReferenceHandler> referencesDictionary): base(null,fSignatureFactory,referencesDictionary, 7)
        {
            if (feFactory == null)
                throw new ArgumentNullException("feFactory");

            this.m_FeFactory = feFactory;
        }

        IDedicatedReferenceHandler IGlobalReferenceHandler.GetDedicatedReferenceList(string identifier)
        {
            // The child key comes from the identifier, so "Motor" gives "Ref_Motor" and the same
            // identifier always maps to the same child.
            var name = string.Format("Ref_{0}", identifier);

            if (!ChildrenDictionary.ContainsKey(name))
            {
                // The factory receives this instance in both of its leading argument positions and
                // names the new list after the key.
                var drl = (IDedicatedReferenceHandler)m_FeFactory.GetDedicatedReferencesFunctionalElement(this, this, name);
                AddChildElement(drl);
            }

            // Repeated calls return the child created by the first call; this lookup relies on
            // AddChildElement having stored the new list under name.
            return this.ChildrenDictionary[name];
        }


        bool IReferenceHandler.AddReferencedElement(IFunctionalElement element)
        {
            // Keyed by the element's Name; the result is whatever the ordered dictionary's Add
            // reports for that name.
            return this.References.Add(element.Name, element);
        }

        int IReferenceHandler.GetEntryPosition(string identifier)
        {
            return this.References.GetPosition(identifier);
        }

        private OrderedKeyDictionary<string, IFunctionalElement> References
        {
            // Created lazily, so ReferencedElements and GetEntryPosition work on an empty
            // dictionary before anything has been added.
            get
            {
                if (this.m_References == null)
                    this.m_References = new OrderedKeyDictionary<string, IFunctionalElement>();
                    
                return this.m_References;
            }
        } 

        public IEnumerable<IFunctionalElement> ReferencedElements
        {
           // Returns the dictionary itself rather than a copy.
           get { return this.References; }
        }

        IReferenceHandler IReferenceHandler.ParentReferenceHandler
        {
            // Null signals that no reference handler sits above this one.
            get {  return null;
            } }

        void IContainerVisualizable.VisualizeChildren(IVisualizer visualizer, int level)
        {
            visualizer.VisualizeChildren(Children, level);
        }

        public override void Visualize(IVisualizer visualizer, int level)
        {
            // The cast picks the visualizer overload for global reference handlers.
            visualizer.Visualize((IGlobalReferenceHandler)this, level);
        }
    }
}
