/*
 * Collects the data of one instruction part and later serializes it as an LRef XML element.
 * Callers fill it through the IExchangeInstructionPartV12 methods, which only store values in an
 * InstructionPartDataV12 container. When the owning net calls IWriteXmlV12.WriteXml, the writer
 * emits the attributes, the optional instance reference, template and view data, and the invisible
 * and negated connection nodes. The layout follows the call part writer, except that EN and ENO
 * flags and a name take the place of call type and display name.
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

    internal class InstructionPartXmlWriterV12
        : PartXmlWriterV12
        , IExchangeInstructionPartV12
        , IWriteXmlV12
    {
        #region Data

        private InstructionPartDataV12 m_InstructionPartData = new InstructionPartDataV12();

        #endregion

        #region Constructor

        public InstructionPartXmlWriterV12(IDependencyV12 dependency)
            : base(dependency)
        {
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// &amp;= keeps every step running after a failure, so the LRef element is always closed
        /// and the result is the AND of all steps. Here the instance reference is written between
        /// the template cardinality and the template type.
        /// </summary>
        private bool WriteXml()
        {
            var dataToWrite = true;

            XmlWriter.WriteStartElement("LRef");

            dataToWrite &= WriteAttributeForUId();
            dataToWrite &= WriteAttributeForRefId();
            dataToWrite &= WriteAttributeForName();
            dataToWrite &= WriteAttributeForDisabledENO();
            dataToWrite &= WriteAttributeForComment();
            dataToWrite &= WriteAttributeForEN();
            dataToWrite &= WriteAttributeForENO();
            dataToWrite &= WriteTemplateCardinality();

            if (m_InstructionPartData.InstanceReference != null)
            {
                dataToWrite &= ((IWriteXmlV12)m_InstructionPartData.InstanceReference).WriteXml();
            }

            dataToWrite &= WriteTemplateType();
            dataToWrite &= WriteTemplateOperation();
            dataToWrite &= WriteNodeForViewInfo();

            dataToWrite &= WriteNodeForInvisibleConnection();
            dataToWrite &= WriteNodeForNegatedConnection();

            XmlWriter.WriteEndElement();

            return dataToWrite;
        }

        protected bool WriteAttributeForRefId()
        {
            var result = true;
            // Value is read, so AddInstructionIdentRefId must have been called before writing.
            this.XmlWriter.WriteAttributeString("RefId", m_InstructionPartData.InstructionIdentRefId.Value.ToString());

            return result;
        }

        protected bool WriteAttributeForName()
        {
            var result = true;
            // Only null skips the attribute; an empty name still produces an empty Name attribute.
            if (m_InstructionPartData.Name != null)
            {
                this.XmlWriter.WriteAttributeString("Name", m_InstructionPartData.Name);
            }

            return result;
        }

        protected bool WriteAttributeForEN()
        {
            var result = true;
            // Boolean ToString gives True or False, and ToLowerInvariant turns that into true or
            // false independent of culture; AddEn must have been called, since Value is read.
            this.XmlWriter.WriteAttributeString("EN", m_InstructionPartData.IsEnPinDisplayed.Value.ToString().ToLowerInvariant());

            return result;
        }

        protected bool WriteAttributeForENO()
        {
            var result = true;
            // Same conversion for the ENO flag; requires AddEno before writing.
            this.XmlWriter.WriteAttributeString("ENO", m_InstructionPartData.IsEnoPinDisplayed.Value.ToString().ToLowerInvariant());

            return result;
        }
        #endregion

        #region IWriteXmlV12 Members

        bool IWriteXmlV12.WriteXml()
        {
            return WriteXml();
        }

        #endregion

        #region IExchangeInstructionPartV12 Members

        public IExchangeReferenceV12 AddInstanceReference()
        {
            // Replaces any earlier instance reference, so only the last one created is written.
            m_InstructionPartData.InstanceReference = new ReferenceXmlWriterV12(Dependency);
            return m_InstructionPartData.InstanceReference;
        }

        public bool AddInstructionIdentRefId(int refId)
        {
            bool result = true;
            m_InstructionPartData.InstructionIdentRefId = refId;

            return result;
        }

        public bool AddEn(bool isEnPinDisplayed)
        {
            var result = true;
            m_InstructionPartData.IsEnPinDisplayed = isEnPinDisplayed;

            return result;
        }

        public bool AddEno(bool isEnoPinDisplayed)
        {
            var result = true;
            m_InstructionPartData.IsEnoPinDisplayed = isEnoPinDisplayed;

            return result;
        }

        /// <summary>
        /// Stored as given; leaving it null means no Name attribute is written.
        /// </summary>
        public bool AddName(string displayString)
        {
            var result = true;
            m_InstructionPartData.Name = displayString;

            return result;
        }

        #endregion
    }

    #endregion
}
