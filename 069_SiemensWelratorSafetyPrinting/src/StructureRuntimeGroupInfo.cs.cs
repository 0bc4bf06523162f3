/*
 * Builds the printed runtime-group report for a fail-safe CPU in two passes. InitStructure fills a
 * tree of print nodes: a root with a header element and, for each valid runtime group, a node
 * holding the group token plus child nodes for the fail-safe OB (only when one exists), main
 * safety block, group properties and pre/post-processing blocks. LayoutStructure then walks that
 * tree by numeric key paths and turns each child node into a key/value XML table in the client
 * document. Because the FOB node is optional, the layout methods shift their child indices by one
 * according to HasFobNode. The child order in AddRuntimeGroupToPrintingStructure and the indices
 * used in layout must therefore change together.
 */
using System.Xml;
using Siemens.Automation.CommonServices.Printing.Content;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing;
using Siemens.Welrator.Hwcn.IntItf.Safety;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Compiler;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Printing.Common;
using Siemens.Welrator.Safety.Printing.Resources;
using IFProgramCycleOrganisationBlock = global::Siemens.Welrator.Safety.Tia.Common.Euro4Diac.IFProgramCycleOrganisationBlock;
using IFSynchronousInterruptOrganisationBlock = global::Siemens.Welrator.Safety.Tia.FOM.Export.IFSynchronousInterruptOrganisationBlock;

namespace Siemens.Welrator.Safety.Printing
{
    /// <summary>
    /// Extends StructureRuntimeGroupInfo by overriding InitStructure, LayoutStructure and
    /// GetTimeValue; everything else here is a private helper or constant serving those three.
    /// </summary>
    internal class StructureRuntimeGroupInfoPlus : StructureRuntimeGroupInfo
    {
        /// <summary>
        /// Variable names looked up in the Control1 instance DB interface by GetTimeValue; a name
        /// missing from that interface prints "--" instead of a time.
        /// </summary>
        private const string MemberNameMaximumCycleTime   = "nMAX_CYC";
        private const string MemberNameWarnCycleTime      = "nWARN_CYC";
        /// <summary>
        /// Used both as the print node name of the pre/post-processing node and as the prefix of
        /// its content item id.
        /// </summary>
        internal const  string ProcessingNode              = "ProcessingNode";

        protected override void InitStructure()
        {
            // RootNode is reassigned here, so each call starts a fresh tree; the header element is
            // added before any runtime group node and so comes first in the root.
            RootNode = CreatePrintNode("Root");
            RootNode.Add(CreatePrintElementWithKey(Resources.Master.RuntimegroupInfo_Header));

            IFCpu fCpu = FailsafeObjectFactory.Create<IFCpu>(ComponentProvider.ControllerTarget);
            // With no valid F-CPU the tree holds only the header, and LayoutStructure then has no
            // runtime group nodes to lay out.
            if (fCpu == null || !fCpu.IsValid)
            {
                return;
            }

            foreach (IFRuntimegroup fRuntimegroup in fCpu.FailsafeProgram.Runtimegroups)
            {
                AddRuntimeGroupToPrintingStructure(fRuntimegroup, fCpu);
            }
        }

        private void AddRuntimeGroupToPrintingStructure(IFRuntimegroup fRuntimegroup, IFCpu fCpu)
        {
            // Invalid groups get no node at all, so the layout numbering counts only the groups
            // that were added and stays contiguous from 0.
            if (fRuntimegroup == null || !fRuntimegroup.IsValid)
            {
                return;
            }

            IPrintNode printNodeRuntimegroup = CreatePrintNode("Runtimegroup");
            RootNode.AddPrintNode(printNodeRuntimegroup);

            // Element 0 of the group node is the token; LayoutStructure reads it with key "{n} 0"
            // as the group's second-level heading.
            IPrintElement printElementInteger = CreatePrintElementWithKey(fRuntimegroup.RuntimegroupToken);
            printNodeRuntimegroup.Add(printElementInteger);
            // The call order fixes the child indices: with an FOB node they are FOB 0, main safety
            // 1, properties 2, processing 3; without it, main safety 0, properties 1, processing
            // 2. HasFobNode and every layout method depend on this order.
            AddFobStructureNode(fRuntimegroup, printNodeRuntimegroup, fCpu);
            AddMainSafetyStructureNode(printNodeRuntimegroup, fRuntimegroup);
            AddRuntimeGroupPropertiesStructureNode(printNodeRuntimegroup, fRuntimegroup);
            AddPrePostProcessorBlocks(fRuntimegroup, printNodeRuntimegroup);
        }

