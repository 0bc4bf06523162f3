namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl
{
    using System;
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.Connection;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Interface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;

    /// <see cref="Siemens.Simatic.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12.IExchangeNetV12"/>
    [System.Diagnostics.DebuggerDisplay(
        "Name={NetData.Name}, Labels={m_Labels == null ? 0 : m_Labels.Count}, Parts={m_Parts == null ? 0 : m_Parts.Count}, References={m_References == null ? 0 : m_References.Count}, Wires={m_Wires == null ? 0 : m_Wires.Count}, {GetType().FullName}")]
    class NetBaseV12 :
        IExchangeNetV12,
        IFlushDataV12,
        IUpdateDataV12,
        IPurgeDataV12,
        ICreateExchangeToDecorateV12
    {
        #region Attribs
        private IExchangeNetV12 m_NetExchangeToDecorate = null;
        private Func<IExchangeNetV12> m_CreateExchangeToDecorateForFLD = null;
        private NetDataV12 m_NetData = new NetDataV12();
        private IList<ReferenceBaseV12> m_Labels = null;
        private IList<ReferenceBaseV12> m_References = null;
        private IList<PartBaseV12> m_Parts = null;
        private IList<WireBaseV12> m_Wires = null;
        private FactoryV12 m_Factory = null;
        #endregion

        #region Construction
        /// <summary>
        /// The exchange to decorate is deliberately not created here. The caller first collects all
        /// data and elements through the Add methods, then calls Create, FlushData, UpdateData and
        /// finally Purge.
        /// </summary>
        public NetBaseV12(
            Func<IExchangeNetV12> createExchangeToDecorateForFLD,
            IErrorFeedback errorFeedback,
            FactoryV12 factory)
        {
            // All three dependencies are required, and a null throws immediately rather than
            // failing later during Create or an Add call.
            if (createExchangeToDecorateForFLD == null) { throw new ArgumentNullException("createExchangeToDecorateForFLD"); }
            if (errorFeedback == null) { throw new ArgumentNullException("errorFeedback"); }
            if (factory == null) { throw new ArgumentNullException("factory"); }

            // The exchange stays null until Create runs, so calling FlushData before Create passes
            // null to CopyTo.
            m_NetExchangeToDecorate = null;
            m_CreateExchangeToDecorateForFLD = createExchangeToDecorateForFLD;
            m_ErrorFeedback = errorFeedback;
            m_Factory = factory;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Exchange to decorate that might in turn have own decorators
        /// </summary>
        protected IExchangeNetV12 NetExchangeToDecorate
        {
            get { return m_NetExchangeToDecorate; }
        }
        /// <summary>
        /// Data container for this level of decoration
        /// </summary>
        protected NetDataV12 NetData
        {
            get { return m_NetData; }
        }
        /// <summary>
        /// List of labels. Will be instantiated when the first label is added.
        /// </summary>
        protected IList<ReferenceBaseV12> Labels
        {
            get
            {
                // Reading this property creates the list, even when nothing is added. The
                // lifecycle steps therefore use the fields and skip lists that were never created.
                EnsureLablesListExists();
                return m_Labels;
            }
        }
        /// <summary>
        /// List of references. Will be instantiated when the first reference is added.
        /// </summary>
        protected IList<ReferenceBaseV12> References
        {
            get
            {
                EnsureReferencesListExists();
                return m_References;
            }
        }
        /// <summary>
        /// List of parts. Will be instantiated when the first part is added.
        /// </summary>
        protected IList<PartBaseV12> Parts
        {
            get
            {
                EnsurePartsListExists();
                return m_Parts;
            }
        }
        /// <summary>
        /// List of wires. Will be instantiated when the first wire is added.
        /// </summary>
        protected IList<WireBaseV12> Wires
        {
            get
            {
                EnsureWiresListExists();
                return m_Wires;
            }
        }/// <summary>
         /// Factory providing instances of this class and subclasses
         /// </summary>
        public FactoryV12 Factory
        {
            get { return m_Factory; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Ensures that m_parts is not null.
        /// </summary>
        private void EnsurePartsListExists()
        {
            // Is this list not instantiated yet?
            if (m_Parts == null) {
                // Lists are created on demand, so a net without elements of a kind keeps that
                // field null. The fields must be null-checked wherever they are used directly.
                m_Parts = new List<PartBaseV12>();
            }
        }
        /// <summary>
        /// Update data from decorated instance to own data object
        /// </summary>
        /// <returns></returns>
        /// <see cref="IUpdateDataV12"/>
        protected virtual bool UpdateData()
        {
            return true;
        }
        /// <summary>
        /// Purges internal data of this decorator and decorated elements
        /// </summary>
        /// <returns></returns>
        /// <see cref="IPurgeDataV12"/>
        protected virtual bool Purge()
        {
            bool isOk = true;
            // Every child is purged even after an earlier failure, because &= does not
            // short-circuit. The combined result is false if any child failed.
            if (m_Labels != null) { foreach (IPurgeDataV12 label in m_Labels) { isOk &= label.Purge(); } }
            if (m_References != null) { foreach (IPurgeDataV12 reference in m_References) { isOk &= reference.Purge(); } }
            if (m_Parts != null) { foreach (IPurgeDataV12 part in m_Parts) { isOk &= part.Purge(); } }
            if (m_Wires != null) { foreach (IPurgeDataV12 wire in m_Wires) { isOk &= wire.Purge(); } }

            // Nulling the fields after the children are purged leaves the net unusable: later Add
            // calls would start fresh lists, and flushing would fail on the missing data.
            m_NetData = null;
            m_NetExchangeToDecorate = null;
            m_Labels = null;
            m_References = null;
            m_Parts = null;
            m_Wires = null;
            return isOk;
        }
        /// <summary>
        /// Create the exchange to decorate
        /// </summary>
        /// <returns>true, on success, otherwise false </returns>
        /// <see cref="ICreateExchangeToDecorateV12"/>
        protected virtual bool Create()
        {
            // Order matters here. The net's exchange is created first, because each child's
            // creator calls an Add method on it. Children are then created in the order labels,
            // references, parts, wires.
            bool isOk = true;
            // create the exchange to decorate
            m_NetExchangeToDecorate = m_CreateExchangeToDecorateForFLD();
            // A failure in one child does not stop the creation of the others. Only the combined
            // flag reports it.
            if (m_Labels != null) { foreach (ICreateExchangeToDecorateV12 label in m_Labels) { isOk &= label.Create(); } }
            if (m_References != null) { foreach (ICreateExchangeToDecorateV12 reference in m_References) { isOk &= reference.Create(); } }
            if (m_Parts != null) { foreach (ICreateExchangeToDecorateV12 part in m_Parts) { isOk &= part.Create(); } }
            if (m_Wires != null) { foreach (ICreateExchangeToDecorateV12 wire in m_Wires) { isOk &= wire.Create(); } }
            return isOk;
        }          /// <summary>
                   /// Ensures that m_label is not null.
                   /// </summary>
        private void EnsureLablesListExists()
        {
            // Is this list not instantiated yet?
            if (m_Labels == null) {
                m_Labels = new List<ReferenceBaseV12>();
            }
        }
        /// <summary>
        /// Ensures that m_reference is not null.
        /// </summary>
        private void EnsureReferencesListExists()
        {
            // Is this list not instantiated yet?
            if (m_References == null) {
                m_References = new List<ReferenceBaseV12>();
            }
        }

        /// <summary>
        /// Get an enumeration of all elements of this net that implement interface IIntegerUIdElementV12.
        /// </summary>
        /// <returns>Enumeration of all elements of this net that implement interface IIntegerUIdElementV12.</returns>
        protected IEnumerable<IIntegerUIdElementV12> GetIntegerUIdElements()
        {
            // The result holds labels, then parts with their callee and instance references, then
            // references, then wires. Connection uIds are added last, so they are only used for
            // elements not already listed.
            List<IIntegerUIdElementV12> uIdElements = new List<IIntegerUIdElementV12>();
            AddLabelUIds(uIdElements);
            AddPartUIds(uIdElements);
            AddReferenceUIds(uIdElements);
            AddWireUIds(uIdElements);
            // UIds of elements created from decorator instead of the actual element (for example "Connection" object but not
            // element itself or instance reference for a call part) are not known to the decorator. But we need to 
            // prepare UIds for such elements as well.
            AddConnectionUIdsIfUIdIsUnknownSoFar(uIdElements);
            return uIdElements;
        }
        /// <summary>
        /// Adds uIds of connections to the <see cref="ConnectionToReferenceDataV12.ReferenceUId"/> or <see cref="ConnectionToPartDataV12.PartUId"/>
        /// to <paramref name="uIdElements"/>. But only if element has no uId assigned already.
        /// </summary>
        /// <param name="uIdElements">List of elements to which the missing uIds for connections should be added if they are
        /// not available yet anyway.</param>
        private void AddConnectionUIdsIfUIdIsUnknownSoFar(List<IIntegerUIdElementV12> uIdElements)
        {
            // get uIds known so far
            List<int> uIdsKnownSoFar = GetListOfUIdsKnownSoFar(uIdElements);

            // Using the property instead of the field creates an empty list when none exists, so
            // the loop then simply runs zero times.
            if (Wires != null) {
                // loop over all wires
                foreach (WireBaseV12 wire in Wires) {
                    // for each wire, loop over all connections of the wire
                    IList<IBaseConnectionV12> connections = wire.Connections;
                    // A wire may have no connection list. Connections that are neither to a
                    // reference nor to a part are ignored.
                    if (connections != null) {
                        foreach (IBaseConnectionV12 baseConnection in connections) {                            
                            if (baseConnection is ConnectionToReferenceDataV12) {
                                // For each connection of the wire...
                                ConnectionToReferenceDataV12 connection = (ConnectionToReferenceDataV12)baseConnection;
                                // The set of known uIds is updated as it goes, so two connections
                                // to the same element add only the first one. For example, wires
                                // ending at reference 7 twice give one entry for 7.
                                if (!uIdsKnownSoFar.Contains(connection.ReferenceUId)) {
                                    // ... we need to add the value of reference uid as integer uid element if is not known yet
                                    uIdElements.Add(connection);
                                    uIdsKnownSoFar.Add(connection.ReferenceUId);
                                }
                            }
                            else if (baseConnection is ConnectionToPartDataV12)
                            {
                                ConnectionToPartDataV12 connection = (ConnectionToPartDataV12)baseConnection;
                                // A connection to a part with no uId set is skipped, because there
                                // is no value to compare or reserve.
                                if (connection.PartUId != null) {
                                    if (!uIdsKnownSoFar.Contains(connection.PartUId.Value)) {
                                        // ... we need to add the value of reference uid as integer uid element if is not known yet
                                        uIdElements.Add(connection);
                                        uIdsKnownSoFar.Add(connection.PartUId.Value);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Get a sorted list of uIds known so far.
        /// </summary>
        /// <param name="uIdElements">Elements from which uIds are collected</param>
        /// <returns></returns>
        private static List<int> GetListOfUIdsKnownSoFar(List<IIntegerUIdElementV12> uIdElements)
        {
            // get uIds known so far
            List<int> uIdsKnownSoFar = new List<int>();
            // Elements without a uId are skipped, and duplicate uIds are kept only once. For
            // example, uIds 5, null, 3, 5 give the list 3, 5.
            foreach (IIntegerUIdElementV12 uIdElement in uIdElements) {
                if (uIdElement.UId != null) {
                    if (!uIdsKnownSoFar.Contains(uIdElement.UId.Value)) {
                        uIdsKnownSoFar.Add(uIdElement.UId.Value);
                    }                    
                }
            }
            // Sorting does not change the result of the Contains checks the caller makes.
            uIdsKnownSoFar.Sort();
            return uIdsKnownSoFar;
        }
        /// <summary>
        /// Add all wire uIds to the list of uIds <paramref name="uIdElements"/>.
        /// </summary>
        /// <param name="uIdElements">List to which all wire uIds are added.</param>
        private void AddWireUIds(List<IIntegerUIdElementV12> uIdElements)
        {
            if (m_Wires != null) {
                foreach (WireBaseV12 wire in m_Wires) {
                    uIdElements.Add(wire);
                }
            }
        }

        /// <summary>
        /// Add all reference uIds to the list of uIds <paramref name="uIdElements"/>.
        /// </summary>
        /// <param name="uIdElements">List to which all reference uIds are added.</param>
        private void AddReferenceUIds(List<IIntegerUIdElementV12> uIdElements)
        {
            if (m_References != null) {
                foreach (ReferenceBaseV12 reference in m_References) {
                    uIdElements.Add(reference);
                }
            }
        }

        /// <summary>
        /// Add all part uIds from this net to the list of uIds <paramref name="uIdElements"/>.
        /// </summary>
        /// <param name="uIdElements">List of uIds to which all reference uIds of parts from this net are
        /// added.</param>
        /// <remarks>UIds of callees and callee instance references are added as well.</remarks>
        private void AddPartUIds(List<IIntegerUIdElementV12> uIdElements)
        {
            if (m_Parts != null) {
                foreach (PartBaseV12 part in m_Parts) {
                    uIdElements.Add(part);
                    // A call part can contribute up to three entries: itself, its callee reference
                    // and its instance reference, each only if present.
                    if (part is CallPartBaseV12) {
                        CallPartBaseV12 callPart = (CallPartBaseV12)part;
                        if (callPart.CalleeReference != null) {
                            uIdElements.Add(callPart.CalleeReference);
                        }
                        if (callPart.InstanceReference != null) {
                            uIdElements.Add(callPart.InstanceReference);
                        }
                    }
                    // This is a separate check, not an else branch, so a part matching both types
                    // adds both kinds of reference.
                    if (part is InstructionPartBaseV12) {
                        InstructionPartBaseV12 instructionPart = (InstructionPartBaseV12)part;
                        if (instructionPart.InstanceReference != null) {
                            uIdElements.Add(instructionPart.InstanceReference);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Add all label uIds from this net to the list of uIds <paramref name="uIdElements"/>.
        /// </summary>
        /// <param name="uIdElements">List of uIds to which all reference uIds of labels from this net are
        /// added.</param>
        private void AddLabelUIds(List<IIntegerUIdElementV12> uIdElements)
        {
            if (m_Labels != null) {
                foreach (ReferenceBaseV12 label in m_Labels) {
                    uIdElements.Add(label);
                }
            }
        }
        /// <see cref="IExchangeNetV12.AddName"/>
        public bool AddName(string name)
        {
            // Net setters only buffer the value and always return true. The values reach the
            // exchange only in FlushData.
            m_NetData.Name = name;
            return true;
        }
        /// <see cref="IExchangeNetV12.AddLang"/>
        public bool AddLang(ProgrammingLanguage language)
        {
            m_NetData.Language = language;
            return true;
        }
        /// <see cref="IExchangeNetV12.AddRouted"/>
        public bool AddRouted(bool routed)
        {
            m_NetData.Routed = routed;
            return true;
        }
        /// <see cref="IExchangeNetV12.AddRefId"/>
        public bool AddRefId(int refId)
        {
            m_NetData.RefId = refId;
            return true;
        }
        /// <see cref="IExchangeNetV12.AddUId"/>
        public bool AddUId(int uId)
        {
            m_NetData.UId = uId;
            return true;
        }
        /// <see cref="IExchangeNetV12.AddLabel"/>
        public IExchangeReferenceV12 AddLabel()
        {
            // The lambda reads m_NetExchangeToDecorate only when the label's Create runs. It must
            // therefore run after the net's own Create, which Create ensures.
            ReferenceBaseV12 label = Factory.GetNewReferenceBase(this, () => { return m_NetExchangeToDecorate.AddLabel(); });
            Labels.Add(label);
            return label;
        }
        /// <see cref="IExchangeNetV12.AddPart"/>
        public IExchangePartV12 AddPart()
        {
            // Plain parts, call parts and instruction parts all share the Parts list, which keeps
            // the order in which they were added for create, flush and update.
            PartBaseV12 part = Factory.GetNewPartBase(this, () => { return m_NetExchangeToDecorate.AddPart(); });
            Parts.Add(part);
            return part;
        }
        /// <see cref="IExchangeNetV12.AddCallPart"/>
        public IExchangeCallPartV12 AddCallPart()
        {
            // The call part is stored only in Parts. Its callee and instance references are
            // reached through the part rather than through the net's own lists.
            CallPartBaseV12 callPart = Factory.GetNewCallPartBase(this, () => { return m_NetExchangeToDecorate.AddCallPart(); });
            Parts.Add(callPart);
            return callPart;
        }
        /// <see cref="IExchangeNetV12.AddInstructionPart"/>
        public IExchangeInstructionPartV12 AddInstructionPart()
        {
            InstructionPartBaseV12 instructionPart = Factory.GetNewInstructionPartBase(this, () => { return m_NetExchangeToDecorate.AddInstructionPart(); });
            Parts.Add(instructionPart);
            return instructionPart;
        }
        /// <see cref="IExchangeNetV12.AddReference"/>
        public IExchangeReferenceV12 AddReference()
        {
            ReferenceBaseV12 reference = Factory.GetNewReferenceBase(this, () => { return m_NetExchangeToDecorate.AddReference(); });
            References.Add(reference);
            return reference;
        }
        /// <see cref="IExchangeNetV12.AddWire"/>
        public IExchangeWireV12 AddWire()
        {
            // Wires are processed last in every lifecycle step. Their connections refer to labels,
            // references and parts by uId.
            WireBaseV12 wire = Factory.GetNewWireBase(this, () => { return m_NetExchangeToDecorate.AddWire(); });
            Wires.Add(wire);
            return wire;
        }
        /// <summary>
        /// Ensures that m_wire is not null.
        /// </summary>
        private void EnsureWiresListExists()
        {
            // Is this list not instantiated yet?
            if (m_Wires == null) {
                m_Wires = new List<WireBaseV12>();
            }
        }
        #endregion

        #region IUpdateDataV12 Implementation
        /// <summary>
        /// Call the data container to copy all its data from the exchange (to decorate) to the data container.
        /// </summary>
        /// <returns>true, on success, otherwise false. </returns>
        bool IUpdateDataV12.UpdateData()
        {
            bool isOk = true;
            // This net's own data is updated before its children, in the same fixed order used
            // elsewhere: labels, references, parts, wires.
            isOk &= UpdateData();
            if (m_Labels != null) { foreach (IUpdateDataV12 label in m_Labels) { isOk &= label.UpdateData(); } }
            if (m_References != null) { foreach (IUpdateDataV12 reference in m_References) { isOk &= reference.UpdateData(); } }
            if (m_Parts != null) { foreach (IUpdateDataV12 part in m_Parts) { isOk &= part.UpdateData(); } }
            if (m_Wires != null) { foreach (IUpdateDataV12 wire in m_Wires) { isOk &= wire.UpdateData(); } }
            return isOk;
        }
        #endregion

        #region IFlushDataV12 Implementation
        /// <summary>
        /// Call the data container to copy all its data to the exchange (to decorate).<br />
        /// Also call the attributes (references, parts and wires) to copy their own data.
        /// </summary>
        /// <returns>true, on success, otherwise false. </returns>
        bool IFlushDataV12.FlushData()
        {
            bool isOk = true;
            // no virtual methods called in constructor and data classes should by simple data buckets anyway
            isOk &= m_NetData.CopyTo(m_NetExchangeToDecorate);

            // Unlike the instruction part, which stops at the first failure, every child is
            // flushed here even when an earlier one failed.
            if (m_Labels != null) { foreach (IFlushDataV12 label in m_Labels) { isOk &= label.FlushData(); } }
            if (m_References != null) { foreach (IFlushDataV12 reference in m_References) { isOk &= reference.FlushData(); } }
            if (m_Parts != null) { foreach (IFlushDataV12 part in m_Parts) { isOk &= part.FlushData(); } }
            if (m_Wires != null) { foreach (IFlushDataV12 wire in m_Wires) { isOk &= wire.FlushData(); } }
            return isOk;
        }
        #endregion

        #region IPurgeDataV12 Implementation
        /// <summary>
        /// As in <see cref="IPurgeDataV12.Purge"/>
        /// </summary>
        /// <returns></returns>
        bool IPurgeDataV12.Purge()
        {
            bool isOk = true;
            // The explicit interface members delegate to the protected virtual methods, so
            // subclasses take part by overriding those methods.
            isOk &= Purge();
            return isOk;
        }
        #endregion

        #region ICreateExchangeToDecorateV12 Implementation
        /// <summary>
        /// Create the exchange to decorate
        /// </summary>
        /// <returns>true, on success, otherwise false </returns>
        /// <see cref="ICreateExchangeToDecorateV12.Create"/>
        bool ICreateExchangeToDecorateV12.Create()
        {
            bool isOk = true;
            // The virtual Create is the one that does the work, so an overriding subclass still
            // gets the net's exchange created through its call to base.Create.
            isOk &= Create();
            return isOk;
        }
        #endregion

        /// <summary>
        /// The feedback is checked for null in the constructor, so this property never returns
        /// null.
        /// </summary>
        public IErrorFeedback ErrorFeedback
        {
            get
            {
                return m_ErrorFeedback;
            }
        }
        private IErrorFeedback m_ErrorFeedback;
    }
}
