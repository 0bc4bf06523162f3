/*
 * Gathers the data of an instruction part and writes it as an LRef element when the owning net
 * writes its parts. The attributes come first: UId, RefId, disabled ENO, the comment, and EN and
 * ENO only when they are hidden. Then come the optional Instance operand, the automatic typing and
 * the negated connections. Unlike the call part, the template cardinality, type and operation data
 * sit inside the AbsoluteReference child together with the Name. That child is written only when
 * at least one of these values, or a comment, is present.
 */
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XMLUtils;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlStrings;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlWriter.V14.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlWriter.V14.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlWriter.V14.Impl.Connection;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlWriter.V14.Impl
{
    internal class InstructionPartXmlWriterV14 : PartXmlWriterV14, IExchangeInstructionPartV14, IExchangePartV14, IWriteXmlV14
    {
        /// <summary>
        /// Filled only by the Add methods and read only by the write methods below.
        /// </summary>
        private InstructionPartDataV14 m_InstructionPartData = new InstructionPartDataV14();

        public InstructionPartXmlWriterV14(IDependencyWriterV14 dependency) : base(dependency)
        { }

        private bool WriteXml()
        {
            bool retVal = true;

            this.XmlWriter.WriteStartElement("LRef");

            // Steps are combined with &=, so a failing step does not stop the later ones from
            // running; any failure makes the result false.
            retVal &= WriteAttributeForUId();
            retVal &= WriteAttributeForRefId();
            retVal &= WriteAttributeForDisabledENO();
            retVal &= WriteAttributeForComment(NodeStep.PartNode);
            retVal &= WriteAttributeForEN();
            retVal &= WriteAttributeForENO();

            // The Instance operand is written only after AddInstanceReference was called.
            if(m_InstructionPartData.InstanceReference != null)
            {
                retVal &= ((IWriteOperandXmlV14)m_InstructionPartData.InstanceReference).WriteXml("Instance");
            }

            retVal &= WriteAutomaticTyped();
            retVal &= WriteNodeForNegatedConnection();
            retVal &= WriteAbsoluteReference();

            this.XmlWriter.WriteEndElement();

            return retVal;
        }

        private bool WriteAbsoluteReference()
        {
            bool retVal = true;

            // For example, with no comment, empty template lists and a null or "" Name, no
            // AbsoluteReference element is written. Any single one of them is enough to trigger
            // it.
            if(CommentString != null || TemplateCardinalities.Count > 0 ||
               TemplateTypes.Count > 0 || TemplateOperations.Count > 0 || 
               !string.IsNullOrEmpty(m_InstructionPartData.Name))
            {
                this.XmlWriter.WriteStartElement("AbsoluteReference");

                // The comment is handed to the shared comment writer a second time with the
                // child-node step, so it can appear both on LRef and here.
                retVal &= WriteAttributeForComment(NodeStep.AbsoluteReferenceChildNode);

                retVal &= WriteAttributeForName();
                retVal &= WriteTemplateCardinality();
                retVal &= WriteTemplateType();
                retVal &= WriteTemplateOperation();

                this.XmlWriter.WriteEndElement();
            }

            return retVal;
        }

        protected bool WriteAttributeForRefId()
        {
            bool retVal = true;

            // Assumes AddInstructionIdentRefId was called before writing, since the stored value
            // is read with .Value.
            this.XmlWriter.WriteAttributeString("RefId", m_InstructionPartData.InstructionIdentRefId.Value.ToString());

            return retVal;
        }

        protected bool WriteAttributeForName()
        {
            bool retVal = true;

            if (!string.IsNullOrEmpty(m_InstructionPartData.Name))
            {
                this.XmlWriter.WriteAttributeString("Name", m_InstructionPartData.Name);
            }

            return retVal;
        }

        protected bool WriteAttributeForEN()
        {
            bool retVal = true;

            // The value is nullable: null means AddEn was never called.
            var enPinDisplayed = m_InstructionPartData.IsEnPinDisplayed;
            // The attribute appears only after an explicit AddEn(false); an unset value or true
            // leaves it out.
            if(enPinDisplayed.HasValue && !enPinDisplayed.Value)
            {
                // ToString on the nullable false gives "False", which is lowercased, so the output
                // is EN="false".
                this.XmlWriter.WriteAttributeString("EN", enPinDisplayed.ToString().ToLowerInvariant());
            }

            return retVal;
        }

        protected bool WriteAttributeForENO()
        {
            bool retVal = true;

            // Follows the same rule as EN: only an explicit AddEno(false) writes ENO="false".
            var enoPinDisplayed = m_InstructionPartData.IsEnoPinDisplayed;
            if (enoPinDisplayed.HasValue && !enoPinDisplayed.Value)
            {
                this.XmlWriter.WriteAttributeString("ENO", enoPinDisplayed.Value.ToString().ToLowerInvariant());
            }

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

        public IExchangeReferenceV14 AddInstanceReference()
        {
            // Calling this again replaces the earlier reference, so only the latest instance is
            // written.
            m_InstructionPartData.InstanceReference = new ReferenceXmlWriterV14(Dependency);
            return m_InstructionPartData.InstanceReference;
        }

        public bool AddInstructionIdentRefId(int refId)
        {
            bool retVal = true;
            m_InstructionPartData.InstructionIdentRefId = refId;
            return retVal;

        }

        public bool AddEn(bool isEnPinDisplayed)
        {
            bool retVal = true;
            m_InstructionPartData.IsEnPinDisplayed = isEnPinDisplayed;
            return retVal;
        }

        public bool AddEno(bool isEnoPinDisplayed)
        {
            bool retVal = true;
            m_InstructionPartData.IsEnoPinDisplayed = isEnoPinDisplayed;
            return retVal;
        }

        public bool AddName(string displayString)
        {
            bool retVal = true;
            // A null or empty name is not written, and on its own does not cause an
            // AbsoluteReference element.
            m_InstructionPartData.Name = displayString;
            return retVal;
        }
    }
}