        private void AddFobStructureNode(IFRuntimegroup fRuntimegroup, IPrintNode printNodeRuntimegroup, IFCpu fCpu)
        {
            // No FOB node is created when the group has no safety main caller, or when that caller
            // is not a valid IFOrganisationBlock; the layout then prints the missing-FOB table
            // instead.
            if (!fRuntimegroup.MainBlocks.HasSafetyMainCaller)
            {
                return;
            }

            // Fob
            IOfflineBlockBase safetyMainCaller = fRuntimegroup.MainBlocks.SafetyMainCaller;
            IFOrganisationBlock fOb = safetyMainCaller as IFOrganisationBlock;
            if (fOb == null || !fOb.IsValid)
            {
                return;
            }

            IPrintNode fobParameterList = CreatePrintNode("FobNode");
            printNodeRuntimegroup.AddPrintNode(fobParameterList);

            fobParameterList.Add(CreatePrintElementWithKey(Resources.Master.RuntimegroupInfo_FailsafeOrganisationBlock));

            AppendLineToList(fobParameterList, Resources.Master.RuntimegroupInfo_Name, GetExtendedBlockName(safetyMainCaller));

            // Cyclic interrupt is tested first; an OB matching none of the three interfaces keeps
            // only the title and name lines. The two aliases at the top of the file decide which
            // program-cycle and synchronous-interrupt interface types are matched here.
            if (fOb is IFCyclicInterruptOrganisationBlock)
            {
                AppendFobAsCyclicInterruptOrganizationBlock(fCpu, fOb, fobParameterList);
            }
            else if (fOb is IFProgramCycleOrganisationBlock)
            {
                AppendFobAsCycleOrganizationBlock(fobParameterList, fOb);
            }
            else if (fOb is IFSynchronousInterruptOrganisationBlock)
            {
                AppendFobAsSynchronousCycleInterruptOrganizaitonBlock(fobParameterList, fOb);
            }
        }

        private void AppendFobAsSynchronousCycleInterruptOrganizaitonBlock(IPrintNode fobParameterList, IFOrganisationBlock fOb)
        {
            // A synchronous-cycle OB prints a hint text on the cycle time line and "--" for phase
            // shift; only the priority comes from the block itself.
            AppendLineToList(fobParameterList, Resources.Master.RuntimegroupInfo_FobEventclass, Resources.Master.RuntimegroupInfo_FobEventclassSynchronousCycle);
            AppendLineToList(fobParameterList, Resources.Master.RuntimegroupInfo_FobCycletime, Resources.Master.RuntimegroupInfo_FobSynchronousCycle_Hint);
            AppendLineToList(fobParameterList, Resources.Master.RuntimegroupInfo_FobPhaseshift, "--");
            AppendLineToList(fobParameterList, Resources.Master.RuntimegroupInfo_FobPriority, fOb.Priority.ToString());
        }

        private void AppendFobAsCycleOrganizationBlock(IPrintNode fobParameterList, IFOrganisationBlock fOb)
        {
            // Same four lines as the synchronous case, with the program-cycle event class and
            // hint; phase shift is always "--".
            AppendLineToList(fobParameterList, Resources.Master.RuntimegroupInfo_FobEventclass, Resources.Master.RuntimegroupInfo_FobEventclassProgramCycle);
            AppendLineToList(fobParameterList, Resources.Master.RuntimegroupInfo_FobCycletime, Resources.Master.RuntimegroupInfo_FobProgramCycle_Hint);
            AppendLineToList(fobParameterList, Resources.Master.RuntimegroupInfo_FobPhaseshift, "--");
            AppendLineToList(fobParameterList, Resources.Master.RuntimegroupInfo_FobPriority, fOb.Priority.ToString());
        }

