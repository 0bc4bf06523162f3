using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.To.V11.Dependency;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.To.V11
{
    /// <summary>
    /// Provider for COL provider V12. Converts specific V12 exchange methods into generic V1
    /// COL exchange methods.
    /// </summary>
    internal class NetToV11 : BaseToV11, IExchangeNetV12, IUpdateAndFlushData
    {
        /// <summary>
        /// The V11 net container.
        /// </summary>
        private IExchangeNetV11 m_ExchangeNet;

        /// <summary>
        /// FLDNet data container.
        /// </summary>
        private NetDataV12 m_NetData = new NetDataV12();

        /// <summary>
        /// All comments of the current net.
        /// </summary>
        private IList<LabelToV11> m_Labels = new List<LabelToV11>();

        /// <summary>
        /// All parts and call parts of the current net.
        /// </summary>
        private IList<PartToV11>
         m_Parts = new List<PartToV11>();

        /// <summary>
        /// All references of the current net.
        /// </summary>
        private IList<ReferenceToV11> m_References = new List<ReferenceToV11>();

        /// <summary>
        /// All wires of the current net.
        /// </summary>
        private IList<WireToV11> m_Wires = new List<WireToV11>();

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="exchangeNet">Exchange net of COL V11</param>
        /// <param name="dependency">Implementation of <see cref="IDependency"/> interface.</param>
        public NetToV11(IExchangeNetV11 exchangeNet, IDependency dependency)
            : base(dependency)
        {
            // A V11 net is required because every Add method below creates its V11 child from it
            // and UpdateAndFlushData writes the collected values into it.
            if (exchangeNet == null)
            {
                throw new ArgumentNullException("exchangeNet");
            }

            m_ExchangeNet = exchangeNet;
        }

        /// <summary>
        /// Implement <see cref="IExchangeNetV12.AddName" />.
        /// </summary>
        /// <param name="name">name of the current network</param>
        /// <returns>True means succesfully and false vice versa</returns>
        public bool AddName(string name)
        {
            // Only buffers the value; nothing reaches the V11 net until UpdateAndFlushData, and a
            // later call overwrites an earlier one.
            bool result = true;

            m_NetData.Name = name;

            return result;
        }

        /// <summary>
        /// Implement <see cref="IExchangeNetV12.AddLang" />.
        /// </summary>
        /// <param name="language">programming language of the current network</param>
        /// <returns>True means succesfully and false vice versa</returns>
        public bool AddLang(ProgrammingLanguage language)
        {
            bool result = true;

            m_NetData.Language = language;

            return result;
        }

        /// <summary>
        /// Implement <see cref="IExchangeNetV12.AddRouted" />.
        /// </summary>
        /// <param name="routed">Identifies if the network is routed. (KOP only)</param>
        /// <returns>True means succesfully and false vice versa</returns>
        public bool AddRouted(bool routed)
        {
            bool result = true;

            m_NetData.Routed = routed;

            return result;
        }

        /// <summary>
        /// Implement <see cref="IExchangeNetV12.AddRefId" />.
        /// </summary>
        /// <param name="refId">Type of network.</param>
        /// <remarks>
        /// This method only applies to KOP.
        /// 0 single network
        /// 1 main part of the multiple branch network
        /// 2 branch network
        /// </remarks>
        /// <returns>True means succesfully and false vice versa</returns>
        public bool AddRefId(int refId)
        {
            bool result = true;

            m_NetData.RefId = refId;

            return result;
        }

        /// <summary>
        /// Implement <see cref="IExchangeNetV12.AddUId" />.
        /// </summary>
        /// <param name="uId">internal id of the network.</param>
        /// <returns>True means succesfully and false vice versa</returns>
        public bool AddUId(int uId)
        {
            bool result = true;

            m_NetData.UId = uId;

            return result;
        }

        /// <summary>
        /// Converts <see cref="IExchangeNetV12.AddLabel" /> to V1.
        /// </summary>
        /// <returns>The V12 exchange logic for reference manipulation.</returns>
        public IExchangeReferenceV12 AddLabel()
        {
            // The V11 label is created on the V11 net right away, but its data is only written
            // when this net is flushed, so the label must be kept in the list.
            LabelToV11 label = new LabelToV11(m_ExchangeNet.AddLabel(), Dependency);

            m_Labels.Add(label);

            return label;
        }

        /// <summary>
        /// Converts <see cref="IExchangeNetV12.AddPart" /> to V1.
        /// </summary>
        /// <returns>The V12 exchange logic for part manipulation.</returns>
        public IExchangePartV12 AddPart()
        {
            // Parts, call parts and instruction parts share one list so they are flushed in the
            // order they were added.
            PartToV11 part = new PartToV11(m_ExchangeNet.AddPart(), Dependency);

            m_Parts.Add(part);

            return part;
        }

        /// <summary>
        /// Converts <see cref="IExchangeNetV12.AddCallPart" /> to V1.
        /// </summary>
        /// <returns>The V12 exchange logic for call part manipulation.</returns>
        public IExchangeCallPartV12 AddCallPart()
        {
            // Kept in the part list because CallPartToV11 is flushed through the part path.
            CallPartToV11 callPart = new CallPartToV11(m_ExchangeNet.AddCallPart(), Dependency);
            m_Parts.Add(callPart);
            return callPart;
        }

        /// <summary>
        /// Converts <see cref="IExchangeNetV12.AddInstructionPart" /> to V1.
        /// </summary>
        /// <returns>The V12 exchange logic for instruction part manipulation.</returns>
        public IExchangeInstructionPartV12 AddInstructionPart()
        {
            InstructionPartToV11 instructionPart = new InstructionPartToV11(m_ExchangeNet.AddInstructionPart(), Dependency);
            m_Parts.Add(instructionPart);
            return instructionPart;
        }

        /// <summary>
        /// Converts <see cref="IExchangeNetV12.AddReference" /> to V1.
        /// </summary>
        /// <returns>The V12 exchange logic for reference manipulation.</returns>
        public IExchangeReferenceV12 AddReference()
        {
            // Held until flush so the reference data is written after all of its setters have run.
            ReferenceToV11 reference = new ReferenceToV11(m_ExchangeNet.AddReference(), Dependency);

            m_References.Add(reference);

            return reference;
        }

        /// <summary>
        /// Converts <see cref="IExchangeNetV12.AddWire" /> to V1.
        /// </summary>
        /// <returns>The V12 exchange logic for wire manipulation.</returns>
        public IExchangeWireV12 AddWire()
        {
            // Wires are flushed after parts and references, so every part and reference the wire
            // names already has its data when the wire is written.
            WireToV11 wire = new WireToV11(m_ExchangeNet.AddWire(), Dependency);

            m_Wires.Add(wire);

            return wire;
        }

        /// <summary>
        /// Implement <see cref="IUpdateAndFlushData.UpdateAndFlushData" />.
        /// </summary>
        /// <returns>True means succesfully and false vice versa</returns>
        bool IUpdateAndFlushData.UpdateAndFlushData()
        {
            // Starts true and every step is combined with &=, so one failure makes the result
            // false while the later steps still run.
            bool result = true;

            // Runs before anything is read so the values checked below are the ones that get
            // written.
            m_NetData.CheckConsistency();
            // Values that were never set stay null and are skipped, so the V11 net keeps its own
            // defaults for them.
            if (m_NetData.Language != null)
            {
                result &= m_ExchangeNet.AddLang((ProgrammingLanguage)m_NetData.Language);
            }

            // An empty name is treated like a missing one and is not written.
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

            // Children are flushed in a fixed order: labels, parts, references, then wires.
            foreach (var label in m_Labels)
            {
                result &= ((IUpdateAndFlushData)label).UpdateAndFlushData();
            }

            foreach (var part in m_Parts)
            {
                result &= ((IUpdateAndFlushData)part).UpdateAndFlushData();
            }

            foreach (var reference in m_References)
            {
                result &= ((IUpdateAndFlushData)reference).UpdateAndFlushData();
            }

            foreach (var wire in m_Wires)
            {
                result &= ((IUpdateAndFlushData)wire).UpdateAndFlushData();
            }

            return result;
        }
    }
}
