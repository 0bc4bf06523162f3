/*
 * Builds and queries the recalculation net of classic targets. NewInstance constructs the net and
 * then creates its elements. Each part, wire and reference made through the creation overrides at
 * the end gets the classic FLD debug information found under its UId. The typed views let callers
 * read the base collections as classic elements and follow every rebuild, and the lookups return
 * null for missing or non-classic entries. Debug information created later is stored through
 * AddFldDIElementClassic in the same dictionary the net was given, which the net holds by
 * reference and so shares with the caller.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.NetWrapper;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.TreeWrapperV12_0;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.NetWrapperV12_0
{
    /// <summary>
    /// The recalculation net for classic targets: its elements carry the classic FLD debug
    /// information of the block, which the net finds in (and adds to) the debug information
    /// elements of the compile unit it was created with.
    /// </summary>
    internal class DebugInformationNetClassicV12_0 : DebugInformationNetV12_0
    {
        /// <summary>
        /// Kept by reference and may be null: it is the fallback for the debug information lookup
        /// and the place where AddFldDIElementClassic stores new entries.
        /// </summary>
        private readonly IDictionary<DIInfoPair, IDebugInformationCollectionKeyProvider> m_DIElements;
        /// <summary>
        /// The views below hold no elements of their own; each call reads the current base
        /// collection and casts its entries to the classic type.
        /// </summary>
        private readonly DebugInformationElementsViewV12_0<int, DebugInformationPartBase, DebugInformationPartClassicV12_0> m_Parts;
        private readonly DebugInformationElementsViewV12_0<int, DebugInformationWireBase, DebugInformationWireClassicV12_0> m_Wires;
        private readonly DebugInformationElementsViewV12_0<int, DebugInformationReferenceBase, DebugInformationReferenceClassicV12_0> m_References;
        private readonly DebugInformationElementsViewV12_0<int, DebugInformationReferenceBase, DebugInformationReferenceClassicV12_0> m_Labels;

        /// <summary>
        /// Protected, so nets are made through NewInstance, which also creates the elements.
        /// </summary>
        protected DebugInformationNetClassicV12_0(IFLDNet net, IDictionary<DIInfoPair, IDebugInformationCollectionKeyProvider> dIElements,
            IDebugBlockIdentCache debugBlockIdentCache, IDebugInformationFactory debugInformationFactory)
            : base(net, debugBlockIdentCache, debugInformationFactory)
        {
            m_DIElements = dIElements;
            // The lambdas read through a variable typed DebugInformationNetBase, so they bind to
            // that type's collections. Read through this, they would reach this class's new
            // properties, which return these very views.
            DebugInformationNetBase thisNet = this;
            m_Parts = new DebugInformationElementsViewV12_0<int, DebugInformationPartBase, DebugInformationPartClassicV12_0>(() => thisNet.DebugInformationParts);
            m_Wires = new DebugInformationElementsViewV12_0<int, DebugInformationWireBase, DebugInformationWireClassicV12_0>(() => thisNet.DebugInformationWires);
            m_References = new DebugInformationElementsViewV12_0<int, DebugInformationReferenceBase, DebugInformationReferenceClassicV12_0>(() => thisNet.DebugInformationReferences);
            m_Labels = new DebugInformationElementsViewV12_0<int, DebugInformationReferenceBase, DebugInformationReferenceClassicV12_0>(() => thisNet.DebugInformationLabels);
        }

        /// <summary>
        /// Creates the net of the given FLD net with all its elements; their classic debug
        /// information is taken from <paramref name="dIElements"/>.
        /// </summary>
        public static DebugInformationNetClassicV12_0 NewInstance(IFLDNet net, IDictionary<DIInfoPair, IDebugInformationCollectionKeyProvider> dIElements,
            IDebugBlockIdentCache debugBlockIdentCache, IDebugInformationFactory debugInformationFactory)
        {
            // Elements are created only after the constructor has finished, so m_DIElements and
            // the views are already set when the creation runs.
            DebugInformationNetClassicV12_0 debugInformationNet = new DebugInformationNetClassicV12_0(net, dIElements, debugBlockIdentCache, debugInformationFactory);
            debugInformationNet.CreateDebugInformationNetElements(dIElements);
            return debugInformationNet;
        }

        public new IReadOnlyDictionary<int, DebugInformationPartClassicV12_0> DebugInformationParts
        {
            get { return m_Parts; }
        }

        public new IReadOnlyDictionary<int, DebugInformationWireClassicV12_0> DebugInformationWires
        {
            get { return m_Wires; }
        }

        public new IReadOnlyDictionary<int, DebugInformationReferenceClassicV12_0> DebugInformationReferences
        {
            get { return m_References; }
        }

        public new IReadOnlyDictionary<int, DebugInformationReferenceClassicV12_0> DebugInformationLabels
        {
            get { return m_Labels; }
        }

        /// <summary>Rebuilds the elements from the net this instance was created for.</summary>
        public bool UpdateNet()
        {
            // Net is the FLD net passed at construction; the result is whatever the base overload
            // reports.
            return UpdateNet(Net);
        }

        public DebugInformationPartClassicV12_0 GetDebugInformationPart(int uid)
        {
            DebugInformationPartClassicV12_0 part;
            // The view's TryGetValue returns false both for a missing UId and for an element that
            // is not classic, leaving part null. An unknown UId therefore gives null rather than
            // an exception, and the wire and reference lookups below work the same way.
            m_Parts.TryGetValue(uid, out part);
            return part;
        }

        public DebugInformationWireClassicV12_0 GetDebugInformationWire(int uid)
        {
            DebugInformationWireClassicV12_0 wire;
            m_Wires.TryGetValue(uid, out wire);
            return wire;
        }

        public DebugInformationReferenceClassicV12_0 GetDebugInformationReference(int uid)
        {
            DebugInformationReferenceClassicV12_0 reference;
            m_References.TryGetValue(uid, out reference);
            return reference;
        }

        public DebugInformationConnectionClassicV12_0 GetDebugInformationConnection(IFLDPartConnection connection)
        {
            DebugInformationConnectionBase debugInformationConnection = null;
            // A null connection skips the lookup and gives null; a connection that is found but is
            // not classic also gives null through the as cast.
            if (connection != null)
            {
                base.DebugInformationConnections.TryGetValue(connection, out debugInformationConnection);
            }
            return debugInformationConnection as DebugInformationConnectionClassicV12_0;
        }

        /// <summary>The label of the network (the first one), or null.</summary>
        public DebugInformationReferenceClassicV12_0 GetFirstDebugInformationLabel()
        {
            DebugInformationReferenceClassicV12_0 label = null;
            // Only the first label UId is used. With no labels the result is null, and it is also
            // null when that UId is not in the labels view.
            int[] labelUIds = GetNetworkLabelUIds();
            if (labelUIds.Length > 0)
            {
                m_Labels.TryGetValue(labelUIds[0], out label);
            }
            return label;
        }

        public new DebugInformationConnectionClassicV12_0 GetOrCreateDebugInformationConnection(IFLDPartConnection connection)
        {
            // These three use direct casts, unlike the lookups above. A non-classic result throws
            // InvalidCastException instead of becoming null, while a null result passes through as
            // null.
            return (DebugInformationConnectionClassicV12_0)base.GetOrCreateDebugInformationConnection(connection);
        }

        public new DebugInformationPartClassicV12_0 GetOrCreateDebugInformationPart(IFLDPart part)
        {
            return (DebugInformationPartClassicV12_0)base.GetOrCreateDebugInformationPart(part);
        }

        public new DebugInformationWireClassicV12_0 GetOrCreateDebugInformationWire(IFLDWire wire)
        {
            return (DebugInformationWireClassicV12_0)base.GetOrCreateDebugInformationWire(wire);
        }

        /// <summary>
        /// Adds the classic debug information of an element to the elements this net was created
        /// with, so the compile unit keeps it.
        /// </summary>
        internal void AddFldDIElementClassic(DebugInformationFLDClassicV12_0 fldDIElementClassic)
        {
            // A net created without an element dictionary drops the entry. Otherwise the indexer
            // adds it, or replaces an entry already stored under the same key.
            if (m_DIElements != null)
            {
                m_DIElements[new DIInfoPair(fldDIElementClassic)] = fldDIElementClassic;
            }
        }

        protected override DebugInformationPartBase CreateNewDebugInformationPart(IFLDPart part, List<DebugInformationConnectionBase> partConnections,
            IDictionary<DIInfoPair, IDebugInformationCollectionKeyProvider> dIElements)
        {
            // The connections are copied into an array for the part. The debug information found
            // under the part's UId is null when the block has none for it.
            return new DebugInformationPartClassicV12_0(part, this, partConnections.ToArray()) { FldDIElementClassic = GetFldDIElementClassic(dIElements, part.UId) };
        }

        protected override DebugInformationConnectionBase CreateNewDebugInformationConnection(IFLDPartConnection connection)
        {
            return new DebugInformationConnectionClassicV12_0(connection, this);
        }

        protected override DebugInformationWireBase CreateNewDebugInformationWire(IFLDWire wire, List<DebugInformationElementBase> wireConnections,
            IDictionary<DIInfoPair, IDebugInformationCollectionKeyProvider> dIElements)
        {
            // Follows the same pattern as parts: a copied connection array, plus the debug
            // information of the wire's UId or null.
            return new DebugInformationWireClassicV12_0(wire, this, wireConnections.ToArray()) { FldDIElementClassic = GetFldDIElementClassic(dIElements, wire.UId) };
        }

        protected override DebugInformationReferenceBase CreateNewDebugInformationReference(IFLDReference reference,
            IDictionary<DIInfoPair, IDebugInformationCollectionKeyProvider> dIElements)
        {
            return new DebugInformationReferenceClassicV12_0(reference, this) { FldDIElementClassic = GetFldDIElementClassic(dIElements, reference.UId) };
        }

        /// <summary>
        /// The classic FLD debug information with the given UId among the given elements (or,
        /// where none are given, among those this net was created with).
        /// </summary>
        private DebugInformationFLDClassicV12_0 GetFldDIElementClassic(IDictionary<DIInfoPair, IDebugInformationCollectionKeyProvider> dIElements, int uid)
        {
            // A passed dictionary is used only when it holds entries; a null or empty one falls
            // back to m_DIElements. For example, with an empty dictionary and UId 5, the lookup
            // runs in the stored elements, and it gives null if those are null too. An entry found
            // that is not classic also becomes null through the as cast at the return.
            IDictionary<DIInfoPair, IDebugInformationCollectionKeyProvider> elements = dIElements != null && dIElements.Count > 0 ? dIElements : m_DIElements;
            IDebugInformationCollectionKeyProvider element = null;
            if (elements != null)
            {
                elements.TryGetValue(new DIInfoPair(uid, typeof(DebugInformationFLDClassicV12_0)), out element);
            }
            return element as DebugInformationFLDClassicV12_0;
        }
    }
}