        private void AppendFobAsCyclicInterruptOrganizationBlock(IFCpu fCpu, IFOrganisationBlock fOb, IPrintNode fobParameterList)
        {
            IFCyclicInterruptOrganisationBlock fCyclicInterruptOrganisationBlock = fOb as IFCyclicInterruptOrganisationBlock;
            AppendLineToList(fobParameterList, Resources.Master.RuntimegroupInfo_FobEventclass, Resources.Master.RuntimegroupInfo_FobEventclassCyclicInterrupt);
            // The switch matches exact PlcType values: S7_1500 divides the stored cycle time and
            // phase shift by 1000 before formatting, H and T print them unchanged in the
            // microseconds format, and any other type prints "--" for both. Priority is appended
            // after the switch in every case.
            switch (fCpu.TypeInformation.PlcType)
            {
                case PlcScope.S7_1500:
                    AppendRuntimeGroupInformationWithConversion(fobParameterList, fCyclicInterruptOrganisationBlock);
                    break;
                case PlcScope.S7_1500_H:
                case PlcScope.S7_1500_T:
                    AppendRuntimeGroupInformationWithoutConversion(fobParameterList, fCyclicInterruptOrganisationBlock);
                    break;
                default:
                    AppendDefaultRuntimeGroupInformation(fobParameterList);
                    break;
            }

            AppendLineToList(fobParameterList, Resources.Master.RuntimegroupInfo_FobPriority, fOb.Priority.ToString());
        }

        private void AppendDefaultRuntimeGroupInformation(IPrintNode fobParameterList)
        {
            AppendLineToList(fobParameterList, Resources.Master.RuntimegroupInfo_FobCycletime, "--");
            AppendLineToList(fobParameterList, Resources.Master.RuntimegroupInfo_FobPhaseshift, "--");
        }

        private void AppendRuntimeGroupInformationWithConversion(IPrintNode fobParameterList, IFCyclicInterruptOrganisationBlock fCyclicInterruptOrganisationBlock)
        {
            // Example: a CycleTime of 100000 is passed as 100 to the cycle time format; Phaseshift
            // is divided the same way.
            AppendLineToList(fobParameterList, Resources.Master.RuntimegroupInfo_FobCycletime, string.Format(Resources.Master.Global_CycleTimeFormat, fCyclicInterruptOrganisationBlock.CycleTime / 1000));
            AppendLineToList(fobParameterList, Resources.Master.RuntimegroupInfo_FobPhaseshift, string.Format(Resources.Master.Global_CycleTimeFormat, fCyclicInterruptOrganisationBlock.Phaseshift / 1000));
        }

        private void AppendRuntimeGroupInformationWithoutConversion(IPrintNode fobParameterList, IFCyclicInterruptOrganisationBlock fCyclicInterruptOrganisationBlock)
        {
            // Values are passed as stored, e.g. a CycleTime of 100000 goes unchanged into the
            // microseconds format.
            AppendLineToList(fobParameterList, Resources.Master.RuntimegroupInfo_FobCycletime, string.Format(Resources.Master.Global_MicrosecondsTimeFormat, fCyclicInterruptOrganisationBlock.CycleTime));
            AppendLineToList(fobParameterList, Resources.Master.RuntimegroupInfo_FobPhaseshift, string.Format(Resources.Master.Global_MicrosecondsTimeFormat, fCyclicInterruptOrganisationBlock.Phaseshift));
        }

