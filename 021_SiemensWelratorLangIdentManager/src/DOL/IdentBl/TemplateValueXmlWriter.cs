/*
 * Serializes an instruction-usage dictionary as one InstructionUsages element, with one
 * InstructionUsage child per entry in dictionary enumeration order. Each child holds a Location
 * element with the key, then an ImplementationDetails element whose DetailsBlock child appears
 * only for block implementations. After that come one TemplateValue element per value and an
 * optional PrivateCompilerSelector element. TemplateValueXmlReader walks these nodes with a fixed
 * sequence of Read calls, so reordering or nesting the writes differently changes where its reads
 * land.
 */
using System.Collections.Generic;
using System.Xml;
using Siemens.Welrator.PlcLanguages.Extensions;
using Siemens.Welrator.Lang.IdentManager.DOL.ExportImport;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    internal class TemplateValueXmlWriter
    {
        private readonly XmlWriter m_Writer;
        internal TemplateValueXmlWriter(XmlWriter writer) {m_Writer = writer;}

        internal void WriteXml(
            IDictionary<InstructionUsageKey, InstructionUsageValue> templateValueDictionary)
        {
            m_Writer.WriteStartElement("InstructionUsages");
            foreach (var instructionUsage in templateValueDictionary)
            {
                WriteInstructionUsage(instructionUsage);
            }
            m_Writer.WriteEndElement();
            // Flushes so the written output reaches the underlying writer's target before the
            // caller continues; the writer is not closed.
            m_Writer.Flush();
        }

        private void WriteInstructionUsage(
            KeyValuePair<InstructionUsageKey, InstructionUsageValue> instructionUsage)
        {
            m_Writer.WriteStartElement("InstructionUsage");
            WriteKey(instructionUsage.Key);
            WriteValue(instructionUsage.Value);
            m_Writer.WriteEndElement();
        }

        private void WriteValue(InstructionUsageValue instructionUsageValue)
        {
            WriteImplementationDetails(instructionUsageValue.InstructionImplementationDetails);
            WriteTemplateValues(instructionUsageValue.TemplateValues);
            WritePrivateCompilerSelector(instructionUsageValue.PrivateCompilerSelector);
        }

        private void WritePrivateCompilerSelector(string privateCompilerSelector)
        {
            // A null or empty selector writes no element at all.
            if (string.IsNullOrEmpty(privateCompilerSelector)) return;

            m_Writer.WriteStartElement("PrivateCompilerSelector");
            m_Writer.WriteAttributeString("Compiler", privateCompilerSelector);
            m_Writer.WriteEndElement();
        }

        private void WriteTemplateValues(IList<TemplateValue> templateValues)
        {
            // A null list writes no TemplateValue elements, which the reader returns as an empty
            // list.
            if (templateValues == null) return;

            foreach (var templateValue in templateValues)
            {
                WriteTemplateValue(templateValue);
            }
        }

        private void WriteTemplateValue(TemplateValue templateValue)
        {
            m_Writer.WriteStartElement("TemplateValue");
            m_Writer.WriteAttributeString("TemplateType",
                TemplateTypeXmlValueConvert.ToString(templateValue.Type));
            m_Writer.WriteAttributeString("Name", templateValue.Name);
            m_Writer.WriteAttributeString("Value", templateValue.Value);
            m_Writer.WriteEndElement();        
        }

        private void WriteImplementationDetails(IInstructionImplementationDetails instructionImplementationDetails)
        {
            m_Writer.WriteStartElement("ImplementationDetails");
            m_Writer.WriteAttributeString("Type",
                instructionImplementationDetails.Implementation.ToString());
            // This must use the same test as the reader, which expects a DetailsBlock exactly when
            // IsImplementedByBlock is true.
            if (instructionImplementationDetails.Implementation.IsImplementedByBlock())
            {
                WriteBlockDetails(instructionImplementationDetails);
            }
            m_Writer.WriteEndElement();
        }

        private void WriteBlockDetails(IInstructionImplementationDetails instructionImplementationDetails)
        {
            m_Writer.WriteStartElement("DetailsBlock");
            m_Writer.WriteAttributeString("Number", 
                instructionImplementationDetails.BlockNumber.ToString());
            m_Writer.WriteAttributeString("OrigPartName", 
                instructionImplementationDetails.OriginalPartName);
            m_Writer.WriteEndElement();
        }

        private void WriteKey(InstructionUsageKey instructionUsageKey)
        {
            m_Writer.WriteStartElement("Location");
            // Numbers are written with int.ToString and read back with Convert.ToInt32, both using
            // the current culture.
            m_Writer.WriteAttributeString("NetId", instructionUsageKey.NetId.ToString());
            m_Writer.WriteAttributeString("UId", instructionUsageKey.UId.ToString());
            m_Writer.WriteEndElement();
        }
    }
}
