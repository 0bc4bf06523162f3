/*
 * Buffers the data of one diagram network and of its child labels, references, parts and wires,
 * then pushes it into a decorated exchange object that is created on demand. Setters such as
 * AddName store values in a NetDataCurrent. AddLabel, AddPart and the other child adders get a
 * child decorator from the factory, together with a delegate that calls into this net's decorated
 * exchange. The expected order is Create, which builds the decorated exchange and then each
 * child's, then UpdateData and FlushData, which copy buffered data outward, and finally Purge,
 * which releases everything. Each phase visits labels, references, parts and wires in that order
 * and reports success only if every step succeeded.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using JetBrains.Annotations;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl
{
    /// <summary>
    /// A child list that is still null is shown as a count of 0, because the lists are created only
    /// on first use.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("Name={NetData.Name}, Labels={m_Labels == null ? 0 : m_Labels.Count}, Parts={m_Parts == null ? 0 : m_Parts.Count}, References={m_References == null ? 0 : m_References.Count}, Wires={m_Wires == null ? 0 : m_Wires.Count}, {GetType().FullName}")]
    internal class NetBaseCurrent : IExchangeNetCurrent, IFlushDataCurrent, IUpdateDataCurrent, IPurgeDataCurrent, ICreateExchangeToDecorateCurrent
    {
        /// <summary>
        /// Null until Create runs, and set back to null by Purge, despite the annotation. FlushData
        /// and the child delegates read it, so they depend on Create having run first.
        /// </summary>
        [NotNull] private IExchangeNetCurrent m_NetExchangeToDecorate;
        /// <summary>
        /// Holds the values passed to AddName, AddLang, AddRouted, AddRefId and AddUId until
        /// FlushData copies them out. Purge sets it to null, so those setters must not be called
        /// afterwards.
        /// </summary>
        [NotNull] private NetDataCurrent m_NetData = new NetDataCurrent();
        /// <summary>
        /// Invoked on each Create to produce the exchange object this net decorates.
        /// </summary>
        [NotNull] private readonly Func<IExchangeNetCurrent> m_CreateExchangeToDecorateForFLD;
        /// <summary>
        /// The four child lists stay null until a getter or an Add method first touches them. The
        /// Create, UpdateData, FlushData and Purge cascades skip any list that is still null.
        /// </summary>
        private IList<ReferenceBaseCurrent> m_Labels;
        private IList<ReferenceBaseCurrent> m_References;
        private IList<PartBaseCurrent> m_Parts;
        private IList<WireBaseCurrent> m_Wires;
        [NotNull] private readonly FactoryCurrent m_Factory;
        /// <summary>
        /// Exposed through ErrorFeedback so that child decorators such as PartBaseCurrent can log
        /// errors through their net.
        /// </summary>
        [NotNull] private readonly IErrorFeedback m_ErrorFeedback;

        public NetBaseCurrent([NotNull] Func<IExchangeNetCurrent> createExchangeToDecorateForFLD, [NotNull] IErrorFeedback errorFeedback, [NotNull] FactoryCurrent factory)
        {
            if (createExchangeToDecorateForFLD == null)
                throw new ArgumentNullException(nameof(createExchangeToDecorateForFLD));
            if (errorFeedback == null)
                throw new ArgumentNullException(nameof(errorFeedback));
            if (factory == null)
                throw new ArgumentNullException(nameof(factory));

            Contract.EndContractBlock();

            m_CreateExchangeToDecorateForFLD = createExchangeToDecorateForFLD;
            m_ErrorFeedback = errorFeedback;
            m_Factory = factory;
        }

        [NotNull] protected IExchangeNetCurrent NetExchangeToDecorate => m_NetExchangeToDecorate;

        [NotNull] protected NetDataCurrent NetData => m_NetData;

        /// <summary>
        /// Because the list is created on demand, reading this property never returns null;
        /// Contract.Assume states this for the static checker.
        /// </summary>
        [NotNull]
        protected internal IList<ReferenceBaseCurrent> Labels
        {
            get
            {
                EnsureLablesListExists();
                Contract.Assume(m_Labels != null);
                return m_Labels;
            }
        }

        /// <summary>
        /// Entries come from AddReference, while Labels come from AddLabel, although both lists
        /// hold ReferenceBaseCurrent objects.
        /// </summary>
        [NotNull]
        protected internal IList<ReferenceBaseCurrent> References
        {
            get
            {
                EnsureReferencesListExists();
                Contract.Assume(m_References != null);
                return m_References;
            }
        }

        [NotNull]
        protected internal IList<PartBaseCurrent> Parts
        {
            get
            {
                EnsurePartsListExists();
                Contract.Assume(m_Parts != null);
                return m_Parts;
            }
        }

        [NotNull]
        protected internal IList<WireBaseCurrent> Wires
        {
            get
            {
                EnsureWiresListExists();
                Contract.Assume(m_Wires != null);
                return m_Wires;
            }
        }

        [NotNull]
        public FactoryCurrent Factory => m_Factory;

        [NotNull]
        public IErrorFeedback ErrorFeedback => m_ErrorFeedback;

        private void EnsurePartsListExists()
        {
            if (m_Parts == null)
                m_Parts = new List<PartBaseCurrent>();
        }

        /// <summary>
        /// Hook for subclasses. The base net has no data of its own to update and reports success.
        /// The explicit IUpdateDataCurrent.UpdateData runs it before the children.
        /// </summary>
        protected virtual bool UpdateData()
        {
            bool success = true;

            return success;
        }

        /// <summary>
        /// Purges every child first, using &amp;= so that each child is still visited after one
        /// fails, then drops every reference this net holds.
        /// </summary>
        protected virtual bool Purge()
        {
            bool success = true;

            if (m_Labels != null)
            {
                foreach (IPurgeDataCurrent label in m_Labels)
                    success &= label.Purge();
            }

            if (m_References != null)
            {
                foreach (IPurgeDataCurrent reference in m_References)
                    success &= reference.Purge();
            }

            if (m_Parts != null)
            {
                foreach (IPurgeDataCurrent part in m_Parts)
                    success &= part.Purge();
            }

            if (m_Wires != null)
            {
                foreach (IPurgeDataCurrent wire in m_Wires)
                    success &= wire.Purge();
            }

            // From here on the net holds nothing. A later read of Labels, References, Parts or
            // Wires yields a fresh empty list, while the Add setters would dereference the null
            // m_NetData.
            m_NetData = null;
            m_NetExchangeToDecorate = null;
            m_Labels = null;
            m_References = null;
            m_Parts = null;
            m_Wires = null;

            return success;
        }

        protected virtual bool Create()
        {
            bool success = true;

            // This must run before the child loops. The delegates built in AddLabel, AddPart and
            // the like read m_NetExchangeToDecorate when they are invoked, so the children's
            // exchanges are created inside the one assigned here.
            m_NetExchangeToDecorate = m_CreateExchangeToDecorateForFLD.Invoke();

            if (m_Labels != null)
            {
                foreach (ICreateExchangeToDecorateCurrent label in m_Labels)
                    success &= label.Create();
            }

            if (m_References != null)
            {
                foreach (ICreateExchangeToDecorateCurrent reference in m_References)
                    success &= reference.Create();
            }

            if (m_Parts != null)
            {
                foreach (ICreateExchangeToDecorateCurrent part in m_Parts)
                    success &= part.Create();
            }

            if (m_Wires != null)
            {
                foreach (ICreateExchangeToDecorateCurrent wire in m_Wires)
                    success &= wire.Create();
            }

            return success;
        }

        private void EnsureLablesListExists()
        {
            if (m_Labels == null)
                m_Labels = new List<ReferenceBaseCurrent>();
        }

        private void EnsureReferencesListExists()
        {
            if (m_References == null)
                m_References = new List<ReferenceBaseCurrent>();
        }

        /// <summary>
        /// Gathers every element that carries an integer UId: labels, parts with the references
        /// held by their call or instruction parts, references, wires, and finally wire connections
        /// that point to a UId not yet listed. Duplicates among the first four groups are kept;
        /// only connections are filtered.
        /// </summary>
        [NotNull]
        protected IEnumerable<IIntegerUIdElementCurrent> GetIntegerUIdElements()
        {
            var uIdElements = new List<IIntegerUIdElementCurrent>();

            AddLabelUIds(uIdElements);
            AddPartUIds(uIdElements);
            AddReferenceUIds(uIdElements);
            AddWireUIds(uIdElements);
            // Must come last, since it skips connections whose UId already appears among the
            // elements added above.
            AddConnectionUIdsIfUIdIsUnknownSoFar(uIdElements);

            return uIdElements;
        }

        private void AddConnectionUIdsIfUIdIsUnknownSoFar([NotNull] List<IIntegerUIdElementCurrent> uIdElements)
        {
            Contract.EndContractBlock();

            List<int> uIds = GetListOfUIdsKnownSoFar(uIdElements);

            // Reading Wires creates an empty list when none exists, so this check always passes
            // and the call leaves m_Wires non-null.
            if (Wires != null)
            {
                foreach (WireBaseCurrent wire in Wires)
                {
                    IList<IBaseConnectionCurrent> connections = wire.Connections;

                    if (connections != null)
                    {
                        foreach (IBaseConnectionCurrent connection in connections)
                        {
                            if (connection is ConnectionToReferenceDataCurrent)
                            {
                                var c = (ConnectionToReferenceDataCurrent) connection;

                                // Adding the UId right after the connection keeps later
                                // connections to the same reference out. Example: if a reference
                                // element with UId 7 is already listed, a connection to reference
                                // 7 is skipped; with two connections to reference 8 and no element
                                // 8, only the first is added.
                                if (!uIds.Contains(c.ReferenceUId))
                                {
                                    uIdElements.Add(c);

                                    uIds.Add(c.ReferenceUId);
                                }
                            }
                            else if (connection is ConnectionToPartDataCurrent)
                            {
                                var c = (ConnectionToPartDataCurrent) connection;

                                // A part connection with no PartUId cannot be matched, so it is
                                // never added.
                                if (c.PartUId != null)
                                {
                                    // ReSharper disable once PossibleInvalidOperationException
                                    if (!uIds.Contains(c.PartUId.Value))
                                    {
                                        uIdElements.Add(c);
                                        // ReSharper disable once PossibleInvalidOperationException
                                        uIds.Add(c.PartUId.Value);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the distinct non-null UIds of the given elements in ascending order. Example:
        /// elements with UIds 5, 3, none and 5 give [3, 5].
        /// </summary>
        [NotNull]
        private static List<int> GetListOfUIdsKnownSoFar([NotNull] List<IIntegerUIdElementCurrent> uIdElements)
        {
            Contract.Ensures(Contract.Result<List<int>>() != null);
            Contract.EndContractBlock();

            var uIds = new List<int>();

            foreach (IIntegerUIdElementCurrent element in uIdElements)
            {
                if (element.UId != null)
                {
                    // ReSharper disable once PossibleInvalidOperationException
                    if (!uIds.Contains(element.UId.Value))
                        uIds.Add(element.UId.Value);
                }
            }

            uIds.Sort();

            return uIds;
        }

        private void AddWireUIds([NotNull] List<IIntegerUIdElementCurrent> uIdElements)
        {
            if (m_Wires != null)
            {
                foreach (WireBaseCurrent wire in m_Wires)
                {
                    uIdElements.Add(wire);
                }
            }
        }

        private void AddReferenceUIds([NotNull] List<IIntegerUIdElementCurrent> uIdElements)
        {
            if (m_References != null)
            {
                foreach (ReferenceBaseCurrent reference in m_References)
                {
                    uIdElements.Add(reference);
                }
            }
        }

        /// <summary>
        /// Besides each part, this also lists the callee and instance references of call parts and
        /// the instance reference of instruction parts, skipping any that are null.
        /// </summary>
        private void AddPartUIds([NotNull] List<IIntegerUIdElementCurrent> uIdElements)
        {
            if (m_Parts != null)
            {
                foreach (PartBaseCurrent part in m_Parts)
                {
                    uIdElements.Add(part);

                    if (part is CallPartBaseCurrent)
                    {
                        var callPart = (CallPartBaseCurrent) part;

                        if (callPart.CalleeReference != null)
                            uIdElements.Add(callPart.CalleeReference);

                        if (callPart.InstanceReference != null)
                            uIdElements.Add(callPart.InstanceReference);
                    }

                    if (part is InstructionPartBaseCurrent)
                    {
                        var instructionPart = (InstructionPartBaseCurrent) part;

                        if (instructionPart.InstanceReference != null)
                            uIdElements.Add(instructionPart.InstanceReference);
                    }
                }
            }
        }

        private void AddLabelUIds([NotNull] List<IIntegerUIdElementCurrent> uIdElements)
        {
            if (m_Labels != null)
            {
                foreach (ReferenceBaseCurrent label in m_Labels)
                {
                    uIdElements.Add(label);
                }
            }
        }

        /// <summary>
        /// The Add setters only record values in m_NetData, and each one reports success
        /// unconditionally. Nothing reaches the decorated exchange until FlushData.
        /// </summary>
        public bool AddName(string name)
        {
            m_NetData.Name = name;

            return true;
        }

        public bool AddLang(ProgrammingLanguage language)
        {
            m_NetData.Language = language;

            return true;
        }

        public bool AddRouted(bool routed)
        {
            m_NetData.Routed = routed;

            return true;
        }

        public bool AddRefId(int refId)
        {
            m_NetData.RefId = refId;

            return true;
        }

        public bool AddUId(int uId)
        {
            m_NetData.UId = uId;

            return true;
        }

        [NotNull]
        public IExchangeReferenceCurrent AddLabel()
        {
            // The lambda reads m_NetExchangeToDecorate when it is invoked rather than now, so
            // whatever invokes it needs this net's Create to have run first.
            var reference = Factory.GetNewReferenceBase(this, () => m_NetExchangeToDecorate.AddLabel());
            Labels.Add(reference);

            return reference;
        }

        [NotNull]
        public IExchangePartCurrent AddPart()
        {
            var part = Factory.GetNewPartBase(this, () => m_NetExchangeToDecorate.AddPart());
            Parts.Add(part);

            return part;
        }

        [NotNull]
        public IExchangeCallPartCurrent AddCallPart()
        {
            // Call parts and instruction parts go into the same Parts list as plain parts, so they
            // take part in the same cascades and in the UId collection.
            var callPart = Factory.GetNewCallPartBase(this, () => m_NetExchangeToDecorate.AddCallPart());
            Parts.Add(callPart);

            return callPart;
        }

        [NotNull]
        public IExchangeInstructionPartCurrent AddInstructionPart()
        {
            var instructionPart = Factory.GetNewInstructionPartBase(this, () => m_NetExchangeToDecorate.AddInstructionPart());
            Parts.Add(instructionPart);

            return instructionPart;
        }

        [NotNull]
        public IExchangeReferenceCurrent AddReference()
        {
            var reference = Factory.GetNewReferenceBase(this, () => m_NetExchangeToDecorate.AddReference());
            References.Add(reference);

            return reference;
        }

        [NotNull]
        public IExchangeWireCurrent AddWire()
        {
            var wire = Factory.GetNewWireBase(this, () => m_NetExchangeToDecorate.AddWire());
            Wires.Add(wire);

            return wire;
        }

        private void EnsureWiresListExists()
        {
            if (m_Wires == null)
                m_Wires = new List<WireBaseCurrent>();
        }

        /// <summary>
        /// Runs this net's own UpdateData hook first, then each child group in the fixed order
        /// labels, references, parts, wires.
        /// </summary>
        bool IUpdateDataCurrent.UpdateData()
        {
            bool success = true;
            success &= UpdateData();

            if (m_Labels != null)
            {
                foreach (IUpdateDataCurrent label in m_Labels)
                    success &= label.UpdateData();
            }

            if (m_References != null)
            {
                foreach (IUpdateDataCurrent reference in m_References)
                    success &= reference.UpdateData();
            }

            if (m_Parts != null)
            {
                foreach (IUpdateDataCurrent part in m_Parts)
                    success &= part.UpdateData();
            }

            if (m_Wires != null)
            {
                foreach (IUpdateDataCurrent wire in m_Wires)
                    success &= wire.UpdateData();
            }

            return success;
        }

        bool IFlushDataCurrent.FlushData()
        {
            bool success = true;

            // Copies the buffered net values into the decorated exchange before the children flush
            // theirs. This needs Create to have assigned m_NetExchangeToDecorate.
            success &= m_NetData.CopyTo(m_NetExchangeToDecorate);

            if (m_Labels != null)
            {
                foreach (IFlushDataCurrent label in m_Labels)
                    success &= label.FlushData();
            }

            if (m_References != null)
            {
                foreach (IFlushDataCurrent reference in m_References)
                    success &= reference.FlushData();
            }

            if (m_Parts != null)
            {
                foreach (IFlushDataCurrent part in m_Parts)
                    success &= part.FlushData();
            }

            if (m_Wires != null)
            {
                foreach (IFlushDataCurrent wire in m_Wires)
                    success &= wire.FlushData();
            }

            return success;
        }

        /// <summary>
        /// The explicit interface members forward to the protected virtual methods, so subclasses
        /// extend Purge and Create by overriding those.
        /// </summary>
        bool IPurgeDataCurrent.Purge()
        {
            bool success = true;

            return success &= Purge();
        }

        bool ICreateExchangeToDecorateCurrent.Create()
        {
            bool success = true;

            return success &= Create();
        }
    }
}
