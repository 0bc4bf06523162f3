/*
 * Presents a V12.0 FLD net's parts, wires, references and labels as typed dictionaries keyed by
 * int uid, over the base class's collections, so the status recalculation can look up V12.0
 * elements by uid. The constructor builds four read-only views from delegates that read the base
 * collections, and the new properties hide the base properties with these typed views. The Get
 * methods are lookups that drop the found flag, and the Try methods pass straight to the views.
 * The overridden factory hooks make the base build V12.0 part, connection, wire and reference
 * objects, each given this net. GetListOfAllEditorDebugValues gathers editor request values across
 * all four views.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.NetWrapper;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugUnitSupplier;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.NetWrapperV12_0;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0
{
    /// <summary>
    /// The FLD net of the V12.0 debug information as the status recalculation works on it: the
    /// net's parts, wires, references and labels as V12.0 recalculation elements, and the editor
    /// requests made on them.
    /// </summary>
    internal abstract class DebugInformationNetV12_0 : DebugInformationNetBase, DebugStatusRecalculatorFacade.IRecalculationNetwork
    {
        /// <summary>
        /// Labels use the same reference types as references but have their own view, so a label
        /// uid is found only through the label methods.
        /// </summary>
        private readonly DebugInformationElementsViewV12_0<int, DebugInformationPartBase, DebugInformationPartV12_0> m_Parts;
        private readonly DebugInformationElementsViewV12_0<int, DebugInformationWireBase, DebugInformationWireV12_0> m_Wires;
        private readonly DebugInformationElementsViewV12_0<int, DebugInformationReferenceBase, DebugInformationReferenceV12_0> m_References;
        private readonly DebugInformationElementsViewV12_0<int, DebugInformationReferenceBase, DebugInformationReferenceV12_0> m_Labels;

        protected DebugInformationNetV12_0(IFLDNet net, IDebugBlockIdentCache debugBlockIdentCache, IDebugInformationFactory debugInformationFactory)
            : base(net, debugBlockIdentCache, debugInformationFactory)
        {
            // base. is needed here: the new properties below hide the base ones, so
            // this.DebugInformationParts would hand the view back to itself instead of the base
            // collection. The view gets a delegate, not the collection, and reads it when it is
            // used.
            m_Parts = new DebugInformationElementsViewV12_0<int, DebugInformationPartBase, DebugInformationPartV12_0>(() => base.DebugInformationParts);
            m_Wires = new DebugInformationElementsViewV12_0<int, DebugInformationWireBase, DebugInformationWireV12_0>(() => base.DebugInformationWires);
            m_References = new DebugInformationElementsViewV12_0<int, DebugInformationReferenceBase, DebugInformationReferenceV12_0>(() => base.DebugInformationReferences);
            m_Labels = new DebugInformationElementsViewV12_0<int, DebugInformationReferenceBase, DebugInformationReferenceV12_0>(() => base.DebugInformationLabels);
        }

        /// <summary>All parts in the net.</summary>
        public new IReadOnlyDictionary<int, DebugInformationPartV12_0> DebugInformationParts
        {
            get { return m_Parts; }
        }

        /// <summary>All wires in the net.</summary>
        public new IReadOnlyDictionary<int, DebugInformationWireV12_0> DebugInformationWires
        {
            get { return m_Wires; }
        }

        /// <summary>All references in the net.</summary>
        public new IReadOnlyDictionary<int, DebugInformationReferenceV12_0> DebugInformationReferences
        {
            get { return m_References; }
        }

        /// <summary>All labels in the net.</summary>
        public new IReadOnlyDictionary<int, DebugInformationReferenceV12_0> DebugInformationLabels
        {
            get { return m_Labels; }
        }

        /// <summary>The editor debug values of all requests made on this net (built on the first recalculation).</summary>
        public List<IDebugValueRecalculateableV12_0> ListOfAllEditorDebugValues { get; set; }

        /// <summary>Every request made on this net, in the order it was made.</summary>
        public List<FLDRequestV12_0> ListOfAllFLDRequests { get; set; }

        /// <summary>
        /// When the uid is not found, this returns whatever the view's TryGetValue leaves in the
        /// out value, and the found flag is lost. Callers that must tell a missing uid from a
        /// present one use TryGetRecalculationPart.
        /// </summary>
        public DebugInformationPartV12_0 GetRecalculationPart(int uid)
        {
            DebugInformationPartV12_0 part;
            TryGetRecalculationPart(uid, out part);
            return part;
        }

        /// <summary>
        /// Same pattern as GetRecalculationPart, for wires; a missing uid cannot be told apart from
        /// a found one here.
        /// </summary>
        public DebugInformationWireV12_0 GetRecalculationWire(int uid)
        {
            DebugInformationWireV12_0 wire;
            TryGetRecalculationWire(uid, out wire);
            return wire;
        }

        public DebugInformationReferenceV12_0 GetRecalculationReference(int uid)
        {
            DebugInformationReferenceV12_0 reference;
            TryGetRecalculationReference(uid, out reference);
            return reference;
        }

        public DebugInformationReferenceV12_0 GetRecalculationLabel(int uid)
        {
            DebugInformationReferenceV12_0 label;
            TryGetRecalculationLabel(uid, out label);
            return label;
        }

        /// <summary>
        /// Looks in parts only, so a uid that belongs to a wire, reference or label gives false
        /// here.
        /// </summary>
        public bool TryGetRecalculationPart(int uid, out DebugInformationPartV12_0 part)
        {
            return m_Parts.TryGetValue(uid, out part);
        }

        public bool TryGetRecalculationWire(int uid, out DebugInformationWireV12_0 wire)
        {
            return m_Wires.TryGetValue(uid, out wire);
        }

        public bool TryGetRecalculationReference(int uid, out DebugInformationReferenceV12_0 reference)
        {
            return m_References.TryGetValue(uid, out reference);
        }

        public bool TryGetRecalculationLabel(int uid, out DebugInformationReferenceV12_0 label)
        {
            return m_Labels.TryGetValue(uid, out label);
        }

        /// <summary>
        /// Collects the editor debug values of the requests made on the parts, wires, references
        /// and labels of this net, each value once.
        /// </summary>
        public List<IDebugValueRecalculateableV12_0> GetListOfAllEditorDebugValues()
        {
            // Cast is needed to give the sequence the common element type. After it, the wire,
            // reference and label sequences can join by interface covariance. Order is parts, then
            // wires, references, labels.
            IEnumerable<IRecalculationElementV12_0> elements = m_Parts.Values.Cast<IRecalculationElementV12_0>()
                .Concat(m_Wires.Values)
                .Concat(m_References.Values)
                .Concat(m_Labels.Values);
            // Null entries are dropped first. Distinct then uses the values' own equality, so a
            // value shared by several elements appears once, at its first place. A net with no
            // requests gives an empty list.
            return elements.SelectMany(element => element.DebugRequestsValuesEditor.Values)
                .Where(value => value != null)
                .Distinct()
                .ToList();
        }

        protected override DebugInformationPartBase CreateNewDebugInformationPart(IFLDPart part, List<DebugInformationConnectionBase> partConnections,
            IDictionary<DIInfoPair, IDebugInformationCollectionKeyProvider> dIElements)
        {
            // dIElements is not used by the V12.0 part. The connections are copied to an array, so
            // later changes to the list don't reach the part.
            return new DebugInformationPartV12_0(part, this, partConnections.ToArray());
        }

        protected override DebugInformationConnectionBase CreateNewDebugInformationConnection(IFLDPartConnection connection)
        {
            return new DebugInformationConnectionV12_0(connection, this);
        }

        protected override DebugInformationWireBase CreateNewDebugInformationWire(IFLDWire wire, List<DebugInformationElementBase> wireConnections,
            IDictionary<DIInfoPair, IDebugInformationCollectionKeyProvider> dIElements)
        {
            // As for parts, the wire's connections are copied to an array and dIElements is not
            // used.
            return new DebugInformationWireV12_0(wire, this, wireConnections.ToArray());
        }

        protected override DebugInformationReferenceBase CreateNewDebugInformationReference(IFLDReference reference,
            IDictionary<DIInfoPair, IDebugInformationCollectionKeyProvider> dIElements)
        {
            // Unlike parts and wires, a reference gets no connection list, only the reference and
            // this net.
            return new DebugInformationReferenceV12_0(reference, this);
        }
    }
}
