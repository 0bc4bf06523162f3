/*
 * A parentless container with two separate collections. Its children are dedicated reference
 * lists, keyed by "Ref_" plus the requested identifier and kept sorted. Beside them is a lazily
 * created ordered dictionary of referenced elements, keyed by element name, whose positions answer
 * GetEntryPosition. It heads the reference handler chain, since ParentReferenceHandler is null.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    /// <summary>
    /// The global references of a runtime group: one dedicated reference list per referring
    /// element (created on first request), and the referenced elements in the order they were added.
    /// </summary>
    internal class GlobalReferences : BaseContainerFunctionalElement<SortedKeyDictionary<string, IDedicatedReferenceHandler>, string, IDedicatedReferenceHandler>, IGlobalReferenceHandler
    {
        private readonly IFunctionalElementFactory m_FeFactory;

        private OrderedKeyDictionary<string, IFunctionalElement> m_References;

        public GlobalReferences(IFSignatureFactory fSignatureFactory, IFunctionalElementFactory feFactory)
            : base(null, fSignatureFactory, 7)
        {
            if (feFactory == null)
                throw new ArgumentNullException("feFactory");

            m_FeFactory = feFactory;
        }

        IDedicatedReferenceHandler IGlobalReferenceHandler.GetDedicatedReferenceList(string identifier)
        {
            // For example, the identifier "A" gives the child key "Ref_A".
            var name = string.Format("Ref_{0}", identifier);

            // A list is created only when its key is missing, so repeated requests for one
            // identifier return the same list. The factory's result is cast, and the cast throws
            // if the result is not an IDedicatedReferenceHandler.
            if (!ChildrenDictionary.ContainsKey(name))
            {
                // This element is passed twice, as the new list's parent and as its owning
                // reference handler.
                var drl = (IDedicatedReferenceHandler)m_FeFactory.GetDedicatedReferencesFunctionalElement(this, this, name);
                AddChildElement(drl);
            }

            return ChildrenDictionary[name];
        }

        bool IReferenceHandler.AddReferencedElement(IFunctionalElement element)
        {
            // The key is the element's Name, so elements with equal names share one key. The
            // returned flag is whatever OrderedKeyDictionary.Add reports.
            return References.Add(element.Name, element);
        }

        int IReferenceHandler.GetEntryPosition(string identifier)
        {
            // The position is taken from the ordered dictionary of referenced elements and not
            // from the child lists.
            return References.GetPosition(identifier);
        }

        private OrderedKeyDictionary<string, IFunctionalElement> References
        {
            // Created on first use, both by readers and by AddReferencedElement.
            get { return m_References ?? (m_References = new OrderedKeyDictionary<string, IFunctionalElement>()); }
        }

        public IEnumerable<IFunctionalElement> ReferencedElements
        {
            get { return References; }
        }

        IReferenceHandler IReferenceHandler.ParentReferenceHandler
        {
            // Null: there is no handler above this one.
            get { return null; }
        }

        public override void Visualize(IVisualizer visualizer, int level)
        {
            // The cast chooses the visualizer overload for IGlobalReferenceHandler.
            visualizer.Visualize((IGlobalReferenceHandler)this, level);
        }
    }
}
