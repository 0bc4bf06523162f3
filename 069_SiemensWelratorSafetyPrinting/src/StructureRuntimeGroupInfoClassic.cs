/*
 * Builds a print tree describing each fail-safe runtime group of the controller, then lays it out
 * as key/value tables in a client content document. InitStructure fills RootNode with a header
 * element and, for each valid runtime group, one child node holding up to three sub-nodes: calling
 * block, main safety block with its instance DB, and group properties. LayoutStructure reads the
 * RootNode that InitStructure fills, so InitStructure has to run before it. LayoutStructure walks
 * the root's children by index and fetches nodes and keys through space-separated index strings,
 * writing one header plus up to three tables per group. GetTimeValue supplies the formatted
 * maximum cycle time from the group's control instance DB, falling back to "--".
 */
using Siemens.Automation.CommonServices.Printing.Content;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing;
using Siemens.Welrator.Lang.Toolbox.SPL;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Printing.Resources;
using System;
using System.Xml;

namespace Siemens.Welrator.Safety.Printing
{
    /// <summary>
    /// Overrides three hooks of StructureRuntimeGroupInfo; the tree helpers it calls
    /// (CreatePrintNode, GetNode, GetKey, WriteKeys, WriteValues) are not defined here and come
    /// from the base class chain.
    /// </summary>
    internal class StructureRuntimeGroupInfoClassic : StructureRuntimeGroupInfo
    {
        /// <summary>
        /// Exact member name looked up in the control instance DB by GetTimeValue; because the
        /// lookup goes through HasVariable, a different spelling yields "--" rather than an error.
        /// </summary>
        private const string MemberNameMaximumCycleTime = "MAX_CYC";