        private void AddRuntimeGroupPropertiesStructureNode(IPrintNode printNodeRuntimegroup, IFRuntimegroup fRuntimegroup)
        {
            IPrintNode printNodeRuntimegroupProperties = CreatePrintNode("RuntimegroupPropertiesNode");
            printNodeRuntimegroup.AddPrintNode(printNodeRuntimegroupProperties);

            printNodeRuntimegroupProperties.Add(CreatePrintElementWithKey(Resources.Master.RuntimegroupInfo_Runtimegroup));
            // After its title, the properties node holds name, warn cycle time, maximum cycle
            // time, communication DB and sysinfo DB lines in that order.
            printNodeRuntimegroupProperties.Add(CreatePrintElementWithKeyValue(Resources.Master.RuntimegroupInfo_Name, fRuntimegroup.Name));

            printNodeRuntimegroupProperties.Add(CreatePrintElementWithKeyValue(Resources.Master.RuntimegroupInfo_WarnCycleTime, GetTimeValue(fRuntimegroup, MemberNameWarnCycleTime)));
            printNodeRuntimegroupProperties.Add(CreatePrintElementWithKeyValue(Resources.Master.RuntimegroupInfo_MaximumCycleTime, GetTimeValue(fRuntimegroup, MemberNameMaximumCycleTime)));

            string comDbName = GetComDbName(fRuntimegroup);
            printNodeRuntimegroupProperties.Add(CreatePrintElementWithKeyValue(Resources.Master.RuntimegroupInfo_DbForRuntimegroupCommunication, comDbName));
            printNodeRuntimegroupProperties.Add(CreatePrintElementWithKeyValue(Resources.Master.RuntimegroupInfo_RuntimegroupSysinfoDBName, fRuntimegroup.ControlBlocks.Control1IDBSymbol));
        }

        private string GetComDbName(IFRuntimegroup fRuntimegroup)
        {
            // A missing or invalid communication yields "--"; a communication block that is not an
            // IOfflineBlockBase becomes null in the cast below, and GetBlockName also returns "--"
            // for it.
            if (!fRuntimegroup.HasCommunication)
            {
                return "--";
            }

            IFRuntimegroupCommunication fRuntimegroupCommunication = fRuntimegroup.Communication;
            if (fRuntimegroupCommunication == null || !fRuntimegroupCommunication.IsValid)
            {
                return "--";
            }

            IOfflineBlockBase block = fRuntimegroupCommunication.CommunicationBlock as IOfflineBlockBase;
            string comDbName = GetBlockName(block);
            return comDbName;
        }

        private void AddMainSafetyStructureNode(IPrintNode printNodeRuntimegroup, IFRuntimegroup fRuntimegroup)
        {
            IPrintNode printNodeMainSafety = CreatePrintNode("MainSafetyNode");
            printNodeRuntimegroup.AddPrintNode(printNodeMainSafety);

            printNodeMainSafety.Add(CreatePrintElementWithKey(Resources.Master.RuntimegroupInfo_MainSafetyBlock));

            // The main safety block and its instance DB each print "--" when the group reports
            // none or when the block is null or invalid.
            string mainSafetyName = GetMainSafetyName(fRuntimegroup);
            printNodeMainSafety.Add(CreatePrintElementWithKeyValue(Resources.Master.RuntimegroupInfo_Name, mainSafetyName));

            string mainSafetyIDBName = GetIdbName(fRuntimegroup);
            printNodeMainSafety.Add(CreatePrintElementWithKeyValue(Resources.Master.RuntimegroupInfo_MainSafetyIDB, mainSafetyIDBName));
        }

        private string GetIdbName(IFRuntimegroup fRuntimegroup)
        {
            if (!fRuntimegroup.MainBlocks.HasMainSafetyIDB)
            {
                return "--";
            }

            IOfflineBlockBase block = fRuntimegroup.MainBlocks.MainSafetyIDB;
            return GetBlockName(block);
        }

        private string GetMainSafetyName(IFRuntimegroup fRuntimegroup)
        {
            if (!fRuntimegroup.MainBlocks.HasMainSafetyBlock)
            {
                return "--";
            }

            IOfflineBlockBase block = fRuntimegroup.MainBlocks.MainSafetyBlock;
            return GetBlockName(block);
        }

        /// <summary>
        /// Shared by the main safety, IDB and communication lookups, giving null and invalid blocks
        /// the same "--" as absent ones.
        /// </summary>
        private string GetBlockName(IOfflineBlockBase block)
        {
            if (block == null || !block.IsValid)
            {
                return "--";
            }

            return GetExtendedBlockName(block);
        }

