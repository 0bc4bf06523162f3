/*
 * Reads an LRef element of the V11 format in two phases. Read parses the LRef attributes into an
 * InstructionPartDataV11 and hands an ORef child to a ReferenceXmlReaderV11. In this class only
 * the instance reference reaches the serializer during Read, through AddInstanceReference, when
 * the ORef is met. Flush, run later by the net reader, checks the collected data and writes it to
 * the instruction-part serializer.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlReader.V11.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlStrings;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlReader.V11
{
    /// <summary>
    /// XmlReader for an instruction part (LRef) of the V11 format: besides what all parts have, the
    /// RefId of the instruction, its name, whether EN and ENO are shown, and the operand of its
    /// instance.
    /// </summary>
    internal class InstructionPartXmlReaderV11 : PartXmlReaderV11, IFlushDataV11
    {
        private readonly InstructionPartDataV11 m_InstructionPartData = new InstructionPartDataV11();
        /// <summary>
        /// Stays null when the LRef has no ORef child, and Flush then skips it.
        /// </summary>
        private ReferenceXmlReaderV11 m_Instance;

        public InstructionPartXmlReaderV11(IExchangeInstructionPartV11 instructionPartSerializer, IDependencyV11 dependency)
            : base(instructionPartSerializer, dependency)
        {
        }

        private IExchangeInstructionPartV11 InstructionPartSerializer => (IExchangeInstructionPartV11)PartSerializer;

        /// <summary>
        /// Returns false for an unknown attribute name or a value that does not parse; a failed
        /// parse leaves the value that was stored before.
        /// </summary>
        private bool ReadInstructionPartAttribute(string attributeName, string value)
        {
            switch (attributeName)
            {
                case XmlStringsV11.Attributes.RefId:
                    {
                        // A RefId such as "12" is stored as 12; "12a" fails and stores nothing.
                        bool success = int.TryParse(value, out int refId);
                        if (success)
                        {
                            m_InstructionPartData.InstructionIdentRefId = refId;
                        }
                        return success;
                    }
                case XmlStringsV11.Attributes.Name:
                    m_InstructionPartData.Name = value;
                    return true;
                case XmlStringsV11.Attributes.EN:
                    {
                        // bool.TryParse ignores case, so "true" and "True" both parse, while "1"
                        // fails.
                        bool success = bool.TryParse(value, out bool isEnPinDisplayed);
                        if (success)
                        {
                            m_InstructionPartData.IsEnPinDisplayed = isEnPinDisplayed;
                        }
                        return success;
                    }
                case XmlStringsV11.Attributes.ENO:
                    {
                        bool success = bool.TryParse(value, out bool isEnoPinDisplayed);
                        if (success)
                        {
                            m_InstructionPartData.IsEnoPinDisplayed = isEnoPinDisplayed;
                        }
                        return success;
                    }
                default:
                    return false;
            }
        }

        /// <summary>
        /// Reads an LRef element; its ORef child is the operand of the instance.
        /// </summary>
        public override bool Read()
        {
            bool childrenOk = true;
            bool success = ReadElement(XmlStringsV11.Nodes.LRef, ReadInstructionPartAttribute, nodeName =>
            {
                // Returning false tells ReadElement that this child was not handled here.
                if (nodeName != XmlStringsV11.Nodes.ORef)
                {
                    return false;
                }
                // The instance reference is added to the serializer as soon as the ORef is met,
                // before any of its data is flushed.
                m_Instance = new ReferenceXmlReaderV11(InstructionPartSerializer.AddInstanceReference(), Dependency);
                childrenOk &= m_Instance.Read();
                // True means the node was consumed, even when reading the operand failed; that
                // failure is carried in childrenOk instead.
                return true;
            });
            // Both the element itself and its operand child must have been read without failure.
            return success && childrenOk;
        }

        /// <summary>
        /// An instruction part has no gate. The instance operand is flushed before the instruction
        /// data and the common part data.
        /// </summary>
        protected override bool Flush()
        {
            bool result = true;
            // Both containers are checked before any data leaves this reader.
            PartData.CheckConsistency(false);
            m_InstructionPartData.CheckConsistency();
            if (m_Instance != null)
            {
                // The operand is flushed first, then the instruction data, then the common part
                // data; &= lets every step run even after one fails.
                result &= ((IFlushDataV11)m_Instance).Flush();
            }
            result &= m_InstructionPartData.CopyTo(InstructionPartSerializer);
            result &= PartData.CopyTo(PartSerializer);
            return result;
        }
    }
}
