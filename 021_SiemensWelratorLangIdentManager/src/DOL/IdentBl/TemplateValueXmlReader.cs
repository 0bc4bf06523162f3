/*
 * Parses the XML written by TemplateValueXmlWriter into a dictionary of instruction usages keyed
 * by network id and UId. The top loop skips the declaration, nameless nodes and the
 * InstructionUsages start tag. It hands each InstructionUsage start tag to a chain of helpers.
 * Each helper moves the shared XmlReader on by a fixed number of Read calls: first the key from
 * the Location element, then the implementation details with an optional block child, then any
 * TemplateValue and PrivateCompilerSelector elements. Parsing stops at the first node it does not
 * expect.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.Extensions;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    internal class TemplateValueXmlReader
    {
        private readonly XmlReader m_XmlReader;
        internal TemplateValueXmlReader(XmlReader xmlReader) {m_XmlReader = xmlReader;}

        internal IDictionary<InstructionUsageKey, InstructionUsageValue> GetTemplateValueDictionary()
        {
            IDictionary<InstructionUsageKey, InstructionUsageValue> templateValueDictionary = 
                new Dictionary<InstructionUsageKey, InstructionUsageValue>();
            
            // Each pass reads one node. For the writer's layout, the helpers leave the reader on a
            // usage's closing tag, so the next Read reaches the following sibling.
            while (m_XmlReader.Read())
            {
                // Text and whitespace nodes have an empty Name and are skipped.
                if (m_XmlReader.NodeType == XmlNodeType.XmlDeclaration || string.IsNullOrEmpty(m_XmlReader.Name))
                    continue;

                if (m_XmlReader.Name == "InstructionUsages" && m_XmlReader.IsStartElement())
                    continue;
                
                // Any other node, including the closing InstructionUsages tag, ends parsing.
                if (m_XmlReader.Name == "InstructionUsage" && m_XmlReader.IsStartElement())
                    AddInstructionUsageToDictionary(templateValueDictionary);
                else
                    break;
            }

            return templateValueDictionary;
        }

        private void AddInstructionUsageToDictionary(IDictionary<InstructionUsageKey, InstructionUsageValue> templateValueDictionary)
        {
            // Order matters because each helper reads from wherever the previous one left the
            // reader; a second usage whose key compares equal to an earlier one makes Add throw.
            InstructionUsageKey instructionKey = GetInstructionUsageKey();
            InstructionUsageValue instructionValue = GetInstructionUsageValue();
            templateValueDictionary.Add(instructionKey, instructionValue);
        }

        private InstructionUsageValue GetInstructionUsageValue()
        {
            InstructionImplementationDetails implDetails = GetInstructionImplementationDetails();
            OptionalTemplateValueXmlAttributes optionalAttribues = GetOptionalAttributes();
            return new InstructionUsageValue()
            {
                InstructionImplementationDetails = implDetails,
                TemplateValues = optionalAttribues.TemplateValues,
                PrivateCompilerSelector = optionalAttribues.PrivateCompilerSelector,
            };
        }

        private OptionalTemplateValueXmlAttributes GetOptionalAttributes()
        {
            List<TemplateValue> templateValueList = new List<TemplateValue>();
            string privateCompilerSelector = string.Empty;
            // Loops over the sibling elements that follow the implementation details, keeping
            // TemplateValue entries in document order; the first other node, normally the closing
            // InstructionUsage tag, ends the loop.
            while (m_XmlReader.Read())
            {
                if (m_XmlReader.Name == "TemplateValue" && m_XmlReader.IsStartElement())
                {
                    templateValueList.Add(GetTemplateValue());
                }
                else if (m_XmlReader.Name == "PrivateCompilerSelector" && m_XmlReader.IsStartElement())
                {
                    privateCompilerSelector = GetPrivateCompilerSelector();
                }
                else
                {
                    break;
                }
            }
            // If no matching elements were found, the usage gets an empty read-only list.
            return new OptionalTemplateValueXmlAttributes
            {
                TemplateValues = templateValueList.AsReadOnly(),
                PrivateCompilerSelector = privateCompilerSelector
            };
        }

        private TemplateValue GetTemplateValue()
        {
            TemplateType type = ReadTemplateType();
            // A missing Name or Value attribute gives null.
            string name = m_XmlReader["Name"];
            string value = m_XmlReader["Value"];            
            return new TemplateValue(type, name, value);
        }

        private TemplateType ReadTemplateType()
        {
            // Matching ignores case here, unlike the implementation type below.
            if (System.Enum.TryParse(m_XmlReader["TemplateType"], true, out TemplateType type))
            {
                return type;
            }
            throw new IdentManagerException("Instruction XML contains invalid template type.");
        }

        private string GetPrivateCompilerSelector()
        {
            return m_XmlReader["Compiler"];
        }

        private InstructionImplementationDetails GetInstructionImplementationDetails()
        {
            // Steps from the Location element to ImplementationDetails, whose Type attribute is
            // read next.
            m_XmlReader.Read();
            TypeOfInstructionImplementation implementation = ReadImplementationType();
            if (!implementation.IsImplementedByBlock())
            {
                return new InstructionImplementationDetails
                {
                    Implementation = implementation
                };
            }
            return GetBlockImplementation(implementation);
        }

        private TypeOfInstructionImplementation ReadImplementationType()
        {
            // Matching is case-sensitive; the writer emits the enum name with ToString, so written
            // names match.
            if (System.Enum.TryParse(m_XmlReader["Type"], out TypeOfInstructionImplementation implementation))
            {
                return implementation;
            }
            throw new IdentManagerException("Instruction XML contains invalid implementation type.");
        }

        private InstructionImplementationDetails GetBlockImplementation(TypeOfInstructionImplementation implementation)
        {
            // Steps into the DetailsBlock child. The second Read moves past it, so the reader ends
            // on the closing ImplementationDetails tag, from where the optional elements are read.
            m_XmlReader.Read();
            // Convert.ToInt32 turns a missing attribute into 0 and throws FormatException on text
            // that is not a number.
            int blockNumber = Convert.ToInt32(m_XmlReader["Number"]);
            string origPartName = m_XmlReader["OrigPartName"];
            m_XmlReader.Read();
            return new InstructionImplementationDetails
            {
                Implementation = implementation,
                BlockNumber = blockNumber,
                OriginalPartName = origPartName
            };
        }

        private InstructionUsageKey GetInstructionUsageKey()
        {
            // Steps onto the Location element; a missing NetId or UId becomes 0.
            m_XmlReader.Read();
            int netId = Convert.ToInt32(m_XmlReader["NetId"]);
            int uId = Convert.ToInt32(m_XmlReader["UId"]);
            return new InstructionUsageKey
            {
                NetId = netId,
                UId = uId
            };
        }
    }
}
