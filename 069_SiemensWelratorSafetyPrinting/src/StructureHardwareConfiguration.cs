/*
 * Prepares a tree of print nodes that describes failsafe hardware for a printed report, then
 * writes it as XML table columns and matching row cells. The abstract base has tree walks that
 * pick out module, signal-board, slave and error nodes. It matches module nodes to failsafe module
 * objects by input start byte address, and it has paired writers that emit column descriptions and
 * row cells through BasicPrintContent. The sealed classic subclass takes its root node from the
 * component provider and gathers module nodes with the list-based deep walk. For each module it
 * adds a slot and software driver info, sorts elements by rank, blanks values that fail safety
 * checks and rewrites passivation and CRC values as text. Each column writer has a row writer that
 * must emit the same number of cells in the same order, or the printed table goes out of line.
 */
namespace Siemens.Welrator.Safety.Printing
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;

    using Siemens.Automation.CommonServices.Printing.Content;
    using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
    using Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing;
    using Siemens.Welrator.Safety.Compiler.Classic.Interfaces;
    using Siemens.Welrator.Safety.Compiler.PrintData;
    using Siemens.Welrator.Safety.Interface.Compiler.Classic;
    using Siemens.Welrator.Safety.Interface.FOM;

    /// <summary>
    /// Shared helpers for hardware-configuration print structures; derived classes set up the tree,
    /// while these methods walk it, enrich module nodes and write them as table parts.
    /// </summary>
    internal abstract class StructureHardwareConfiguration : Structure
    {
        /// <summary>
        /// Widths are kept as strings because they go straight into the XML writer calls; this
        /// narrow width is used for CPU-info and channel columns, while the description width below
        /// is used for hardware and software leaf columns.
        /// </summary>
        private const string MinimumColumnWidth = "50";
        private const string MinimumDescriptionColumnWidth = "200";
        private const string Alignment = "left";
        private const string Unit = "mm";

        /// <summary>
        /// The override sits on the abstract base, so every derived hardware-configuration
        /// structure shares this content prefix unless it overrides it again.
        /// </summary>
        protected override string GetContentPrefix()
        {
            return "_9_FHwcn";
        }

        /// <summary>
        /// Only direct children whose Type is exactly "Module" are yielded, and grandchildren are
        /// never visited; as an iterator, the null check runs at the first MoveNext, not at the
        /// call.
        /// </summary>
        protected IEnumerable<IPrintNode> GetModulesFlat(IPrintNode printNode)
        {
            if (printNode == null)
            {
                throw new ArgumentNullException("printNode");
            }

            var nodeCount = GetNodeCount(printNode);
            if (nodeCount <= 0)
            {
                yield break;
            }

            for (int i = 0; i < nodeCount; i++)
            {
                IPrintNode current = printNode.Children[i];
                // string.Equals here is ordinal and case-sensitive, so a Type of "module" or
                // "SignalBoard" is not matched by this flat walk.
                if (string.Equals(current.Type, "Module"))
                {
                    yield return current;
                }
            }
        }

        /// <summary>
        /// Eager deep walk into a caller-owned list: unlike the lazy overload, the node passed in
        /// is itself added when it is a Module or SignalBoard, and the walk stops at the first such
        /// node on each branch. For example, Rack → Module A → Module B adds only A, and a null
        /// entry in Children throws ArgumentNullException on recursion.
        /// </summary>
        public static void GetModulesDeep(IPrintNode printNode, List<IPrintNode> list)
        {
            if (printNode == null)
            {
                throw new System.ArgumentNullException("printNode");
            }

            if (StructureHardwareConfiguration.IsValidModuleType(printNode))
            {
                list.Add(printNode);
            }
            else if (!StructureHardwareConfiguration.IsValidModuleType(printNode))
            {
                if (printNode.Children == null)
                {
                    return;
                }

                foreach (IPrintNode item in printNode.Children)
                {
                    StructureHardwareConfiguration.GetModulesDeep(item, list);
                }
            }
        }

        /// <summary>
        /// Lazy form of the deep walk. The node passed in is never yielded itself, only its
        /// descendants. A node with null Children is a leaf and yields nothing.
        /// </summary>
        public static IEnumerable<IPrintNode> GetModulesDeep(IPrintNode printNode)
        {
            // A null node ends the sequence quietly here, whereas the list overload throws for the
            // same input.
            if (printNode == null)
            {
                yield break;
            }

            IEnumerable<IPrintNode> childrens = printNode.Children;
            if (childrens == null)
            {
                yield break;
            }

            foreach (IPrintNode children in childrens)
            {
                // Descent stops at a matching child, so Station → Rack → Module → SignalBoard
                // yields only the Module, and the SignalBoard under it is never reached.
                if (StructureHardwareConfiguration.IsValidModuleType(children))
                {
                    yield return children;
                }
                else
                {
                    // Each nesting level adds one enumerator to the chain, so each yielded item
                    // passes back up through every level between it and the starting node.
                    IEnumerable<IPrintNode> deepChilds = StructureHardwareConfiguration.GetModulesDeep(children);
                    foreach (IPrintNode item in deepChilds)
                    {
                        yield return item;
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as GetModulesFlat but for direct children typed "Slave"; the argument check
        /// is likewise deferred until enumeration starts.
        /// </summary>
        protected IEnumerable<IPrintNode> GetSlavesFlat(IPrintNode printNode)
        {
            if (printNode == null)
            {
                throw new ArgumentNullException("printNode");
            }

            var nodeCount = GetNodeCount(printNode);
            if (nodeCount > 0)
            {
                for (int i = 0; i < nodeCount; i++)
                {
                    IPrintNode current = printNode.Children[i];
                    if (string.Equals(current.Type, "Slave"))
                    {
                        yield return current;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first direct child typed "Error" of a node typed "Master", or null when the
        /// input is null, is not a Master, has null Children or has no Error child.
        /// </summary>
        public static IPrintNode GetPrintNodeError(IPrintNode printNodeMaster)
        {
            if (printNodeMaster == null)
            {
                return null;
            }

            if (!string.Equals(printNodeMaster.Type, "Master"))
            {
                return null;
            }

            if (printNodeMaster.Children != null)
            {
                foreach (IPrintNode child in printNodeMaster.Children)
                {
                    if (string.Equals(child.Type, "Error"))
                    {
                        return child;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Only direct module children are tested, through GetModulesFlat, and the loop stops at
        /// the first one with a DipSwitch element; a null node throws ArgumentNullException here
        /// when the foreach starts.
        /// </summary>
        protected bool HasAnyModuleADipSwitch(IPrintNode printNode)
        {
            IEnumerable<IPrintNode> printNodeModules = this.GetModulesFlat(printNode);
            foreach (IPrintNode printNodeModule in printNodeModules)
            {
                if (printNodeModule["DipSwitch"] != null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Takes the byte address where the module's Input operand range starts and compares it
        /// with each module node's FStartAddress value parsed as int. The first match in
        /// depth-first order wins, and nodes without FStartAddress are skipped. For example, an
        /// input start at byte 100 matches a node whose FStartAddress is "100". A non-numeric value
        /// makes int.Parse throw FormatException.
        /// </summary>
        public static IPrintNode FindValidPrintNodeForModule(IFModule fModule, IPrintNode printNodeFhwcn)
        {
            if (fModule == null)
            {
                throw new ArgumentNullException("fModule");
            }

            if (printNodeFhwcn == null)
            {
                throw new ArgumentNullException("printNodeFhwcn");
            }

            int fModuleHardwareStartAddress = fModule.AddressLogic.GetStartAddress(global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.Input).ByteAdr;

            IEnumerable<IPrintNode> printNodeModules = StructureHardwareConfiguration.GetModulesDeep(printNodeFhwcn);
            foreach (IPrintNode printNodeModule in printNodeModules)
            {
                IPrintElement printElement = printNodeModule["FStartAddress"];
                if (printElement != null)
                {
                    int printNodeModuleStartAddress = int.Parse(printElement.Value);
                    if (fModuleHardwareStartAddress == printNodeModuleStartAddress)
                    {
                        return printNodeModule;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Reverse of FindValidPrintNodeForModule and keyed the same way. module is set to null
        /// before any false return, and the first non-null FModule whose input start byte equals
        /// the node's FStartAddress is returned.
        /// </summary>
        public static bool TryFindModuleForPrintNode(IPrintNode modulePrintNode, IFCpu fCpu, out IFModule module)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException("fCpu");
            }

            module = null;

            if (modulePrintNode == null || modulePrintNode["FStartAddress"] == null)
            {
                return false;
            }

            // Parsing happens before the IsValid check, so a malformed FStartAddress throws
            // FormatException even when the CPU is not valid.
            int modulestartAdress = int.Parse(modulePrintNode["FStartAddress"].Value);

            if (!fCpu.IsValid)
            {
                return false;
            }

            foreach (IFModule tmpModule in fCpu.FModules)
            {
                if (tmpModule != null && modulestartAdress == tmpModule.AddressLogic.GetStartAddress(global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.Input).ByteAdr)
                {
                    module = tmpModule;
                    break;
                }
            }

            return module != null;
        }

        /// <summary>
        /// Defaults to true: a null node, a missing FIdbCapable element or a null Object all count
        /// as capable. Only a stored false gives false, and a non-bool Object makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public static bool IsHardwareModuleIdbCapable(IPrintNode modulePrintNode)
        {
            bool isHardwareModuleIdbCapable = true;

            if (modulePrintNode != null && modulePrintNode["FIdbCapable"] != null)
            {
                object tmpObject = modulePrintNode["FIdbCapable"].Object;
                if (tmpObject != null)
                {
                    isHardwareModuleIdbCapable = (bool)tmpObject;
                }
            }

            return isHardwareModuleIdbCapable;
        }

        /// <summary>
        /// Null strings are replaced by "--" so that all three software elements are always added
        /// for a non-null node; the classic path calls this with three nulls when no driver block
        /// is found.
        /// </summary>
        protected void ModuleAddSoftwareInfos(IPrintNode printNode, string dbName, string dbNumber, string usedInRtg)
        {
            if (printNode == null)
            {
                return;
            }

            if (dbName == null)
            {
                dbName = "--";
            }

            if (dbNumber == null)
            {
                dbNumber = "--";
            }

            if (usedInRtg == null)
            {
                usedInRtg = "--";
            }

            printNode.Add(this.CreatePrintElement("Software_DbName", Resources.Master.Hwcn_SoftwareDBName, dbName));
            printNode.Add(this.CreatePrintElement("Software_DbNumber", Resources.Master.Hwcn_SoftwareDBNumber, dbNumber));
            printNode.Add(this.CreatePrintElement("Software_DbUsedInRuntimegroup", Resources.Master.Hwcn_SoftwareUsedInRuntimegroup, usedInRtg));
        }

        /// <summary>
        /// Writes one leaf column per element of printNode.List that passes
        /// CpuInfoIsPrintElementALeaf, in list order. It passes "true" for the argument that the
        /// channel writer names subsequentWidthMeasuredInCharacters, and it must stay paired with
        /// CpuInfoGetLeafRowContent.
        /// </summary>
        protected void CpuInfoGetRootColumnContent(IPrintNode printNode, XmlWriter xmlWriter)
        {
            if (printNode == null)
            {
                throw new ArgumentNullException("printNode");
            }

            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            for (int i = 0; i < printNode.List.Count; i++)
            {
                if (this.CpuInfoIsPrintElementALeaf(printNode.List[i]))
                {
                    BasicPrintContent.WriteLeafColumnDescription(xmlWriter, this.GetKey(printNode.List[i]), StructureHardwareConfiguration.MinimumColumnWidth, StructureHardwareConfiguration.Alignment, StructureHardwareConfiguration.Unit, "true");
                }
            }
        }

        protected void CpuInfoGetLeafRowContent(IPrintNode printNode, XmlWriter xmlWriter)
        {
            if (printNode == null)
            {
                throw new ArgumentNullException("printNode");
            }

            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            // Uses the same filter and order as the column writer, so each CPU-info column gets
            // exactly one cell.
            for (int i = 0; i < printNode.List.Count; i++)
            {
                if (this.CpuInfoIsPrintElementALeaf(printNode.List[i]))
                {
                    BasicPrintContent.WriteTextCellSimpleTextLine(xmlWriter, this.GetValue(printNode.List[i]));
                }
            }
        }

        /// <summary>
        /// The single filter shared by both CPU-info writers: null entries and the PlcProtection
        /// element are excluded, and any change here alters column and cell counts together.
        /// </summary>
        private bool CpuInfoIsPrintElementALeaf(IPrintElement printElement)
        {
            if (printElement == null)
            {
                return false;
            }

            if (printElement.PrintId == "PlcProtection")
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// For each channel-type child, a Header element opens a column group labelled with its
        /// key. Every non-Header element then adds a leaf column, and the group is closed
        /// afterwards. The first leaf of each type passes "false" and later ones "true": Header
        /// plus three elements gives a group with false, true, true. With no children, one Info
        /// column stands in.
        /// </summary>
        protected void CentralModuleGetChannelRootColumnContent(IPrintNode printNode, XmlWriter xmlWriter)
        {
            if (printNode == null)
            {
                throw new ArgumentNullException("printNode");
            }

            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            int numberOfChannelTypes = this.GetNodeCount(printNode);
            if (numberOfChannelTypes == 0)
            {
                BasicPrintContent.WriteLeafColumnDescription(xmlWriter, Resources.Master.Hwcn_Info, StructureHardwareConfiguration.MinimumColumnWidth);
            }
            else
            {
                for (int idxChannelType = 0; idxChannelType < numberOfChannelTypes; idxChannelType++)
                {
                    IPrintNode hardwareElementNode = printNode.Children[idxChannelType];
                    // The break means only the first Header opens a group; any further Header
                    // elements are also skipped by the leaf loop below, because they match
                    // "Header" there too.
                    bool hasHeaderDefined = false;
                    for (int i = 0; i < Structure.GetElementCount(hardwareElementNode); i++)
                    {
                        IPrintElement printElement = hardwareElementNode.List[i];
                        if (string.Equals(this.GetId(printElement), "Header"))
                        {
                            BasicPrintContent.WriteColumnGroupDescription(xmlWriter, this.GetKey(printElement), true, true);
                            hasHeaderDefined = true;
                            break;
                        }
                    }

                    int numberOfPrintElements = 0;
                    // Reset for every channel type, so only the first leaf column of each type is
                    // written with "false".
                    string subsequentWidthMeasuredInCharacters = "false";
                    for (int i = 0; i < Structure.GetElementCount(hardwareElementNode); i++)
                    {
                        IPrintElement printElement = hardwareElementNode.List[i];
                        if (!string.Equals(this.GetId(printElement), "Header"))
                        {
                            BasicPrintContent.WriteLeafColumnDescription(xmlWriter, this.GetKey(printElement), StructureHardwareConfiguration.MinimumColumnWidth, StructureHardwareConfiguration.Alignment, StructureHardwareConfiguration.Unit, subsequentWidthMeasuredInCharacters);
                            numberOfPrintElements++;
                            subsequentWidthMeasuredInCharacters = "true";
                        }
                    }

                    if (hasHeaderDefined)
                    {
                        if (numberOfPrintElements == 0)
                        {
                            // empty special case handling (last column with no content), need to add an artificial column
                            BasicPrintContent.WriteLeafColumnDescription(xmlWriter, "  ", StructureHardwareConfiguration.MinimumColumnWidth, StructureHardwareConfiguration.Alignment, StructureHardwareConfiguration.Unit, subsequentWidthMeasuredInCharacters);
                            numberOfPrintElements++;
                        }

                        // Runs only when a header opened a group above, so each group description
                        // gets its matching end element and the XML stays balanced.
                        xmlWriter.WriteEndElement();
                    }
                }
            }
        }

        /// <summary>
        /// Row counterpart of CentralModuleGetChannelRootColumnContent: one cell per non-Header
        /// element in the same order. With no channel types, a single "no channels" text cell fills
        /// the lone Info column.
        /// </summary>
        protected void CentralModuleGetChannelLeafRowContent(IPrintNode printNode, XmlWriter xmlWriter)
        {
            if (printNode == null)
            {
                throw new ArgumentNullException("printNode");
            }

            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            int numberOfChannelTypes = this.GetNodeCount(printNode);
            if (numberOfChannelTypes <= 0)
            {
                BasicPrintContent.WriteTextCellSimpleTextLine(xmlWriter, Resources.Master.Hwcn_ModuleHasNoChannels);
            }
            else
            {
                for (int idxChannelType = 0; idxChannelType < numberOfChannelTypes; idxChannelType++)
                {
                    int numberOfPrintElements = 0;
                    IPrintNode singleChannelTypeAsNode = printNode.Children[idxChannelType];
                    bool hasHeaderDefined = false;

                    for (int i = 0; i < Structure.GetElementCount(singleChannelTypeAsNode); i++)
                    {
                        IPrintElement childOfcurrentChannelTypeAsPrintElement = singleChannelTypeAsNode.List[i];
                        if (!string.Equals(this.GetId(childOfcurrentChannelTypeAsPrintElement), "Header"))
                        {
                            BasicPrintContent.WriteTextCellSimpleTextLine(xmlWriter, this.GetValue(childOfcurrentChannelTypeAsPrintElement));
                            numberOfPrintElements++;
                        }
                        else
                        {
                            // Any Header sets the flag, while the column writer stops at the first
                            // one; both skip every Header when counting leaves, so the counts
                            // still agree.
                            hasHeaderDefined = true;
                        }
                    }

                    // This must stay in step with the blank column written in
                    // CentralModuleGetChannelRootColumnContent; otherwise rows and columns get out
                    // of line. Both add the blank only when a header exists.
                    if (hasHeaderDefined && numberOfPrintElements == 0)
                    {
                        // empty special case handling (last column with no content), need to add an artificial column
                        BasicPrintContent.WriteTextCellSimpleTextLine(xmlWriter, "  ");
                        numberOfPrintElements++;
                    }
                }
            }
        }

        /// <summary>
        /// One wide description column per element that PrintMapping.IsPrintableHardware accepts,
        /// in list order; CentralModuleGetHardwareLeafRowContent writes the matching cells.
        /// </summary>
        protected void CentralModuleGetHardwareLeafColumnContent(IPrintNode printNode, XmlWriter xmlWriter)
        {
            if (printNode == null)
            {
                throw new ArgumentNullException("printNode");
            }

            IEnumerable<IPrintElement> hardwareLeafElements = this.GetHardwareLeafs(printNode);

            foreach (IPrintElement printElement in hardwareLeafElements)
            {
                BasicPrintContent.WriteLeafColumnDescription(xmlWriter, this.GetKey(printElement), StructureHardwareConfiguration.MinimumDescriptionColumnWidth);
            }
        }

        /// <summary>
        /// Where is lazy, so the filter runs again on each enumeration. The column and row writers
        /// see the same elements only if printNode.List is unchanged between the two calls.
        /// </summary>
        private IEnumerable<IPrintElement> GetHardwareLeafs(IPrintNode printNode)
        {
            return printNode.List.Where((e) =>
                {
                    return PrintMapping.IsPrintableHardware(e);
                });
        }

        /// <summary>
        /// Software counterpart of the hardware column writer, filtered by
        /// PrintMapping.IsPrintableSoftware and paired with CentralModuleGetSoftwareLeafRowContent.
        /// </summary>
        protected void CentralModuleGetSoftwareLeafColumnContent(IPrintNode printNode, XmlWriter xmlWriter)
        {
            if (printNode == null)
            {
                throw new ArgumentNullException("printNode");
            }

            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            IEnumerable<IPrintElement> softwareLeafElements = this.GetSoftwareLeafs(printNode);

            foreach (IPrintElement printElement in softwareLeafElements)
            {
                BasicPrintContent.WriteLeafColumnDescription(xmlWriter, this.GetKey(printElement), StructureHardwareConfiguration.MinimumDescriptionColumnWidth);
            }
        }

        private IEnumerable<IPrintElement> GetSoftwareLeafs(IPrintNode printNode)
        {
            return printNode.List.Where((e) =>
            {
                return PrintMapping.IsPrintableSoftware(e);
            });
        }

        /// <summary>
        /// Writes one cell per printable hardware element, using the same filter and order as
        /// CentralModuleGetHardwareLeafColumnContent.
        /// </summary>
        protected void CentralModuleGetHardwareLeafRowContent(IPrintNode printNode, XmlWriter xmlWriter)
        {
            if (printNode == null)
            {
                throw new ArgumentNullException("printNode");
            }

            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            IEnumerable<IPrintElement> hardwareLeafElements = this.GetHardwareLeafs(printNode);

            foreach (IPrintElement printElement in hardwareLeafElements)
            {
                BasicPrintContent.WriteTextCellSimpleTextLine(xmlWriter, this.GetValue(printElement));
            }
        }

        /// <summary>
        /// Writes one cell per printable software element, matching
        /// CentralModuleGetSoftwareLeafColumnContent cell for cell.
        /// </summary>
        protected void CentralModuleGetSoftwareLeafRowContent(IPrintNode printNode, XmlWriter xmlWriter)
        {
            if (printNode == null)
            {
                throw new ArgumentNullException("printNode");
            }

            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            IEnumerable<IPrintElement> softwareLeafElements = this.GetSoftwareLeafs(printNode);

            foreach (IPrintElement printElement in softwareLeafElements)
            {
                BasicPrintContent.WriteTextCellSimpleTextLine(xmlWriter, this.GetValue(printElement));
            }
        }

        /// <summary>
        /// Adds a Slot element only when the node has none but has RailSlot, using the trimmed text
        /// after the last '-'. For example, RailSlot "0 - 3" gives Slot "3", and "5" with no dash
        /// gives "5".
        /// </summary>
        protected void AddHardwareInfo(IPrintNode modulePrintNode)
        {
            if (modulePrintNode != null && modulePrintNode["Slot"] == null && modulePrintNode["RailSlot"] != null)
            {
                string slotValue = "--";
                string[] railSlotSplit = this.GetValue(modulePrintNode["RailSlot"]).Split('-');
                if (railSlotSplit.Any())
                {
                    slotValue = railSlotSplit.Last().Trim();
                }

                modulePrintNode.Add(this.CreatePrintElement("Slot", Resources.Master.Hwcn_Slot, slotValue));
            }
        }

        /// <summary>
        /// Only nodes whose concrete type is FHwcn.PrintNode are sorted; any other IPrintNode
        /// implementation keeps its element order.
        /// </summary>
        protected void SortModulePrintElements(IPrintNode modulePrintNode)
        {
            var printNodeAsPrintNode = modulePrintNode as FHwcn.PrintNode;
            if (printNodeAsPrintNode != null)
            {
                printNodeAsPrintNode.SortByRank();
            }
        }

        /// <summary>
        /// Acts only when DeviceOrigin holds 0, and the (int) cast throws if that Object is null or
        /// not an int. Passivation 0 and 1 become the No and Yes texts. On a classic CPU only
        /// CrcSeed 0 is rewritten; otherwise 0 and 1 each get their own text. Other values keep
        /// their Value.
        /// </summary>
        protected void SetSpecialPrintElements(IPrintNode printNode)
        {
            if (printNode == null)
            {
                return;
            }

            if (printNode["DeviceOrigin"] != null && (int)printNode["DeviceOrigin"].Object == 0)
            {
                IPrintElement printElementPassivation = printNode["FPassivation"];
                if (printElementPassivation != null && printElementPassivation.Object != null)
                {
                    // Unboxing requires Object to be exactly a uint; any other boxed type throws
                    // InvalidCastException.
                    uint value = (uint)printElementPassivation.Object;
                    if (value == 0)
                    {
                        printElementPassivation.Value = Resources.Master.Global_No;
                    }
                    else if (value == 1)
                    {
                        printElementPassivation.Value = Resources.Master.Global_Yes;
                    }
                }

                if (this.IsClassicCpu)
                {
                    IPrintElement printElementFCrcSeed = printNode["FCrcSeed"];
                    if (printElementFCrcSeed != null && printElementFCrcSeed.Object != null && (uint)printElementFCrcSeed.Object == 0)
                    {
                        printElementFCrcSeed.Value = "Basic protocol (BP)";
                    }
                }
                else
                {
                    IPrintElement printElementFCrcSeed = printNode["FCrcSeed"];
                    if (printElementFCrcSeed != null && printElementFCrcSeed.Object != null)
                    {
                        uint value = (uint)printElementFCrcSeed.Object;
                        if (value == 0)
                        {
                            printElementFCrcSeed.Value = "Loop-back extension (LP)";
                        }
                        else if (value == 1)
                        {
                            printElementFCrcSeed.Value = "Expanded protocol (XP)";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A module counts as regularly assigned unless either flag element holds the int 1. For
        /// example, IsNotAssignedSharedDevice = 1 gives false, while a missing element, another
        /// number or a non-int Object leaves the flag unset.
        /// </summary>
        public static bool IsModuleRegularlyAssignedToCpu(IPrintNode modulePrintNode)
        {
            return !HasNumericFlag(modulePrintNode, "IsNotAssignedSharedDevice") 
                   && !HasNumericFlag(modulePrintNode, "IsNotAssignedFdxMod");
        }

        /// <summary>
        /// The null-conditional indexer turns a null node or a missing element into null, which
        /// fails the "is int" test, so the cast after &amp;&amp; only runs on an int.
        /// </summary>
        private static bool HasNumericFlag(IPrintNode printNode, string printId)
        {
            return printNode?[printId]?.Object is int 
                   && (int)printNode[printId].Object == 1;
        }

        /// <summary>
        /// Ordinal, case-sensitive match on Type; a node whose Type is null throws
        /// NullReferenceException here.
        /// </summary>
        private static bool IsValidModuleType(IPrintNode node)
        {
            return node.Type.Equals("Module") || node.Type.Equals("SignalBoard");
        }
    }

    /// <summary>
    /// Classic variant: it builds its tree from the component provider's failsafe hardware node and
    /// appends periphery info after the inherited layout.
    /// </summary>
    internal sealed class StructureHardwareConfigurationClassic : StructureHardwareConfigurationPlc
    {
        protected override void InitStructure()
        {
            this.InitStructureClassic();
        }

        /// <summary>
        /// A null document is ignored quietly. Periphery info is added after the base layout, so it
        /// comes after the inherited content.
        /// </summary>
        protected override void LayoutStructure(IClientContentDocument clientContentDocument)
        {
            if (clientContentDocument == null)
            {
                return;
            }

            base.LayoutStructure(clientContentDocument);

            this.AddPeripheryInfo(clientContentDocument);
        }

        /// <summary>
        /// RootNode must be assigned before ProcessModuleDataClassic, because that method walks
        /// this.RootNode.
        /// </summary>
        private void InitStructureClassic()
        {
            IPrintNode printNodeFHwcn = this.ComponentProvider.FailsafeHwcnPrintNode;
            this.RootNode = printNodeFHwcn;

            this.ProcessModuleDataClassic();
        }

        /// <summary>
        /// Uses the eager list walk, so the root itself is processed if it is a Module or
        /// SignalBoard, and modules nested below another module are not.
        /// </summary>
        private void ProcessModuleDataClassic()
        {
            IFailsafeDataInternal failsafeDataInternal = this.ComponentProvider.FailsafeDataInternal;
            IFailsafePrintDataEngine failsafePrintDataEngine = this.ComponentProvider.FailsafePrintDataEngine;

            List<IPrintNode> printNodeModules = new List<IPrintNode>();
            StructureHardwareConfiguration.GetModulesDeep(this.RootNode, printNodeModules);

            for (int i = 0; i < printNodeModules.Count; i++)
            {
                IPrintNode printNodeModule = printNodeModules[i];

                this.AddHardwareInfo(printNodeModule);

                this.AddSoftwareInfoClassic(printNodeModule, failsafeDataInternal);

                // Sorting comes after the Slot and software elements are added, so they are ranked
                // along with the module's existing elements.
                this.SortModulePrintElements(printNodeModule);

                this.RunSafetyChecksClassic(printNodeModule, failsafePrintDataEngine);

                this.SetSpecialPrintElements(printNodeModule);
            }
        }

        /// <summary>
        /// Touches only modules whose IDB is used in the F program. BehaviorAfterChannelFault and
        /// FMonitoringTime are each set to "--" when no print data driver is found or when its own
        /// check fails; other modules keep their values.
        /// </summary>
        private void RunSafetyChecksClassic(
            IPrintNode printNode,
            IFailsafePrintDataEngine failsafePrintDataEngine)
        {
            if (printNode == null)
            {
                return;
            }

            // Adapt printed info for:
            // - BehaviorAfterChannelFault
            // - MonitoringTime
            if (StructureGeneralInfo.IsIdbOfModuleUsedInFProgram(printNode, this.ComponentProvider.FailsafeData, this.ComponentProvider.FailsafeDataInternal, this.ComponentProvider.ControllerTarget))
            {
                IFailsafePrintDataDriver fPrintDataDriver;
                bool foundFPrintDataDriver = StructureGeneralInfo.TryGetPrintDataDriverOfModulePrintNodeClassic(printNode, failsafePrintDataEngine, out fPrintDataDriver);

                if (!foundFPrintDataDriver || !StructureGeneralInfo.CheckBehaviorAfterChannelFaultClassic(printNode, fPrintDataDriver))
                {
                    if (printNode["BehaviorAfterChannelFault"] != null)
                    {
                        printNode["BehaviorAfterChannelFault"].Value = "--";
                    }
                }

                if (!foundFPrintDataDriver || !StructureGeneralInfo.CheckMonitoringTimeClassic(printNode, fPrintDataDriver))
                {
                    if (printNode["FMonitoringTime"] != null)
                    {
                        printNode["FMonitoringTime"].Value = "--";
                    }
                }
            }
        }

        /// <summary>
        /// When a driver block is found, its runtime-group ids are each formatted with the
        /// short-name resource and rejoined with commas, and an empty result becomes the "no" text.
        /// An empty block name becomes "--", and without a block all three values are "--".
        /// </summary>
        private void AddSoftwareInfoClassic(
            IPrintNode printNodeModuleFhwcn,
            IFailsafeDataInternal failsafeDataInternal)
        {
            if (printNodeModuleFhwcn == null)
            {
                return;
            }

            IOfflineBlockBase fDriver;
            if (StructureGeneralInfo.TryGetIdbOfModulePrintNodeClassic(printNodeModuleFhwcn, this.ComponentProvider.FailsafeData, this.ComponentProvider.ControllerTarget, out fDriver))
            {
                string fDriverUsedInRuntimestr = failsafeDataInternal.BlockUsedInRuntimegroups(fDriver);

                if (string.IsNullOrEmpty(fDriverUsedInRuntimestr))
                {
                    fDriverUsedInRuntimestr = Resources.Master.Hwcn_SoftwareUsedInRuntimegroupNo;
                }
                else
                {
                    string[] fDriverUsedInRuntimeSplit = fDriverUsedInRuntimestr.Split(',');
                    // Ids are not trimmed, so "1, 2" hands " 2", leading space included, to the
                    // format string.
                    fDriverUsedInRuntimestr = string.Join(",", fDriverUsedInRuntimeSplit.Select((id) => string.Format(Resources.Master.Global_RuntimegroupShortname, id)).ToArray());
                }

                string fDriverNameStr = fDriver.Name;
                if (string.IsNullOrEmpty(fDriverNameStr))
                {
                    fDriverNameStr = "--";
                }

                string fDriverBlockNumberstr = fDriver.BlockNumber.ToString();
                if (string.IsNullOrEmpty(fDriverBlockNumberstr))
                {
                    fDriverBlockNumberstr = "--";
                }

                this.ModuleAddSoftwareInfos(printNodeModuleFhwcn, fDriverNameStr, fDriverBlockNumberstr, fDriverUsedInRuntimestr);
            }
            else
            {
                this.ModuleAddSoftwareInfos(printNodeModuleFhwcn, null, null, null);
            }
        }

        /// <summary>
        /// Accepts only text that starts with "L#" followed by a positive integer. The trimmed
        /// text, not the parsed number, is formatted, so "L# 0150" yields the format applied to
        /// "0150". Null, empty, a different prefix, non-numeric text, zero and negative values all
        /// give "--".
        /// </summary>
        public static string TransformDriverMonitoringTimeToString_ForClassic(string rawMonitoringTimeString)
        {
            if (!string.IsNullOrEmpty(rawMonitoringTimeString) && rawMonitoringTimeString.StartsWith("L#"))
            {
                string timing = rawMonitoringTimeString.Substring(2).Trim();

                int tmpSecs;
                if (!int.TryParse(timing, out tmpSecs))
                {
                    tmpSecs = 0;
                }

                if (tmpSecs <= 0)
                {
                    return "--";
                }
                else
                {
                    return string.Format(Resources.Master.Global_CycleTimeFormat, timing);
                }
            }

            return "--";
        }
    }
}