        protected override void LayoutStructure(IClientContentDocument clientContentDocument)
        {
            // A null document is ignored before the base layout runs.
            if (clientContentDocument == null)
            {
                return;
            }

            base.LayoutStructure(clientContentDocument);

            // Key "0" addresses the root's first element, the report header added in
            // InitStructure.
            ClientContentItem clientContentItem = BasicPrintContent.GetHeader1(GetKey(@"0"));
            clientContentDocument.AddClientContentItem(clientContentItem);

            // Runtimegroup 1, ..., n
            int nodeCount = GetNodeCount(RootNode);
            // i is the zero-based position of each group node under the root and forms the first
            // part of every key path for that group.
            for (int i = 0; i < nodeCount; ++i)
            {
                AddRuntimegroupNumbersToPrintStructure(clientContentDocument, i);
            }
        }

        private void AddRuntimegroupNumbersToPrintStructure(IClientContentDocument clientContentDocument, int runtimeGroupNumber)
        {
            // Runtimegroup 0, ..., n
            var clientContentItemRuntimegroup = BasicPrintContent.GetHeader2(GetKey(string.Format(@"{0} 0", runtimeGroupNumber)));
            // Per group the tables are added in this order: FOB (if present), main safety,
            // properties, the missing-FOB message (if no FOB), then pre/post-processing.
            clientContentDocument.AddClientContentItem(clientContentItemRuntimegroup);

            AddParametersForFobNode(clientContentDocument, runtimeGroupNumber);
            AddParametersForMainSafetyNode(clientContentDocument, runtimeGroupNumber);
            AddRuntimegroupPropertiesNode(clientContentDocument, runtimeGroupNumber);
            LayoutStructureForPrePostProcessing(clientContentDocument, runtimeGroupNumber);
        }

        private void AddRuntimegroupPropertiesNode(IClientContentDocument clientContentDocument, int runtimeGroupNumber)
        {
            // Index 2 is the properties node only when the FOB node was created, else index 1.
            // Without the FOB node, a table with the missing-FOB message follows the properties.
            IPrintNode runtimegroupPropertiesNode = GetNode($@"{runtimeGroupNumber} {(HasFobNode(runtimeGroupNumber) ? 2 : 1)}");
            // When GetNode returns null the properties table is skipped, but the missing-FOB table
            // below is still added if the group has no FOB.
            if (runtimegroupPropertiesNode != null)
            {
                AddParametersForRuntimegroupPropertiesNode(clientContentDocument, runtimeGroupNumber, runtimegroupPropertiesNode);
            }
            if (!HasFobNode(runtimeGroupNumber))
            {
                AddParametersForFobNodeIsMissing(clientContentDocument);
            }
        }

        private void AddParametersForFobNodeIsMissing(IClientContentDocument clientContentDocument)
        {
            XmlWriter clientContentItemXml =
                clientContentDocument.CreateClientContentItem(Resources.Master.RuntimegroupInfo_FailsafeOrganisationBlock);
            WriteToXmlNodeWhenFobNodeIsMissing(clientContentItemXml);
            clientContentDocument.AddClientContentItem(clientContentItemXml);
        }

        private void AddParametersForRuntimegroupPropertiesNode(IClientContentDocument clientContentDocument, int i, IPrintNode runtimegroupPropertiesNode)
        {
            XmlWriter clientContentItemXml =
                clientContentDocument.CreateClientContentItem(GetContentItemId(@"RuntimegroupPropertiesNode_{0}", i));

            // "{i} {n} 0" is the title element of the properties node and becomes the column group
            // heading.
            string key = string.Format(@"{0} {1} 0", i, HasFobNode(i) ? 2 : 1);
            // Example: group 1 with an FOB gives key "1 2 0"; without an FOB, "1 1 0".
            WriteToXmlNode(clientContentItemXml, key, runtimegroupPropertiesNode);
            clientContentDocument.AddClientContentItem(clientContentItemXml);
        }

