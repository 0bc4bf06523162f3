/*
 * Builds and lays out the CPU communication section of a safety printout. InitStructure first
 * fills a tree of print nodes under RootNode. For a classic CPU it groups every fail-safe print
 * parameter into a CpuComMatrix and emits Profibus, Ethernet and third-party child nodes;
 * otherwise it takes a ready matrix from the print data engine and emits only a Profibus node,
 * with defaults filled in. Each child node holds a header key at element 0, a string array of
 * column descriptions at element 1 and one string array per row from element 2 on. LayoutStructure
 * runs after the tree exists, reads it through key paths such as "0 1 4", and writes into the
 * client content document one XML table per populated node or a fallback text line.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Automation.CommonServices.Printing.Content;

using Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing;
using Siemens.Welrator.Safety.Compiler.PrintData;
using S=Siemens.Welrator.Safety.Printing.Resources.Master;
using System.Linq;

namespace Siemens.Welrator.Safety.Printing
{

    /// <summary>
    /// Class to represent the <see cref="IPrintNode"/> structure for CPU communication.
    /// The root node contains a header element and the following child nodes:
    /// <code>
    /// Profibus:   (CpuCom_ProfibusHeader)
    ///             (CpuCom_ProfibusInstructionAndBlockName) + (CpuCom_ProfibusDpDpId) +
    ///             (CpuCom_ProfibusLaddr) + (CpuCom_ProfibusTimeout) + (CpuCom_ProfibusCallingRuntimegroupBlockNetwork)
    ///             (additional PrintElements with values)
    /// Ethernet:   (CpuCom_EthernetHeader)
    ///             (CpuCom_EthernetInstructionAndBlockName) + (CpuCom_EthernetRid) +
    ///             (CpuCom_EthernetId) + (CpuCom_EthernetTimeout) + (CpuCom_EthernetCallingRuntimegroupBlockNetwork)
    ///             (additional PrintElements with values)
    /// ThirdParty: (CpuCom_ThirdPartyHeader)
    ///             (CpuCom_ThirdPartyInstructionAndBlockName) + (CpuCom_ThirdPartyParameterization) +
    ///             (CpuCom_ThirdPartyCallingRuntimegroupBlockNetwork)
    ///             (additional PrintElements with values)
    /// </code>
    /// </summary>
    
    internal class StructureCpuCommunication : Structure
    {
        

        /// <inheritdoc/>
        protected override string GetContentPrefix()
        {
            // The value is a constant, so the prefix is the same for every instance and for both
            // CPU kinds.
            return "_7_CpuCommunication";
        }

        /// <inheritdoc/>
        public override void Discard()
        {
            // Only the working context is released; RootNode and the child nodes built by
            // InitStructure stay assigned.
            WorkingContext = null;
        }

        /// <inheritdoc/>
        protected override void InitStructure()
        {
            // The choice rests on IsClassicCpu, while LayoutStructure branches on IsPlusCpu. The
            // two flags are read separately, so the tree built here and the fallback texts chosen
            // later depend on different properties.
            if (IsClassicCpu)
            {
                InitStructureForClassic();
            }
            else
            {
                InitStructureForPlus();
            }
        }

        /// <summary>
        /// Initializes the structure for classic printing
        /// </summary>
        ///
        private void InitStructureForClassic()
        {
            // default values
            ComDefaultParameterValues defaultValues = new ComDefaultParameterValues();
            // In the classic path the matrix is built locally from the raw parameter list; the
            // plus path instead asks the engine for an already filled matrix.
            CpuComMatrix cpuComMatrix = new CpuComMatrix();

            // A null list skips the loop and leaves the matrix empty. Each section node then gets
            // only its header and descriptions, and LayoutStructure treats all three sections as
            // having no communication.
            List<IFailsafePrintDataParameter> printParameter = ComponentProvider.FailsafePrintDataEngine.PrintParameter;
            if (printParameter != null)
            {
                for (int listIndex = 0; listIndex < printParameter.Count; listIndex++)
                {
                    IFailsafePrintDataParameter dataParameter = printParameter[listIndex];

                    // calc the required values
                    string printParamName = GetPrintParamName(dataParameter);
                    // The default is looked up by the resolved name before the value is read, so
                    // GetPrintParamValue can fall back to it when the value is null or empty. A
                    // name resolved to "??" is looked up like any other.
                    string printParamDefaultValue = defaultValues.GetDefaultValueForParameter(printParamName);
                    string printParamValue = GetPrintParamValue(dataParameter, printParamDefaultValue);

                    // The getters below return "??" for any missing piece, so a parameter with no
                    // called block still gets a primary key, built from its instruction and "??".
                    string instruction = GetInstruction(dataParameter);
                    string calledBlockNameAndNumber = GetCalledBlockNameAndNumber(dataParameter);

                    string usedInRuntimegroup = GetUsedInRuntimegroup(dataParameter);
                    string usedInBlock = GetUsedInBlock(dataParameter);
                    string usedInNetwork = GetUsedInNetwork(dataParameter);
                    string typeKey = GetTypeKey(dataParameter);

                    string primaryKey = CpuComMatrix.CreatePrimaryKey(instruction, calledBlockNameAndNumber);
                    string secondaryKey = CpuComMatrix.CreateSecondaryKey(usedInRuntimegroup, usedInBlock, usedInNetwork);

                    // The type key goes in together with both keys, the name and the value. The
                    // GetProfibusCom, GetEthernetCom and GetThirdPartyCom calls below read back
                    // the datasets the matrix holds once every parameter has been added.
                    cpuComMatrix.AddComData(typeKey, primaryKey, secondaryKey, printParamName, printParamValue );

                }
            }

            // Create matrix
            RootNode = CreatePrintNode("Root");
            // Element 0 of the root is the section header key. The three child nodes added next
            // are addressed by LayoutStructure as nodes "0", "1" and "2" in this order, so
            // reordering these regions would put data under the wrong table.
            RootNode.Add(CreatePrintElementWithKey(S.CpuCom_Classic_Header));

            #region Profibus

            IPrintNode profibus = CreatePrintNode("Profibus");
            RootNode.AddPrintNode(profibus);

            // Order inside each section node matters. The header key becomes element 0 and the
            // descriptions array element 1, which the layout reads as "0 0" and "0 1 n" and which
            // the row writers skip by starting at index 2.
            profibus.Add(CreatePrintElementWithKey(S.CpuCom_ProfibusHeader));

            // Five descriptions, one per field of each row array below. The layout splits the
            // first and the last by comma into two and three column headers.
            string[] descriptionsProfibus = new string[]
            {
                S.CpuCom_ProfibusInstructionAndBlockName,
                S.CpuCom_ProfibusDpDpId,
                S.CpuCom_ProfibusLaddr,
                S.CpuCom_ProfibusTimeout,
                S.CpuCom_ProfibusCallingRuntimegroupBlockNetwork,
            };

            profibus.Add(CreatePrintElementWithObject(descriptionsProfibus));

            List<CpuComDataset> profibusCom = cpuComMatrix.GetProfibusCom();
            for (int i = 0; i < profibusCom.Count; ++i)
            {
                CpuComDataset entry = profibusCom[i];

                // read datasets from dictionary/cpuComMatrix
                string instructionAndBlockName = entry.PrimaryKey;
                // Classic rows print the matrix values unchanged. Defaults were already
                // substituted per parameter by GetPrintParamValue when the matrix was filled.
                string dpDpId = entry.GetValueProfibusDpDpId();
                string laddr = entry.GetValueProfibusLaddr();
                string timeout = entry.GetValueProfibusTimeout();
                string calingRuntimegroupBlockNetwork = entry.SecondaryKey;

                // Field order must match the descriptions array and the five-field loop in
                // WriteProfibusLeafRowContent.
                string[] rowFields = new string[]{instructionAndBlockName,dpDpId, laddr, timeout, calingRuntimegroupBlockNetwork };
                profibus.Add(CreatePrintElementWithObject(rowFields));
            }

            #endregion // Profibus

            #region Ethernet

            IPrintNode ethernet = CreatePrintNode("Ethernet");
            RootNode.AddPrintNode(ethernet);

            ethernet.Add(CreatePrintElementWithKey(S.CpuCom_EthernetHeader));

            // Same five-field shape as Profibus, so WriteEthernetLeafRowContent also reads indices
            // 0 to 4 of each row.
            string[] descriptionsEthernet = new string[]
            {
                S.CpuCom_EthernetInstructionAndBlockName,
                S.CpuCom_EthernetRid,
                S.CpuCom_EthernetId,
                S.CpuCom_EthernetTimeout,
                S.CpuCom_EthernetCallingRuntimegroupBlockNetwork,
            };
            ethernet.Add(CreatePrintElementWithObject(descriptionsEthernet));

            List<CpuComDataset> ethernetCom = cpuComMatrix.GetEthernetCom();
            for (int i = 0; i < ethernetCom.Count; ++i)
            {
                CpuComDataset entry = ethernetCom[i];

                // read datasets from dictionary/cpuComMatrix
                string instructionAndBlockName = entry.PrimaryKey;
                string rid = entry.GetValueEthernetRid();
                string id = entry.GetValueEthernetId();
                string timeout = entry.GetValueEthernetTimeout();
                string callingRuntimegroupBlockNetwork = entry.SecondaryKey;

                string[] rowFields = new string[]
                { instructionAndBlockName,rid, id, timeout, callingRuntimegroupBlockNetwork };
                ethernet.Add(CreatePrintElementWithObject(rowFields));
            }

            #endregion // Ethernet

            #region ThirdParty

            IPrintNode thirdParty = CreatePrintNode("ThirdParty");
            RootNode.AddPrintNode(thirdParty);

            thirdParty.Add(CreatePrintElementWithKey(S.CpuCom_ThirdPartyHeader));

            // Only three descriptions here. The layout splits the first into two headers and the
            // last into three, giving six columns around the single parameterization column.
            string[] descriptionsThirdParty = new string[]
            {
                S.CpuCom_ThirdPartyInstructionAndBlockName,
                S.CpuCom_ThirdPartyParameterization,
                S.CpuCom_ThirdPartyCallingRuntimegroupBlockNetwork,
            };

            thirdParty.Add(CreatePrintElementWithObject(descriptionsThirdParty));

            List<CpuComDataset> thirdPartyCom = cpuComMatrix.GetThirdPartyCom();
            for (int i = 0; i < thirdPartyCom.Count; ++i)
            {
                CpuComDataset entry = thirdPartyCom[i];

                //  read datasets from dictionary/cpuComMatrix
                string instructionAndBlockName = entry.PrimaryKey;
                string generic = entry.GetValueThirdPartyGeneric();
                string callingRuntimegroupBlockNetwork = entry.SecondaryKey;

                // Three fields, matching the j < 3 loop in WriteThirdPartyLeafRowContent.
                string[] rowFields = new string[]
                { instructionAndBlockName,generic, callingRuntimegroupBlockNetwork };
                thirdParty.Add(CreatePrintElementWithObject(rowFields));
            }

            #endregion
        }


        /// <summary>
        /// Initializes the structure for plus CPU printing
        /// </summary>
        /// 
        private void InitStructureForPlus()
        {
            // The plus path does not read the parameter list itself. The engine supplies the
            // matrix, and only its Profibus datasets are printed.
            CpuComMatrix cpuComMatrix = ComponentProvider.FailsafePrintDataEngine.GetCpuComMatrix();

            RootNode = CreatePrintNode("Root");
            // No Ethernet or third-party node is created in this path; only node "0" exists under
            // the root.
            RootNode.Add(CreatePrintElementWithKey(S.CpuCom_DP_Header));

            #region Profibus

            IPrintNode profibus = CreatePrintNode("Profibus");
            RootNode.AddPrintNode(profibus);

            profibus.Add(CreatePrintElementWithKey(S.CpuCom_ProfibusHeader));

            string[] descriptionsProfibus = new string[]
            {
                S.CpuCom_ProfibusInstructionAndBlockName,
                S.CpuCom_ProfibusDpDpId,
                S.CpuCom_ProfibusLaddr,
                S.CpuCom_ProfibusTimeout,
                S.CpuCom_ProfibusCallingRuntimegroupBlockNetwork,
            };

            profibus.Add(CreatePrintElementWithObject(descriptionsProfibus));

            // default values
            ComDefaultParameterValues defaultValues = new ComDefaultParameterValues();

            List<CpuComDataset> profibusCom = cpuComMatrix.GetProfibusCom();
            for (int i = 0; i < profibusCom.Count; ++i)
            {
                CpuComDataset entry = profibusCom[i];

                // read datasets from dictionary/cpuComMatrix
                string instructionAndBlockName = entry.PrimaryKey;
                string dpDpId = entry.GetValueProfibusDpDpId();
                // Defaults replace null or empty values one field at a time. For example, an entry
                // with an empty LADDR but a set timeout prints the LADDR default next to its own
                // timeout.
                if (string.IsNullOrEmpty(dpDpId))
                {
                    // use default value
                    dpDpId = defaultValues.GetDefaultValueForParameter("DP_DP_ID");
                }

                string laddr = entry.GetValueProfibusLaddr();
                if (string.IsNullOrEmpty(laddr))
                {
                    // use default value
                    laddr = defaultValues.GetDefaultValueForParameter("LADDR");
                }

                string timeout = entry.GetValueProfibusTimeout();

                if (string.IsNullOrEmpty(timeout))
                {
                    // use default value
                    timeout = defaultValues.GetDefaultValueForParameter("TIMEOUT");
                }

                // The secondary key is printed as it is; the row writer later splits it by comma
                // into separate cells.
                string calingRuntimegroupBlockNetwork = entry.SecondaryKey;

                string[] rowFields = new string[]
                {instructionAndBlockName, dpDpId, laddr, timeout, calingRuntimegroupBlockNetwork};
                profibus.Add(CreatePrintElementWithObject(rowFields));
            }

            #endregion // Profibus
        }

        /// <summary>
        /// Performs the layout of the printing structure
        /// </summary>
        /// <param name="clientContentDocument">
        /// <see cref="IClientContentDocument"/> as the layout target
        /// </param>
        protected override void LayoutStructure(IClientContentDocument clientContentDocument)
        {
            // Without a target document nothing is written, not even the section header.
            if (clientContentDocument == null)
            {
                return;
            }

            #region CommunicationHeader

            // The section header is written first and unconditionally, so it appears even when no
            // communication exists.
            ClientContentItem headerCommunicationItem = BasicPrintContent.GetHeader1(GetKey("0"));
            clientContentDocument.AddClientContentItem(headerCommunicationItem);

            #endregion // CommunicationHeader

            #region Preparation

            // Get the node structure in advance
            bool existsProfibus = GetElementCount(GetNode("0")) > 2;
            // A count above 2 means a node holds at least one row besides its header key and
            // descriptions array. For example, a Profibus node with one dataset has three elements
            // and produces a table.
            bool existsEthernet = GetElementCount(GetNode("1")) > 2;
            bool existsThirdParty = GetElementCount(GetNode("2")) > 2;

            #endregion // Preparation   

            // When all three sections are empty, the else branch writes a single hint instead of
            // one fallback line per section.
            if (existsProfibus || existsEthernet || existsThirdParty)
            {
                #region Profibus

                if (existsProfibus)
                {
                    // Start table
                    XmlWriter profibusTableItem = clientContentDocument.CreateClientContentItem(GetContentItemId("TableProfibus")); // ID for this Item = TableProfibus 
                    // Passes the Profibus header key (node 0, element 0) to the table frame.
                    BasicPrintContent.WriteSingleFragmentTable(profibusTableItem, IntendedLayout.Table, GetKey("0 0"));

                    // Header rows
                    profibusTableItem.WriteStartElement("RootColumns"); // Tabellen-Kopf
                    {

                        // First sub level
                        BasicPrintContent.WriteColumnGroupDescription(profibusTableItem, "", false, false, true); // group with no header text; "" -> empty cell in root column
                        {
                            // "0 1 0" addresses item 0 of the Profibus descriptions array. Its
                            // comma-separated text supplies the two headers of this group, read as
                            // indices 0 and 1.
                            string[] headerStrings = SplitByComma(GetStringData("0 1 0"));
                            string w1 = headerStrings[0];
                            string w2 = headerStrings[1];
                            BasicPrintContent.WriteLeafColumnDescription(profibusTableItem, w1, "25");
                            BasicPrintContent.WriteLeafColumnDescription(profibusTableItem, w2, "25");
                        }
                        profibusTableItem.WriteEndElement(); // end of "grouping"

                        // Second sub level
                        BasicPrintContent.WriteColumnGroupDescription(profibusTableItem, "", false, false, false); // a second group so just the following 3 columns are grouped;
                        {
                                // Items 1 to 3 are used whole, one column each, at width 15.
                                BasicPrintContent.WriteLeafColumnDescription(profibusTableItem, GetStringData("0 1 1"), "15");
                                BasicPrintContent.WriteLeafColumnDescription(profibusTableItem, GetStringData("0 1 2"), "15");
                                BasicPrintContent.WriteLeafColumnDescription(profibusTableItem, GetStringData("0 1 3"), "15");
                        }
                        profibusTableItem.WriteEndElement(); // end of "grouping"

                        // Third sub level
                        BasicPrintContent.WriteColumnGroupDescription(profibusTableItem, "", false, false, true); // group with no header text; "" -> empty cell in root column
                        {
                            // Item 4, the calling runtime group, block and network description,
                            // yields three headers. With widths 25, 25, three times 15 and three
                            // times 30, the eight columns add up to 185.
                            string[] headerStrings = SplitByComma(GetStringData("0 1 4"));
                            string w1 = headerStrings[0];
                            string w2 = headerStrings[1];
                            string w3 = headerStrings[2];
                            BasicPrintContent.WriteLeafColumnDescription(profibusTableItem, w1,"30"); // the width must match the text and must not exceed the max width
                            BasicPrintContent.WriteLeafColumnDescription(profibusTableItem, w2, "30"); // the width must match the text and must not exceed the max width
                            BasicPrintContent.WriteLeafColumnDescription(profibusTableItem, w3, "30"); // the width must match the text and must not exceed the max width

                        }
                        profibusTableItem.WriteEndElement(); // end of "grouping"

                    }
                    // Closes RootColumns. Each row written next needs eight cells to fill these
                    // columns.
                    profibusTableItem.WriteEndElement(); // Tabellen-Kopf End


                    // Rows are written after the header and before the table element is closed, so
                    // they stay inside the same table item.
                    WriteProfibusLeafRowContent(GetNode("0"), profibusTableItem);

                    // End table
                    profibusTableItem.WriteEndElement();

                    // Add the filled item to the document
                    clientContentDocument.AddClientContentItem(profibusTableItem);
                }
                else
                {
                    // Reached only when some other section has rows. This Profibus fallback line
                    // is written for both CPU kinds, unlike the Ethernet and third-party ones.
                    XmlWriter profibusAlternativeTextItem = clientContentDocument.CreateClientContentItem(GetContentItemId("AlternativeTextProfibus"));
                    BasicPrintContent.WriteSimpleTextLine(profibusAlternativeTextItem, S.CpuCom_NoProfibusCommunication);
                    clientContentDocument.AddClientContentItem(profibusAlternativeTextItem);
                }

                #endregion // Profibus

                #region Ethernet

                if (existsEthernet)
                {
                    // Start table
                    XmlWriter ethernetTableItem = clientContentDocument.CreateClientContentItem(GetContentItemId("TableEthernet")); // ID for this Item = TableEthernet 
                    // Key "1 0" is the Ethernet node's header element.
                    BasicPrintContent.WriteSingleFragmentTable(ethernetTableItem, IntendedLayout.Table, GetKey("1 0"));

                    // Header rows
                    ethernetTableItem.WriteStartElement("RootColumns"); // Tabellen-Kopf
                    {
                        // First sub level
                        BasicPrintContent.WriteColumnGroupDescription(ethernetTableItem, "", false, false, true); // group with no header text; "" -> empty cell in root column
                        {
                            // Same column layout as Profibus: two headers from item 0, three
                            // single columns, then three headers from item 4.
                            string[] headerStrings = SplitByComma(GetStringData("1 1 0"));
                            string w1 = headerStrings[0];
                            string w2 = headerStrings[1]; 
                            BasicPrintContent.WriteLeafColumnDescription(ethernetTableItem, w1, "25");
                            BasicPrintContent.WriteLeafColumnDescription(ethernetTableItem, w2, "25");
                        }
                        ethernetTableItem.WriteEndElement(); // end of "grouping"

                        // Second sub level
                        BasicPrintContent.WriteColumnGroupDescription(ethernetTableItem, "");
                        {

                            BasicPrintContent.WriteLeafColumnDescription(ethernetTableItem, GetStringData("1 1 1"), "15");
                            BasicPrintContent.WriteLeafColumnDescription(ethernetTableItem, GetStringData("1 1 2"), "15");
                            BasicPrintContent.WriteLeafColumnDescription(ethernetTableItem, GetStringData("1 1 3"), "15");
                        }
                        ethernetTableItem.WriteEndElement(); // end of "grouping"

                        // Third sub level 
                        BasicPrintContent.WriteColumnGroupDescription(ethernetTableItem, "", false, false, true); // group with no header text; "" -> empty cell in root column
                        {
                            string[] headerStrings = SplitByComma(GetStringData("1 1 4"));
                            string w1 = headerStrings[0]; 
                            string w2 = headerStrings[1]; 
                            string w3 = headerStrings[2]; 

                            BasicPrintContent.WriteLeafColumnDescription(ethernetTableItem, w1, "30"); // the width must match the text and must not exceed the max width
                            BasicPrintContent.WriteLeafColumnDescription(ethernetTableItem, w2, "30"); // the width must match the text and must not exceed the max width
                            BasicPrintContent.WriteLeafColumnDescription(ethernetTableItem, w3, "30"); // the width must match the text and must not exceed the max width
                        }
                        ethernetTableItem.WriteEndElement(); // end of "grouping"
                    }
                    ethernetTableItem.WriteEndElement(); // Tabellen-Kopf

                    WriteEthernetLeafRowContent(GetNode("1"), ethernetTableItem);

                    // End table
                    ethernetTableItem.WriteEndElement();

                    // Add the filled item to the document
                    clientContentDocument.AddClientContentItem(ethernetTableItem);
                }
                else if (!IsPlusCpu)
                {
                    // Reached only when IsPlusCpu is false. For plus CPUs a missing Ethernet
                    // section is left out without a fallback line.
                    XmlWriter ethernetAlternativeTextItem = clientContentDocument.CreateClientContentItem(GetContentItemId("TextAlternativeEthernet"));
                    BasicPrintContent.WriteSimpleTextLine(ethernetAlternativeTextItem, S.CpuCom_NoEthernetCommunication);
                    clientContentDocument.AddClientContentItem(ethernetAlternativeTextItem);
                }

                #endregion // Ethernet

                #region ThirdParty

                if (existsThirdParty)
                {
                    // Start table
                    XmlWriter thirdPartyTableItem = clientContentDocument.CreateClientContentItem(GetContentItemId("TableThirdParty")); // ID for this Item = TableThirdParty 
                    // Key "2 0" is the third-party node's header element.
                    BasicPrintContent.WriteSingleFragmentTable(thirdPartyTableItem, IntendedLayout.Table, GetKey("2 0"));

                    // Header rows
                    thirdPartyTableItem.WriteStartElement("RootColumns"); // Tabellen-Kopf
                    {
                        // First sub level
                        BasicPrintContent.WriteColumnGroupDescription(thirdPartyTableItem, "", false, false, true); // group with no header text; "" -> empty cell in root column
                        {
                            // "2 1 0" is item 0 of the third-party descriptions, split into two
                            // headers like the other tables.
                            string[] headerStrings = SplitByComma(GetStringData("2 1 0"));
                            string w1 = headerStrings[0]; 
                            string w2 = headerStrings[1]; 
                            BasicPrintContent.WriteLeafColumnDescription(thirdPartyTableItem, w1, "25");
                            BasicPrintContent.WriteLeafColumnDescription(thirdPartyTableItem, w2, "25");
                        }
                        thirdPartyTableItem.WriteEndElement(); // end of "grouping"

                        // Second sub level
                        BasicPrintContent.WriteColumnGroupDescription(thirdPartyTableItem, "", false, false, false);
                        {
                            // The single parameterization column has width 45, the sum of the
                            // three 15-wide columns in the other tables, so each of the three
                            // tables' columns totals 185.
                            BasicPrintContent.WriteLeafColumnDescription(thirdPartyTableItem, GetStringData("2 1 1"), "45");
                        }
                        thirdPartyTableItem.WriteEndElement(); // end of "grouping"

                        // Third sub level 
                        BasicPrintContent.WriteColumnGroupDescription(thirdPartyTableItem, "", false, false, true); // group with no header text; "" -> empty cell in root column
                        {
                            // "2 1 2" is the last of the three third-party descriptions, split
                            // into three headers.
                            string[] headerStrings = SplitByComma(GetStringData("2 1 2"));
                            string w1 = headerStrings[0];
                            string w2 = headerStrings[1]; 
                            string w3 = headerStrings[2]; 
                            
                            BasicPrintContent.WriteLeafColumnDescription(thirdPartyTableItem, w1 ,"30"); // the width must match the text and must not exceed the max width
                            BasicPrintContent.WriteLeafColumnDescription(thirdPartyTableItem, w2, "30"); // the width must match the text and must not exceed the max width
                            BasicPrintContent.WriteLeafColumnDescription(thirdPartyTableItem, w3, "30"); // the width must match the text and must not exceed the max width
                        }
                        thirdPartyTableItem.WriteEndElement(); // end of "grouping"
                    }
                    thirdPartyTableItem.WriteEndElement(); // Tabellen-Kopf

                    // Each row gives two, one and three cells when its fields split that way,
                    // which matches the six header columns.
                    WriteThirdPartyLeafRowContent(GetNode("2"), thirdPartyTableItem);

                    // End table
                    thirdPartyTableItem.WriteEndElement();

                    // Add the filled item to the document
                    clientContentDocument.AddClientContentItem(thirdPartyTableItem);
                    // Returning here skips the third-party fallback below.
                    return;
                }

                // Plus CPUs get no third-party fallback line and fall through to the end of the
                // method.
                if (!IsPlusCpu)
                {
                    XmlWriter thirdPartylAlternativeTextItem = clientContentDocument.CreateClientContentItem(GetContentItemId("TextAlternativeThirdParty"));
                    BasicPrintContent.WriteSimpleTextLine(thirdPartylAlternativeTextItem, S.CpuCom_NoThirdPartyCommunication);
                    clientContentDocument.AddClientContentItem(thirdPartylAlternativeTextItem);
                    return;
                }

                #endregion // ThirdParty
            }
            else
            {
                // The hint text depends on IsPlusCpu through GetTextForCpuComNoDpCommunication.
                XmlWriter hintWritingContentItem = clientContentDocument.CreateClientContentItem(GetContentItemId("TextAlternativeCommunication"));
                BasicPrintContent.WriteSimpleTextLine(hintWritingContentItem, GetTextForCpuComNoDpCommunication());
                clientContentDocument.AddClientContentItem(hintWritingContentItem);
            }

               

        }

        /// <summary>
        /// Splits a header or row field on commas, drops empty pieces and trims the rest. For
        /// example, " a , b,,c " gives "a", "b", "c". Meanwhile "a, ,b" gives "a", "", "b", because
        /// the whitespace-only piece is not empty when the split checks it and only becomes empty
        /// after Trim.
        /// </summary>
        private string[] SplitByComma(string header)
        {
            // A null or empty text gives a single empty part, so it still fills one cell.
            if (string.IsNullOrEmpty(header))
            {
                return new string[] { string.Empty };
            }
            return header.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(t => t.Trim()).ToArray();
        }
        /// <summary>
        /// Get the hint text for a cpu without any communications
        /// </summary>
        private string GetTextForCpuComNoDpCommunication()
        {
            // Plus CPUs get the DP-specific hint; any CPU where IsPlusCpu is false gets the
            // classic one.
            if (IsPlusCpu)
            {
                return S.CpuCom_NoDPCommunication;
            }

            return S.CpuCom_ClassicNoCommunication;
        }

        /// <summary>
        /// Writes the profibus leaf row content
        /// </summary>
        /// <param name="printNode">
        /// <see cref="IPrintNode"/> as source for the profibus leaf cells
        /// </param>
        /// <param name="xmlWriter">
        /// <see cref="XmlWriter"/> to write the profibus leaf cells
        /// </param>
        private void WriteProfibusLeafRowContent(IPrintNode printNode, XmlWriter xmlWriter)
        {
            if (printNode == null)
            {
                return;
            }
            // Returns without writing a row when the node holds only its header and descriptions.
            if (GetElementCount(printNode) <= 2)
            {
                return;
            }
            // Starting at index 2 skips the header key and the descriptions array. Each later
            // element is cast to string[] and expected to hold at least five fields.
            for (int i = 2; i < printNode.List.Count; i++)
            {
                string[] rowData = (string[])printNode.List[i].Object;
                xmlWriter.WriteStartElement("LeafRow");

                for (int j = 0; j < 5; j++)
                {
                    // Each field is split by comma and each part becomes its own cell, so one
                    // field can fill several columns. A null or empty field still gives one empty
                    // cell.
                    foreach (string part in SplitByComma(rowData[j]))
                    {
                        BasicPrintContent.WriteTextCellSimpleTextLine(xmlWriter, part);
                    }
                }
                xmlWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes the ethernet leaf row content
        /// </summary>
        /// <param name="printNode">
        /// <see cref="IPrintNode"/> as source for the ethernet leaf cells
        /// </param>
        /// <param name="xmlWriter">
        /// <see cref="XmlWriter"/> to write the ethernet leaf cells
        /// </param>
        private void WriteEthernetLeafRowContent(IPrintNode printNode, XmlWriter xmlWriter)
        {
            if (printNode == null)
            {
                return;
            }
            if (GetElementCount(printNode) <= 2)
            {
                return;
            }

            // Same skip of the two leading elements as the Profibus writer; each row array is read
            // at indices 0 to 4.
            for (int i = 2; i < printNode.List.Count; i++)
            {
                string[] rowData = (string[])printNode.List[i].Object;
                xmlWriter.WriteStartElement("LeafRow");

                for (int j = 0; j < 5; j++)
                {
                    // Primary and secondary keys expand into several cells here, filling the
                    // two-header and three-header groups.
                    foreach (string part in SplitByComma(rowData[j]))
                    {
                        BasicPrintContent.WriteTextCellSimpleTextLine(xmlWriter, part);
                    }
                }
                xmlWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes the third party leaf row content
        /// </summary>
        /// <param name="printNode">
        /// <see cref="IPrintNode"/> as source for the third party leaf cells
        /// </param>
        /// <param name="xmlWriter">
        /// <see cref="XmlWriter"/> to write the third party leaf cells
        /// </param>
        private void WriteThirdPartyLeafRowContent(IPrintNode printNode, XmlWriter xmlWriter)
        {
            if (printNode == null)
            {
                return;
            }
            if (GetElementCount(printNode) <= 2)
            {
                return;
            }
            // Third-party rows have three fields, so only indices 0 to 2 are read.
            for (int i = 2; i < printNode.List.Count; i++)
            {
                string[] rowData = (string[])printNode.List[i].Object;
                xmlWriter.WriteStartElement("LeafRow");

                for (int j = 0; j < 3; j++)
                {
                    // With the first field split into two cells and the last into three, a row
                    // fills the six third-party columns.
                    foreach (string part in SplitByComma(rowData[j]))
                    {
                        BasicPrintContent.WriteTextCellSimpleTextLine(xmlWriter, part);
                    }
                }
                xmlWriter.WriteEndElement();
            }
        }




        #region PrinDataDependedOn Methods

        /// <summary>
        /// Returns "??" when the parameter, its name or the name's text is missing. The result also
        /// serves as the key for the default-value lookup in InitStructureForClassic.
        /// </summary>
        private string GetPrintParamName(IFailsafePrintDataParameter printDataParameter)
        {
            if (printDataParameter == null)
            {
                return "??";
            }

            if (printDataParameter.ParameterName == null)
            {
                return "??";
            }

            string printParamName = printDataParameter.ParameterName.ToString();

            if (string.IsNullOrEmpty(printParamName))
            {
                return "??";
            }

            return printParamName;
        }

        /// <summary>
        /// Falls back to the caller's default at each of the three missing-value checks. The
        /// default is returned as given, whatever GetDefaultValueForParameter produced for the
        /// name.
        /// </summary>
        private string GetPrintParamValue(IFailsafePrintDataParameter printDataParameter, string defaultValue)
        {
            if (printDataParameter == null)
            {
                return defaultValue;
            }

            if (printDataParameter.ParameterValue == null)
            {
                return defaultValue;
            }

            string printParamValue = printDataParameter.ParameterValue.ToString();

            if (string.IsNullOrEmpty(printParamValue))
            {
                return defaultValue;
            }

            return printParamValue;
        }

        private string GetInstruction(IFailsafePrintDataParameter printDataParameter)
        {
            if (printDataParameter == null)
            {
                return "??";
            }

            // CalleeInstruction is already a string, so it is used without ToString, unlike the
            // other getters.
            string instruction = printDataParameter.CalleeInstruction;

            if (string.IsNullOrEmpty(instruction))
            {
                return "??";
            }

            return instruction;
        }

        private string GetCalledBlockNameAndNumber(IFailsafePrintDataParameter printDataParameter)
        {
            if (printDataParameter == null)
            {
                return "??";
            }

            if (printDataParameter.CalledBlock == null)
            {
                return "??";
            }

            // The block text comes from GetExtendedBlockName; an empty result is treated like a
            // missing block and gives "??".
            string s = GetExtendedBlockName(printDataParameter.CalledBlock);

            if (string.IsNullOrEmpty(s))
            {
                return "??";
            }

            return s;
        }

        private string GetUsedInRuntimegroup(IFailsafePrintDataParameter printDataParameter)
        {
            if (printDataParameter == null)
            {
                return "??";
            }

            if (printDataParameter.UsedInRuntimegroup == null)
            {
                return "??";
            }

            // The runtime group is converted with ToString; an empty text gives "??" just like a
            // null group.
            string usedInRuntimegroup = printDataParameter.UsedInRuntimegroup.ToString();

            if (string.IsNullOrEmpty(usedInRuntimegroup))
            {
                return "??";
            }

            return usedInRuntimegroup;
        }

        private string GetUsedInBlock(IFailsafePrintDataParameter printDataParameter)
        {
            // The null-conditional check covers both a null parameter and a null UsedInBlock.
            if (printDataParameter?.UsedInBlock == null)
            {
                return "??";
            }

            // The block text goes through the same GetExtendedBlockName rendering as the called
            // block, so both appear in the same form in the keys.
            string s = GetExtendedBlockName(printDataParameter.UsedInBlock);

            if (!string.IsNullOrEmpty(s))
            {
                return s;
            }

            return "??";
        }

        private string GetUsedInNetwork(IFailsafePrintDataParameter printDataParameter)
        {
            if (printDataParameter == null)
            {
                return "??";
            }

            // Negative network numbers print as "??". Zero and positive ones print as their
            // decimal text; for example, 3 gives "3".
            if (printDataParameter.UsedInBlockNetwork < 0)
            {
                return "??";
            }

            string s = printDataParameter.UsedInBlockNetwork.ToString();

            if (!string.IsNullOrEmpty(s))
            {
                return s;
            }

            return "??";
        }

        private string GetTypeKey(IFailsafePrintDataParameter printDataParameter)
        {
            if (printDataParameter == null)
            {
                return "??";
            }

            // The type key is converted with ToString and handed to AddComData alongside the
            // primary and secondary keys.
            string typeKey = printDataParameter.TypeKey.ToString();

            if (!string.IsNullOrEmpty(typeKey))
            {
                return typeKey;
            }

            return "??";
        }


        #endregion // PrinDataDependedOn Methods

    }
}
