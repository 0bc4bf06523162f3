using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V12.Dependency;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V12.Impl
{
    /// <summary>
    /// Represents a function block diagram  net in version V12.
    /// </summary>
    internal class NetFromV12 : BaseFromV12, IExchangeNetV12, IUpdateAndFlushData
    {
        #region Private fields

        /// <summary>
        /// Every child target is created from this object in the Add methods, so children belong to
        /// this net.
        /// </summary>
        private IExchangeNetV14 m_ExchangeNet;
        private NetDataV12 m_NetData = new NetDataV12();
        /// <summary>
        /// Children are kept per kind and flushed in the order labels, parts, references, wires;
        /// within a kind, insertion order is kept.
        /// </summary>
        private IList<LabelFromV12> m_Labels = new List<LabelFromV12>();
        /// <summary>
        /// Call and instruction parts share this list and are flushed through their own explicit
        /// UpdateAndFlushData implementations.
        /// </summary>
        private IList<PartFromV12> m_Parts = new List<PartFromV12>();
        private IList<ReferenceFromV12> m_References = new List<ReferenceFromV12>();
        private IList<WireFromV12> m_Wires = new List<WireFromV12>();

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="exchangeNet">A reference to an exchange object for the current version.</param>
        /// <param name="dependency">A reference to the dependency providing methods for referencing structures.</param>
        public NetFromV12(IExchangeNetV14 exchangeNet, IDependencyV12 dependency)
            : base(dependency)
        {
            if (exchangeNet == null)
            {
                throw new ArgumentNullException("exchangeNet");
            }
            m_ExchangeNet = exchangeNet;
        }

        /// <summary>
        /// Adds the name of the net.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public bool AddName(string name)
        {
            bool result = true;
            m_NetData.Name = name;

            return result;
        }

        /// <summary>
        /// Adds the language of the net.
        /// </summary>
        /// <param name="language">The language.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public bool AddLang(ProgrammingLanguage language)
        {
            bool result = true;
            m_NetData.Language = language;

            return result;
        }

        /// <summary>
        /// Adds whether the net is routed.
        /// </summary>
        /// <param name="routed">The routed flag.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public bool AddRouted(bool routed)
        {
            bool result = true;
            m_NetData.Routed = routed;

            return result;
        }

        /// <summary>
        /// Adds the reference id.
        /// </summary>
        /// <param name="refId">The reference identifier.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public bool AddRefId(int refId)
        {
            bool result = true;
            m_NetData.RefId = refId;

            return result;
        }

        /// <summary>
        /// Adds the UID.
        /// </summary>
        /// <param name="uId">The UID.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public bool AddUId(int uId)
        {
            bool result = true;
            m_NetData.UId = uId;

            return result;
        }

        /// <summary>
        /// Adds a label.
        /// </summary>
        /// <returns>Either an IExchangeReference object, or null in case of an exception.</returns>
        public IExchangeReferenceV12 AddLabel()
        {
            // The target label exists as soon as this returns, but its values are written only
            // when the net is flushed.
            LabelFromV12 label = new LabelFromV12(m_ExchangeNet.AddLabel(), Dependency);
            m_Labels.Add(label);
            return label;
        }

        /// <summary>
        /// Adds a part.
        /// </summary>
        /// <returns>Either an IExchangePart object, or null in case of an exception.</returns>
        public IExchangePartV12 AddPart()
        {
            // Each Add creates both the target element and the wrapper, so element order on the
            // target follows call order, not flush order.
            PartFromV12 part = new PartFromV12(m_ExchangeNet.AddPart(), Dependency);
            m_Parts.Add(part);
            return part;
        }

        /// <summary>
        /// Adds a call part.
        /// </summary>
        /// <returns>Either an IExchangeCallPart object, or null in case of an exception.</returns>
        public IExchangeCallPartV12 AddCallPart()
        {
            CallPartFromV12 callPart = new CallPartFromV12(m_ExchangeNet.AddCallPart(), Dependency);
            m_Parts.Add(callPart);
            return callPart;
        }

        /// <summary>
        /// Adds a instruction part.
        /// </summary>
        /// <returns>Either an IExchangeInstructionPart object, or null in case of an exception.</returns>
        public IExchangeInstructionPartV12 AddInstructionPart()
        {
            InstructionPartFromV12 instructionPart = new InstructionPartFromV12(m_ExchangeNet.AddInstructionPart(), Dependency);
            m_Parts.Add(instructionPart);
            return instructionPart;
        }

        /// <summary>
        /// Adds a reference.
        /// </summary>
        /// <returns>Either an IExchangeReference object, or null in case of an exception.</returns>
        public IExchangeReferenceV12 AddReference()
        {
            ReferenceFromV12 reference = new ReferenceFromV12(m_ExchangeNet.AddReference(), Dependency);
            m_References.Add(reference);
            return reference;
        }

        /// <summary>
        /// Adds a wire.
        /// </summary>
        /// <returns>Either an IExchangeWire object, or null in case of an exception.</returns>
        public IExchangeWireV12 AddWire()
        {
            WireFromV12 wire = new WireFromV12(m_ExchangeNet.AddWire(), Dependency);
            m_Wires.Add(wire);
            return wire;
        }

        #region IUpdateandFlushData implementations

        /// <summary>
        /// Updates and flushes the stored data to the target interface.
        /// </summary>
        /// <returns>True, on success, false otherwise.</returns>
        bool IUpdateAndFlushData.UpdateAndFlushData()
        {
            bool result = true;

            // Checked before any net value or child is written, so a check that throws leaves the
            // whole net unwritten.
            m_NetData.CheckConsistency();

            if (m_NetData.Language.HasValue)
            {
                result &= m_ExchangeNet.AddLang(m_NetData.Language.Value);
            }
            // A null or empty name is never written.
            if (!string.IsNullOrEmpty(m_NetData.Name))
            {
                result &= m_ExchangeNet.AddName(m_NetData.Name);
            }
            if (m_NetData.RefId.HasValue)
            {
                result &= m_ExchangeNet.AddRefId(m_NetData.RefId.Value);
            }
            if (m_NetData.Routed.HasValue)
            {
                result &= m_ExchangeNet.AddRouted(m_NetData.Routed.Value);
            }
            if (m_NetData.UId.HasValue)
            {
                result &= m_ExchangeNet.AddUId(m_NetData.UId.Value);
            }

            // Net values are written before any child, and every child is flushed even after an
            // earlier failure; the result is the AND of all steps.
            foreach (LabelFromV12 label in m_Labels)
            {
                result &= ((IUpdateAndFlushData)label).UpdateAndFlushData();
            }
            // Parts are flushed after labels and before wires, so wire connections that name part
            // UIds are written once those parts carry their values.
            foreach (PartFromV12 part in m_Parts)
            {
                result &= ((IUpdateAndFlushData)part).UpdateAndFlushData();
            }
            foreach (ReferenceFromV12 reference in m_References)
            {
                result &= ((IUpdateAndFlushData)reference).UpdateAndFlushData();
            }
            foreach (WireFromV12 wire in m_Wires)
            {
                result &= ((IUpdateAndFlushData)wire).UpdateAndFlushData();
            }

            return result;
        }

        #endregion
    }
}
