/*
 * Builds the block-table chapter of a safety printout. StructureBlockTable fixes the content
 * prefix. StructureBlockTableClassic first reads the failsafe block list root and then a content
 * flag mapper built from it, and registers a header element plus a node that holds the root.
 * During layout it writes a five-column table as XML by walking the block list recursively from
 * the root: one row per block with name, function, used-and-compiled state and two checksums, and
 * one row per relevant folder, nested as a hierarchy row when the folder has content. Missing
 * values print as "??", and DiscardStructure releases the mapper and the root in reverse order of
 * creation.
 */
namespace Siemens.Welrator.Safety.Printing {
    using System.Collections.Generic;
    using Siemens.Automation.CommonServices.Printing.Content;
    using Siemens.Welrator.Safety.Printing.Resources;
    using System.Xml;
    using System.Linq;
    using System;
    using System.Collections;

    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FOM;

    using Siemens.Welrator.HwConfiguration.FHwcn.Common.DataLayer;
    using Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing;
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.Browsing;
    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Safety.Common.FailsafeBlockTable;
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    using Siemens.Welrator.Safety.Printing.Interfaces;

    /// <summary>
    /// Gives block-table structures their shared content prefix, returned to the base Structure
    /// through GetContentPrefix.
    /// </summary>
    internal abstract class StructureBlockTable : Structure {
        #region METHODS
        protected override string GetContentPrefix() {
            return "_5_BlockTable";
        }
        #endregion
    }

    internal class StructureBlockTableClassic : StructureBlockTable {
        #region FIELDS
        /// <summary>
        /// Decides which subfolders count as relevant; it is created only when a root folder exists
        /// and is set back to null on discard.
        /// </summary>
        private ContentFlagMapper.ContentFlagMapperClassic m_ContentFlagMapper;

        /// <summary>
        /// Root of the failsafe block list, read from the component provider at init; the folders
        /// and blocks below it become the printed rows.
        /// </summary>
        private IFailsafeBlockListNode m_RootFolder;
        #endregion

        #region METHODS
        /// <summary>
        /// The root folder must be read before the mapper is created, because the mapper is built
        /// from it. The print node tree gets a Root node with the header element, and a BlockTable
        /// child node that carries the root folder object.
        /// </summary>
        protected override void InitStructure() {
            this.InitRootFolder();
            this.InitContentFlagMapper();

            this.RootNode = this.CreatePrintNode("Root");
            this.RootNode.Add(this.CreatePrintElementWithKey(Master.BlockTable_Header));

            IPrintNode childNode = this.CreatePrintNode("BlockTable");
            this.RootNode.AddPrintNode(childNode);
            childNode.Add(this.CreatePrintElementWithObject(m_RootFolder));
        }

        /// <summary>
        /// Releases in reverse order of InitStructure: first the mapper, which depends on the root
        /// folder, then the root reference, then the base cleanup.
        /// </summary>
        public override void DiscardStructure() {
            this.DiscardContentFlagMapper();
            this.DiscardRootFolder();

            base.DiscardStructure();
        }

        /// <summary>
        /// When the block table has no root, no mapper is created and the field stays null.
        /// </summary>
        private void InitContentFlagMapper() {
            if (m_RootFolder != null) {
                m_ContentFlagMapper = ContentFlagMapper.ContentFlagMapperClassic.Create(m_RootFolder, ComponentProvider.GenericBrowser);
                m_ContentFlagMapper.Init();
            }
        }

        private void DiscardContentFlagMapper() {
            if (m_ContentFlagMapper != null) {
                m_ContentFlagMapper.Discard();
                m_ContentFlagMapper = null;
            }
        }

        private void InitRootFolder() {
            // AllBlocks is cast directly, so it must implement IFailsafeBlockListNode or the cast
            // throws InvalidCastException; a null value passes through and leaves m_RootFolder
            // null.
            m_RootFolder = (IFailsafeBlockListNode)ComponentProvider.FailsafeBlockTable.AllBlocks;
        }

        private void DiscardRootFolder() {
            m_RootFolder = null;
        }

