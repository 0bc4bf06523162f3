/*
 * Adapts a network written through the V14 exchange interface onto a V12 network. Scalar
 * attributes are buffered in a current-format data container. Each Add* for a label, part, call
 * part, instruction part, reference or wire creates the V12 child at once, wraps it and keeps the
 * wrapper in a list for its kind. UpdateAndFlushData checks the buffer, writes the set attributes
 * in a fixed order, then flushes every child wrapper. A child added after a flush is written only
 * by a later flush.
 */
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.To.V12.Dependency;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.To.V12.Impl
{
    class NetToV12 : BaseToV12, IExchangeNetV14, IUpdateAndFlushData
    {
        private IExchangeNetV12  m_ExchangeNet;
        private NetDataCurrent m_NetData = new NetDataCurrent();
        private IList<LabelToV12> m_Labels = new List<LabelToV12>();
        /// <summary>
        /// All three part kinds share this list. Flushing through IUpdateAndFlushData reaches the
        /// call and instruction parts' own flushes because those classes re-implement the
        /// interface.
        /// </summary>
        private IList<PartToV12> m_Parts = new List<PartToV12>();
        private IList<ReferenceToV12> m_References = new List<ReferenceToV12>();
        private IList<WireToV12> m_Wires = new List<WireToV12>();

        public NetToV12(IExchangeNetV12 exchangeNet, IDependencyV12 dependency) : base(dependency)
        {
            if (exchangeNet == null)
            {
                throw new ArgumentNullException(nameof(exchangeNet));
            }
            m_ExchangeNet = exchangeNet;
        }

        /// <summary>
        /// The scalar setters only record the value and always return true; the V12 net receives it
        /// at flush.
        /// </summary>
        public bool AddName(string name)
        {
            bool result = true;

            m_NetData.Name = name;

            return result;
        }

        public bool AddLang(ProgrammingLanguage language)
        {
            bool result = true;

            m_NetData.Language = language;

            return result;
        }

        public bool AddRouted(bool routed)
        {
            bool result = true;

            m_NetData.Routed = routed;

            return result;
        }

        public bool AddRefId(int refId)
        {
            bool result = true;

            m_NetData.RefId = refId;

            return result;
        }

        public bool AddUId(int uId)
        {
            bool result = true;

            m_NetData.UId = uId;

            return result;
        }

        public IExchangeReferenceV14 AddLabel()
        {
            LabelToV12 label = new LabelToV12(m_ExchangeNet.AddLabel(), Dependency);
            m_Labels.Add(label);

            return label;
        }

        /// <summary>
        /// Each child is created on the V12 net in the order of these calls, but its data is
        /// written later, grouped by kind.
        /// </summary>
        public IExchangePartV14 AddPart()
        {
            PartToV12 part = new PartToV12(m_ExchangeNet.AddPart(), Dependency);
            m_Parts.Add(part);

            return part;
        }

        public IExchangeCallPartV14 AddCallPart()
        {
            CallPartToV12 callPart = new CallPartToV12(m_ExchangeNet.AddCallPart(), Dependency);
            m_Parts.Add(callPart);

            return callPart;
        }

        public IExchangeInstructionPartV14 AddInstructionPart()
        {
            InstructionPartToV12 instructionPart = new InstructionPartToV12(m_ExchangeNet.AddInstructionPart(), Dependency);
            m_Parts.Add(instructionPart);

            return instructionPart;
        }

        public IExchangeReferenceV14 AddReference()
        {
            ReferenceToV12 reference= new ReferenceToV12(m_ExchangeNet.AddReference(), Dependency);
            m_References.Add(reference);

            return reference;
        }

        public IExchangeWireV14 AddWire()
        {
            WireToV12 wire = new WireToV12(m_ExchangeNet.AddWire(), Dependency);
            m_Wires.Add(wire);

            return wire;
        }

        bool IUpdateAndFlushData.UpdateAndFlushData()
        {
            bool result = true;

            m_NetData.CheckConsistency();

            // Attributes are written as language, name, ref id, routed, then UId, whatever order
            // the setters were called in. Null values and an empty name are skipped.
            if (m_NetData.Language != null)
            {
                result &= m_ExchangeNet.AddLang((ProgrammingLanguage)m_NetData.Language);
            }

            if (!string.IsNullOrEmpty(m_NetData.Name))
            {
                result &= m_ExchangeNet.AddName(m_NetData.Name);
            }

            if (m_NetData.RefId != null)
            {
                result &= m_ExchangeNet.AddRefId((int)m_NetData.RefId);
            }

            if (m_NetData.Routed != null)
            {
                result &= m_ExchangeNet.AddRouted((bool)m_NetData.Routed);
            }

            if (m_NetData.UId != null)
            {
                result &= m_ExchangeNet.AddUId((int)m_NetData.UId);
            }

            // Children are flushed as labels, parts, references, then wires, each list in
            // insertion order. Every child is flushed even after a failure, because results are
            // combined with &=.
            foreach (LabelToV12 label in m_Labels)
            {
                result &= ((IUpdateAndFlushData)label).UpdateAndFlushData();
            }

            foreach (PartToV12 part in m_Parts)
            {
                result &= ((IUpdateAndFlushData)part).UpdateAndFlushData();
            }

            foreach (ReferenceToV12 reference in m_References)
            {
                result &= ((IUpdateAndFlushData)reference).UpdateAndFlushData();
            }

            foreach (WireToV12 wire in m_Wires)
            {
                result &= ((IUpdateAndFlushData)wire).UpdateAndFlushData();
            }

            return result;
        }
    }
}
