/*
 * Decorates a network of a function diagram. The Add methods store the net's name, language,
 * routing flag and ids in a NetDataV14 container, and they create child decorators for labels,
 * references, parts and wires through the FactoryV14, kept in lazily created lists. Each child
 * receives a delegate that asks this net's decorated exchange object for the child's own
 * counterpart, so Create obtains the net's exchange object before creating the children. FlushData
 * copies the stored data outward, UpdateData and Purge walk the same four lists, and
 * GetIntegerUIdElements collects every element that carries an integer UId.
 */
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14.Impl
{
    internal class NetBaseV14 : IExchangeNetV14,
        IFlushDataV14,
        IUpdateDataV14,
        IPurgeDataV14,
        ICreateExchangeToDecorateV14
    {
        /// <summary>
        /// Null until Create invokes m_CreateExchangeToDecorateForFLD; every child delegate built
        /// in the Add methods reads this field at the moment it runs.
        /// </summary>
        private IExchangeNetV14 m_NetExchangeToDecorate;
        private NetDataV14 m_NetData = new NetDataV14();
        /// <summary>
        /// Invoked on every Create call, and each call overwrites m_NetExchangeToDecorate with its
        /// result.
        /// </summary>
        private Func<IExchangeNetV14> m_CreateExchangeToDecorateForFLD;
        /// <summary>
        /// The four child lists stay null until first reached through their protected getters or an
        /// Add method. The lifecycle methods read the fields directly and skip a list that is still
        /// null.
        /// </summary>
        private IList<ReferenceBaseV14> m_Labels;
        private IList<ReferenceBaseV14> m_References;
        private IList<PartBaseV14> m_Parts;
        private IList<WireBaseV14> m_Wires;
        private FactoryV14 m_Factory;
        private IErrorFeedback m_ErrorFeedback;

        /// <summary>
        /// Only stores the dependencies and creates no exchange object, which happens in Create.
        /// Each null argument raises ArgumentNullException naming that parameter.
        /// </summary>
        public NetBaseV14(Func<IExchangeNetV14> createExchangeToDecorateForFLD, IErrorFeedback errorFeedback, FactoryV14 factory)
        {
            if (createExchangeToDecorateForFLD == null)
            {
                throw new ArgumentNullException("createExchangeToDecorateForFLD");
            }
            if (errorFeedback == null)
            {
                throw new ArgumentNullException("errorFeedback");
            }
            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }
            m_CreateExchangeToDecorateForFLD = createExchangeToDecorateForFLD;
            m_ErrorFeedback = errorFeedback;
            m_Factory = factory;
        }

        protected IExchangeNetV14 NetExchangeToDecorate => m_NetExchangeToDecorate;
        protected NetDataV14 NetData => m_NetData;
        protected IList<ReferenceBaseV14> Labels
        {
            get
            {
                EnsureLablesListExists();
                return m_Labels;
            }
        }
        protected IList<ReferenceBaseV14> References
        {
            get
            {
                EnsureReferencesListExists();
                return m_References;
            }
        }
        protected IList<PartBaseV14> Parts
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
                m_Parts = new List<PartBaseV14>();
            }
        }
        protected IList<WireBaseV14> Wires
        {
            get
            {
                EnsureWiresListExists();
                return m_Wires;
            }
        }

        public FactoryV14 Factory => m_Factory;
        public IErrorFeedback ErrorFeedback => m_ErrorFeedback;

        /// <summary>
        /// Visits labels, references, parts and wires in that order. Because &amp;= does not
        /// short-circuit, every child is updated even after one fails, and the result is false if
        /// any child returned false.
        /// </summary>
        protected virtual bool UpdateData()
        {
            bool isOk = true;
            if (m_Labels != null)
            {
                foreach (IUpdateDataV14 label in m_Labels)
                {
                    isOk &= label.UpdateData();
                }
            }
            if (m_References != null)
            {
                foreach (IUpdateDataV14 reference in m_References)
                {
                    isOk &= reference.UpdateData();
                }
            }
            if (m_Parts != null)
            {
                foreach (IUpdateDataV14 part in m_Parts)
                {
                    isOk &= part.UpdateData();
                }
            }
            if (m_Wires != null)
            {
                foreach (IUpdateDataV14 wire in m_Wires)
                {
                    isOk &= wire.UpdateData();
                }
            }
            return isOk;
        }

        /// <summary>
        /// Purges every child first, with &amp;= so each one runs even after a failure. Only then
        /// does it drop the stored data, the exchange object and the lists.
        /// </summary>
        protected virtual bool Purge()
        {
            bool isOk = true;
            if (m_Labels != null)
            {
                foreach (IPurgeDataV14 label in m_Labels)
                {
                    isOk &= label.Purge();
                }
            }
            if (m_References != null)
            {
                foreach (IPurgeDataV14 reference in m_References)
                {
                    isOk &= reference.Purge();
                }
            }
            if (m_Parts != null)
            {
                foreach (IPurgeDataV14 part in m_Parts)
                {
                    isOk &= part.Purge();
                }
            }
            if (m_Wires != null)
            {
                foreach (IPurgeDataV14 wire in m_Wires)
                {
                    isOk &= wire.Purge();
                }
            }
            // With the lists nulled, a later UpdateData or Purge call finds no children to visit.
            m_NetData = null;
            m_NetExchangeToDecorate = null;
            m_Labels = null;
            m_References = null;
            m_Parts = null;
            m_Wires = null;
            return isOk;
        }

        /// <summary>
        /// The net's exchange object is assigned before any child is created, because each child's
        /// delegate calls an Add method on m_NetExchangeToDecorate when invoked and would otherwise
        /// see null.
        /// </summary>
        protected virtual bool Create()
        {
            bool isOk = true;
            m_NetExchangeToDecorate = m_CreateExchangeToDecorateForFLD();
            if (m_Labels != null)
            {
                foreach (ICreateExchangeToDecorateV14 label in m_Labels)
                {
                    isOk &= label.Create();
                }
            }
            if (m_References != null)
            {
                foreach (ICreateExchangeToDecorateV14 reference in m_References)
                {
                    isOk &= reference.Create();
                }
            }
            if (m_Parts != null)
            {
                foreach (ICreateExchangeToDecorateV14 part in m_Parts)
                {
                    isOk &= part.Create();
                }
            }
            if (m_Wires != null)
            {
                foreach (ICreateExchangeToDecorateV14 wire in m_Wires)
                {
                    isOk &= wire.Create();
                }
            }
            return isOk;
        }
        private void EnsureLablesListExists()
        {
            if (m_Labels == null)
            {
                m_Labels = new List<ReferenceBaseV14>();
            }
        }
        private void EnsureReferencesListExists()
        {
            if (m_References == null)
            {
                m_References = new List<ReferenceBaseV14>();
            }
        }

        /// <summary>
        /// Gathers labels first, then parts each followed by their callee and instance references,
        /// then references and wires, and wire connections last. Only the connections are checked
        /// against UIds already collected; the earlier groups are added as they are, even when two
        /// of them share a UId.
        /// </summary>
        protected IEnumerable<IIntegerUIdElementV14> GetIntegerUIdElements()
        {
            List<IIntegerUIdElementV14> uIdElements = new List<IIntegerUIdElementV14>();
            AddLabelUIds(uIdElements);
            AddPartUIds(uIdElements);
            AddReferenceUIds(uIdElements);
            AddWireUIds(uIdElements);
            AddConnectionUIdsIfUIdIsUnknownSoFar(uIdElements);
            return uIdElements;
        }

        /// <summary>
        /// For example, take a label with UId 5 and a wire whose connections are a reference
        /// connection with ReferenceUId 5 and two part connections with PartUId 7. The reference
        /// connection is skipped because 5 is already known. The first part connection is added and
        /// 7 is recorded, so the second one is skipped.
        /// </summary>
        private void AddConnectionUIdsIfUIdIsUnknownSoFar(List<IIntegerUIdElementV14> uIdElements)
        {
            List<int> allUIdsUsed = GetListOfUIdsKnownSoFar(uIdElements);
            if (Wires != null)
            {
                foreach (WireBaseV14 wire in Wires)
                {
                    IList<IBaseConnectionV14> connections = wire.Connections;
                    if (connections != null)
                    {
                        foreach (IBaseConnectionV14 connection in connections)
                        {
                            if (connection is ConnectionToReferenceDataV14)
                            {
                                ConnectionToReferenceDataV14 referenceConnection = (ConnectionToReferenceDataV14)connection;
                                // A reference connection is matched by the UId of the reference it
                                // points to. Recording that UId keeps later connections to the
                                // same target from being added again.
                                if (!allUIdsUsed.Contains(referenceConnection.ReferenceUId))
                                {
                                    uIdElements.Add(referenceConnection);
                                    allUIdsUsed.Add(referenceConnection.ReferenceUId);
                                }
                            }
                            else if (connection is ConnectionToPartDataV14)
                            {
                                ConnectionToPartDataV14 partConnection = (ConnectionToPartDataV14)connection;
                                // Part connections without a PartUId are never added.
                                if (partConnection.PartUId.HasValue)
                                {
                                    if (!allUIdsUsed.Contains(partConnection.PartUId.Value))
                                    {
                                        uIdElements.Add(partConnection);
                                        allUIdsUsed.Add(partConnection.PartUId.Value);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a distinct, ascending list of the non-null UIds, so elements whose UId is null
        /// contribute nothing. For example, UIds 3, null, 1, 3 give [1, 3].
        /// </summary>
        private static List<int> GetListOfUIdsKnownSoFar(List<IIntegerUIdElementV14> uIdElements)
        {
            List<int> allUIdsUsed = new List<int>();
            foreach (IIntegerUIdElementV14 uIdElement in uIdElements)
            {
                if (uIdElement.UId.HasValue)
                {
                    if (!allUIdsUsed.Contains(uIdElement.UId.Value))
                    {
                        allUIdsUsed.Add(uIdElement.UId.Value);
                    }
                }
            }

            allUIdsUsed.Sort();
            return allUIdsUsed;
        }

        private void AddWireUIds(List<IIntegerUIdElementV14> uIdElements)
        {
            if (m_Wires != null)
            {
                foreach (WireBaseV14 wire in m_Wires)
                {
                    uIdElements.Add(wire);
                }
            }
        }

        private void AddReferenceUIds(List<IIntegerUIdElementV14> uIdElements)
        {
            if (m_References != null)
            {
                foreach (ReferenceBaseV14 reference in m_References)
                {
                    uIdElements.Add(reference);
                }
            }
        }

        private void AddPartUIds(List<IIntegerUIdElementV14> uIdElements)
        {
            if (m_Parts != null)
            {
                foreach (PartBaseV14 part in m_Parts)
                {
                    uIdElements.Add(part);
                    // A call part contributes up to two extra elements, its callee and instance
                    // references, placed directly after the part itself; a null reference is
                    // skipped.
                    if (part is CallPartBaseV14)
                    {
                        CallPartBaseV14 callPart = (CallPartBaseV14)part;
                        if (callPart.CalleeReference != null)
                        {
                            uIdElements.Add(callPart.CalleeReference);
                        }
                        if (callPart.InstanceReference != null)
                        {
                            uIdElements.Add(callPart.InstanceReference);
                        }
                    }
                    // An instruction part contributes its instance reference only when
                    // AddInstanceReference has been called on it.
                    if (part is InstructionPartBaseV14)
                    {
                        InstructionPartBaseV14 instructionPart = (InstructionPartBaseV14)part;
                        if (instructionPart.InstanceReference != null)
                        {
                            uIdElements.Add(instructionPart.InstanceReference);
                        }
                    }
                }
            }
        }

        private void AddLabelUIds(List<IIntegerUIdElementV14> uIdElements)
        {
            if (m_Labels != null)
            {
                foreach (ReferenceBaseV14 label in m_Labels)
                {
                    uIdElements.Add(label);
                }
            }
        }

        #region exchange interface
        /// <summary>
        /// These setters only store values in m_NetData and always return true; the exchange object
        /// receives the values when FlushData copies them.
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

        public IExchangeReferenceV14 AddLabel()
        {
            // The lambda does not run here but reads m_NetExchangeToDecorate when invoked, so a
            // label can be added before Create has produced the exchange object. The other Add
            // methods below follow the same pattern.
            ReferenceBaseV14 referenceBase = Factory.GetNewReferenceBase(this, () => m_NetExchangeToDecorate.AddLabel());
            Labels.Add(referenceBase);
            return referenceBase;
        }

        public IExchangePartV14 AddPart()
        {
            // Plain, call and instruction parts all share the Parts list, so the lifecycle loops
            // treat them alike and rely on each part's overrides for its own work.
            PartBaseV14 part = Factory.GetNewPartBase(this, () => m_NetExchangeToDecorate.AddPart());
            Parts.Add(part);
            return part;
        }

        public IExchangeCallPartV14 AddCallPart()
        {
            CallPartBaseV14 part = Factory.GetNewCallPartBase(this, () => m_NetExchangeToDecorate.AddCallPart());
            Parts.Add(part);
            return part;
        }

        public IExchangeInstructionPartV14 AddInstructionPart()
        {
            InstructionPartBaseV14 part = Factory.GetNewInstructionPartBase(this, () => m_NetExchangeToDecorate.AddInstructionPart());
            Parts.Add(part);
            return part;
        }

        public IExchangeReferenceV14 AddReference()
        {
            ReferenceBaseV14 referenceBase = Factory.GetNewReferenceBase(this, () => m_NetExchangeToDecorate.AddReference());
            References.Add(referenceBase);
            return referenceBase;
        }

        public IExchangeWireV14 AddWire()
        {
            WireBaseV14 wire = Factory.GetNewWireBase(this, () => m_NetExchangeToDecorate.AddWire());
            Wires.Add(wire);
            return wire;
        }
        private void EnsureWiresListExists()
        {
            if (m_Wires == null)
            {
                m_Wires = new List<WireBaseV14>();
            }
        }
        #endregion

        /// <summary>
        /// This runs the overridable UpdateData, which already updates the children.
        /// </summary>
        bool IUpdateDataV14.UpdateData()
        {
            bool isOk = true;
            isOk &= UpdateData();
            return isOk;
        }

        /// <summary>
        /// Unlike the other three entry points, this does not forward to a virtual method. It
        /// copies the net's own data first and then flushes labels, references, parts and wires in
        /// that order. The &amp;= makes every child flush even after an earlier failure.
        /// </summary>
        bool IFlushDataV14.FlushData()
        {
            bool isOk = true;
            isOk &= m_NetData.CopyTo(m_NetExchangeToDecorate);
            if (m_Labels != null)
            {
                foreach (IFlushDataV14 label in m_Labels)
                {
                    isOk &= label.FlushData();
                }
            }
            if (m_References != null)
            {
                foreach (IFlushDataV14 reference in m_References)
                {
                    isOk &= reference.FlushData();
                }
            }
            if (m_Parts != null)
            {
                foreach (IFlushDataV14 part in m_Parts)
                {
                    isOk &= part.FlushData();
                }
            }
            if (m_Wires != null)
            {
                foreach (IFlushDataV14 wire in m_Wires)
                {
                    isOk &= wire.FlushData();
                }
            }
            return isOk;
        }

        /// <summary>
        /// Forwards to the protected virtual Purge, so an override in a derived class runs when
        /// purging goes through the interface.
        /// </summary>
        bool IPurgeDataV14.Purge()
        {
            bool isOk = true;
            isOk &= Purge();
            return isOk;
        }

        /// <summary>
        /// Forwards to the protected virtual Create, so a derived class's override decides the
        /// result returned through the interface.
        /// </summary>
        bool ICreateExchangeToDecorateV14.Create()
        {
            bool isOk = true;
            isOk &= Create();
            return isOk;
        }
    }
}