        protected override void LayoutStructure(IClientContentDocument clientContentDocument) {
            // A null document writes nothing and also skips the base layout.
            if (clientContentDocument == null) {
                return;
            }

            base.LayoutStructure(clientContentDocument);

            // Write header
            ClientContentItem header = BasicPrintContent.GetHeader1(this.GetKey("0"));
            clientContentDocument.AddClientContentItem(header);

            // Write blocktable
            XmlWriter xw = clientContentDocument.CreateClientContentItem(this.GetContentItemId("BlockTable"));
            // Opens the table element that the final WriteEndElement closes, so every column
            // description and row written below sits inside it.
            BasicPrintContent.WriteSingleFragmentTable(xw, IntendedLayout.Table, 1);
            xw.WriteStartElement("RootColumns");
            {
                // Five leaf columns, all left aligned, with widths 36 + 20 + 20 + 12 + 12 = 100
                // mm; their order must match the order of the five cells that every folder and
                // block row writes.
                string alignment = "left";
                string unit = "mm";

                BasicPrintContent.WriteLeafColumnDescription(xw, Master.BlockTable_NameAndNumber, "36", alignment, unit);
                BasicPrintContent.WriteLeafColumnDescription(xw, Master.BlockTable_FunctionInSafetyProgram, "20", alignment, unit);
                BasicPrintContent.WriteLeafColumnDescription(xw, Master.BlockTable_UsedAndCompiled, "20", alignment, unit);
                BasicPrintContent.WriteLeafColumnDescription(xw, Master.BlockTable_Checksum, "12", alignment, unit);
                BasicPrintContent.WriteLeafColumnDescription(xw, Master.BlockTable_InitialValueChecksum, "12", alignment, unit);
            }
            xw.WriteEndElement(); // RootColumns

            // The looked-up object is cast to IFailsafeBlockListNode; when it is null, the table
            // holds only the column descriptions and no rows.
            IFailsafeBlockListNode rootNode = (IFailsafeBlockListNode)this.GetObject("0 0");

            if (rootNode != null) {
                this.RecurseNode(rootNode, xw);
            }

            xw.WriteEndElement(); // ClientContentTable

            // The item is added only after the table element is closed, so the XML handed over is
            // complete.
            clientContentDocument.AddClientContentItem(xw);
        }

        /// <summary>
        /// Dispatches on IsFolder: a block node produces a single leaf row, and a folder node
        /// produces its whole subtree.
        /// </summary>
        private void RecurseNode(IFailsafeBlockListNode node, XmlWriter xw) {
            if (node.IsFolder) {
                this.RecurseFolder(node, xw);
            } else {
                this.RecurseBlock(node, xw);
            }
        }

        /// <summary>
        /// The root folder writes no row of its own, so its blocks and subfolders become top-level
        /// rows. Any other folder with blocks or relevant subfolders opens a HierarchyRow with a
        /// ChildRows container, and one without them writes a plain LeafRow that stays empty
        /// inside. Blocks are written before subfolders.
        /// </summary>
        private void RecurseFolder(IFailsafeBlockListNode folderNode, XmlWriter xw) {
            if (!IsRootFolder(folderNode)) {
                if (this.ContainsRelevantContent(folderNode)) {
                    // Hierarchical row
                    xw.WriteStartElement("HierarchyRow");
                    WriteFolderPrintContent(xw, folderNode);
                    xw.WriteStartElement("ChildRows");
                } else {
                    // Leaf row
                    xw.WriteStartElement("LeafRow");
                    WriteFolderPrintContent(xw, folderNode);
                }
            }

            foreach (IFailsafeBlockListNode node in this.GetRelevantBlocks(folderNode)) {
                this.RecurseBlock(node, xw);
            }

            foreach (IFailsafeBlockListNode subFolderNode in this.GetRelevantSubfolders(folderNode)) {
                this.RecurseFolder(subFolderNode, xw);
            }

            // Repeats the same two checks so the end elements mirror those opened above;
            // ContainsRelevantContent must give the same answer both times or the XML nesting no
            // longer matches.
            if (!IsRootFolder(folderNode)) {
                if (this.ContainsRelevantContent(folderNode)) {
                    // End hierarchical row
                    xw.WriteEndElement(); // ChildRows
                    xw.WriteEndElement(); // HierarchyRow
                } else {
                    // End leaf row
                    xw.WriteEndElement(); // LeafRow
                }
            }
        }

        private void WriteFolderPrintContent(XmlWriter xw, IFailsafeBlockListNode folderNode) {
            // The node is cast with as, so a node that is not an IFailsafeBlockList reaches
            // GetFolderName as null and prints "??".
            IFailsafeBlockList folder = folderNode as IFailsafeBlockList;

            string folderName                       = GetFolderName(folder);
            // Folders fill only the first column; the other four cells are written empty so the
            // row still has five cells.
            string functionInSafetyProgram          = string.Empty;
            string usedAndCompiled                  = string.Empty;
            string checksum                         = string.Empty;
            string initialValueChecksum             = string.Empty;

            BasicPrintContent.WriteTextCellSimpleTextLine(xw, folderName);
            BasicPrintContent.WriteTextCellSimpleTextLine(xw, functionInSafetyProgram);
            BasicPrintContent.WriteTextCellSimpleTextLine(xw, usedAndCompiled);
            BasicPrintContent.WriteTextCellSimpleTextLine(xw, checksum);
            BasicPrintContent.WriteTextCellSimpleTextLine(xw, initialValueChecksum);
        }

