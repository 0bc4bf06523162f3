/*
 * Reads an instruction ident from its storage XML and builds a DOL Instruction from it. LoadData
 * lets the base reader consume the common ident data, then reads the INSTD element's attributes.
 * It then walks INSTD's children in a fixed order: TPI template parameters, LPI library parameters
 * (each LP followed by PBS, PIS and PSS payload lists), and IUS instruction usages. All helpers
 * advance one shared XmlReader and check the node name they expect, throwing when the layout
 * differs, so they only work when called in this order. The external link index and the library
 * proxy come from the fixed index link collection service, not from the XML.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Enums;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Model.Common;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Extensions;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using TemplateParameter = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.TemplateParameter;
using TemplateType = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.TemplateType;
using TemplatePos = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.TemplatePos;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    /// <summary>
    /// LoadData handles XML reading for Instructions
    /// </summary>
    internal class InstructionXmlStorageReader_V15 : IdentXmlStorageReader_V15
    {
        /// <summary>
        /// A single instance is shared because the reader keeps no state between calls.
        /// </summary>
        public static readonly InstructionXmlStorageReader_V15 Instance = new InstructionXmlStorageReader_V15();

        protected InstructionXmlStorageReader_V15()
        {
        }
        
        /// <summary>
        /// The reader in requirements must be placed so that LoadTempIdentData leaves it on INSTD.
        /// The index is looked up by the ident's RefId under RelationIdentifier.LibraryBlocks. When
        /// no external dependency exists for that index, extDep is null and the ?. operator leaves
        /// Proxy null, while the index is still stored in the StorageId.
        /// </summary>
        public override IIdent LoadData(IRequiredDataAndServicesForLoad requirements)
        {
            TempIdentData tempIdentData = LoadTempIdentData(requirements.XmlReader);
            TempInstructionData tempInstructionData = LoadTempInstructionData(requirements.XmlReader, tempIdentData);

            FixedIndex index = requirements.FixedIndexLinkCollectionService.GetIndexForIdent(tempIdentData.RefId, RelationIdentifier.LibraryBlocks);
            var extDep = requirements.FixedIndexLinkCollectionService.GetExternalDependencyForIndex(index);
            tempInstructionData.Proxy = (ICoreObject)extDep?.Get();
            tempInstructionData.StorageId.ExternalLinkId = index;
            return new DOL.IdentBl.Instruction(tempInstructionData);
        }
        
        /// <summary>
        /// Precondition: the reader is on INSTD. LO and V must parse as Guids and SI as a
        /// TypeOfSymbolInformation, otherwise an IdentStorageManagerException is thrown. T and DN
        /// are taken as raw attribute text, which the XmlReader indexer returns as null when the
        /// attribute is absent. The remaining steps read child elements, and each must leave the
        /// reader where the next one starts.
        /// </summary>
        private TempInstructionData LoadTempInstructionData(XmlReader reader, TempIdentData tempIdentData)
        {
            if (reader.Name != "INSTD")
            {
                throw new IdentStorageManagerException("Instruction: reader not on Instruction element");
            }

            if (!Guid.TryParse(reader["LO"], out Guid libraryObjectId))
            {
                throw new IdentStorageManagerException("Instruction: invalid LibraryObjectId");
            }

            if (!Guid.TryParse(reader["V"], out Guid versionId))
            {
                throw new IdentStorageManagerException("Instruction: invalid VersionId");
            }
            CoreXmlBlob plcArray = new CoreXmlBlob(reader.ParseStringAttribute("PLC", string.Empty));
            string type = reader["T"];
            bool local = reader.ParseBoolAttribute("L", false, false);
            bool global = reader.ParseBoolAttribute("G", false, false);
            bool builtIn = reader.ParseBoolAttribute("B", false, false);
            string defaultName = reader["DN"];
            // This Enum.TryParse overload is case-sensitive, unlike the template enum parses
            // below. Like every Enum.TryParse, it also accepts numeric text.
            if (!(System.Enum.TryParse<TypeOfSymbolInformation>(reader["SI"], out TypeOfSymbolInformation symbolInformationType)))
            {
                throw new IdentStorageManagerException("Instruction: invalid symbolInformation");
            }
            TemplateParameter[] templateParameter = CreateTemplateParameterInfo(reader);
            ArrayOfLibParameter libInfo = CreateLibraryParameterInfo(reader);
            IDictionary<InstructionUsageKey, InstructionUsageValue> instructionUsages = CreateInstructionUsages(reader);
            return new TempInstructionData(libraryObjectId, versionId, templateParameter, libInfo, plcArray, type,
                local, global, defaultName, builtIn, instructionUsages, symbolInformationType, tempIdentData);
        }

        /// <summary>
        /// Steps the reader once and requires the very next node to be TPI. ReadToDescendant enters
        /// the first TP and ReadToNextSibling walks the rest, so an empty TPI yields an empty
        /// array. When no TP sibling remains, the reader is left on TPI's end tag, from which the
        /// next Read reaches LPI. Bad attribute values throw IdentManagerException, whereas a wrong
        /// element name throws IdentStorageManagerException.
        /// </summary>
        private TemplateParameter[] CreateTemplateParameterInfo(XmlReader reader)
        {
            reader.Read();
            if (reader.Name != "TPI")
            {
                throw new IdentStorageManagerException("Instruction: reader not on TemplateParameter[] element");
            }

            List<TemplateParameter> tempParams = new List<TemplateParameter>();
            if (reader.ReadToDescendant("TP"))
            {
                do
                {
                    if (!Int32.TryParse(reader["MX"], out int max))
                    {
                        throw new IdentManagerException("Instruction XML contains invalid paramMax.");
                    }
                    if (!Int32.TryParse(reader["MN"], out int min))
                    {
                        throw new IdentManagerException("Instruction XML contains invalid paramMin.");
                    }
                    string name = reader["N"];
                    // P and T are parsed ignoring case.
                    if (!(Enum.TryParse(reader["P"], true, out TemplatePos pos)))
                    {
                        throw new IdentManagerException("Instruction XML contains invalid TemplatePos.");
                    }
                    if (!(Enum.TryParse(reader["T"], true, out TemplateType type)))
                    {
                        throw new IdentManagerException("Instruction XML contains invalid TemplateType.");
                    }
                    bool visible = reader.ParseBoolAttribute("V", true, false);
                    TemplateParameter parameter = new TemplateParameter(max, min, name, pos, type, visible);
                    tempParams.Add(parameter);
                } while (reader.ReadToNextSibling("TP"));
            }

            return tempParams.ToArray();
        }

        /// <summary>
        /// Requires LPI as the next node. For each LP, an empty or missing CRD becomes null. F, S
        /// and T must parse as InterfaceFlags, Section and TypeClass, and C and RID as integers.
        /// Enum.TryParse also combines comma-separated names, as in "A, B", into one value. T is
        /// stored after conversion with ToOperandType.
        /// </summary>
        private ArrayOfLibParameter CreateLibraryParameterInfo(XmlReader reader)
        {
            reader.Read();
            if (reader.Name != "LPI")
            {
                throw new IdentStorageManagerException("Instruction: reader not on ArrayOfLibParameter element");
            }

            List<LibParameter> libInfo = new List<LibParameter>();
            if (reader.ReadToDescendant("LP"))
            {
                do
                {
                    string libCrd = string.IsNullOrEmpty(reader["CRD"]) ? null : reader["CRD"];
                    if (!Enum.TryParse(reader["F"], out InterfaceFlags flags))
                    {
                        throw new IdentManagerException("Instruction XML contains invalid InterfaceFlags.");
                    }
                    string name = reader["N"];
                    if (!Enum.TryParse(reader["S"], out Section section))
                    {
                        throw new IdentManagerException("Instruction XML contains invalid section.");
                    }
                    string typeRef = reader["TR"];
                    if (!Enum.TryParse(reader["T"], out TypeClass type))
                    {
                        throw new IdentManagerException("Instruction XML contains invalid OperandType.");
                    }
                    string typeName = reader["TN"];
                    if (!Int32.TryParse(reader["C"], out int uiCommentId))
                    {
                        throw new IdentManagerException("Instruction XML contains invalid paramUICommentId.");
                    }
                    if (!Int32.TryParse(reader["RID"], out int usedRId))
                    {
                        throw new IdentManagerException("Instruction XML contains invalid paramUsedRID.");
                    }

                    // Each payload reader starts with its own Read, so PBS, PIS and PSS must
                    // follow one another directly inside LP in this order.
                    ArrayOfPayLoadBool boolArray = GetBoolArray(reader);
                    ArrayOfPayLoadInt intArray = GetIntArray(reader);
                    ArrayOfPayLoadString stringArray = GetStringArray(reader);
                    LibParameter lib = new LibParameter(libCrd, flags, name, section, typeRef, type.ToOperandType(), typeName, uiCommentId, boolArray, intArray, stringArray, usedRId);
                    libInfo.Add(lib);
                    // This steps off the PSS subtree so that ReadToNextSibling searches at LP's
                    // level for the next LP.
                    reader.Read();
                } while (reader.ReadToNextSibling("LP"));
            }

            return new ArrayOfLibParameter(libInfo.ToArray());
        }

        /// <summary>
        /// Requires PBS as the next node and reads the PB items through a ReadSubtree reader, which
        /// cannot move past PBS. Closing that reader leaves the parent reader on PBS's end tag, or
        /// on PBS itself if it is empty, so the next helper's Read lands on PIS. An empty PBS gives
        /// an empty array.
        /// </summary>
        private ArrayOfPayLoadBool GetBoolArray(XmlReader reader)
        {
            reader.Read();
            if (reader.Name != "PBS")
            {
                throw new IdentStorageManagerException("Instruction: reader not on ArrayOfPayLoadBool element");
            }
            XmlReader xmlReader = reader.ReadSubtree();
            List<PayLoadBool> payLoads = new List<PayLoadBool>();
            if (xmlReader.ReadToDescendant("PB"))
            {
                do
                {
                    string name = xmlReader["N"];
                    bool value = reader.ParseBoolAttribute("V", false, false);
                    PayLoadBool payLoad = new PayLoadBool(name, value);
                    payLoads.Add(payLoad);
                } while (xmlReader.ReadToNextSibling("PB"));
            }

            xmlReader.Close();

            return new ArrayOfPayLoadBool(payLoads.ToArray());
        }

        /// <summary>
        /// Same subtree pattern as GetBoolArray, applied to PIS and its PI items. Closing the
        /// subtree prepares the parent reader to step onto PSS.
        /// </summary>
        private ArrayOfPayLoadInt GetIntArray(XmlReader reader)
        {
            reader.Read();
            if (reader.Name != "PIS")
            {
                throw new IdentStorageManagerException("Instruction: reader not on ArrayOfPayLoadInt element");
            }
            XmlReader xmlReader = reader.ReadSubtree();
            List<PayLoadInt> payLoadInts = new List<PayLoadInt>();
            if (xmlReader.ReadToDescendant("PI"))
            {
                do
                {
                    string name = xmlReader["N"];
                    Int32 value = reader.ParseIntAttribute("V", 0, false);
                    PayLoadInt payLoad = new PayLoadInt(name, value);
                    payLoadInts.Add(payLoad);
                } while (xmlReader.ReadToNextSibling("PI"));
            }

            xmlReader.Close();

            return new ArrayOfPayLoadInt(payLoadInts.ToArray());
        }

        /// <summary>
        /// Same subtree pattern for PSS and its PS items. N and V are both taken raw, so a missing
        /// V gives a null value.
        /// </summary>
        private ArrayOfPayLoadString GetStringArray(XmlReader reader)
        {
            reader.Read();
            if (reader.Name != "PSS")
            {
                throw new IdentStorageManagerException("Instruction: reader not on ArrayOfPayLoadString element");
            }
            XmlReader xmlReader = reader.ReadSubtree();
            List<PayLoadString> payLoadStrings = new List<PayLoadString>();
            if (xmlReader.ReadToDescendant("PS"))
            {
                do
                {
                    string name = xmlReader["N"];
                    string value = xmlReader["V"];
                    PayLoadString payLoad = new PayLoadString(name, value);
                    payLoadStrings.Add(payLoad);
                } while (xmlReader.ReadToNextSibling("PS"));
            }

            xmlReader.Close();
            return new ArrayOfPayLoadString(payLoadStrings.ToArray());
        }


        /// <summary>
        /// Requires IUS as the next node. Each IU yields a key from NId and UId, plus
        /// implementation details read from IU's own attributes. Every usage is added with an empty
        /// TemplateValues list, which is replaced only when TV children follow. Trace for
        /// &lt;IUS&gt;&lt;IU/&gt;&lt;IU&gt;&lt;TV/&gt;&lt;TV/&gt;&lt;/IU&gt;&lt;/IUS&gt;: after the
        /// first IU, Read lands on the second IU and the loop repeats on it. After the second IU,
        /// Read lands on a TV, GetOptionalAttributes consumes both TVs and stops on IU's end tag,
        /// and ReadToNextSibling then finds no IU and ends the loop.
        /// </summary>
        private IDictionary<InstructionUsageKey, InstructionUsageValue> CreateInstructionUsages(XmlReader reader)
        {
            reader.Read();
            if (reader.Name != "IUS")
            {
                throw new IdentStorageManagerException("Instruction: reader not on InstructionUsages element");
            }
            var result = new PEDictionary<InstructionUsageKey, InstructionUsageValue>();
            if (reader.ReadToDescendant("IU"))
            {
                while (true)
                {
                    if (!Int32.TryParse(reader["NId"], out int netId))
                    {
                        throw new IdentStorageManagerException("Instruction: invalid CompileUnitRefId");
                    }
                    string privCompSelector = reader["PS"];
                    if (!Int32.TryParse(reader["UId"], out int uid))
                    {
                        throw new IdentStorageManagerException("Instruction: invalid UId");
                    }
                    // NetId and UId together identify a usage.
                    InstructionUsageKey instructionUsageKey = new InstructionUsageKey { NetId = netId, UId = uid };

                    InstructionImplementationDetails instructionImplementationDetails = GetInstructionImplementationDetails(reader);
                    var instructionUsageValue = new InstructionUsageValue() { InstructionImplementationDetails = instructionImplementationDetails,
                        TemplateValues = new List<TemplateValue>(), PrivateCompilerSelector = privCompSelector };
                    result.Add(instructionUsageKey, instructionUsageValue);

                    // This Read decides the next step. IUS's end tag ends the loop, another IU
                    // start tag is processed directly in the next pass, and any other node is
                    // treated as the start of TV children.
                    reader.Read();
                    if (reader.Name == "IUS")
                    {
                        break;
                    }
                    OptionalTemplateValueXmlAttributes  optionalTemplateValueXmlAttributes;

                    if (reader.Name != "IU")
                    {
                        optionalTemplateValueXmlAttributes = GetOptionalAttributes(reader);
                        instructionUsageValue.TemplateValues = optionalTemplateValueXmlAttributes.TemplateValues;
                        // The TV children have already been consumed, so ReadToNextSibling moves
                        // to the next IU or, if none is left, ends the loop.
                        if (!(reader.ReadToNextSibling("IU"))) { break; }
                    }
                }
            }

            return result;
        }

        private InstructionImplementationDetails GetInstructionImplementationDetails(XmlReader reader)
        {
            TypeOfInstructionImplementation implementation = ReadImplementationType(reader);

            if (!implementation.IsImplementedByBlock())
            {
                return new InstructionImplementationDetails { Implementation = implementation };
            }
            return GetBlockImplementation(implementation, reader);
        }

        /// <summary>
        /// Case-sensitive, unlike the template type parse, and it accepts numeric text as well as
        /// names.
        /// </summary>
        private TypeOfInstructionImplementation ReadImplementationType(XmlReader reader)
        {
            if (Enum.TryParse(reader["I"], out TypeOfInstructionImplementation implementation))
            {
                return implementation;
            }
            throw new IdentManagerException("Instruction XML contains invalid implementation type.");
        }

        private InstructionImplementationDetails GetBlockImplementation(TypeOfInstructionImplementation implementation, XmlReader reader)
        {
            // Convert.ToInt32 returns 0 when NR is absent (null) and throws FormatException on
            // non-numeric text, instead of the IdentManagerException used by the TryParse checks.
            int blockNumber = Convert.ToInt32(reader["NR"]);
            string originalPartName = reader["N"];

            return new InstructionImplementationDetails
            {
                Implementation = implementation,
                BlockNumber = blockNumber,
                OriginalPartName = originalPartName
            };
        }

        /// <summary>
        /// Reads consecutive TV nodes and stops on the first node with another name, such as the
        /// enclosing IU's end tag. The list is returned as a read-only wrapper. When the current
        /// node is not TV, it returns null instead.
        /// </summary>
        private OptionalTemplateValueXmlAttributes GetOptionalAttributes(XmlReader reader)
        {
            if (reader.Name != "TV")
            {
                return null;
            }
            List<TemplateValue> result = new List<TemplateValue>();
            while (reader.Name == "TV")
            {
                result.Add(GetTemplateValue(reader));
                // Read moves to the very next node, so each TV is expected to have no children;
                // any child node with another name ends the loop.
                reader.Read();
            }
            return new OptionalTemplateValueXmlAttributes
            {
                TemplateValues = result.AsReadOnly()
            };
        }

        /// <summary>
        /// T is parsed ignoring case, while N and V are taken as raw attribute text and may be
        /// null.
        /// </summary>
        private TemplateValue GetTemplateValue(XmlReader reader)
        {
            TemplateType templateType = ReadTemplateType(reader);
            string name = reader["N"];
            string value = reader["V"];
            return new TemplateValue(templateType, name, value);
        }

        /// <summary>
        /// A T value that matches no TemplateType name, in any letter case, and is not numeric
        /// throws IdentManagerException.
        /// </summary>
        private TemplateType ReadTemplateType(XmlReader reader)
        {
            if (Enum.TryParse(reader["T"], true, out TemplateType templateType))
            {
                return templateType;
            }
            throw new IdentManagerException("Instruction XML contains invalid template type.");
        }
    }
}