        /// <summary>
        /// Child order under each runtime-group node matters: CallerNode (when present),
        /// MainSafetyNode and RuntimegroupPropertiesNode are added in that sequence, and
        /// LayoutStructure reads sub-nodes through the index strings "n 0", "n 1" and "n 2".
        /// </summary>
        protected override void InitStructure()
        {
            // RootNode is reassigned on every call, so rebuilding discards any earlier tree.
            RootNode = CreatePrintNode("Root");

            RootNode.Add(CreatePrintElementWithKey(Master.RuntimegroupInfo_Header));

            // If the factory yields null or an invalid CPU, the loop is skipped and the tree holds
            // only the header element.
            IFCpu fCpu = FailsafeObjectFactory.Create<IFCpu>(ComponentProvider.ControllerTarget);
            
            if (fCpu != null && fCpu.IsValid)
            {
                foreach (IFRuntimegroup fRuntimegroup in fCpu.FailsafeProgram.Runtimegroups)
                {
                    // Null or invalid groups get no node at all, so they leave no gap in the
                    // per-group index that LayoutStructure uses.
                    if (fRuntimegroup == null || !fRuntimegroup.IsValid)
                    {
                        continue;
                    }
                    // One such node per valid group; its own element is the group token, followed
                    // by the sub-nodes built below.
                    IPrintNode callingNode = CreatePrintNode("Runtimegroup"); 
                    RootNode.AddPrintNode(callingNode);
                    IPrintElement printElement = CreatePrintElementWithKey(fRuntimegroup.RuntimegroupToken);
                    callingNode.Add(printElement);
                   

                    IOfflineBlockBase fMainCallingBlock;
                    IPrintNode fCallerNode;
                    // The caller node is created only when the group reports a safety main caller
                    // and that block is valid; otherwise no placeholder node is added, unlike the
                    // main safety values below.
                    if (fRuntimegroup.MainBlocks.HasSafetyMainCaller)
                    {
                        fMainCallingBlock = fRuntimegroup.MainBlocks.SafetyMainCaller;

                        if (fMainCallingBlock != null && fMainCallingBlock.IsValid)
                        {
                            fCallerNode = CreatePrintNode("CallerNode");
                            callingNode.AddPrintNode(fCallerNode);
                            fCallerNode.Add(CreatePrintElementWithKey(Master.RuntimegroupInfo_CallingBlock));
                            fCallerNode.Add(CreatePrintElementWithKeyValue(Master.RuntimegroupInfo_Name, GetExtendedBlockName(fMainCallingBlock)));
                        }
                    }

                    // Created for every group, even one without a main safety block.
                    IPrintNode fMainSafetyNode = CreatePrintNode("MainSafetyNode");
                    callingNode.AddPrintNode(fMainSafetyNode);

                    fMainSafetyNode.Add(CreatePrintElementWithKey(Master.RuntimegroupInfo_MainSafetyBlock));
                    // "--" stays when the block is missing or invalid, so this node always ends up
                    // with three elements: the heading key, the block name and the instance DB
                    // name.
                    string fMainSafetyNodeName = "--";
                    IOfflineBlockBase fMainSafetyBlock;
                    string fMainSafetyIDBName;
                    IOfflineBlockBase fMainSafetyIDB;
                    if (fRuntimegroup.MainBlocks.HasMainSafetyBlock)
                    {
                        fMainSafetyBlock = fRuntimegroup.MainBlocks.MainSafetyBlock;
                        if (fMainSafetyBlock != null && fMainSafetyBlock.IsValid)
                        {
                            fMainSafetyNodeName = GetExtendedBlockName(fMainSafetyBlock);
                        }
                    }
                    fMainSafetyNode.Add(CreatePrintElementWithKeyValue(Master.RuntimegroupInfo_Name, fMainSafetyNodeName));
                    // Same fallback for the instance DB: "--" is replaced only by the extended
                    // name of a valid block.
                    fMainSafetyIDBName = "--";
                    if (fRuntimegroup.MainBlocks.HasMainSafetyIDB)
                    {
                        fMainSafetyIDB = fRuntimegroup.MainBlocks.MainSafetyIDB;

                        if (fMainSafetyIDB != null && fMainSafetyIDB.IsValid)
                        {
                            fMainSafetyIDBName = GetExtendedBlockName(fMainSafetyIDB);
                        }
                    }
                    fMainSafetyNode.Add(CreatePrintElementWithKeyValue(Master.RuntimegroupInfo_MainSafetyIDB, fMainSafetyIDBName));

                    // Added last for every group; it holds the heading key, group name, maximum
                    // cycle time and, only when the encapsulated core object is present, the
                    // communication DB entry.
                    IPrintNode fRuntimegroupPropertiesNode = CreatePrintNode("RuntimegroupPropertiesNode");
                    callingNode.AddPrintNode(fRuntimegroupPropertiesNode);

                    fRuntimegroupPropertiesNode.Add(CreatePrintElementWithKey(Master.RuntimegroupInfo_Runtimegroup));
                    fRuntimegroupPropertiesNode.Add(CreatePrintElementWithKeyValue(Master.RuntimegroupInfo_Name, fRuntimegroup.Name));

                    // If the group has no control instance, or its instance DB lacks MAX_CYC, this
                    // element shows "--".
                    string fMaximumCycleTime = GetTimeValue(fRuntimegroup, MemberNameMaximumCycleTime);
                    fRuntimegroupPropertiesNode.Add(CreatePrintElementWithKeyValue(Master.RuntimegroupInfo_MaximumCycleTime, fMaximumCycleTime));

                    // Fetched for every group but only used inside the branch below.
                    IFailsafeData fFailsafeData = ComponentProvider.FailsafeData;

                    // Add informational column for failsafe communication data block of each runtimegroup but only if fob is available
                    if (fRuntimegroup.ExtractEncapsulatedCoreObject() != null)
                    {
                        // The flag turns true only when a communication object exists, reports a
                        // communication block and that block's FBlock is non-null; every other
                        // case prints "--".
                        bool fIsFCDataAvailable = false;
                        string fCommunicationDbName = null;

                        IFRuntimegroupCommunication comm = fFailsafeData.GetRuntimegroupCommunication(fRuntimegroup);

                        if (comm!=null && comm.HasCommunicationBlock)
                        {
                            var commBlock = comm.CommunicationBlock.FBlock;
                           
                            if (commBlock != null)
                            {
                                fCommunicationDbName = GetExtendedBlockName(commBlock);
                                fIsFCDataAvailable = true;
                            }
                        }
                        if (fIsFCDataAvailable)
                        {
                            fRuntimegroupPropertiesNode.Add(CreatePrintElementWithKeyValue(Master.RuntimegroupInfo_DbForRuntimegroupCommunication, fCommunicationDbName));
                        }
                        else
                        {
                            fRuntimegroupPropertiesNode.Add(CreatePrintElementWithKeyValue(Master.RuntimegroupInfo_DbForRuntimegroupCommunication, "--"));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Writes one first-level header, then for each child of RootNode a second-level header
        /// followed by tables for the sub-nodes at "n 0", "n 1" and "n 2", where n is the group
        /// index. Each table is an XmlWriter obtained from the document, filled, then handed back
        /// with AddClientContentItem.
        /// </summary>
        protected override void LayoutStructure(IClientContentDocument clientContentDocument)
        {
            // A null document produces no output and skips even the base layout.
            if (clientContentDocument == null)
            {
                return;
            }
            // Base layout runs first, ahead of every item added here.
            base.LayoutStructure(clientContentDocument);

            ClientContentItem headerItem = BasicPrintContent.GetHeader1(GetKey("0"));
            clientContentDocument.AddClientContentItem(headerItem);

            // InitStructure adds only runtime-group nodes as children of RootNode, so this is the
            // group count; with zero groups only the header is written.
            int callingNodeCount = GetNodeCount(RootNode);
            for (int callingNodeIndex = 0; callingNodeIndex < callingNodeCount; ++callingNodeIndex)
            {
                // Heading key for group n is "n 0"; for example the second group (index 1) uses "1
                // 0".
                ClientContentItem headerItem2 = BasicPrintContent.GetHeader2(GetKey(string.Format("{0} 0", callingNodeIndex)));
                clientContentDocument.AddClientContentItem(headerItem2);

                //CallingBlock Node
                XmlWriter fCallingWriter = clientContentDocument.CreateClientContentItem(GetContentItemId("CallingNode{0}", callingNodeIndex));
                // Key/value layout: the RootColumns part lists the node's keys as columns and the
                // LeafRow part lists its values, so both must come from the same node.
                BasicPrintContent.WriteSingleFragmentTable(fCallingWriter, IntendedLayout.KeyValue);
                fCallingWriter.WriteStartElement("RootColumns");
                BasicPrintContent.WriteColumnGroupDescription(fCallingWriter, GetKey(string.Format("{0} 0 0", callingNodeIndex)), true, true);
                IPrintNode fCallingNode = GetNode(string.Format("{0} 0", callingNodeIndex));
                WriteKeys(fCallingWriter, fCallingNode);
                // Each pair of WriteEndElement calls closes one element started in this method
                // plus one more not started here, so the counts must stay matched to what the
                // BasicPrintContent calls leave open.
                fCallingWriter.WriteEndElement();
                fCallingWriter.WriteEndElement();
                fCallingWriter.WriteStartElement("LeafRow");
                WriteValues(fCallingWriter, fCallingNode);
                fCallingWriter.WriteEndElement();
                fCallingWriter.WriteEndElement();// LeafRow

                clientContentDocument.AddClientContentItem(fCallingWriter);
                
                //MainSafety Node
                XmlWriter fMainSafetyNodeWriter = clientContentDocument.CreateClientContentItem(GetContentItemId("MainSafetyNode_{0}", callingNodeIndex));
                // Second table reads the node at "n 1" with column group key "n 1 0" and is
                // written unconditionally, without the null check the third table has.
                BasicPrintContent.WriteSingleFragmentTable(fMainSafetyNodeWriter, IntendedLayout.KeyValue);
                fMainSafetyNodeWriter.WriteStartElement("RootColumns");
                BasicPrintContent.WriteColumnGroupDescription(fMainSafetyNodeWriter, GetKey(string.Format("{0} 1 0", callingNodeIndex)), true, true);
                IPrintNode fMainSafetyNode = GetNode(string.Format("{0} 1", callingNodeIndex));
                WriteKeys(fMainSafetyNodeWriter, fMainSafetyNode);
                fMainSafetyNodeWriter.WriteEndElement();
                fMainSafetyNodeWriter.WriteEndElement();
                fMainSafetyNodeWriter.WriteStartElement("LeafRow");
                WriteValues(fMainSafetyNodeWriter, fMainSafetyNode);
                fMainSafetyNodeWriter.WriteEndElement();
                fMainSafetyNodeWriter.WriteEndElement();//LeafRow

                clientContentDocument.AddClientContentItem(fMainSafetyNodeWriter);

                //RuntimegroupProperties Node
                IPrintNode fRuntimegroupPropertiesNode = GetNode(string.Format("{0} 2", callingNodeIndex));
                // When GetNode finds nothing at "n 2", the else branch writes a fixed table whose
                // single value is the missing-FOB message instead of the group properties.
                if (fRuntimegroupPropertiesNode != null)
                {
                    XmlWriter fRuntimegroupPropertiesWriter = clientContentDocument.CreateClientContentItem(GetContentItemId("RuntimegroupPropertiesNode_{0}", callingNodeIndex));
                    BasicPrintContent.WriteSingleFragmentTable(fRuntimegroupPropertiesWriter, IntendedLayout.KeyValue);
                    fRuntimegroupPropertiesWriter.WriteStartElement("RootColumns");
                    BasicPrintContent.WriteColumnGroupDescription(fRuntimegroupPropertiesWriter, GetKey(string.Format("{0} 2 0", callingNodeIndex)), true, true);
                    WriteKeys(fRuntimegroupPropertiesWriter, fRuntimegroupPropertiesNode);
                    fRuntimegroupPropertiesWriter.WriteEndElement();
                    fRuntimegroupPropertiesWriter.WriteEndElement();
                    fRuntimegroupPropertiesWriter.WriteStartElement("LeafRow");
                    WriteValues(fRuntimegroupPropertiesWriter, fRuntimegroupPropertiesNode);
                    fRuntimegroupPropertiesWriter.WriteEndElement();
                    fRuntimegroupPropertiesWriter.WriteEndElement();//LeafRow

                    clientContentDocument.AddClientContentItem(fRuntimegroupPropertiesWriter);
                }
                else
                {
                    // Both the item id and the column group use the FailsafeOrganisationBlock
                    // resource key, so unlike the ids above this id does not contain the group
                    // index.
                    XmlWriter fRuntimegroupPropertiesWriter = clientContentDocument.CreateClientContentItem(Master.RuntimegroupInfo_FailsafeOrganisationBlock);
                    BasicPrintContent.WriteSingleFragmentTable(fRuntimegroupPropertiesWriter, IntendedLayout.KeyValue);
                    fRuntimegroupPropertiesWriter.WriteStartElement("RootColumns");
                    BasicPrintContent.WriteColumnGroupDescription(fRuntimegroupPropertiesWriter, Master.RuntimegroupInfo_FailsafeOrganisationBlock, true, true);

                    // The single leaf column with the Name key pairs with the single text cell
                    // written under LeafRow.
                    BasicPrintContent.WriteLeafColumnDescription(fRuntimegroupPropertiesWriter, Master.RuntimegroupInfo_Name, "300");
                    fRuntimegroupPropertiesWriter.WriteEndElement();
                    fRuntimegroupPropertiesWriter.WriteEndElement();
                    fRuntimegroupPropertiesWriter.WriteStartElement("LeafRow");
                    BasicPrintContent.WriteTextCellSimpleTextLine(fRuntimegroupPropertiesWriter, Master.RuntimegroupInfo_Fob_MissedMsg);
                    fRuntimegroupPropertiesWriter.WriteEndElement();
                    fRuntimegroupPropertiesWriter.WriteEndElement();

                    clientContentDocument.AddClientContentItem(fRuntimegroupPropertiesWriter);
                } 
            }
        }
        /// <summary>
	    /// Returns the formatted time value of a member in a runtimegroup's instance DB.
	    /// </summary>
	    /// <param name="fRuntimegroup">A fail-safe runtimegroup object.</param>
	    /// <param name="memberName">An exact name of a member to be found in the instance DB of the runtimegroups control block.</param>
	    /// <returns>Either the formatted time value string or "--" if the member named in <paramref name="memberName"/> was not found in the instance DB.</returns>
	    protected override string GetTimeValue(IFRuntimegroup fRuntimegroup, string memberName)
        {
            // A null group throws; only a missing control instance or member falls back to "--".
            if (fRuntimegroup == null)
                throw new ArgumentNullException("fRuntimegroup");

            if (fRuntimegroup.ControlBlocks.HasControl1Instance)
            {
                var fInstanceDB = fRuntimegroup.ControlBlocks.Control1Instance;
                // HasVariable guards GetVariableByName, so an absent member returns "--" instead
                // of failing.
                if (fInstanceDB.BlockInterface.HasVariable(memberName))
                {
                    // The member's value is read as an int and inserted as argument 0 into the
                    // Global_CycleTimeFormat resource string.
                    int fTimeValue = fInstanceDB.BlockInterface.GetVariableByName(memberName).GetValue<int>();
                    return string.Format(Master.Global_CycleTimeFormat, fTimeValue);
                }
            }
            return "--";
        }
    }
}