        private void RecurseBlock(IFailsafeBlockListNode leaf, XmlWriter xw) {
            // Leaf row
            xw.WriteStartElement("LeafRow");
            IFailsafeBlockListElement leafElement = leaf as IFailsafeBlockListElement;

            // Each helper returns "??" or another placeholder when the element or its data is
            // missing, so the row always gets five cells.
            string nameAndNumber                    = GetNameAndNumber(leafElement);
            string functionInSafetyProgram          = GetFunctionInFailsafeProgram(leafElement);
            string usedAndCompiled                  = GetUsedAndCompiledForClassic(leafElement);
            string checksum                         = GetSignatureForClassic((IFailsafeSignatureElement)leafElement);
            string initialValueChecksum             = this.GetInitialValueSignature(leafElement);

            BasicPrintContent.WriteTextCellSimpleTextLine(xw, nameAndNumber);
            BasicPrintContent.WriteTextCellSimpleTextLine(xw, functionInSafetyProgram);
            BasicPrintContent.WriteTextCellSimpleTextLine(xw, usedAndCompiled);
            BasicPrintContent.WriteTextCellSimpleTextLine(xw, checksum);
            BasicPrintContent.WriteTextCellSimpleTextLine(xw, initialValueChecksum);

            // End leaf row
            xw.WriteEndElement(); // LeafRow
        }

        /// <summary>
        /// Each failed step returns "??": a null list, a null name, a list that is not a node, no
        /// browser, a core object that is not browsable, no extended name, or empty text. Otherwise
        /// the extended name from the generic browser is printed; the Name property is only
        /// checked, never printed.
        /// </summary>
        private string GetFolderName(IFailsafeBlockList failsafeBlockList) {

            if (failsafeBlockList == null) {
                return "??";
            }

            if (failsafeBlockList.Name == null) {
                return "??";
            }

            IFailsafeBlockListNode failsafeBlockListNode = failsafeBlockList as IFailsafeBlockListNode;

            if (failsafeBlockListNode == null) {
                return "??";
            }

            IGenericBrowser genericBrowser = ComponentProvider.GenericBrowser;

            if (genericBrowser == null) {
                return "??";
            }

            IBrowsable browsable = failsafeBlockListNode.CoreObject as IBrowsable;

            if (browsable == null) {
                return "??";
            }

            MultiLanguageString isafSeFolderName = Siemens.Automation.CommonServices.GenericBrowser.Extensions.IBrowsableExtender.ExtendedNameValue(browsable, genericBrowser);

            if (isafSeFolderName == null) {
                return "??";
            }

            string result = isafSeFolderName.ToString();
            if (string.IsNullOrEmpty(result)) {
                return "??";
            }
            return result;
        }

        /// <summary>
        /// Returns "??" when the element or its Block is null, or when the extended name built from
        /// its FomBlock is null or empty.
        /// </summary>
        private string GetNameAndNumber(IFailsafeBlockListElement failsafeBlockListElement) {
            if (failsafeBlockListElement == null) {
                return "??";
            }

            if (failsafeBlockListElement.Block == null) {
                return "??";
            }

            string result = GetExtendedBlockName(failsafeBlockListElement.FomBlock);
            if (result == null) {
                return "??";
            }

            if (string.IsNullOrEmpty(result)) {
                return "??";
            }

            return result;
        }

        private string GetFunctionInFailsafeProgram(IFailsafeBlockListElement failsafeBlockListElement) {

            if (failsafeBlockListElement == null) {
                return "??";
            }

            if (failsafeBlockListElement.FunctionInFailsafeProgram == null) {
                return "??";
            }

            string result = failsafeBlockListElement.FunctionInFailsafeProgram.ToString();

            if (string.IsNullOrEmpty(result)) {
                return "??";
            }

            // The exact text "Nicht ermittelbar" is replaced with "--"; any other non-empty text
            // prints unchanged.
            if (result == "Nicht ermittelbar") {
                return "--";
            }
            return result;
        }

        private string GetSignatureForClassic(IFailsafeSignatureElement failsafeSignatureElement) {
            if (failsafeSignatureElement == null) {
                return "??";
            }

            if (failsafeSignatureElement.OfflineSignature == null) {
                return "??";
            }

            // Converter reformats the offline signature string for print; a missing element or a
            // missing signature gives "??".
            return Converter.GetPrintSignatureFromString(failsafeSignatureElement.OfflineSignature);
        }

