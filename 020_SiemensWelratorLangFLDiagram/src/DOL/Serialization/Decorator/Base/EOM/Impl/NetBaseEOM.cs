/*
 * Decorates a network exchange object. Add* calls first collect the net's own values in a
 * NetDataCurrent. They also create child decorators for labels, references, parts and wires
 * through the factory, each holding a deferred function that will create its counterpart in the
 * decorated exchange. Create then builds the decorated net exchange and asks every child to build
 * its own, FlushData copies the collected data into them, UpdateData walks the same children, and
 * Purge walks them and drops all state. Create has to run before FlushData, since the flush copies
 * into m_NetExchangeToDecorate, which only Create assigns. GetIntegerUIdElements gathers the
 * elements carrying an integer UId, adding wire connections only for target UIds not seen before.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM.Impl
{


    /// <summary>
    /// The debugger view reports 0 for any child list that has never been created, because the
    /// lists are only built on first access.
    /// </summary>
    [DebuggerDisplay("Name={NetData.Name}, Labels={m_Labels == null ? 0 : m_Labels.Count}, Parts={m_Parts == null ? 0 : m_Parts.Count}, References={m_References == null ? 0 : m_References.Count}, Wires={m_Wires == null ? 0 : m_Wires.Count}, {GetType().FullName}")]
    internal class NetBaseEOM : IExchangeNetEOM, IFlushDataEOM, IUpdateDataEOM, IPurgeDataEOM, ICreateExchangeToDecorateEOM
    {
        /// <summary>
        /// The data of the network
        /// </summary>
        private NetDataCurrent m_NetData = new NetDataCurrent();

        /// <summary>
        /// The instance of the network exchange to decorate
        /// </summary>
        private IExchangeNetEOM m_NetExchangeToDecorate = null;

        /// <summary>
        /// Contains the function to create an instance of NetExchange
        /// </summary>
        private Func<IExchangeNetEOM> m_CreateExchangeToDecorateForFLD;

        /// <summary>
        /// The labels stored in ==> NetExchangeToDecorate\LBL
        /// </summary>
        private IList<ReferenceBaseEOM> m_Labels;

        /// <summary>
        /// The references stored in ==> NetExchangeToDecorate\A_RLO
        /// </summary>
        private IList<ReferenceBaseEOM> m_References;

        /// <summary>
        /// The parts stored in ==> NetExchangeToDecorate\A_Part
        /// </summary>
        private IList<PartBaseEOM> m_Parts;

        /// <summary>
        /// The wires stored in ==> NetExchangeToDecorate\A_Wire
        /// </summary>
        private IList<WireBaseEOM> m_Wires;

        /// <summary>
        /// Reference to the factory creating the decorator objects.
        /// </summary>
        private FactoryEOM m_Factory;

        /// <summary>
        /// Reference to the writer to allow reporting of errors
        /// </summary>
        private IErrorFeedback m_ErrorFeedback;

        /// <summary>
        /// The FLD content that owns this net; it is returned by Parent.
        /// </summary>
        private FLDBaseEOM m_Parent;

        /// <summary>
        /// Every argument is required, and a null one throws ArgumentNullException before any field
        /// is set. The decorated net exchange is not created here but later by Create, using the
        /// stored function.
        /// </summary>
        public NetBaseEOM(FLDBaseEOM parent, Func<IExchangeNetEOM> createExchangeToDecorateForFLD,
            IErrorFeedback errorFeedback, FactoryEOM factory)
        {
            if (createExchangeToDecorateForFLD == null)
            {
                throw new ArgumentNullException(nameof(createExchangeToDecorateForFLD));
            }

            if (errorFeedback == null)
            {
                throw new ArgumentNullException(nameof(errorFeedback));
            }

            if (factory == null)
            {
                throw new ArgumentNullException(nameof(factory));
            }

            if (parent == null)
            {
                throw new ArgumentNullException(nameof(parent));
            }

            m_CreateExchangeToDecorateForFLD = createExchangeToDecorateForFLD;
            m_ErrorFeedback = errorFeedback;
            m_Factory = factory;
            m_Parent = parent;
        }

        /// <summary>
        /// Gets the instance of the network to decorate
        /// </summary>
        protected IExchangeNetEOM NetExchangeToDecorate => m_NetExchangeToDecorate;

        /// <summary>
        /// Gets the data container to store the network data
        /// </summary>
        protected NetDataCurrent NetData => m_NetData;

        /// <summary>
        /// Gets the labels of the network
        /// </summary>
        protected IList<ReferenceBaseEOM> Labels
        {
            // Creates the list on first access, so callers always get a non-null list; the
            // traversal methods read m_Labels directly and skip it while it is still null.
            get
            {
                EnsureLablesListExists();
                return m_Labels;
            }
        }

        /// <summary>
        /// Gets the references of the network
        /// </summary>
        protected IList<ReferenceBaseEOM> References
        {
            // Same lazy creation as Labels; the traversals read m_References directly.
            get
            {
                EnsureReferencesListExists();
                return m_References;
            }
        }

        /// <summary>
        /// Gets the parts of the network
        /// </summary>
        protected IList<PartBaseEOM> Parts
        {
            get
            {
                EnsurePartsListExists();
                return m_Parts;
            }
        }

        private void EnsurePartsListExists()
        {
            if (m_Parts == null)
            {
                m_Parts = new List<PartBaseEOM>();
            }
        }

        /// <summary>
        /// Gets the wires of the network
        /// </summary>
        protected IList<WireBaseEOM> Wires
        {
            // Same lazy creation as Labels; AddConnectionUIdsIfUIdIsUnknownSoFar goes through this
            // getter, the other traversals read m_Wires directly.
            get
            {
                EnsureWiresListExists();
                return m_Wires;
            }
        }

        /// <summary>
        /// Hook for the net's own update step; the base does nothing and reports success.
        /// IUpdateDataEOM.UpdateData calls it before the children, so an override only replaces
        /// this step and the children are still updated.
        /// </summary>
        protected virtual bool UpdateData()
        {
            return true;
        }

        /// <summary>
        /// Purges the children in the order labels, references, parts, wires, then releases the net
        /// data, the decorated exchange and all four lists. Using &amp;= instead of &amp;&amp;
        /// means every child is purged even after one reports failure; the result is true only if
        /// all of them succeed.
        /// </summary>
        protected virtual bool Purge()
        {
            bool ret = true;

            if (m_Labels != null)
            {
                foreach (IPurgeDataEOM label in m_Labels)
                {
                    ret &= label.Purge();
                }
            }

            if (m_References != null)
            {
                foreach (IPurgeDataEOM reference in m_References)
                {
                    ret &= reference.Purge();
                }
            }

            if (m_Parts != null)
            {
                foreach (IPurgeDataEOM part in m_Parts)
                {
                    ret &= part.Purge();
                }
            }

            if (m_Wires != null)
            {
                foreach (IPurgeDataEOM wire in m_Wires)
                {
                    ret &= wire.Purge();
                }
            }

            m_NetData = null;
            m_NetExchangeToDecorate = null;

            // Once these are cleared, the Labels, References, Parts and Wires getters would hand
            // out fresh empty lists.
            m_Labels = null;
            m_References = null;
            m_Parts = null;
            m_Wires = null;

            return ret;
        }

        /// <summary>
        /// Creates the decorated net exchange first and only then the children's counterparts. The
        /// order matters because the functions handed to the factory in AddLabel, AddCallPart and
        /// the other Add methods read m_NetExchangeToDecorate when they are invoked, not when they
        /// were captured, so invoking them earlier would see null. Every child is visited even
        /// after a failure, and the result is the AND of all child results.
        /// </summary>
        protected virtual bool Create()
        {
            bool ret = true;

            m_NetExchangeToDecorate = m_CreateExchangeToDecorateForFLD();

            if (m_Labels != null)
            {
                foreach (ICreateExchangeToDecorateEOM label in m_Labels)
                {
                    ret &= label.Create();
                }
            }

            if (m_References != null)
            {
                foreach (ICreateExchangeToDecorateEOM reference in m_References)
                {
                    ret &= reference.Create();
                }
            }

            if (m_Parts != null)
            {
                foreach (ICreateExchangeToDecorateEOM part in m_Parts)
                {
                    ret &= part.Create();
                }
            }

            if (m_Wires != null)
            {
                foreach (ICreateExchangeToDecorateEOM wire in m_Wires)
                {
                    ret &= wire.Create();
                }
            }

            return ret;
        }

        private void EnsureLablesListExists()
        {
            if (m_Labels == null)
            {
                m_Labels = new List<ReferenceBaseEOM>();
            }
        }

        private void EnsureReferencesListExists()
        {
            if (m_References == null)
            {
                m_References = new List<ReferenceBaseEOM>();
            }
        }
        /// <summary>
        /// Collects labels, then parts with their callee and instance references, then references
        /// and wires, and finally wire connections whose target UId has not appeared yet.
        /// Connections come last because their de-duplication is checked against the UIds of
        /// everything added before them. Labels, parts, references and wires are added as they are,
        /// even when their UId is null.
        /// </summary>
        protected IEnumerable<IIntegerUIdElementEOM> GetIntegerUIdElements()
        {
            List<IIntegerUIdElementEOM> uIdElements = new List<IIntegerUIdElementEOM>();

            AddLabelUIds(uIdElements);
            AddPartUIds(uIdElements);
            AddReferenceUIds(uIdElements);
            AddWireUIds(uIdElements);
            AddConnectionUIdsIfUIdIsUnknownSoFar(uIdElements);

            return uIdElements;
        }

        /// <summary>
        /// Example: if earlier elements carry UIds 21 and 22, a connection to reference 21 is
        /// skipped. A connection to part 25 is added and 25 is recorded, so a second connection to
        /// part 25 on another wire is skipped too. Targets are matched on ReferenceUId or PartUId,
        /// and part connections without a PartUId are never added.
        /// </summary>
        private void AddConnectionUIdsIfUIdIsUnknownSoFar(List<IIntegerUIdElementEOM> uIdElements)
        {
            List<int> uIdsKnownSoFar = GetListOfUIdsKnownSoFar(uIdElements);

            if (Wires != null)
            {
                foreach (WireBaseEOM wire in Wires)
                {
                    IList<IBaseConnectionCurrent> connections = wire.Connections;

                    if (connections != null)
                    {
                        foreach (IBaseConnectionCurrent connection in connections)
                        {
                            // Connection kinds other than these two are ignored.
                            if (connection is ConnectionToReferenceDataCurrent)
                            {
                                ConnectionToReferenceDataCurrent referenceConnection = (ConnectionToReferenceDataCurrent)connection;

                                if (!uIdsKnownSoFar.Contains(referenceConnection.ReferenceUId))
                                {
                                    uIdElements.Add(referenceConnection);
                                    // Recording the UId here keeps later connections to the same
                                    // target from being added twice.
                                    uIdsKnownSoFar.Add(referenceConnection.ReferenceUId);
                                }
                            }
                            else if (connection is ConnectionToPartDataCurrent)
                            {
                                ConnectionToPartDataCurrent partConnection = (ConnectionToPartDataCurrent)connection;

                                if (partConnection.PartUId.HasValue)
                                {
                                    if (!uIdsKnownSoFar.Contains(partConnection.PartUId.Value))
                                    {
                                        uIdElements.Add(partConnection);
                                        uIdsKnownSoFar.Add(partConnection.PartUId.Value);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a distinct list of the non-null UIds of the given elements, sorted ascending;
        /// elements without a UId contribute nothing. Example: UIds 22, null, 21, 22 give [21, 22].
        /// </summary>
        private static List<int> GetListOfUIdsKnownSoFar(List<IIntegerUIdElementEOM> uIdElements)
        {
            List<int> uIdsKnownSoFar = new List<int>();

            foreach (IIntegerUIdElementEOM uIdElement in uIdElements)
            {
                if (uIdElement.UId.HasValue)
                {
                    if (!uIdsKnownSoFar.Contains(uIdElement.UId.Value))
                    {
                        uIdsKnownSoFar.Add(uIdElement.UId.Value);
                    }
                }
            }
            uIdsKnownSoFar.Sort();
            return uIdsKnownSoFar;
        }

        private void AddWireUIds(List<IIntegerUIdElementEOM> uIdElements)
        {
            if (m_Wires != null)
            {
                foreach (WireBaseEOM wire in m_Wires)
                {
                    uIdElements.Add(wire);
                }
            }
        }

        private void AddReferenceUIds(List<IIntegerUIdElementEOM> uIdElements)
        {
            if (m_References != null)
            {
                foreach (ReferenceBaseEOM reference in m_References)
                {
                    uIdElements.Add(reference);
                }
            }
        }

        /// <summary>
        /// Besides each part itself, a call part contributes its callee and instance references and
        /// an instruction part its instance reference, each only when non-null.
        /// </summary>
        private void AddPartUIds(List<IIntegerUIdElementEOM> uIdElements)
        {
            if (m_Parts != null)
            {
                foreach (PartBaseEOM part in m_Parts)
                {
                    uIdElements.Add(part);

                    if (part is CallPartBaseEOM)
                    {
                        CallPartBaseEOM callPart = (CallPartBaseEOM)part;

                        if (callPart.CalleeReference != null)
                        {
                            uIdElements.Add(callPart.CalleeReference);
                        }

                        if (callPart.InstanceReference != null)
                        {
                            uIdElements.Add(callPart.InstanceReference);
                        }
                    }

                    if (part is InstructionPartBaseEOM)
                    {
                        InstructionPartBaseEOM instrPart = (InstructionPartBaseEOM)part;

                        if (instrPart.InstanceReference != null)
                        {
                            uIdElements.Add(instrPart.InstanceReference);
                        }
                    }
                }
            }
        }

        private void AddLabelUIds(List<IIntegerUIdElementEOM> uIdElements)
        {
            if (m_Labels != null)
            {
                foreach (ReferenceBaseEOM label in m_Labels)
                {
                    uIdElements.Add(label);
                }
            }
        }

        #region IExchangeNetEOM Members

        /// <summary>
        /// Like the other scalar Add methods below, this only records the value in the net data and
        /// always reports success; the value reaches the decorated exchange at FlushData.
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

        /// <summary>
        /// The factory receives a function instead of an exchange label because the decorated net
        /// exchange does not exist until Create. The new decorator is kept in Labels so that later
        /// traversals include it.
        /// </summary>
        public IExchangeReferenceEOM AddLabel()
        {
            ReferenceBaseEOM ret = Factory.GetNewReferenceBase(this, () => m_NetExchangeToDecorate.AddLabel());
            Labels.Add(ret);
            return ret;
        }

        public IExchangeCallPartEOM AddCallPart()
        {
            // Call parts and instruction parts share the Parts list, so every traversal and
            // AddPartUIds visits them together.
            CallPartBaseEOM ret = Factory.GetNewCallPartBase(this, () => m_NetExchangeToDecorate.AddCallPart());
            Parts.Add(ret);
            return ret;
        }

        public IExchangeInstructionPartEOM AddInstructionPart()
        {
            InstructionPartBaseEOM ret = Factory.GetNewInstructionPartBase(this, () => m_NetExchangeToDecorate.AddInstructionPart());
            Parts.Add(ret);
            return ret;
        }

        public IExchangeReferenceEOM AddReference()
        {
            // References and labels use the same decorator type but are kept in separate lists,
            // and each defers to its own AddReference or AddLabel call on the decorated exchange.
            ReferenceBaseEOM ret = Factory.GetNewReferenceBase(this, () => m_NetExchangeToDecorate.AddReference());
            References.Add(ret);
            return ret;
        }
        public IExchangeWireEOM AddWire()
        {
            WireBaseEOM ret = Factory.GetNewWireBase(this, () => m_NetExchangeToDecorate.AddWire());
            Wires.Add(ret);
            return ret;
        }
        #endregion

        #region IExchangeFLDContentEOM Members

        public IExchangeFLDContentEOM Parent => m_Parent;

        /// <summary>
        /// Child decorators reach Factory and ErrorFeedback through this net; PartBaseEOM, for
        /// instance, logs through NetBase.ErrorFeedback.
        /// </summary>
        public FactoryEOM Factory => m_Factory;
        public IErrorFeedback ErrorFeedback => m_ErrorFeedback;

        #endregion

        private void EnsureWiresListExists()
        {
            if (m_Wires == null)
            {
                m_Wires = new List<WireBaseEOM>();
            }
        }

        #region ISerializeFLDNetEOM Members
        /// <summary>
        /// Runs the net's own UpdateData hook, then updates labels, references, parts and wires in
        /// that order. The traversal lives in this explicit implementation rather than in the
        /// virtual hook, so overriding UpdateData cannot skip the children.
        /// </summary>
        bool IUpdateDataEOM.UpdateData()
        {
            bool ret = true;

            ret &= UpdateData();

            if (m_Labels != null)
            {
                foreach (IUpdateDataEOM label in m_Labels)
                {
                    ret &= label.UpdateData();
                }
            }

            if (m_References != null)
            {
                foreach (IUpdateDataEOM reference in m_References)
                {
                    ret &= reference.UpdateData();
                }
            }

            if (m_Parts != null)
            {
                foreach (IUpdateDataEOM part in m_Parts)
                {
                    ret &= part.UpdateData();
                }
            }

            if (m_Wires != null)
            {
                foreach (IUpdateDataEOM wire in m_Wires)
                {
                    ret &= wire.UpdateData();
                }
            }

            return ret;
        }

        /// <summary>
        /// Copies the net data into the decorated exchange, then flushes each child in the same
        /// order as UpdateData. There is no virtual hook here, so subclasses cannot change what a
        /// net flushes. m_NetExchangeToDecorate is only set by Create, which has to run first.
        /// </summary>
        bool IFlushDataEOM.FlushData()
        {
            bool ret = true;

            ret &= m_NetData.CopyTo(m_NetExchangeToDecorate);

            if (m_Labels != null)
            {
                foreach (IFlushDataEOM label in m_Labels)
                {
                    ret &= label.FlushData();
                }
            }

            if (m_References != null)
            {
                foreach (IFlushDataEOM reference in m_References)
                {
                    ret &= reference.FlushData();
                }
            }

            if (m_Parts != null)
            {
                foreach (IFlushDataEOM part in m_Parts)
                {
                    ret &= part.FlushData();
                }
            }

            if (m_Wires != null)
            {
                foreach (IFlushDataEOM wire in m_Wires)
                {
                    ret &= wire.FlushData();
                }
            }

            return ret;
        }

        /// <summary>
        /// Unlike UpdateData and FlushData, this and Create only forward to the virtual method, so
        /// an override that does not call the base replaces the whole child traversal.
        /// </summary>
        bool IPurgeDataEOM.Purge()
        {
            bool ret = true;

            ret &= Purge();

            return ret;
        }

        bool ICreateExchangeToDecorateEOM.Create()
        {
            bool ret = true;

            ret &= Create();

            return ret;
        }

        #endregion
    }


}
