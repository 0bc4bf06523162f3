namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.NetWriter.Current.Impl
{
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.NetWriter.Current.Dependency;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

    /// <summary>
    /// Exchange format writer class.
    /// </summary>
    internal class NetWriter : BaseWriter, IExchangeNetCurrent, IWriteData
    {
        /// <summary>
        /// *** Do not change to readonly! ***
        /// This information is used once per net and would saved for the next call as well
        /// because readonly lead to a rereading of the same information.
        /// </summary>
        private NetDataCurrent m_NetData = new NetDataCurrent();

        /// <summary>
        /// Parts of this net
        /// </summary>
        private IList<PartWriter> m_Parts = new List<PartWriter>();

        /// <summary>
        /// Labels of this net.
        /// </summary>
        /// <remarks>
        /// Not separately readonly, as adding items doesn't result in changed object
        /// </remarks>
        private IList<LabelWriter> m_Labels = new List<LabelWriter>();

        /// <summary>
        /// References of this net.
        /// </summary>
        /// <remarks>
        /// Not separately readonly, as adding items don't result in changed object
        /// </remarks>
        private IList<ReferenceWriter> m_References = new List<ReferenceWriter>();

        /// <summary>
        /// Wires of this net.
        /// </summary>
        /// <remarks>
        /// Not separately readonly, as adding items don't result in changed object
        /// </remarks>
        private IList<WireWriter> m_Wires = new List<WireWriter>();

        /// <summary>
        /// Constructor for NetWriter
        /// </summary>
        /// <param name="dependency">access to needed DOL classes.</param>
        public NetWriter(IDependency dependency) : base(dependency)
        {
        }

        /// <summary>
        /// Sets the name of the net.
        /// </summary>
        public bool AddName(string name)
        {
            bool isSuccessfully = true;

            m_NetData.Name = name;

            return isSuccessfully;
        }

        /// <summary>
        /// adds the programming language of the net.
        /// </summary>
        public bool AddLang(ProgrammingLanguage language)
        {
            bool isSuccessfully = true;

            m_NetData.Language = language;

            return isSuccessfully;
        }

        /// <summary>
        /// adds the routing state of the net.
        /// </summary>
        public bool AddRouted(bool routed)
        {
            bool isSuccessfully = true;

            m_NetData.Routed = routed;

            return isSuccessfully;
        }

        /// <summary>
        /// adds the reference id of the net.
        /// </summary>
        public bool AddRefId(int refId)
        {
            bool isSuccessfully = true;

            m_NetData.RefId = refId;

            return isSuccessfully;
        }

        /// <summary>
        /// adds the unique id of the net.
        /// </summary>
        /// <param name="uId">unique id of the net</param>
        /// <returns>True in case of success, otherwise false.</returns>
        public bool AddUId(int uId)
        {
            bool isSuccessfully = true;

            m_NetData.UId = uId;

            return isSuccessfully;
        }

        /// <summary>
        /// Create a new Label.
        /// Used as jump target in ladder.
        /// </summary>
        /// <returns>New reference used a label.</returns>
        public IExchangeReferenceCurrent AddLabel()
        {
            LabelWriter label = new LabelWriter(this.Dependency);
            m_Labels.Add(label);
            return label;
        }

        /// <summary>
        /// Create a new part.
        /// </summary>
        /// <returns>New part</returns>
        public IExchangePartCurrent AddPart()
        {
            PartWriter part = new PartWriter(this.Dependency);
            m_Parts.Add(part);
            return part;
        }

        /// <summary>
        /// Create a new call part.
        /// </summary>
        /// <returns>New call part.</returns>
        public IExchangeCallPartCurrent AddCallPart()
        {
            CallPartWriter part = new CallPartWriter(this.Dependency);
            m_Parts.Add(part);
            return part;
        }

        /// <summary>
        /// Create a new instruction part.
        /// </summary>
        /// <returns>New instruction part.</returns>
        public IExchangeInstructionPartCurrent AddInstructionPart()
        {
            InstructionPartWriter part = new InstructionPartWriter(this.Dependency);
            m_Parts.Add(part);
            return part;
        }

        /// <summary>
        /// Create a new reference.
        /// </summary>
        /// <returns>New reference.</returns>
        public IExchangeReferenceCurrent AddReference()
        {
            ReferenceWriter reference = new ReferenceWriter(this.Dependency);
            m_References.Add(reference);
            return reference;
        }

        /// <summary>
        /// Create a new wire.
        /// </summary>
        /// <returns>New wire.</returns>
        public IExchangeWireCurrent AddWire()
        {
            WireWriter wire = new WireWriter(this.Dependency);
            m_Wires.Add(wire);
            return wire;
        }

        bool IWriteData.CheckAndWrite()
        {
            bool isSuccessfully = true;

            m_NetData.CheckConsistency();

            if (m_NetData.Language.HasValue)
            {
                this.Net.Language = m_NetData.Language.Value;
            }
            // The name is always assigned and may be null; every other net property is only set
            // when a value was given.
            this.Net.Name = m_NetData.Name;
            if (m_NetData.RefId.HasValue)
            {
                this.Net.RefId = m_NetData.RefId.Value;
            }
            if (m_NetData.Routed.HasValue)
            {
                this.Net.Routed = m_NetData.Routed.Value;
            }
            if (m_NetData.UId.HasValue)
            {
                this.Net.UId = m_NetData.UId.Value;
            }

            // Labels and references are written before the parts, because part writers look up
            // references in Net.References by UId.
            foreach (IWriteData label in m_Labels)
            {
                isSuccessfully &= label.CheckAndWrite();
            }

            foreach (IWriteData reference in m_References)
            {
                isSuccessfully &= reference.CheckAndWrite();
            }

            // Parts are written before the wires, so the wires can attach to connections that
            // already exist.
            foreach (IWriteData part in m_Parts)
            {
                // Every element is written even after a failure; the result only records that
                // something failed.
                isSuccessfully &= part.CheckAndWrite();
            }

            foreach (IWriteData wire in m_Wires)
            {
                isSuccessfully &= wire.CheckAndWrite();
            }

            return isSuccessfully;
        }
    }
}
