/*
 * Collects the settings of an instruction box through the Add methods and writes them as one LRef
 * element when WriteXml is reached through IWriteXmlV11. Values wait in an InstructionPartDataV11
 * until then. UId, comment, templates, view info and the connection lists come from the
 * PartXmlWriterV11 base, whose WriteXml this class replaces by listing IWriteXmlV11 again.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V11.Dependency;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V11
{
    internal class InstructionPartXmlWriterV11 : PartXmlWriterV11, IExchangeInstructionPartV11, IExchangePartV11, IWriteXmlV11
    {
        InstructionPartDataV11 m_InstructionPartData = new InstructionPartDataV11();

        public InstructionPartXmlWriterV11(IDependencyV11 dependency) : base(dependency) { }

        private bool WriteXml()
        {
            var isOk = true;

            XmlWriter.WriteStartElement("LRef");

            isOk &= WriteAttributeForUId();
            // RefId, EN and ENO read .Value without a null check, so AddInstructionIdentRefId,
            // AddEn and AddEno must all be called before writing.
            isOk &= WriteAttributeForRefId();
            isOk &= WriteAttributeForName();

            isOk &= WriteAttributeForComment();
            isOk &= WriteAttributeForEN();
            isOk &= WriteAttributeForENO();

            // Write Template Card Or Type
            isOk &= WriteTemplateCardinalityOrType();

            // Write InstanceReference
            if (m_InstructionPartData.InstanceReference != null)
            {
                // Here the instance reference sits between the Template and Operations elements,
                // while in CRef the references come before the templates.
                isOk &= ((IWriteXmlV11)m_InstructionPartData.InstanceReference).WriteXml();
            }

            // Write Template Operations
            isOk &= WriteTemplateOperations();

            isOk &= WriteNodeForViewInfo();
            isOk &= WriteNodeForInvisibleConnection();
            isOk &= WriteNodeForNegatedConnection();

            XmlWriter.WriteEndElement();
            return isOk;
        }

        protected bool WriteAttributeForRefId()
        {
            var isOk = true;
            XmlWriter.WriteAttributeString("RefId", m_InstructionPartData.InstructionIdentRefId.Value.ToString());
            return isOk;
        }

        protected bool WriteAttributeForName()
        {
            var isOk = true;
            // Only null skips the attribute, so an empty name is still written as Name="", unlike
            // DisplayName on the call part.
            if (m_InstructionPartData.Name != null)
            {
                XmlWriter.WriteAttributeString("Name", m_InstructionPartData.Name);
            }
            return isOk;
        }

        protected bool WriteAttributeForEN()
        {
            var isOk = true;
            // bool.ToString gives True or False, which is lowercased here to true or false.
            XmlWriter.WriteAttributeString("EN", m_InstructionPartData.IsEnPinDisplayed.Value.ToString().ToLowerInvariant());
            return isOk;
        }

        protected bool WriteAttributeForENO()
        {
            var isOk = true;
            XmlWriter.WriteAttributeString("ENO", m_InstructionPartData.IsEnoPinDisplayed.Value.ToString().ToLowerInvariant());
            return isOk;
        }

        bool IWriteXmlV11.WriteXml() { return WriteXml(); }

        public IExchangeReferenceV11 AddInstanceReference()
        {
            // A second call replaces the earlier reference writer, and only the last one is
            // written.
            m_InstructionPartData.InstanceReference = new ReferenceXmlWriterV11(Dependency);
            return m_InstructionPartData.InstanceReference;
        }

        public bool AddInstructionIdentRefId(int refId)
        {
            var isOk = true;
            m_InstructionPartData.InstructionIdentRefId = refId;
            return isOk;
        }

        public bool AddEn(bool isEnPinDisplayed)
        {
            var isOk = true;
            // EN and ENO are stored separately, so each must be set for its own attribute.
            m_InstructionPartData.IsEnPinDisplayed = isEnPinDisplayed;
            return isOk;
        }

        public bool AddEno(bool isEnoPinDisplayed)
        {
            var isOk = true;
            m_InstructionPartData.IsEnoPinDisplayed = isEnoPinDisplayed;
            return isOk;
        }

        public bool AddName(string displayString)
        {
            var isOk = true;
            // A null name leaves the Name attribute out at write time.
            m_InstructionPartData.Name = displayString;
            return isOk;
        }
    }
}
