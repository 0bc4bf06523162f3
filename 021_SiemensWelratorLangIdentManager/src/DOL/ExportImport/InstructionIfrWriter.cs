/*
 * Serializes one instruction ident into an "Instruction" XML element. The element gets its
 * identifying attributes first, then the optional compatible-version and symbol-information
 * attributes, then child elements for library parameters, template parameters and template-value
 * usages. WriteXml fixes this order, and every helper reads the instruction held since
 * construction. Usage output is either the single usage at the location named by the
 * IdentUsageInfo or the instruction's whole usage dictionary, and both go through
 * TemplateValueXmlWriter.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.IdentManager;
using TemplateParameter = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.TemplateParameter;

namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
    internal sealed class InstructionIfrWriter
    {
        private readonly Instruction m_Instruction;

        public InstructionIfrWriter(Instruction instruction)
        {
            m_Instruction = instruction;
        }

        /// <summary>
        /// The writer is checked for null, but identUsageInfo is used without a check, so callers
        /// pass an instance even when it carries no value.
        /// </summary>
        public void WriteXml(XmlWriter writer, IdentUsageInfo identUsageInfo)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            writer.WriteStartElement("Instruction");

            writer.WriteAttributeString("LibraryObjId", m_Instruction.LibraryObjectId.ToString());
            writer.WriteAttributeString("VersionId", m_Instruction.VersionId.ToString());
            // NeedsInstance is computed by a call and written in the bool's ToString form, "True"
            // or "False".
            writer.WriteAttributeString("NeedsInstance", m_Instruction.NeedsInstance().ToString());

            // Attribute helpers must run before any helper that writes child elements, because
            // XmlWriter rejects an attribute once element content has started.
            WriteCompatibleVersionGuid(writer);
            WriteSymbolInformation(writer);
            WriteLibraryParameterInfo(writer);
            WriteTemplateParameterInfos(writer);
            WriteIdentUsageToXml(writer, identUsageInfo);

            writer.WriteEndElement();
        }

        private void WriteTemplateParameterInfos(XmlWriter writer)
        {
            // A null template parameter list writes nothing, and an empty one produces no
            // TemplateParameterInfo elements either.
            if (m_Instruction.TemplateParameterInfo == null)
            {
                return;
            }

            foreach (TemplateParameter templateParameterInfo in m_Instruction.TemplateParameterInfo)
            {
                WriteTemplateParameterInfo(writer, templateParameterInfo);
            }
        }

        /// <summary>
        /// Emits one empty TemplateParameterInfo element; Type and Pos are spelled by their
        /// converter classes rather than by the enum's ToString.
        /// </summary>
        private void WriteTemplateParameterInfo(XmlWriter writer, TemplateParameter templateParameterInfo)
        {
            writer.WriteStartElement("TemplateParameterInfo");
            writer.WriteAttributeString("Name", templateParameterInfo.Name);
            writer.WriteAttributeString("Min", templateParameterInfo.Min.ToString());
            writer.WriteAttributeString("Max", templateParameterInfo.Max.ToString());
            writer.WriteAttributeString("Type", TemplateTypeXmlValueConvert.ToString(templateParameterInfo.Type));
            writer.WriteAttributeString("Pos", TemplatePosXmlValueConvert.ToString(templateParameterInfo.Pos));
            writer.WriteAttributeString("Visible", templateParameterInfo.Visible.ToString());
            writer.WriteEndElement();
        }

        private void WriteLibraryParameterInfo(XmlWriter writer)
        {
            // Each entry is cast to the concrete LibraryParameterInfo, which writes its own XML,
            // so the list must hold only that type or the cast throws.
            foreach (ILibraryParameterInfo parInfo in m_Instruction.LibraryParameterInfo)
            {
                ((LibraryParameterInfo)parInfo).WriteXml(writer);
            }
        }

        private void WriteCompatibleVersionGuid(XmlWriter writer)
        {
            if (!m_Instruction.IdentState.HasFlag(IdentStates.Upgradable)) // write CompatibleVersionGuid
            {
                return;
            }

            // Even for an Upgradable instruction, the attribute is written only when a linked
            // library proxy exists and is not a TRef; otherwise it is omitted.
            Automation.ObjectFrame.ICoreObject proxy = m_Instruction.GetLinkedLibraryProxy();
            if (proxy == null || proxy.IsTRef)
            {
                return;
            }

            // The value is the proxy's interface version; on import, InstructionRegeneration
            // prefixes it with "VGUID:" to find the compatible type again.
            writer.WriteAttributeString("CompatibleVersionId", GetVersionStringOfProxy(proxy));
        }

        private void WriteSymbolInformation(XmlWriter writer)
        {
            var symbolInformation = m_Instruction.Data.SymbolInformation;
            // NoSymbolInformation is left out of the XML, and any other value is written by its
            // enum name.
            if (symbolInformation == IdentBl.Enums.TypeOfSymbolInformation.NoSymbolInformation)
            {
                return;
            }

            writer.WriteAttributeString("SymbolInformation", symbolInformation.ToString());
        }

        /// <summary>
        /// Throws IdentManagerException when the proxy lacks IGenericInterfaceData, so the export
        /// fails instead of writing an empty version.
        /// </summary>
        private string GetVersionStringOfProxy(Automation.ObjectFrame.ICoreObject linkedLibraryProxy)
        {
            var linkedLibraryProxyGenericInterfaceData = linkedLibraryProxy.GetAttributeSet(typeof(IGenericInterfaceData)) as IGenericInterfaceData;

            if (linkedLibraryProxyGenericInterfaceData == null)
            {
                throw new IdentManagerException("Library proxy without IGenericInterfaceData.");
            }

            return linkedLibraryProxyGenericInterfaceData.Version.ToString();
        }
        
        /// <summary>
        /// With a value, only the usage at that net and UId location is exported; without one,
        /// every recorded usage is exported.
        /// </summary>
        private void WriteIdentUsageToXml(XmlWriter writer, IdentUsageInfo identUsageInfo)
        {
            if (identUsageInfo.HasValue())
            {
                WriteOneSpecificIdentUsageToXml(writer, identUsageInfo);
            }
            else
            {
                WriteEntireIdentUsageInfoToXml(writer);
            }
        }

        private void WriteOneSpecificIdentUsageToXml(XmlWriter writer, IdentUsageInfo identUsageInfo)
        {
            var templateValueXmlWriter = new TemplateValueXmlWriter(writer);
            var identUsageDictionary = GetIdentUsageDictionaryForIdentUsageInfo(identUsageInfo);
            templateValueXmlWriter.WriteXml(identUsageDictionary);
        }

        /// <summary>
        /// Wraps the one usage in a single-entry dictionary so the same
        /// TemplateValueXmlWriter.WriteXml serves both the single-usage and the full-dictionary
        /// path.
        /// </summary>
        private IDictionary<InstructionUsageKey, InstructionUsageValue> GetIdentUsageDictionaryForIdentUsageInfo(IdentUsageInfo identUsageInfo)
        {
            var instructionUsageValue = GetInstructionUsageValueForIdentInfo(identUsageInfo);
            return new Dictionary<InstructionUsageKey, InstructionUsageValue>
                       {
                           { identUsageInfo.CreateInsturctionInstructionUsageKey(), instructionUsageValue }
                       };
        }

        private InstructionUsageValue GetInstructionUsageValueForIdentInfo(IdentUsageInfo identUsageInfo)
        {
            // The usage found at the given network and UId supplies its implementation details and
            // current template values, which together form the value written for that key.
            var instructionUsage = m_Instruction.GetInstructionUsageForLocation(identUsageInfo.NetId, identUsageInfo.UId);
            var instructionImplementationDetails = instructionUsage.InstructionImplementation.GetImplementationDetails();
            var templateValues = instructionUsage.TemplateValueHandler.GetTemplateValues();
            return new InstructionUsageValue
                       {
                           InstructionImplementationDetails = instructionImplementationDetails,
                           TemplateValues = templateValues
                       };
        }

        private void WriteEntireIdentUsageInfoToXml(XmlWriter writer)
        {
            var templateValueXmlWriter = new TemplateValueXmlWriter(writer);
            templateValueXmlWriter.WriteXml(m_Instruction.InstructionUsageDictionary);
        }
    }
}