        private string GetInitialValueSignature(IFailsafeBlockListElement failsafeBlockListElement) {

            if (failsafeBlockListElement == null) {
                return "??";
            }

            MultiLanguageString initialValueSignature = null;
            // Only dereferenced on success; Block is null-checked on the failure path.
            bool wasCalclationSuccesfull = failsafeBlockListElement.CalcInitialValueSignature(out initialValueSignature);
            if (!wasCalclationSuccesfull) {
                // Error or not supported.
                if (failsafeBlockListElement.Block != null && failsafeBlockListElement.Block.Blocktype == BlockClass.DataBlock) {
                    return "--"; // Not supported for global DBs.
                } else {
                    return string.Empty; // Error, no checksum calculated.
                }
            }
            return Converter.GetPrintSignatureFromString(initialValueSignature.ToString());
        }

        private string GetUsedAndCompiledForClassic(IFailsafeBlockListElement failsafeBlockListElement) {
            if (failsafeBlockListElement == null) {
                return "??";
            }

            FailsafeBlockUsedAndCompiledState usedAndCompiledState = failsafeBlockListElement.UsedAndCompiled;
            // Error and any state not listed print "??", and the three states without a downloaded
            // version map to their own resource texts. Only VersionDownloaded looks up runtime
            // groups.
            switch (usedAndCompiledState) {
                case FailsafeBlockUsedAndCompiledState.Error:
                    return "??";
                case FailsafeBlockUsedAndCompiledState.NoVersion:
                    return Master.BlockTable_UsedAndCompiledNo;
                case FailsafeBlockUsedAndCompiledState.NoVersionButOriginalFlagSet:
                    return Master.BlockTable_UsedAndCompiledNoButF;
                case FailsafeBlockUsedAndCompiledState.OutOfDate:
                    return Master.BlockTable_UsedAndCompiledOutOfDate;
                case FailsafeBlockUsedAndCompiledState.VersionDownloaded:
                    ICommonBlockBase offlineBlock = failsafeBlockListElement.FomBlock;
                    if (offlineBlock == null) {
                        return "??";
                    }
                    string idsOfRuntimeGroups = ComponentProvider.FailsafeDataInternal.BlockUsedInRuntimegroups((IOfflineBlockBase)offlineBlock);
                    if (idsOfRuntimeGroups == null) {
                        return Master.BlockTable_UsedAndCompiledYes;
                    }

                    if (string.IsNullOrEmpty(idsOfRuntimeGroups)) {
                        return Master.BlockTable_UsedAndCompiledYes;
                    }

                    // The comma-separated id list is split, each id is formatted with the
                    // runtime-group short-name resource, and the results are joined again with
                    // commas. For example, "1,3" yields two formatted entries. A null or empty
                    // list prints the plain Yes text instead.
                    string[] idsForRuntimeGroups = idsOfRuntimeGroups.Split(',');
                    idsOfRuntimeGroups = string.Join(",", idsForRuntimeGroups.Select(id => string.Format(Master.Global_RuntimegroupShortname, id)).ToArray());
                    return idsOfRuntimeGroups;
                default:
                    return "??";
            }
        }

        private bool IsRootFolder(IFailsafeBlockListNode failsafeBlockListNode) {
            // A node without a parent counts as the root.
            bool result = failsafeBlockListNode.Parent == null;
            return result;
        }

        private bool ContainsRelevantContent(IFailsafeBlockListNode folder) {
            // Both sequences are lazy, so each call enumerates the children again. A folder has
            // relevant content when it has at least one relevant subfolder or at least one block.
            int numberOfSubfolders = this.GetRelevantSubfolders(folder).Count();
            int numberOfBlocks = this.GetRelevantBlocks(folder).Count();
            bool result = numberOfSubfolders > 0 || numberOfBlocks > 0;
            return result;
        }

        private IEnumerable<IFailsafeBlockListNode> GetRelevantSubfolders(IFailsafeBlockListNode folder) {
            if (folder != null) {
                foreach (IFailsafeBlockListNode node in folder.Children) {
                    // Only subfolders are filtered through the content flag mapper; a null folder
                    // yields nothing.
                    if (node.IsFolder && this.m_ContentFlagMapper.IsFolderRelevant(node)) {
                        yield return node;
                    }
                }
            }
        }

        private IEnumerable<IFailsafeBlockListNode> GetRelevantBlocks(IFailsafeBlockListNode folder) {
            if (folder == null) {
                yield break;
            }

            // Every non-folder child is returned in the order of Children, with no relevance
            // check.
            foreach (IFailsafeBlockListNode node in folder.Children.Where(subnode => !subnode.IsFolder)) {
                yield return node;
            }
        }
        #endregion
    }
}
