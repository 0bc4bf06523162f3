/*
 * Collects the data of one call part of a net and later serializes it as a CRef XML element. A
 * caller first fills the part through the IExchangeCallPartV12 methods. Those methods only store
 * values in a CallPartDataV12 container or add entries to the connection lists inherited from
 * PartXmlWriterV12. Nothing is written until the owning net invokes IWriteXmlV12.WriteXml, so
 * every Add call has to happen before the net is written. Writing emits the attributes, the
 * optional callee and instance references, template and view data, and then the invisible and
 * negated connection nodes.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V12
{
    using Siemens.Welrator.Lang.BlockLogic;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.RepairCallBoxUsage;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V12.Connection;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V12.Dependency;

    #region Internal Types

    /// <summary>
    /// Part writer for call boxes; every Add method defined here returns true unconditionally, so a
    /// false result can only come from the write steps.
    /// </summary>
    internal class CallPartXmlWriterV12
        : PartXmlWriterV12
        , IExchangeCallPartV12
        , IWriteXmlV12
    {
        #region Data

        /// <summary>
        /// Holds every value set through the exchange methods until WriteXml reads it; each writer
        /// owns its own container, so one instance describes exactly one call.
        /// </summary>
        private CallPartDataV12 m_CallPartData = new CallPartDataV12();

        #endregion

        #region Constructor

        public CallPartXmlWriterV12(IDependencyV12 dependency)
            : base(dependency)
        {
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Every step is combined with &amp;=, which does not short-circuit, so a step returning
        /// false still lets the remaining steps run and the CRef element is always closed; the
        /// result is false if any step reported false. All attribute writers run before the first
        /// child node so the attributes land on the CRef start tag.
        /// </summary>
        private bool WriteXml()
        {
            var dataToWrite = true;

            XmlWriter.WriteStartElement("CRef");

            dataToWrite &= WriteAttributeForUId();
            dataToWrite &= WriteAttributeForCallType();
            dataToWrite &= WriteAttributeForBII();
            dataToWrite &= WriteAttributeForDisplayName();
            dataToWrite &= WriteAttributeForDisabledENO();
            dataToWrite &= WriteAttributeForComment();

            // The callee reference is optional and is written before the instance reference; if
            // AddCalleeReference was never called, no node is written for it.
            if (m_CallPartData.CodeBlockReference != null)
            {
                dataToWrite &= ((IWriteXmlV12)m_CallPartData.CodeBlockReference).WriteXml();
            }

            if (m_CallPartData.DataBlockReference != null)
            {
                dataToWrite &= ((IWriteXmlV12)m_CallPartData.DataBlockReference).WriteXml();
            }

            dataToWrite &= WriteTemplateCardinality();
            dataToWrite &= WriteTemplateType();
            dataToWrite &= WriteTemplateOperation();
            dataToWrite &= WriteNodeForViewInfo();

            dataToWrite &= WriteNodeForInvisibleConnection();
            dataToWrite &= WriteNodeForNegatedConnection();

            XmlWriter.WriteEndElement();

            return dataToWrite;
        }

        private bool WriteAttributeForCallType()
        {
            bool result = true;
            // Reads Value, so AddCallType must have been called before the net is written; the
            // attribute text is the value's ToString output.
            this.XmlWriter.WriteAttributeString("CallType", m_CallPartData.CallBoxUsage.Value.ToString());

            return result;
        }

        private bool WriteAttributeForDisplayName()
        {
            bool result = true;
            // Null and empty display names both produce no attribute at all.
            if (!string.IsNullOrEmpty(m_CallPartData.DisplayName))
            {
                this.XmlWriter.WriteAttributeString("DisplayName", m_CallPartData.DisplayName);
            }
            return result;
        }

        private bool WriteAttributeForBII()
        {
            bool result = true;
            // The block interface info identifier is emitted under the attribute name RefId; Value
            // is read, so AddBlockInterfaceInfoIdentRefId must have run first.
            this.XmlWriter.WriteAttributeString("RefId", m_CallPartData.BlockInterfaceInfoIdentRefId.Value.ToString());
            return result;
        }

        #endregion

        #region IWriteXmlV12 Members

        /// <summary>
        /// Explicit implementation, so writing is only reachable through an IWriteXmlV12 cast, as
        /// the net does.
        /// </summary>
        bool IWriteXmlV12.WriteXml()
        {
            return WriteXml();
        }

        #endregion

        #region IExchangeCallPartV12 Members

        public bool AddCallType(CallBoxUsage callBoxUsage)
        {
            bool result = true;

            m_CallPartData.CallBoxUsage = callBoxUsage;
            return result;
        }

        public bool AddBlockInterfaceInfoIdentRefId(int refId)
        {
            bool result = true;

            m_CallPartData.BlockInterfaceInfoIdentRefId = refId;
            return result;
        }

        public IExchangeReferenceV12 AddCalleeReference()
        {
            // Each call creates a new reference writer sharing this part's Dependency and replaces
            // any earlier one, so only the most recently returned callee reference is written.
            m_CallPartData.CodeBlockReference = new ReferenceXmlWriterV12(Dependency);
            return m_CallPartData.CodeBlockReference;
        }

        public IExchangeReferenceV12 AddInstanceReference()
        {
            // Same replacement rule as the callee reference: only the last instance reference
            // created is kept.
            m_CallPartData.DataBlockReference = new ReferenceXmlWriterV12(Dependency);
            return m_CallPartData.DataBlockReference;
        }

        public bool AddNegationForParameterConnection(string pinName)
        {
            var result = true;
            // PartUId stays null, so the entry identifies the connection only by the given pin
            // name of this call part.
            var connectionOfParameterPart = new ConnectionToCallPartParameterWriterV12
                {
                    ConnectionName = pinName,
                    PartUId = null
                };

            NegatedConnections.Add(connectionOfParameterPart);
            return result;
        }

        public bool AddInvisibleForParameterConnection(string pinName)
        {
            var result = true;
            var connectionOfParameterPart = new ConnectionToCallPartParameterWriterV12
            {
                ConnectionName = pinName,
                PartUId = null
            };

            InvisibleConnections.Add(connectionOfParameterPart);
            return result;
        }

        public bool AddDisplayName(string displayString)
        {
            bool result = true;
            this.m_CallPartData.DisplayName = displayString;

            return result;
        }

        #endregion
    }

    #endregion
}
