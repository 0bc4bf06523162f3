using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.NetWrapper
{
    /// <summary>
    /// Base class for all FLD net debug information helpers.
    /// 
    /// Accessible by  
    /// - Native plugins and daemon plugins
    /// </summary>
    internal abstract class DebugInformationNetBase : IDisposable
    {
        /// <summary>
        /// Gets the net.
        /// This returns an original FLD net instance which is changed with the next compile.
        /// </summary>
        public IFLDNet Net
        {
            get
            {
                return m_Net;
            }
        }

        /// <summary>
        /// All parts in the net.
        /// </summary>
        public IDictionary<int, DebugInformationPartBase> DebugInformationParts
        {
            get
            {
                return m_DebugInformationParts;
            }
        }

        /// <summary>
        /// All wires in the net.
        /// </summary>
        public IDictionary<int, DebugInformationWireBase> DebugInformationWires
        {
            get
            {
                return m_Wires;
            }
        }

        /// <summary>
        /// All references in the net.
        /// </summary>
        public IDictionary<int, DebugInformationReferenceBase> DebugInformationReferences
        {
            get
            {
                return m_References;
            }
        }

        /// <summary>
        /// All labels in the net.
        /// </summary>
        public IDictionary<int, DebugInformationReferenceBase> DebugInformationLabels
        {
            get
            {
                return m_Labels;
            }
        }

        /// <summary>
        /// All connections.
        /// </summary>
        public IDictionary<IFLDPartConnection, DebugInformationConnectionBase> DebugInformationConnections
        {
            get
            {
                return m_Connections;
            }
        }

        /// <summary>
        /// gets the <see cref="IDebugUnitInformation"/> of the compile unit which includes the net.
        /// For unported pages or info blocks, it may be null.
        /// </summary>
        /// <remarks>
        /// should not be used by external, only internally;
        /// because of unported pages or info blocks
        /// </remarks>
        internal IDebugUnitInformation DebugUnitInformationInternal
        {
            get
            {
                IDebugUnitInformation debugUnitInformation = null;
                // DebugUnitInformation is read only when both the net and its compile unit exist;
                // otherwise the property yields null instead of throwing.
                if (Net != null && Net.Dependency.CompileUnit != null)
                {
                    // Unique debugging info object referred by this element.
                    debugUnitInformation = Net.Dependency.CompileUnit.DebugUnitInformation;
                }
                return debugUnitInformation;
            }
        }

        /// <summary>
        /// Gets the programming language for which this network was compiled.
        /// </summary>
        public ProgrammingLanguage ProgrammingLanguage
        {
            get
            {
                if (!m_ProgrammingLanguage.HasValue)
                {
                    // The language is resolved once and cached in the nullable field, so later
                    // calls never ask the helper again. A later recompile of the same net does not
                    // refresh this value.
                    m_ProgrammingLanguage = DebugInformationCommonHelper.GetProgrammingLanguageForDebugInfo(Net);
                }

                // After the first assignment HasValue is true, so GetValueOrDefault returns the
                // resolved language, never the enum default.
                return m_ProgrammingLanguage.GetValueOrDefault();
            }
        }

        /// <summary>
        /// Gets the current mnemonic. Returns the mnemonic that was used for the compilation. Returns empty string-
        /// for NONE mnemonic.
        /// </summary>
        public Siemens.Automation.DomainModel.Mnemonic Mnemonic
        {
            get
            {
                // The mnemonic is not cached. Every read goes through CodeBlock and the PLC
                // service container, so the compile unit's parent must be an ICodeBlock at the
                // time of the call.
                return ((IBlockLogicExtractionInterface)CodeBlock.PLC.Services.Get<IBlockLogicExtractionInterface>()).CurrentMNemonic;
            }
        }

        /// <summary>
        /// Gets the code block.
        /// </summary>
        public ICodeBlock CodeBlock { get { return (ICodeBlock)Net.Dependency.CompileUnit.Parent; } }

        /// <summary>
        /// Gets the target name for which this network was compiled.
        /// </summary>
        public string Target
        {
            get
            {
                return Net.Target;
            }
        }

        /// <summary>
        /// Gets the target type for which this network was compiled.
        /// </summary>
        public TargetType TargetType
        {
            get
            {
                // A net with no target type set is reported as MC7Plus, so callers never see
                // TargetType.None from this property.
                var targetType = CompilerSettingsFLD.GetTargetType(Net);
                if (targetType == TargetType.None)
                {
                    targetType = TargetType.MC7Plus;
                }

                return targetType;
            }
        }

        /// <summary>
        /// Gets the DebugBlockIdentCache instance for the connected CUD.
        /// </summary>
        /// <value>
        /// The debug BIC.
        /// </value>
        public IDebugBlockIdentCache DebugBlockIdentCache
        {
            get
            {
                return m_DebugBlockIdentCache;
            }
        }

        /// <summary>
        /// Gets the debug information factory.
        /// </summary>
        /// <value>
        /// The debug information factory.
        /// </value>
        public IDebugInformationFactory DebugInformationFactory
        {
            get
            {
                return m_DebugInformationFactory;
            }
        }

        /// <summary>
        /// Constructor for the DebugInformationNetBase.
        /// </summary>
        /// <param name="net">The net from which this instance will be constructed.</param>
        /// <param name="debugBlockIdentCache">The DBIC instance related to the CUD which includes the net instance.</param>
        /// <param name="debugInformationFactory">Factory.</param>
        /// <exception cref="System.ArgumentNullException">
        /// If parameter model is null.
        ///  or
        /// debugInformationFactory null
        /// </exception>
        protected DebugInformationNetBase(
            IFLDNet net,
            IDebugBlockIdentCache debugBlockIdentCache,
            IDebugInformationFactory debugInformationFactory)
        {
            // Only the net and the factory are required. The block ident cache may be null and is
            // stored as given.
            if (net == null)
            {
                throw new ArgumentNullException("net");
            }

            if (debugInformationFactory == null)
            {
                throw new ArgumentNullException("debugInformationFactory");
            }

            m_Net = net;
            m_DebugBlockIdentCache = debugBlockIdentCache;
            m_DebugInformationFactory = debugInformationFactory;
        }

        /// <summary>
        /// Updates this FLD debug information net helper by the given net.
        /// If changes are detected it is necessary to call <see cref="CreateDebugInformationNetElements"/> to update this instance.
        /// </summary>
        /// <param name="net">The source net to update on.</param>
        /// <returns>True if the net is successful updated else false.</returns>
        public bool UpdateNet(IFLDNet net)
        {
            bool updateSucceded = false;
            // A null net returns false and leaves the existing wrappers untouched. The given net
            // itself is never stored; the rebuild always works on the net passed to the
            // constructor.
            if (net != null)
            {
                // Release all respectively create all debug information network elements.
                UnlinkDebugInformationNetElements();
                // Unlinking must run before creating, because the rebuild reuses old wrappers and
                // relinks them. Unlinking afterwards would detach the wrappers that were just
                // reused.
                CreateDebugInformationNetElements();

                updateSucceded = true;
            }

            return updateSucceded;
        }

        /// <summary>
        /// Creates the debug information network elements from the attached FLD net.
        /// </summary>
        /// <param name="dIElements">All debug elements in a list (dictionary) for faster access.</param>
        protected void CreateDebugInformationNetElements(IDictionary<DIInfoPair, IDebugInformationCollectionKeyProvider> dIElements = null)
        {
#pragma warning disable 1591 // because of the parameter xml comments.
            // If not already created, create a new accessible element dictionary with a declared minimum capacity.
            if (dIElements == null)
            {
                // Capacity zero keeps the default dictionary cheap when no caller supplies one. It
                // is only passed on to the virtual factory methods.
                dIElements = new Dictionary<DIInfoPair, IDebugInformationCollectionKeyProvider>(0);
            }

            // Save the old network elements lists for potential relinking.
            IDictionary<int, DebugInformationPartBase> oldParts = m_DebugInformationParts;
            // The old dictionaries are kept only as lookup sources for reuse. They are replaced,
            // not cleared, so wrappers that are not reused simply drop out of the new collections.
            IDictionary<int, DebugInformationReferenceBase> oldReferences = m_References;
            IDictionary<int, DebugInformationReferenceBase> oldLabels = m_Labels;
            IDictionary<int, DebugInformationWireBase> oldWires = m_Wires;
            IDictionary<IFLDPartConnection, DebugInformationConnectionBase> oldConnections = m_Connections;

            // Create new network elements lists.
            m_DebugInformationParts = new Dictionary<int, DebugInformationPartBase>(m_Net.Parts.Count);
            m_References = new Dictionary<int, DebugInformationReferenceBase>(m_Net.References.Count);
            m_Labels = new Dictionary<int, DebugInformationReferenceBase>(m_Net.Labels.Count);
            m_Wires = new Dictionary<int, DebugInformationWireBase>(m_Net.Wires.Count);
            m_Connections = new Dictionary<IFLDPartConnection, DebugInformationConnectionBase>();

            // New wires are connected to new parts for speed reason.
            // If not try to get already existing entries before creating new ones.
            foreach (IFLDPart fldPart in m_Net.Parts.Values)
            {
                // Parts must be processed before wires, because each part fills m_Connections, and
                // wires then find those connection wrappers instead of creating duplicates.
                GetOrCreateDebugInformationPart(oldParts, oldConnections, dIElements, fldPart);
            }

            foreach (IFLDReference reference in m_Net.References.Values)
            {
                // References must exist before wires, because the wire loop indexes m_References
                // directly and would throw KeyNotFoundException for a reference that was not
                // wrapped first.
                GetOrCreateDebugInformationReference(oldReferences, dIElements, reference);
            }

            foreach (IFLDWire wire in m_Net.Wires.Values)
            {
                GetOrCreateDebugInformationWire(oldWires, oldConnections, dIElements, wire);
            }

            foreach (IFLDLabel label in m_Net.Labels.Values)
            {
                // Labels come last; nothing else in the rebuild looks them up.
                GetOrCreateDebugInformationLabelReference(oldLabels, dIElements, label);
            }
#pragma warning restore 1591 // because of the parameter xml comments.
        }

        #region Private methods

        /// <summary>
        /// Gets or creates a reference in this net instance.
        /// All references loaded by this method are lookuped expensive.
        /// </summary>
        /// <param name="alreadyExistingReferences">Already existing references of an old instance of this class.</param>
        /// <param name="dIElements">Debug information elements.</param>
        /// <param name="reference">The original reference to that the returned debug information object will be linked.</param>
        /// <returns>The debug information part instance.</returns>
        private DebugInformationReferenceBase GetOrCreateDebugInformationReference(
            IDictionary<int, DebugInformationReferenceBase> alreadyExistingReferences,
            IDictionary<DIInfoPair, IDebugInformationCollectionKeyProvider> dIElements,
            IFLDReference reference)
        {
            DebugInformationReferenceBase referenceDebugInfo;

            // Try to get from older net and relink to the FLD reference.
            if (alreadyExistingReferences != null
                && alreadyExistingReferences.TryGetValue(reference.UId, out referenceDebugInfo)
                && referenceDebugInfo.IsLinkedToFldElement(reference))
            {
                // An old wrapper is reused only if it is still linked to the same FLD element. For
                // the same UId with a different element, it falls through and a new wrapper is
                // created.
                referenceDebugInfo.RelinkDebugInformationElement();

                // Add to collection in this net instance.
                m_References.Add(reference.UId, referenceDebugInfo);
            }
            else if (m_References.TryGetValue(reference.UId, out referenceDebugInfo))
            {
                // This branch handles a UId already added during the current build, which happens
                // when the public overload is called for an element that is already wrapped.
                if (referenceDebugInfo.IsLinkedToFldElement(reference))
                {
                    // Nothing to do.
                    referenceDebugInfo.RelinkDebugInformationElement();
                }
                else
                {
                    // PACELASK-9363: Inconsistent debugging information
                    // In this case the debug instance is not linked to the same FLD element.
                    m_References.Remove(reference.UId);
                    // Clearing the variable makes the creation step below build a fresh wrapper in
                    // place of the removed, mismatched one.
                    referenceDebugInfo = null;
                }
            }

            if (referenceDebugInfo == null)
            {
                referenceDebugInfo = CreateNewDebugInformationReference(reference, dIElements);
                // The new wrapper is keyed by its own UId. This is expected to equal
                // reference.UId; otherwise the next lookup for this reference would miss it.
                m_References.Add(referenceDebugInfo.UId, referenceDebugInfo);
            }

            return referenceDebugInfo;
        }

        /// <summary>
        /// Gets or creates a label in this net instance.
        /// All labels loaded by this method are lookuped expensive.
        /// </summary>
        /// <param name="alreadyExistingLabels">Already existing labels of an old instance of this class.</param>
        /// <param name="dIElements">Debug information elements.</param>
        /// <param name="label">The original label to that the returned debug information object will be linked.</param>
        private void GetOrCreateDebugInformationLabelReference(
            IDictionary<int, DebugInformationReferenceBase> alreadyExistingLabels,
            IDictionary<DIInfoPair, IDebugInformationCollectionKeyProvider> dIElements,
            IFLDLabel label)
        {
            DebugInformationReferenceBase labelDebugInfo;

            // Try to get from older net and relink to the FLD reference.
            if (alreadyExistingLabels != null
                && alreadyExistingLabels.TryGetValue(label.UId, out labelDebugInfo)
                && labelDebugInfo.IsLinkedToFldElement(label))
            {
                labelDebugInfo.RelinkDebugInformationElement();
                m_Labels.Add(label.UId, labelDebugInfo);
            }
            else if (m_Labels.TryGetValue(label.UId, out labelDebugInfo))
            {
                // As in the other get-or-create methods, the mismatch branch clears labelDebugInfo,
                // so a new wrapper is created below in place of the removed one.
                if (labelDebugInfo.IsLinkedToFldElement(label))
                {
                    // Nothing to do.
                    labelDebugInfo.RelinkDebugInformationElement();
                }
                else
                {
                    // PACELASK-9363: Inconsistent debugging information
                    // In this case the debug instance is not linked to the same FLD element.
                    m_Labels.Remove(label.UId);
                    labelDebugInfo = null;
                }
            }

            if (labelDebugInfo == null)
            {
                // Labels are wrapped as references, so the same factory method and wrapper type
                // serve both collections.
                labelDebugInfo = CreateNewDebugInformationReference((IFLDReference)label, dIElements);
                m_Labels.Add(labelDebugInfo.UId, labelDebugInfo);
            }
        }

        /// <summary>
        /// Gets or creates a wire in this net instance.
        /// All wires loaded by this method are lookuped expensive.
        /// </summary>
        /// <param name="alreadyExistingWires">Already existing wires of an old instance of this class.</param>
        /// <param name="alreadyExistingConnections">Already existing connections of an old instance of this class.</param>
        /// <param name="dIElements">Debug information elements.</param>
        /// <param name="wire">The original wire to that the returned debug information object will be linked.</param>
        /// <returns>The debug information wire instance.</returns>
        private DebugInformationWireBase GetOrCreateDebugInformationWire(
            IDictionary<int, DebugInformationWireBase> alreadyExistingWires,
            IDictionary<IFLDPartConnection, DebugInformationConnectionBase> alreadyExistingConnections,
            IDictionary<DIInfoPair, IDebugInformationCollectionKeyProvider> dIElements,
            IFLDWire wire)
        {
            // To avoid loosing relationship to referenced objects we collect all endpoint connections.
            List<DebugInformationElementBase> wireConnections = new List<DebugInformationElementBase>();
            // Endpoint wrappers are gathered before the wire is reused or created, so both paths
            // get the same connection list in the same order as GetConnections.
            foreach (var sourceConnection in wire.AccessHelper.GetConnections())
            {
                DebugInformationElementBase connection = null;
                IFLDReference referenceConnection = sourceConnection.AsReference;
                if (referenceConnection != null)
                {
                    // Indexing throws if the reference was not wrapped yet. This relies on
                    // CreateDebugInformationNetElements having processed all references before any
                    // wire.
                    connection = m_References[referenceConnection.UId];
                }
                else
                {
                    IFLDPartConnection partConnection = sourceConnection as IFLDPartConnection;
                    if (partConnection != null)
                    {
                        connection = GetOrCreateDebugInformationConnection(alreadyExistingConnections, partConnection);
                    }

                    // WireEndpoint unknown or not handled (IFLDCtrlRoomConnection)
                }

                // Endpoints that are neither a reference nor a part connection add a null entry.
                // This keeps the list positions aligned with the wire's endpoints.
                wireConnections.Add(connection);
            }

            DebugInformationWireBase wireDebugInfo;

            // Try to get from older net and relink to the FLD wire.
            if (alreadyExistingWires != null
                && alreadyExistingWires.TryGetValue(wire.UId, out wireDebugInfo)
                && wireDebugInfo.IsLinkedToFldElement(wire))
            {
                // Relinking passes the freshly gathered endpoints, so a reused wire follows any
                // endpoint changes made in the recompiled net.
                wireDebugInfo.RelinkDebugInformationElement(wireConnections.ToArray());

                // Add to collection in this net instance.
                m_Wires.Add(wire.UId, wireDebugInfo);
            }
            else if (m_Wires.TryGetValue(wire.UId, out wireDebugInfo))
            {
                if (wireDebugInfo.IsLinkedToFldElement(wire))
                {
                    // Nothing to do.
                    wireDebugInfo.RelinkDebugInformationElement(wireConnections.ToArray());
                }
                else
                {
                    // PACELASK-9363: Inconsistent debugging information
                    m_Wires.Remove(wire.UId);
                    wireDebugInfo = null;
                }
            }

            if (wireDebugInfo == null)
            {
                wireDebugInfo = CreateNewDebugInformationWire(wire, wireConnections, dIElements);
                m_Wires.Add(wireDebugInfo.UId, wireDebugInfo);
            }

            return wireDebugInfo;
        }

        /// <summary>
        /// Gets or creates a part in this net instance.
        /// All parts loaded by this method are lookuped expensive.
        /// </summary>
        /// <param name="alreadyExistingParts">Already existing parts of an old instance of this class.</param>
        /// <param name="alreadyExistingConnections">Already existing connections of an old instance of this class.</param>
        /// <param name="dIElements">Debug information references (is this method is called from any method where all references are gotten first).</param>
        /// <param name="part">The part for that the debug information wrapper will be returned.</param>
        /// <returns>The debug information part instance.</returns>
        private DebugInformationPartBase GetOrCreateDebugInformationPart(
            IDictionary<int, DebugInformationPartBase> alreadyExistingParts,
            IDictionary<IFLDPartConnection, DebugInformationConnectionBase> alreadyExistingConnections,
            IDictionary<DIInfoPair, IDebugInformationCollectionKeyProvider> dIElements,
            IFLDPart part)
        {
            // To avoid loosing relationship to connected objects we collect all endpoint connections
            List<DebugInformationConnectionBase> partConnections = new List<DebugInformationConnectionBase>();
            // Each connection is resolved first, so a reused part and a new part share the same
            // connection wrappers as the wires that attach to them later.
            foreach (var connection in part.AccessHelper.GetConnections())
            {
                DebugInformationConnectionBase connectionDebugInfo =
                    GetOrCreateDebugInformationConnection(alreadyExistingConnections, connection);
                partConnections.Add(connectionDebugInfo);
            }

            DebugInformationPartBase partDebugInfo;

            // Try to get from alreadyExistingParts and relink to the FLD part.
            if (alreadyExistingParts != null
                && alreadyExistingParts.TryGetValue(part.UId, out partDebugInfo)
                && partDebugInfo.IsLinkedToFldElement(part))
            {
                // A reused part is relinked with the current connection wrappers, not with the
                // ones it held before the recompile.
                partDebugInfo.RelinkDebugInformationElement(partConnections.ToArray());

                // Add to collection in this net instance.
                m_DebugInformationParts.Add(part.UId, partDebugInfo);
            }
            else if (m_DebugInformationParts.TryGetValue(part.UId, out partDebugInfo))
            {
                if (partDebugInfo.IsLinkedToFldElement(part))
                {
                    // Nothing to do.
                    partDebugInfo.RelinkDebugInformationElement(partConnections.ToArray());
                }
                else
                {
                    // PACELASK-9363: Inconsistent debugging information
                    m_DebugInformationParts.Remove(part.UId);
                    partDebugInfo = null;
                }
            }

            if (partDebugInfo == null)
            {
                partDebugInfo = CreateNewDebugInformationPart(part, partConnections, dIElements);
                m_DebugInformationParts.Add(partDebugInfo.UId, partDebugInfo);
            }

            return partDebugInfo;
        }

        /// <summary>
        /// Gets or creates the debug information connection.
        /// All connections loaded by this method are lookuped expensive.
        /// </summary>
        /// <param name="alreadyExistingConnections"> Already existing connections of an old instance of this class.</param>
        /// <param name="connection">The connection.</param>
        /// <returns>The debug information connection instance.</returns>
        /// <exception cref="System.ArgumentNullException">connection.</exception>
        private DebugInformationConnectionBase GetOrCreateDebugInformationConnection(
            IDictionary<IFLDPartConnection, DebugInformationConnectionBase> alreadyExistingConnections,
            IFLDPartConnection connection)
        {
            // Null is rejected here, although part connections come straight from GetConnections,
            // and wires pass only non-null part connections.
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            DebugInformationConnectionBase connectionDebugInfo;

            // Try to get from older net and relink to the FLD conection.
            if (alreadyExistingConnections != null &&
                alreadyExistingConnections.TryGetValue(connection, out connectionDebugInfo))
            {
                // Test connection is linked to a part or reference already in this net - use value!
                // If true it is already related to a new created net (get it from the new net!).
                if (!m_Connections.ContainsKey(connection))
                {
                    // Add to collection in this new net instance.
                    m_Connections.Add(connection, connectionDebugInfo);
                }

                // Within an existing old net the connection could be relinked.
                // But there maybe changed net elements which could lead to errors if one relinks parts or references again.
            }
            else if (!m_Connections.TryGetValue(connection, out connectionDebugInfo))
            {
                // PACELASK-9363: Inconsistent debugging information
                // Create a new debug information connection and relink all respective dependents (new wires, parts, ...).
                connectionDebugInfo = CreateNewDebugInformationConnection(connection);
                // A connection already present in m_Connections is returned as is. Only unseen
                // connections get a new wrapper.
                m_Connections.Add(connection, connectionDebugInfo);
            }

            return connectionDebugInfo;
        }

        /// <summary>
        /// Creates the  debug information part instance.
        /// It is virtual to have the possibility to reimplment this method in derived classes (e.g. for the Test Framework).
        /// </summary>
        /// <param name="part">The original FLD part instance.</param>
        /// <param name="partConnections">The connections of the original part.</param>
        /// <param name="dIElements">The dictionary of all debug information elements.</param>
        /// <returns>The debug information part.</returns>
        protected virtual DebugInformationPartBase CreateNewDebugInformationPart(IFLDPart part, List<DebugInformationConnectionBase> partConnections,
            IDictionary<DIInfoPair, IDebugInformationCollectionKeyProvider> dIElements)
        {
            // dIElements is not used by the base implementation; derived factories may use it.
            return new DebugInformationPartBase(part, this, partConnections.ToArray());
        }

        /// <summary>
        /// Creates the debug information connection instance.
        /// It is virtual to have the possibility to reimplment this method in derived classes (e.g. for the Test Framework).
        /// </summary>
        /// <param name="connection">The original FLD connection instance.</param>
        /// <returns>The debug information connection</returns>
        protected virtual DebugInformationConnectionBase CreateNewDebugInformationConnection(IFLDPartConnection connection)
        {
            return new DebugInformationConnectionBase(connection, this);
        }

        /// <summary>
        /// Creates the debug information wire instance.
        /// It is virtual to have the possibility to reimplment this method in derived classes (e.g. for the Test Framework).
        /// </summary>
        /// <param name="wire">The original FLD wire instance.</param>
        /// <param name="wireConnections">The connections of the original wire.</param>
        /// <param name="dIElements">The dictionary of all debug information elements.</param>
        /// <returns>The debug information wire.</returns>
        protected virtual DebugInformationWireBase CreateNewDebugInformationWire(IFLDWire wire, List<DebugInformationElementBase> wireConnections,
            IDictionary<DIInfoPair, IDebugInformationCollectionKeyProvider> dIElements)
        {
            return new DebugInformationWireBase(wire, this, wireConnections.ToArray());
        }

        /// <summary>
        /// Creates the debug information reference instance.
        /// It is virtual to have the possibility to reimplment this method in derived classes (e.g. for the Test Framework).
        /// </summary>
        /// <param name="reference">The original FLD reference instance.</param>
        /// <param name="dIElements">The dictionary of all debug information elements.</param>
        /// <returns>The debug information reference</returns>
        protected virtual DebugInformationReferenceBase CreateNewDebugInformationReference(IFLDReference reference,
            IDictionary<DIInfoPair, IDebugInformationCollectionKeyProvider> dIElements)
        {
            return new DebugInformationReferenceBase(reference, this);
        }

        /// <summary>
        /// Unlinks the debug information network elements.
        /// </summary>
        private void UnlinkDebugInformationNetElements()
        {
            // Parts
            if (m_DebugInformationParts != null)
            {
                // Labels and connections are not unlinked here. Only parts, wires and references
                // are detached before a rebuild.
                foreach (DebugInformationPartBase part in m_DebugInformationParts.Values)
                {
                    part.UnlinkDebugInformationElement();
                }
            }

            // Wires
            if (m_Wires != null)
            {
                foreach (DebugInformationWireBase wire in m_Wires.Values)
                {
                    wire.UnlinkDebugInformationElement();
                }
            }

            // (Normal) references
            if (m_References != null)
            {
                foreach (DebugInformationReferenceBase reference in m_References.Values)
                {
                    reference.UnlinkDebugInformationElement();
                }
            }
        }

        #endregion

        /// <summary>
        /// This method gets all the network label UIDs.
        /// </summary>
        /// <returns>
        /// This method returns all UIDs of the network labels.
        /// </returns>
        public int[] GetNetworkLabelUIds()
        {
            List<int> networkLabelUIds = new List<int>();

            // A net without labels yields an empty array rather than null.
            if (Net.Labels != null)
            {
                foreach (IFLDReference fldReference in Net.Labels.Values)
                {
                    networkLabelUIds.Add(fldReference.UId);
                }
            }

            return networkLabelUIds.ToArray();
        }

        /// <summary>
        /// Gets or creates a debug information connection.
        /// </summary>
        /// <param name="connection">FLD connection.</param>
        /// <returns>Related debug information connection.</returns>
        public DebugInformationConnectionBase GetOrCreateDebugInformationConnection(IFLDPartConnection connection)
        {
            // Passing null for the old collections means only the current build's dictionaries are
            // searched, so these public overloads never pull wrappers from a previous build.
            return GetOrCreateDebugInformationConnection(null, connection);
        }

        /// <summary>
        /// Gets or creates a debug information part.
        /// </summary>
        /// <param name="part">FLD part.</param>
        /// <returns>Related debug information part.</returns>
        public DebugInformationPartBase GetOrCreateDebugInformationPart(IFLDPart part)
        {
            // Calling this before the first build throws, because m_DebugInformationParts is only
            // assigned in CreateDebugInformationNetElements.
            return GetOrCreateDebugInformationPart(null, null, null, part);
        }

        /// <summary>
        /// Gets or creates a debug information wire.
        /// </summary>
        /// <param name="wire">FLD wire.</param>
        /// <returns>Related debug information wire.</returns>
        public DebugInformationWireBase GetOrCreateDebugInformationWire(IFLDWire wire)
        {
            // Any reference endpoint of the wire must already be in m_References, or the indexer
            // throws.
            return GetOrCreateDebugInformationWire(null, null, null, wire);
        }

        /// <summary>
        /// Gets or creates a debug information reference.
        /// </summary>
        /// <param name="reference">FLD reference.</param>
        /// <returns>Related debug information reference.</returns>
        public DebugInformationReferenceBase GetOrCreateDebugInformationReference(IFLDReference reference)
        {
            return GetOrCreateDebugInformationReference(null, null, reference);
        }

        #region Object overrides

        /// <summary>
        /// Returns a human readable text.
        /// </summary>
        /// <value></value>
        /// <returns>A <see cref="System.String"/> that represents this instance.</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            // m_Net is set from a non-null argument in the constructor, so this branch is not
            // reached through normal construction.
            if (Net == null)
            {
                sb.Append("No FLD net attached.");
            }
            else
            {
                sb.AppendFormat(
                    "Parts: {0}, Wires: {1}, References: {2}, Labels: {3}",
                    Net.Parts.Count.ToString(CultureInfo.InvariantCulture),
                    Net.Wires.Count.ToString(CultureInfo.InvariantCulture),
                    Net.References.Count.ToString(CultureInfo.InvariantCulture),
                    Net.Labels.Count.ToString(CultureInfo.InvariantCulture));

                if (!string.IsNullOrEmpty(Net.Name))
                {
                    sb.AppendFormat(", Name: {0}", Net.Name);
                }
                else
                {
                    // An unnamed net falls back to the compile unit's title in the invariant
                    // culture. This assumes the net has a compile unit, unlike
                    // DebugUnitInformationInternal, which checks for one.
                    var title = Net.Dependency.CompileUnit.GetTitle(CultureInfo.InvariantCulture);
                    sb.AppendFormat(", Name: {0}", string.IsNullOrEmpty(title) ? string.Empty : title);
                }
            }

            // The braces are passed as format arguments because literal braces in a format string
            // would need escaping. For example this appends ", {" + type name + "}".
            sb.AppendFormat(", {0}{1}{2}", "{", this.GetType().ToString(), "}");

            return sb.ToString();
        }

        #endregion

        #region IDisposable Members

        private readonly IFLDNet m_Net;
        private readonly IDebugBlockIdentCache m_DebugBlockIdentCache;
        private readonly IDebugInformationFactory m_DebugInformationFactory;

        private IDictionary<int, DebugInformationPartBase> m_DebugInformationParts; // Parts;
        private IDictionary<int, DebugInformationWireBase> m_Wires; // Wires;
        private IDictionary<int, DebugInformationReferenceBase> m_References; // references
        private IDictionary<int, DebugInformationReferenceBase> m_Labels; // labels	
        private IDictionary<IFLDPartConnection, DebugInformationConnectionBase> m_Connections;

        /// <summary>
        /// Caches the programming language.
        /// </summary>
        private ProgrammingLanguage? m_ProgrammingLanguage;

        private bool m_IsDisposed;

        /// <summary>
        /// Releases all resources beyond the lifecycle of this instance.
        /// </summary>
        public void Dispose()
        {
            // Repeated calls are no-ops, and finalization is suppressed only on the first real
            // disposal.
            if (m_IsDisposed)
            {
                return;
            }

            // Cleanup unmanaged and managed resources.
            Dispose(true);

            // Take this object off the finalization queue.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="cleanManagedResources">if set to <code>true</code> to release managed resources also.</param>
        protected virtual void Dispose(bool cleanManagedResources)
        {
            // Disposal runs regardless of cleanManagedResources. The flag only guards against
            // disposing the child wrappers twice.
            if (m_IsDisposed)
            {
                return;
            }

            // References
            if (this.DebugInformationReferences != null)
            {
                // Children are disposed in the order references, wires, parts, connections, labels.
                // Connections shared by parts and wires are disposed once, through m_Connections.
                foreach (DebugInformationReferenceBase DInetReference in this.DebugInformationReferences.Values)
                {
                    DInetReference.Dispose();
                }

                // Nulling each collection after disposal makes later property reads return null,
                // so callers must check for null after disposal.
                m_References = null;
            }

            // Wires
            if (this.DebugInformationWires != null)
            {
                foreach (DebugInformationWireBase wire in this.DebugInformationWires.Values)
                {
                    wire.Dispose();
                }

                m_Wires = null;
            }

            // Parts 
            if (this.DebugInformationParts != null)
            {
                foreach (DebugInformationPartBase part in this.DebugInformationParts.Values)
                {
                    part.Dispose();
                }

                m_DebugInformationParts = null;
            }

            // Parts' connections
            if (this.DebugInformationConnections != null)
            {
                foreach (DebugInformationConnectionBase connection in this.DebugInformationConnections.Values)
                {
                    connection.Dispose();
                }

                m_Connections = null;
            }

            // Labels
            if (this.DebugInformationLabels != null)
            {
                foreach (DebugInformationReferenceBase label in this.DebugInformationLabels.Values)
                {
                    label.Dispose();
                }

                m_Labels = null;
            }

            m_IsDisposed = true;
        }

        #endregion
    }
}
