/*
 * Builds a network for the version 14 exchange format. Scalar network properties are kept in a
 * data container. Each child element (label, part, call part, instruction part, reference, wire)
 * is created on the V14 network immediately and wrapped in a matching ToV14 object, which the
 * caller then fills. UpdateAndFlushData writes the stored properties first, then flushes the
 * children group by group: labels, all parts, references, wires, each group in the order the
 * children were added. It returns true only if every write and every child flush succeeded.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.To.V14.Impl
{
    using BlockHandling.DOLExternal;
    using Dependency;
    using ExchangeInterface.V14;
    using System;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
	using System.Collections.Generic;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;

    internal class NetToV14 : BaseToV14, IExchangeNetCurrent, IUpdateAndFlushDataToV14
    {
        private IExchangeNetV14 m_ExchangeNet;
        /// <summary>
        /// Stores the scalar net values until the flush; null or empty fields are skipped there.
        /// </summary>
        private NetDataCurrent m_NetData = new NetDataCurrent();

        /// <summary>
        /// list of all labels in this net.
        /// </summary>
        private IList<LabelToV14> m_Labels = new List<LabelToV14>();

        /// <summary>
        /// list of all parts in this net.
        /// </summary>
        private IList<PartToV14> m_Parts = new List<PartToV14>();

        /// <summary>
        /// list of all references in this net.
        /// </summary>
        private IList<ReferenceToV14> m_References = new List<ReferenceToV14>();

        /// <summary>
        /// list of all wires in this net.
        /// </summary>
        private IList<WireToV14> m_Wires = new List<WireToV14>();

        public NetToV14(IExchangeNetV14 exchangeNet, IDependencyToV14 dependency) :
            base(dependency)
        {
            if (exchangeNet == null)
            {
                throw new ArgumentNullException("exchangeNet");
            }

            this.m_ExchangeNet = exchangeNet;
        }

        /// <summary>
        /// Children are flushed in group order, not creation order, so a wire added before a label
        /// is still flushed after it. Because &amp;= on bools does not short-circuit, every child
        /// is flushed even after an earlier failure.
        /// </summary>
        bool IUpdateAndFlushDataToV14.UpdateAndFlushData()
        {
            bool isSuccessfull = true;

            this.m_NetData.CheckConsistency();

            // Each optional property is written only when it was set; an empty name counts as
            // unset.
            if (this.m_NetData.Language != null)
            {
                isSuccessfull &= this.m_ExchangeNet.AddLang(this.m_NetData.Language.Value);
            }

            if (string.IsNullOrEmpty(this.m_NetData.Name) == false)
            {
                isSuccessfull &= this.m_ExchangeNet.AddName(this.m_NetData.Name);
            }

            if (this.m_NetData.RefId != null)
            {
                isSuccessfull &= this.m_ExchangeNet.AddRefId(this.m_NetData.RefId.Value);
            }

            if (this.m_NetData.Routed != null)
            {
                isSuccessfull &= this.m_ExchangeNet.AddRouted(this.m_NetData.Routed.Value);
            }

            if (this.m_NetData.UId != null)
            {
                isSuccessfull &= this.m_ExchangeNet.AddUId(this.m_NetData.UId.Value);
            }

            foreach (LabelToV14 label in this.m_Labels)
            {
                isSuccessfull &= ((IUpdateAndFlushDataToV14)label).UpdateAndFlushData();
            }

            // All three part kinds share this list. The cast reaches each derived class's own
            // explicit implementation, so call and instruction parts also write their extra data
            // and their nested references. Those nested references are not in m_References, so
            // each is flushed once.
            foreach(PartToV14 part in this.m_Parts)
            {
                isSuccessfull &= ((IUpdateAndFlushDataToV14)part).UpdateAndFlushData();
            }

            foreach(ReferenceToV14 reference in this.m_References)
            {
                isSuccessfull &= ((IUpdateAndFlushDataToV14)reference).UpdateAndFlushData();
            }

            foreach(WireToV14 wire in this.m_Wires)
            {
                isSuccessfull &= ((IUpdateAndFlushDataToV14)wire).UpdateAndFlushData();
            }

            return isSuccessfull;
        }

        /// <summary>
        /// The setters only overwrite the stored value and always return true; nothing reaches the
        /// V14 net until the flush.
        /// </summary>
        public bool AddName(string name)
        {
            bool isSuccessfull = true;

            this.m_NetData.Name = name;

            return isSuccessfull;
        }

        public bool AddLang(ProgrammingLanguage language)
        {
            bool isSuccessfull = true;

            this.m_NetData.Language = language;

            return isSuccessfull;
        }

        public bool AddRouted(bool routed)
        {
            bool isSuccessfull = true;

            this.m_NetData.Routed = routed;

            return isSuccessfull;
        }

        public bool AddRefId(int refId)
        {
            bool isSuccessfull = true;

            this.m_NetData.RefId = refId;

            return isSuccessfull;
        }

        public bool AddUId(int uId)
        {
            bool isSuccessfull = true;

            this.m_NetData.UId = uId;

            return isSuccessfull;
        }

        /// <summary>
        /// Adds a label as <see cref="IExchangeReferenceCurrent"/>
        /// </summary>
        public IExchangeReferenceCurrent AddLabel()
        {
            // The V14 label is created now, before any of its data is known, and the wrapper is
            // kept so that data can be flushed later. Callers see the label only through the
            // reference interface.
            LabelToV14 label = new LabelToV14(this.m_ExchangeNet.AddLabel(), this.Dependency);
            this.m_Labels.Add(label);
            return label;
        }

        /// <summary>
        /// Adds a <see cref="IExchangePartCurrent"/>
        /// </summary>
        public IExchangePartCurrent AddPart()
        {
            // Plain parts go into the same list as call and instruction parts, so all of them are
            // flushed between the labels and the references.
            PartToV14 part = new PartToV14(this.m_ExchangeNet.AddPart(), this.Dependency);
            this.m_Parts.Add(part);
            return part;
        }

        /// <summary>
        /// Adds a <see cref="IExchangeCallPartCurrent"/>
        /// </summary>
        public IExchangeCallPartCurrent AddCallPart()
        {
            CallPartToV14 callPart = new CallPartToV14(m_ExchangeNet.AddCallPart(), this.Dependency);
            this.m_Parts.Add(callPart);
            return callPart;
        }

        /// <summary>
        /// Adds a <see cref="IExchangeInstructionPartCurrent"/>
        /// </summary>
        public IExchangeInstructionPartCurrent AddInstructionPart()
        {
            InstructionPartToV14 instructionPart = new InstructionPartToV14(m_ExchangeNet.AddInstructionPart(), this.Dependency);
            this.m_Parts.Add(instructionPart);
            return instructionPart;
        }

        /// <summary>
        /// Adds a <see cref="IExchangeReferenceCurrent"/>
        /// </summary>
        public IExchangeReferenceCurrent AddReference()
        {
            // Only references added here are flushed by the net; references owned by call or
            // instruction parts are flushed by those parts.
            ReferenceToV14 reference = new ReferenceToV14(this.m_ExchangeNet.AddReference(), this.Dependency);
            this.m_References.Add(reference);
            return reference;
        }

        /// <summary>
        /// Adds a <see cref="IExchangeWireCurrent"/>
        /// </summary>
        public IExchangeWireCurrent AddWire()
        {
            WireToV14 wire = new WireToV14(this.m_ExchangeNet.AddWire(), this.Dependency);
            this.m_Wires.Add(wire);
            return wire;
        }
    }
}