        private void AddParametersForMainSafetyNode(IClientContentDocument clientContentDocument, int runtimeGroupNumber)
        {
            XmlWriter clientContentItemXmlMainSafety = clientContentDocument.CreateClientContentItem(GetContentItemId(@"MainSafetyNode_{0}", runtimeGroupNumber));
            // Main safety is child 0 without an FOB and child 1 with one, e.g. group 2 with an FOB
            // reads node "2 1" and heading key "2 1 0".
            int nodeIndex = HasFobNode(runtimeGroupNumber) ? 1 : 0;
            IPrintNode printNodeMainSafety = GetNode(string.Format(@"{0} {1}", runtimeGroupNumber, nodeIndex));
            // The trailing "0" is the title element of the main safety node.
            string addKey = string.Format(@"{0} {1} 0", runtimeGroupNumber, nodeIndex);
            WriteToXmlNode(clientContentItemXmlMainSafety, addKey, printNodeMainSafety);
            clientContentDocument.AddClientContentItem(clientContentItemXmlMainSafety);
        }

        private bool HasFobNode(int runtimeGroupNumber)
        {
            // Child index 3 exists only when all four child nodes were added, which happens only
            // when AddFobStructureNode created the FOB node; without it the group has children 0
            // to 2.
            return GetNode(string.Format(@"{0} 3", runtimeGroupNumber)) != null;
        }

        private void AddParametersForFobNode(IClientContentDocument clientContentDocument, int runtimeGroupNumber)
        {
            if (!HasFobNode(runtimeGroupNumber))
            {
                return;
            }

            XmlWriter clientContentItemXmlFobNode = clientContentDocument.CreateClientContentItem(GetContentItemId(@"FobNode{0}", runtimeGroupNumber));
            // When present, the FOB node is always child 0, so node "{n} 0" and heading key "{n} 0
            // 0" need no index shift.
            IPrintNode printNodeFobNode = GetNode(string.Format(@"{0} 0", runtimeGroupNumber));
            string addKey = string.Format(@"{0} 0 0", runtimeGroupNumber);
            WriteToXmlNode(clientContentItemXmlFobNode, addKey, printNodeFobNode);
            clientContentDocument.AddClientContentItem(clientContentItemXmlFobNode);
        }

        private void WriteToXmlNode(XmlWriter xmlWriter, string key, IPrintNode runtimegroupPropertiesNode)
        {
            // The start and end calls here are not paired one to one: some WriteEndElement calls
            // close elements opened inside the BasicPrintContent helpers. Their number and order
            // must stay as they are, so that the column header is closed before LeafRow starts and
            // the table is closed after it.
            BasicPrintContent.WriteSingleFragmentTable(xmlWriter, IntendedLayout.KeyValue);

            xmlWriter.WriteStartElement("RootColumns");
            // The column group heading is the text of the element at key, which is the title
            // element of the node.
            BasicPrintContent.WriteColumnGroupDescription(xmlWriter, GetKey(key), true, true);
            WriteKeys(xmlWriter, runtimegroupPropertiesNode);
            xmlWriter.WriteEndElement();

            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("LeafRow");
            WriteValues(xmlWriter, runtimegroupPropertiesNode);
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }

        private void WriteToXmlNodeWhenFobNodeIsMissing(XmlWriter xmlWriter)
        {
            BasicPrintContent.WriteSingleFragmentTable(xmlWriter, IntendedLayout.KeyValue);

            xmlWriter.WriteStartElement("RootColumns");
            BasicPrintContent.WriteColumnGroupDescription(xmlWriter, Resources.Master.RuntimegroupInfo_FailsafeOrganisationBlock, true, true);

            // A single Name column of width 300 holds the missing-FOB message, which is the
            // table's only row.
            BasicPrintContent.WriteLeafColumnDescription(xmlWriter, Resources.Master.RuntimegroupInfo_Name, "300");
            xmlWriter.WriteEndElement();

            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("LeafRow");
            BasicPrintContent.WriteTextCellSimpleTextLine(xmlWriter, Resources.Master.RuntimegroupInfo_Fob_MissedMsg);
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }

