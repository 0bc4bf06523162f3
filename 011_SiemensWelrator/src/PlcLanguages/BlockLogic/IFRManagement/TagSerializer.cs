/*
 * Writes each tag as an Ident element with Name, Scope (always Local) and LID. HMI attributes are
 * added only when they differ from their defaults, followed by a type element and an
 * Access/SimpleAccess element built from the tag's logical address. The address descriptor is
 * converted into bit offset, byte offset, range and width. BitNumber is emitted only for Bool
 * tags. The caller supplies the enclosing container.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IPI.Common.Operand;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.MC7plus.Meta;
using System.Globalization;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.IFRManagement
{
    internal class TagSerializer : Siemens.Welrator.PlcLanguages.BlockLogic.IFRManagement.IIfrTagElementSerializer
    {
        public void WriteTags(XmlWriter writer, IEnumerable<IBLTag> tagList)
        {
            foreach (IBLTag theTag in tagList)
            {
                writer.WriteStartElement("Ident");
                writer.WriteAttributeString("Name", theTag.Name);
                writer.WriteAttributeString("Scope", OperandScope.Local.ToString());
                writer.WriteAttributeString("LID", theTag.LocalIdentifier.ToString());

                // The attribute is written only when the value is false, so it always reads
                // "False", and its absence means the tag is visible.
                if (!theTag.HmiVisible)
                {
                    writer.WriteAttributeString("HmiVisible", theTag.HmiVisible.ToString());
                }

                // The HmiAccessible attribute takes its value from HmiStructureTypeRelevant and,
                // like HmiVisible, is written only as "False".
                if (!theTag.HmiStructureTypeRelevant)
                {
                    writer.WriteAttributeString("HmiAccessible", theTag.HmiStructureTypeRelevant.ToString());
                }

                // Unlike the two flags above, this one is written only when true, so it reads
                // "True".
                if (theTag.HmiReadOnly)
                {
                    writer.WriteAttributeString("HmiReadOnly", theTag.HmiReadOnly.ToString());
                }

                WriteDataType(writer, theTag);
                WriteAccessNode(writer, theTag);
                writer.WriteEndElement();
            }
        }

        private static void WriteAccessNode(XmlWriter writer, IBLTag theTag)
        {
            writer.WriteStartElement("Access");
            writer.WriteAttributeString("SubClass", "SimpleAccess");
            writer.WriteStartElement("SimpleAccess");

            TypeClass dataType = OmspStructUtilities.GetDataType(theTag.DataType);
            Automation.DomainServices.IAddressDescriptor markerAdd = theTag.LogicalAddressDescriptor;

            int bitOffset;
            int byteOffset;
            OperandRange operandRange;
            OperandWidth operandWidth;

            // All four out values are filled by this call from the logical address descriptor.
            OmspStructUtilities.TagAddrToIECPLAddr(markerAdd, out bitOffset, out byteOffset, out operandRange, out operandWidth);

            // Only Bool tags need a bit position; for example, a Bool at byte 2, bit 3 gives
            // BitNumber 3 and ByteNumber 2, while other types get only ByteNumber.
            if (dataType == TypeClass.Bool)
            {
                writer.WriteAttributeString("BitNumber", bitOffset.ToString());
            }

            writer.WriteAttributeString("ByteNumber", byteOffset.ToString());
            writer.WriteAttributeString("Width", operandWidth.ToString());
            writer.WriteAttributeString("Range", operandRange.ToString());

            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        private static void WriteDataType(XmlWriter writer, IBLTag theTag)
        {
            // A tag counts as a UDT only when it is structured and its data type's core object is
            // a UserTypeData. Other structured types are written as SimpleType.
            bool isUdtTag = theTag.IsStructured && theTag.DataType.CoreObject.IsTypeOf(typeof(UserTypeData));
            writer.WriteStartElement(isUdtTag ? "UserDataType" : "SimpleType");
            writer.WriteString(theTag.DataType.DisplayName.ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }
    }
}
