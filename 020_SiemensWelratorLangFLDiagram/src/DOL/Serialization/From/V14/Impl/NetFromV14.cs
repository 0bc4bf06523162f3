/*
 * Buffers a network's attributes from the V14 exchange interface, builds its child elements, and
 * forwards everything to a current-version network. Simple attributes are only stored in a
 * NetDataV14 container. Each child-creating call creates the matching element on the current
 * network at once, wraps it with the shared dependency and keeps the wrapper in one of four lists.
 * UpdateAndFlushData then checks consistency, forwards the attributes that were set, and flushes
 * the children: labels, then parts of every kind, then references, then wires.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.From.V14.Dependency;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.From.V14.Impl
{
    internal class NetFromV14 : BaseFromV14, IExchangeNetV14, IUpdateAndFlushDataFromV14
    {
        private readonly IExchangeNetCurrent m_ExchangeNet;
        private readonly NetDataV14 m_NetData = new NetDataV14();

        /// <summary>
        /// These wrappers are kept only to be flushed later; within each list, creation order is
        /// also flush order.
        /// </summary>
        private readonly IList<LabelFromV14> m_Labels = new List<LabelFromV14>();
        private readonly IList<PartFromV14> m_Parts = new List<PartFromV14>();
        private readonly IList<ReferenceFromV14> m_References = new List<ReferenceFromV14>();
        private readonly IList<WireFromV14> m_Wires = new List<WireFromV14>();

        public NetFromV14(IExchangeNetCurrent exchangeNet, IDependencyFromV14 dependency) : base(dependency)
        {
            if (exchangeNet == null) throw new ArgumentNullException("exchangeNet");
            m_ExchangeNet = exchangeNet;
        }

        #region IExchangeNetV14 Members

        /// <summary>
        /// Stores the name; a null or empty name is not forwarded at flush time.
        /// </summary>
        public Boolean AddName(String name)
        {
            var result = true;

            m_NetData.Name = name;

            return result;
        }

        public Boolean AddLang(ProgrammingLanguage language)
        {
            var result = true;

            m_NetData.Language = language;

            return result;
        }

        public Boolean AddRouted(Boolean routed)
        {
            var result = true;

            m_NetData.Routed = routed;

            return result;
        }

        public Boolean AddRefId(Int32 refId)
        {
            var result = true;

            m_NetData.RefId = refId;

            return result;
        }

        public Boolean AddUId(Int32 uId)
        {
            var result = true;

            m_NetData.UId = uId;

            return result;
        }

        /// <summary>
        /// The label exists on the current network from this moment; its buffered data follows when
        /// the network is flushed.
        /// </summary>
        public IExchangeReferenceV14 AddLabel()
        {
            var result = new LabelFromV14(m_ExchangeNet.AddLabel(), Dependency);
            m_Labels.Add(result);
            return result;
        }

        public IExchangePartV14 AddPart()
        {
            var result = new PartFromV14(m_ExchangeNet.AddPart(), Dependency);
            m_Parts.Add(result);
            return result;
        }

        /// <summary>
        /// Call parts and instruction parts share m_Parts with plain parts, so all part kinds are
        /// flushed in the order they were added, regardless of kind.
        /// </summary>
        public IExchangeCallPartV14 AddCallPart()
        {
            var result = new CallPartFromV14(m_ExchangeNet.AddCallPart(), Dependency);
            m_Parts.Add(result);
            return result;
        }

        public IExchangeInstructionPartV14 AddInstructionPart()
        {
            var result = new InstructionPartFromV14(m_ExchangeNet.AddInstructionPart(), Dependency);
            m_Parts.Add(result);
            return result;
        }

        public IExchangeReferenceV14 AddReference()
        {
            var result = new ReferenceFromV14(m_ExchangeNet.AddReference(), Dependency);
            m_References.Add(result);
            return result;
        }

        public IExchangeWireV14 AddWire()
        {
            var result = new WireFromV14(m_ExchangeNet.AddWire(), Dependency);
            m_Wires.Add(result);
            return result;
        }

        #endregion

        #region IUpdateAndFlushDataFromV14 Members

        /// <summary>
        /// Every attribute and child flush runs even after an earlier one returns false, since
        /// &amp;= evaluates both operands. The result is true only if every call returned true.
        /// With no attributes set and no children, it returns true after the consistency check.
        /// </summary>
        Boolean IUpdateAndFlushDataFromV14.UpdateAndFlushData()
        {
            var result = true;

            m_NetData.CheckConsistency();

            // Only attributes that were set are forwarded; an unset nullable value is skipped.
            if (m_NetData.Language != null) result &= m_ExchangeNet.AddLang(m_NetData.Language.Value);
            if (!String.IsNullOrEmpty(m_NetData.Name)) result &= m_ExchangeNet.AddName(m_NetData.Name);
            if (m_NetData.RefId != null) result &= m_ExchangeNet.AddRefId(m_NetData.RefId.Value);
            if (m_NetData.Routed != null) result &= m_ExchangeNet.AddRouted(m_NetData.Routed.Value);
            if (m_NetData.UId != null) result &= m_ExchangeNet.AddUId(m_NetData.UId.Value);

            foreach (var label in m_Labels)
                result &= ((IUpdateAndFlushDataFromV14)label).UpdateAndFlushData();

            foreach (var part in m_Parts)
                result &= ((IUpdateAndFlushDataFromV14)part).UpdateAndFlushData();

            foreach (var reference in m_References)
                result &= ((IUpdateAndFlushDataFromV14)reference).UpdateAndFlushData();

            foreach (var wire in m_Wires)
                result &= ((IUpdateAndFlushDataFromV14)wire).UpdateAndFlushData();

            return result;
        }

        #endregion
    }
}
