/*
 * Gathers the data of a block call part through its Add methods and writes it as a CRef element
 * when the owning net writes its parts. The attributes come first: UId, RefId, disabled ENO and
 * the comment. Then come the optional CodeBlock and Instance operands, the template data, the
 * negated connections and finally an optional AbsoluteReference child. Shared members such as
 * CommentString, NegatedConnections and the template writers come from PartXmlWriterV14; this
 * class adds only the call-specific values, which it keeps in one data container.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XMLUtils;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlStrings;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlWriter.V14.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlWriter.V14.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlWriter.V14.Impl.Connection;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlWriter.V14.Impl
{
    internal class CallPartXmlWriterV14 : PartXmlWriterV14, IExchangeCallPartV14, IExchangePartV14, IWriteXmlV14
    {
        /// <summary>
        /// Filled only by the Add methods and read only by the write methods below.
        /// </summary>
        private CallPartDataV14 m_CallPartData = new CallPartDataV14();

        public CallPartXmlWriterV14(IDependencyWriterV14 dependency) : base(dependency)
        { }

        private bool WriteXml()
        {
            bool retVal = true;
            // The attribute writes precede every child element, because an element's attributes
            // must come before its content. Each step is combined with &=, so all steps still run
            // after a failure and the result is false if any one failed.
            this.XmlWriter.WriteStartElement("CRef");

            retVal &= WriteAttributeForUId();
            retVal &= WriteAttributeForBII();
            retVal &= WriteAttributeForDisabledENO();
            retVal &= WriteAttributeForComment(NodeStep.PartNode);

            if (m_CallPartData.CodeBlockReference != null)
            {
                // The same reference writer type serves both operands; the string argument only
                // sets the element name.
                retVal &= ((IWriteOperandXmlV14)m_CallPartData.CodeBlockReference).WriteXml("CodeBlock");
            }
            if (m_CallPartData.DataBlockReference != null)
            {
                retVal &= ((IWriteOperandXmlV14)m_CallPartData.DataBlockReference).WriteXml("Instance");
            }

            retVal &= WriteTemplateCardinality();
            retVal &= WriteTemplateType();
            retVal &= WriteTemplateOperation();
            retVal &= WriteNodeForNegatedConnection();
            retVal &= WriteAbsoluteReference();

            this.XmlWriter.WriteEndElement();
            return retVal;
        }

        private bool WriteAbsoluteReference()
        {
            bool retVal = true;

            // The child element appears when a comment exists, even an empty one, or when the
            // display name is non-empty. For example, with no comment and DisplayName "" nothing
            // is written. The comment is passed to the shared comment writer again with a
            // different NodeStep for this child.
            if(CommentString != null || !string.IsNullOrEmpty(m_CallPartData.DisplayName))
            {
                this.XmlWriter.WriteStartElement("AbsoluteReference");

                retVal &= WriteAttributeForComment(NodeStep.AbsoluteReferenceChildNode);
                retVal &= WriteAttributeForDisplayName();

                this.XmlWriter.WriteEndElement();
            }

            return retVal;
        }

        private bool WriteAttributeForDisplayName()
        {
            bool retVal = true;

            if (!string.IsNullOrEmpty(m_CallPartData.DisplayName))
            {
                this.XmlWriter.WriteAttributeString("DisplayName", m_CallPartData.DisplayName);
            }
            return retVal;
        }

        private bool WriteAttributeForBII()
        {
            bool retVal = true;

            // Assumes AddBlockInterfaceInfoIdentRefId was called before writing, since the stored
            // value is read with .Value.
            this.XmlWriter.WriteAttributeString("RefId", m_CallPartData.BlockInterfaceInfoIdentRefId.Value.ToString());
            return retVal;
        }

        /// <summary>
        /// The explicit interface member is how the net writer reaches the private WriteXml,
        /// through an IWriteXmlV14 cast.
        /// </summary>
        bool IWriteXmlV14.WriteXml()
        {
            return WriteXml();
        }

        public bool AddBlockInterfaceInfoIdentRefId(int refId)
        {
            bool retVal = true;
            m_CallPartData.BlockInterfaceInfoIdentRefId = refId;
            return retVal;
        }

        public IExchangeReferenceV14 AddCalleeReference()
        {
            // Calling this again replaces the earlier reference, so only the latest callee is
            // written.
            m_CallPartData.CodeBlockReference = new ReferenceXmlWriterV14(Dependency);
            return m_CallPartData.CodeBlockReference;
        }

        public IExchangeReferenceV14 AddInstanceReference()
        {
            m_CallPartData.DataBlockReference = new ReferenceXmlWriterV14(Dependency);
            return m_CallPartData.DataBlockReference;
        }

        public bool AddNegationForParameterConnection(string pinName)
        {
            bool retVal = true;

            // Only the pin name is recorded and PartUId stays null; WriteNodeForNegatedConnection
            // writes these entries later.
            NegatedConnections.Add(new ConnectionToCallPartParameterWriterV14
            {
                ConnectionName = pinName,
                PartUId = null
            });

            return retVal;
        }

        public bool AddInvisibleForParameterConnection(string pinName)
        {
            bool retVal = true;

            // Uses the same shape as a negation entry, but is stored in the inherited
            // InvisibleConnections list.
            InvisibleConnections.Add(new ConnectionToCallPartParameterWriterV14
            {
                ConnectionName = pinName,
                PartUId = null
            });

            return retVal;
        }

        public bool AddDisplayName(string displayString)
        {
            bool retVal = true;
            // A null or empty name is skipped at write time, and on its own does not cause an
            // AbsoluteReference element.
            m_CallPartData.DisplayName = displayString;
            return retVal;
        }
    }
}