        protected override string GetTimeValue(IFRuntimegroup fRuntimegroup, string memberName)
        {
            // A null group throws, but a missing Control1 instance or a variable absent from its
            // interface both yield "--".
            if (fRuntimegroup == null)
            {
                throw new System.ArgumentNullException(nameof(fRuntimegroup));
            }

            if (!fRuntimegroup.ControlBlocks.HasControl1Instance)
            {
                return "--";
            }

            IFInstanceDataBlock fInstanceDataBlockInformation = fRuntimegroup.ControlBlocks.Control1Instance;
            if (!fInstanceDataBlockInformation.BlockInterface.HasVariable(memberName))
            {
                return "--";
            }

            // The value is read as int. HasFlag matches any PlcType whose bits include those of
            // S7_1500, a broader test than the exact cases of the FOB switch. Example: a stored
            // 200 goes as 200 into the cycle time format when the flag is set, and otherwise as
            // 200000 into the microseconds format.
            int timeStamp = fInstanceDataBlockInformation.BlockInterface.GetVariableByName(memberName).GetValue<int>() ;
            if (fRuntimegroup.FCpu.TypeInformation.PlcType.HasFlag(PlcScope.S7_1500))
            {
                return string.Format(Resources.Master.Global_CycleTimeFormat, timeStamp);
            }
            else
            {
                return string.Format(Resources.Master.Global_MicrosecondsTimeFormat, timeStamp * 1000);
            }
        }

        private void AddPrePostProcessorBlocks(IFRuntimegroup fRuntimegroup, IPrintNode printNodeRuntimegroup)
        {
            IPrintNode printNodeProcessing = CreatePrintNode(ProcessingNode);

            // Both names are resolved before the node is attached; an absent pre- or
            // post-processor prints "--".
            string preProcessorName = !fRuntimegroup.MainBlocks.HasPreProcessor ? "--" : GetExtendedBlockName(fRuntimegroup.MainBlocks.PreProcessor);
            string postProcessorName = !fRuntimegroup.MainBlocks.HasPostProcessor ? "--" : GetExtendedBlockName(fRuntimegroup.MainBlocks.PostProcessor);

            // Attached last, so this node is child 3 with an FOB and child 2 without, as
            // LayoutStructureForPrePostProcessing expects.
            printNodeRuntimegroup.AddPrintNode(printNodeProcessing);
            printNodeProcessing.Add(CreatePrintElementWithKey(Resources.Master.PrePostProcessing_Title));
            AppendLineToList(printNodeProcessing, Resources.Master.PreProcessing, preProcessorName);
            AppendLineToList(printNodeProcessing, Resources.Master.PostProcessing, postProcessorName);
        }

        private void LayoutStructureForPrePostProcessing(IClientContentDocument clientContentDocument, int runtimeGroupNumber)
        {
            // The id text joins ProcessingNode and the group number, e.g. "ProcessingNode1" for
            // group 1, before GetContentItemId is applied.
            XmlWriter clientContentItemXmlPrePostProcessor = clientContentDocument.CreateClientContentItem(GetContentItemId(string.Format(@"{0}{1}", ProcessingNode, runtimeGroupNumber)));
            // Example: group 0 without an FOB reads node "0 2" and heading key "0 2 0".
            int nodeIndex = HasFobNode(runtimeGroupNumber) ? 3 : 2;
            IPrintNode printNodePrePostProcessor = GetNode(string.Format(@"{0} {1}", runtimeGroupNumber, nodeIndex));
            string addKey = string.Format(@"{0} {1} 0", runtimeGroupNumber, nodeIndex);
            WriteToXmlNode(clientContentItemXmlPrePostProcessor, addKey, printNodePrePostProcessor);
            clientContentDocument.AddClientContentItem(clientContentItemXmlPrePostProcessor);
        }

        private void AppendLineToList(IPrintNode fobNode, string key, string value)
        {
            // A null node, key or value throws ArgumentNullException. A null block name or
            // resource string passed in by the methods above therefore propagates out of them,
            // since none of them catches it.
            if (fobNode == null)
            {
                throw new System.ArgumentNullException(nameof(fobNode));
            }

            if (key == null)
            {
                throw new System.ArgumentNullException(nameof(key));
            }

            if (value == null)
            {
                throw new System.ArgumentNullException(nameof(value));
            }

            fobNode.Add(CreatePrintElementWithKeyValue(key, value));
        }
    }
}
