/*
 * Decorates an EOM exchange net. The Add methods record net values and build child wrappers for
 * labels, references, parts and wires, and the interface steps later carry these into the EOM net.
 * Update first turns ident ref ids into ident data and then updates every child. Create builds the
 * EOM net and then every child, Flush writes the net values that are set and flushes every child,
 * and Purge purges every child and drops all state. Create must run before Flush, because
 * FlushData and the children's callbacks read the EOM net that Create builds.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.ToEOM.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Exception;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.IdentToIdentData.Interface;
using System.Diagnostics;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.IdentToIdentData.Impl;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.ToEOM.Impl
{
    /// <summary>
    /// Lists that were never created count as 0, because each list is made only on its first Add.
    /// </summary>
    [DebuggerDisplay("Name={NetData.Name}, Labels={m_Labels == null ? 0 : m_Labels.Count}, Parts={m_Parts == null ? 0 : m_Parts.Count}, References={m_References == null ? 0 : m_References.Count}, Wires={m_Wires == null ? 0 : m_Wires.Count}, {GetType().FullName}")]
    class NetToEOM : IExchangeNetCurrent
           , IFlushDataToEOM
           , IUpdateDataToEOM
           , IPurgeDataToEOM
           , ICreateExchangeToDecorateToEOM
    {
        #region Members
        /// <summary>
        /// This is null until Create runs the factory, and it is null again after Purge.
        /// </summary>
        private IExchangeNetEOM m_EOMExchangeNetToDecorate;
        private readonly Func<IExchangeNetEOM> m_createEOMExchangeNetToDecorate;
        private System.Collections.Generic.IList<ReferenceToEOM> m_Labels;
        private System.Collections.Generic.IList<ReferenceToEOM> m_References;
        private System.Collections.Generic.IList<PartToEOM> m_Parts;
        private System.Collections.Generic.IList<WireToEOM> m_Wires;
        private readonly FactoryToEOM m_Factory;
        private readonly IDependencyToEOM m_Dependency;
        /// <summary>
        /// The values here are nullable, and FlushData forwards only the ones that are set.
        /// </summary>
        private NetDataCurrent m_NetData = new NetDataCurrent();
        #endregion

        #region C'tor
        public NetToEOM(Func<IExchangeNetEOM> createEOMExchangeNetToDecorate, FactoryToEOM factory, IDependencyToEOM dependency)
        {
            if (createEOMExchangeNetToDecorate == null) throw new ArgumentNullException("createEOMExchangeNetToDecorate");
            if (factory == null) throw new ArgumentNullException("factory");
            if (dependency == null) throw new ArgumentNullException("dependency");
            m_createEOMExchangeNetToDecorate = createEOMExchangeNetToDecorate;
            m_Factory = factory;
            m_Dependency = dependency;
        }
        #endregion

        #region Properties
        public FactoryToEOM Factory { get { return m_Factory; } }
        public IDependencyToEOM Dependency { get { return m_Dependency; } }
        #endregion

        private IExchangePartCurrent AddNewPart(PartToEOM newPart)
        {
            if (m_Parts == null) m_Parts = new System.Collections.Generic.List<PartToEOM>();
            m_Parts.Add(newPart);
            return newPart;
        }

        private bool ConvertIdentRefIdToIdentData()
        {
            bool result = true;
            // A new converter is built on each call from the dependency given to the constructor.
            IdentToIdentDataNet identToIdentDataNet = new IdentToIdentDataNet(m_Dependency);
            // The & operator is used instead of && so that references and parts are still
            // converted when an earlier conversion fails.
            result &= identToIdentDataNet.Convert(m_Labels);
            result &= identToIdentDataNet.Convert(m_References);
            // PartListEditor rejects a null list, so an empty list is made when no part was added.
            // The editor changes m_Parts itself, so any replacement shows up in the later child
            // loops.
            if (m_Parts == null) m_Parts = new System.Collections.Generic.List<PartToEOM>();
            // This lambda lets the conversion create instruction parts that are not yet in the
            // list, for use with ReplacePart.
            result &= identToIdentDataNet.Convert(new PartListEditor(m_Parts, () => { return GetNewInstructionPartToEOM(); }));
            return result;
        }

        protected virtual bool UpdateData()
        {
            bool result = true;
            result &= ConvertIdentRefIdToIdentData();
            return result;
        }

        protected virtual bool Purge()
        {
            bool result = true;
            // Using & means a failure does not stop the loop, so every child is purged; after that
            // the data and all lists are set to null.
            if (m_Labels != null) foreach (IPurgeDataToEOM label in m_Labels) result &= label.Purge();
            if (m_References != null) foreach (IPurgeDataToEOM reference in m_References) result &= reference.Purge();
            if (m_Parts != null) foreach (IPurgeDataToEOM part in m_Parts) result &= part.Purge();
            if (m_Wires != null) foreach (IPurgeDataToEOM wire in m_Wires) result &= wire.Purge();
            m_NetData = null;
            m_EOMExchangeNetToDecorate = null;
            m_Labels = null;
            m_References = null;
            m_Parts = null;
            m_Wires = null;
            return result;
        }

        protected virtual bool Create()
        {
            bool result = true;
            // The EOM net is created before the children because their callbacks read
            // m_EOMExchangeNetToDecorate when they run.
            m_EOMExchangeNetToDecorate = m_createEOMExchangeNetToDecorate();
            if (m_Labels != null) foreach (ICreateExchangeToDecorateToEOM label in m_Labels) result &= label.Create();
            if (m_References != null) foreach (ICreateExchangeToDecorateToEOM reference in m_References) result &= reference.Create();
            if (m_Parts != null) foreach (ICreateExchangeToDecorateToEOM part in m_Parts) result &= part.Create();
            if (m_Wires != null) foreach (ICreateExchangeToDecorateToEOM wire in m_Wires) result &= wire.Create();
            return result;
        }

        /// <summary>
        /// The part is not added to m_Parts here; AddInstructionPart and PartListEditor.ReplacePart
        /// put it in the list.
        /// </summary>
        private InstructionPartToEOM GetNewInstructionPartToEOM()
        {
            return Factory.GetNewInstructionPartToEOM(this, () =>
                {
                    return m_EOMExchangeNetToDecorate.AddInstructionPart();
                });
        }

        #region IExchangeNetCurrent Members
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

        public IExchangeReferenceCurrent AddLabel()
        {
            ReferenceToEOM labelToEOM = Factory.GetNewReferenceToEOM(this, () => { return m_EOMExchangeNetToDecorate.AddLabel(); });
            if (m_Labels == null) m_Labels = new System.Collections.Generic.List<ReferenceToEOM>();
            m_Labels.Add(labelToEOM);
            return labelToEOM;
        }

        public IExchangePartCurrent AddPart()
        {
            // This callback throws FLDNetSerializationException if it is ever run. The ident
            // conversion gets a PartListEditor that can swap such parts for instruction parts.
            return AddNewPart(Factory.GetNewPartToEOM(this, () => { throw new FLDNetSerializationException("All parts are forwarded as InstructionPart to EOM. Because of that this method must never be called."); }));
        }

        public IExchangeCallPartCurrent AddCallPart()
        {
            // The cast holds only if the factory returns a part that implements
            // IExchangeCallPartCurrent; otherwise it throws InvalidCastException.
            return (IExchangeCallPartCurrent)AddNewPart(Factory.GetNewCallPartToEOM(this, () => { return m_EOMExchangeNetToDecorate.AddCallPart(); }));
        }

        public IExchangeInstructionPartCurrent AddInstructionPart()
        {
            return (IExchangeInstructionPartCurrent)AddNewPart(GetNewInstructionPartToEOM());
        }

        public IExchangeReferenceCurrent AddReference()
        {
            ReferenceToEOM referenceToEOM = Factory.GetNewReferenceToEOM(this, () => { return m_EOMExchangeNetToDecorate.AddReference(); });
            if (m_References == null) m_References = new System.Collections.Generic.List<ReferenceToEOM>();
            m_References.Add(referenceToEOM);
            return referenceToEOM;
        }

        public IExchangeWireCurrent AddWire()
        {
            WireToEOM wireToEOM = Factory.GetNewWireToEOM(this, () => { return m_EOMExchangeNetToDecorate.AddWire(); });
            if (m_Wires == null) m_Wires = new System.Collections.Generic.List<WireToEOM>();
            m_Wires.Add(wireToEOM);
            return wireToEOM;
        }
        #endregion

        #region IUpdateDataToEOM Members
        bool IUpdateDataToEOM.UpdateData()
        {
            bool result = true;
            // The net's own conversion runs first, so any parts it swaps in are the ones updated
            // by the loop below.
            result &= UpdateData();
            if (m_Labels != null) foreach (IUpdateDataToEOM label in m_Labels) result &= label.UpdateData();
            if (m_References != null) foreach (IUpdateDataToEOM reference in m_References) result &= reference.UpdateData();
            if (m_Parts != null) foreach (IUpdateDataToEOM part in m_Parts) result &= part.UpdateData();
            if (m_Wires != null) foreach (IUpdateDataToEOM wire in m_Wires) result &= wire.UpdateData();
            return result;
        }
        #endregion

        #region IFlushDataToEOM Members
        bool IFlushDataToEOM.FlushData()
        {
            bool result = true;
            // This runs before any value is forwarded. After Purge, m_NetData is null and this
            // call throws NullReferenceException.
            m_NetData.CheckConsistency();
            // A value is sent only when it is set. For example, with Language and RefId set and
            // Routed and UId null, only AddLang and AddRefId reach the EOM net.
            if (m_NetData.Language != null)  result = result & this.m_EOMExchangeNetToDecorate.AddLang(((ProgrammingLanguage)m_NetData.Language));
            if (m_NetData.Routed != null)  result = result & this.m_EOMExchangeNetToDecorate.AddRouted(((bool)m_NetData.Routed));
            if (m_NetData.RefId != null)  result = result & this.m_EOMExchangeNetToDecorate.AddRefId(((int)m_NetData.RefId));
            if (m_NetData.UId != null)  result = result & this.m_EOMExchangeNetToDecorate.AddUId(((int)m_NetData.UId));
            // Children are flushed after the net values, and & keeps one failing child from
            // stopping the rest.
            if (m_Labels != null) foreach (IFlushDataToEOM label in m_Labels) result &= label.FlushData();
            if (m_References != null) foreach (IFlushDataToEOM reference in m_References) result &= reference.FlushData();
            if (m_Parts != null) foreach (IFlushDataToEOM part in m_Parts) result &= part.FlushData();
            if (m_Wires != null) foreach (IFlushDataToEOM wire in m_Wires) result &= wire.FlushData();
            return result;
        }
        #endregion

        #region IPurgeDataToEOM Members
        bool IPurgeDataToEOM.Purge()
        {
            bool result = true;
            result &= Purge();
            return result;
        }
        #endregion

        #region ICreateExchangeToDecorateToEOM Members
        bool ICreateExchangeToDecorateToEOM.Create()
        {
            bool result = true;
            result &= Create();
            return result;
        }
        #endregion

    }
}
