/*
 * Maps the V11 net exchange interface onto a V12 net. Net properties from the Add methods are
 * buffered in a NetDataV11, while each label, part, reference and wire is created on the V12 net
 * at once, wrapped in a V11 adapter and kept in a list for its kind. UpdateAndFlushData writes the
 * buffered net properties and then flushes the children kind by kind: labels, parts, references,
 * wires, with each list in the order its children were added.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V11.Dependency;
using Siemens.Welrator.Lang.Utilities.Helper;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V11
{
    internal class NetFromV11 : BaseFromV11, IExchangeNetV11, IUpdateAndFlushData
    {
        #region members

        private IExchangeNetV12 m_ExchangeNet;
        private NetDataV11 m_NetData = new NetDataV11();
        private IList<LabelFromV11> m_Labels = new List<LabelFromV11>();
        /// <summary>
        /// Holds plain, call and instruction parts together; call and instruction parts
        /// re-implement IUpdateAndFlushData, so the interface call in the flush runs their own
        /// version.
        /// </summary>
        private IList<PartFromV11> m_Parts = new List<PartFromV11>();
        private IList<ReferenceFromV11> m_References = new List<ReferenceFromV11>();
        private IList<WireFromV11> m_Wires = new List<WireFromV11>();

        #endregion

        #region construction

        public NetFromV11(IExchangeNetV12 exchangeNet, IDependency dependency)
            : base(dependency)
        {
            if (exchangeNet == null) { throw new ArgumentNullException("exchangeNet"); }

            m_ExchangeNet = exchangeNet;
        }

        #endregion

        #region IExchangeNetV11 Members

        /// <summary>
        /// Net property setters only buffer the value and always return true; nothing reaches the
        /// V12 net until the flush.
        /// </summary>
        public bool AddName(string name)
        {
            bool success = true;
            m_NetData.Name = name;
            return success;
        }

        public bool AddLang(Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage language)
        {
            bool success = true;
            m_NetData.Language = language;
            return success;
        }

        public bool AddRouted(bool routed)
        {
            bool success = true;
            m_NetData.Routed = routed;
            return success;
        }

        public bool AddRefId(int refId)
        {
            bool success = true;
            m_NetData.RefId = refId;
            return success;
        }

        /// <summary>
        /// A UId of 0 is still written on flush, since only null is skipped.
        /// </summary>
        public bool AddUId(int uId)
        {
            bool success = true;
            m_NetData.UId = uId;
            return success;
        }

        public IExchangeReferenceV11 AddLabel()
        {
            // Each child Add method calls the matching Add on the V12 net at once, while the
            // child's own data is pushed only during the flush.
            var label = new LabelFromV11(m_ExchangeNet.AddLabel(), Dependency);
            m_Labels.Add(label);
            return label;
        }

        public IExchangePartV11 AddPart()
        {
            var part = new PartFromV11(m_ExchangeNet.AddPart(), Dependency);
            m_Parts.Add(part);
            return part;
        }

        public IExchangeCallPartV11 AddCallPart()
        {
            var call = new CallPartFromV11(m_ExchangeNet.AddCallPart(), Dependency);
            m_Parts.Add(call);
            return call;
        }

        public IExchangeInstructionPartV11 AddInstructionPart()
        {
            var instr = new InstructionPartFromV11(m_ExchangeNet.AddInstructionPart(), Dependency);
            m_Parts.Add(instr);
            return instr;
        }

        public IExchangeReferenceV11 AddReference()
        {
            var reference = new ReferenceFromV11(m_ExchangeNet.AddReference(), Dependency);
            m_References.Add(reference);
            return reference;
        }

        public IExchangeWireV11 AddWire()
        {
            var wire = new WireFromV11(m_ExchangeNet.AddWire(), Dependency);
            m_Wires.Add(wire);
            return wire;
        }

        #endregion

        #region IUpdateAndFlushData Members

        /// <summary>
        /// Every write and child flush runs even after a failure, because results are combined with
        /// a non-short-circuit AND; the net's own properties are written before any child.
        /// </summary>
        bool IUpdateAndFlushData.UpdateAndFlushData()
        {
            bool success = true;
            m_NetData.CheckConsistency();
            // Null properties and an empty name are skipped, so only values set through the Add
            // methods are written.
            if (m_NetData.Language != null)
            {
                success &= m_ExchangeNet.AddLang((Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage)m_NetData.Language);
            }
            if (!String.IsNullOrEmpty(m_NetData.Name))
            {
                success &= m_ExchangeNet.AddName(m_NetData.Name);
            }
            if (m_NetData.RefId != null)
            {
                success &= m_ExchangeNet.AddRefId((int)m_NetData.RefId);
            }
            if (m_NetData.Routed != null)
            {
                success &= m_ExchangeNet.AddRouted((bool)m_NetData.Routed);
            }
            if (m_NetData.UId != null)
            {
                success &= m_ExchangeNet.AddUId((int)m_NetData.UId);
            }
            foreach (var label in m_Labels)
            {
                success &= ((IUpdateAndFlushData)label).UpdateAndFlushData();
            }
            foreach (var part in m_Parts)
            {
                success &= ((IUpdateAndFlushData)part).UpdateAndFlushData();
            }
            foreach (var reference in m_References)
            {
                success &= ((IUpdateAndFlushData)reference).UpdateAndFlushData();
            }
            foreach (var wire in m_Wires)
            {
                success &= ((IUpdateAndFlushData)wire).UpdateAndFlushData();
            }
            return success;
        }

        #endregion
    }
}
