/*
 * Collects the settings of a block call through the Add methods and, when the net writer later
 * calls WriteXml through IWriteXmlV11, emits them as one CRef element. Values wait in a
 * CallPartDataV11 until then. The callee and instance reference writers handed out by
 * AddCalleeReference and AddInstanceReference are written as children of CRef, so callers must
 * fill them before the net is written. UId, comment, templates, view info and the connection lists
 * come from the PartXmlWriterV11 base.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.RepairCallBoxUsage;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V11.Dependency;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V11
{
    /// <summary>
    /// Listing IWriteXmlV11 again makes the explicit implementation below replace the one in
    /// PartXmlWriterV11, so a cast to IWriteXmlV11 produces CRef instead of Part.
    /// </summary>
    internal class CallPartXmlWriterV11 : PartXmlWriterV11, IExchangeCallPartV11, IExchangePartV11, IWriteXmlV11
    {
        CallPartDataV11 m_CallPartData = new CallPartDataV11();

        public CallPartXmlWriterV11(IDependencyV11 dependency) : base(dependency) { }

        private bool WriteXml()
        {
            var isOk = true;

            // Attributes are written first because they belong to the CRef start tag and must come
            // before the child references, templates and view info.
            XmlWriter.WriteStartElement("CRef");

            isOk &= WriteAttributeForUId();
            // CallType and RefId read .Value without a null check, so AddCallType and
            // AddBlockInterfaceInfoIdentRefId must have been called before writing.
            isOk &= WriteAttributeForCallType();
            isOk &= WriteAttributeForBII();
            isOk &= WriteAttributeForDisplayName();

            isOk &= WriteAttributeForComment();

            // The callee reference is written before the instance reference, and either one is
            // left out when its Add method was never called.
            if (m_CallPartData.CodeBlockReference != null)
            {
                isOk &= ((IWriteXmlV11)m_CallPartData.CodeBlockReference).WriteXml();
            }

            if (m_CallPartData.DataBlockReference != null)
            {
                isOk &= ((IWriteXmlV11)m_CallPartData.DataBlockReference).WriteXml();
            }

            // Write Template Card Or Type
            isOk &= WriteTemplateCardinalityOrType();
            isOk &= WriteTemplateOperations();

            isOk &= WriteNodeForViewInfo();
            isOk &= WriteNodeForInvisibleConnection();
            isOk &= WriteNodeForNegatedConnection();

            XmlWriter.WriteEndElement();
            return isOk;
        }

        private bool WriteAttributeForCallType()
        {
            var isOk = true;
            XmlWriter.WriteAttributeString("CallType", m_CallPartData.CallBoxUsage.Value.ToString());
            return isOk;
        }

        private bool WriteAttributeForDisplayName()
        {
            var isOk = true;
            // A null or empty display name leaves the attribute out entirely.
            if (!string.IsNullOrEmpty(m_CallPartData.DisplayName))
            {
                XmlWriter.WriteAttributeString("DisplayName", m_CallPartData.DisplayName);
            }
            return isOk;
        }

        private bool WriteAttributeForBII()
        {
            var isOk = true;
            XmlWriter.WriteAttributeString("RefId", m_CallPartData.BlockInterfaceInfoIdentRefId.Value.ToString());
            return isOk;
        }

        bool IWriteXmlV11.WriteXml() { return WriteXml(); }

        public bool AddCallType(CallBoxUsage callBoxUsage)
        {
            var isOk = true;
            m_CallPartData.CallBoxUsage = callBoxUsage;
            return isOk;
        }

        public bool AddBlockInterfaceInfoIdentRefId(int refId)
        {
            var isOk = true;
            m_CallPartData.BlockInterfaceInfoIdentRefId = refId;
            return isOk;
        }

        public IExchangeReferenceV11 AddCalleeReference()
        {
            // Calling this again replaces the earlier writer, so only the last callee reference is
            // written.
            m_CallPartData.CodeBlockReference = new ReferenceXmlWriterV11(Dependency);
            return m_CallPartData.CodeBlockReference;
        }

        public IExchangeReferenceV11 AddInstanceReference()
        {
            m_CallPartData.DataBlockReference = new ReferenceXmlWriterV11(Dependency);
            return m_CallPartData.DataBlockReference;
        }

        public bool AddNegationForParameterConnection(string pinName)
        {
            var isOk = true;
            // The pin name is stored with a null PartUId, and the base writer later writes the
            // entry as a Negated child.
            NegatedConnections.Add(new Connection.ConnectionToCallPartParameterWriter() { ConnectionName = pinName, PartUId = null });
            return isOk;
        }

        public bool AddInvisibleForParameterConnection(string pinName)
        {
            var isOk = true;
            // As with the negation list, each call adds one Invisible child, and duplicates are
            // kept.
            InvisibleConnections.Add(new Connection.ConnectionToCallPartParameterWriter() { ConnectionName = pinName, PartUId = null });
            return isOk;
        }

        public bool AddDisplayName(string displayString)
        {
            var isOk = true;
            m_CallPartData.DisplayName = displayString;
            return isOk;
        }
    }
}
