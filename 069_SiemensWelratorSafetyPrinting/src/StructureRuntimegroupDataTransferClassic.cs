/*
 * Builds and then lays out the section showing which communication block sends data from one
 * runtime group to another. InitStructure fills a print-node tree: the root holds the header key
 * and a TableTransfer node. That node's first element is the column header row, and each later
 * element is a row of block name, source group short name and destination group short name.
 * LayoutStructure reads this tree back through path strings. It writes either a three-column XML
 * table or, when there is only the header row, a fallback text line.
 */
using Siemens.Automation.CommonServices.Printing.Content;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Classic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Printing.Resources;
using System.Linq;
using System.Xml;
using GenericPrintNode = System.String;

namespace Siemens.Welrator.Safety.Printing
{
    class StructureRuntimeGroupDataTransferClassic : Structure
    {
        protected override string GetContentPrefix()
        {
            return "_4_RuntimegroupDataTransfer";
        }

        protected override void InitStructure()
        {
            var failsafeData = ComponentProvider.FailsafeData;
            var associator = ComponentProvider.RuntimegroupAssociator;

            // Init root
            RootNode = CreatePrintNode("Root");
            RootNode.Add(CreatePrintElementWithKey(Master.RuntimegroupDataTransfer_Header));

            // Init table header
            var tableTransfer = CreatePrintNode("TableTransfer");
            RootNode.AddPrintNode(tableTransfer);
            // The header row is stored as the first element of TableTransfer, which is why the
            // layout code skips index 0 when writing data rows.
            GenericPrintNode[] tableHeader =
                new string[]
                {
                    Master.RuntimegroupDataTransfer_DataBlock,
                    Master.RuntimegroupDataTransfer_From,
                    Master.RuntimegroupDataTransfer_To
                };
            tableTransfer.Add(CreatePrintElementWithObject(tableHeader));

            // An early return leaves TableTransfer holding only the header row, which makes
            // LayoutStructure print the "no data transfer" text.
            if (associator?.ListRuntimegroupInfo == null)
            {
                return;
            }
            if(associator.Count == 0)
            {
                return;
            }
            foreach (IFRuntimegroup fRuntimegroup in associator.ListRuntimegroupInfo)
            {
                // "--" is kept whenever there is no communication, no communication block, no
                // block object or no destination.
                string communicationName = "--";
                string destination = "--";

                if (fRuntimegroup.HasCommunication)
                {
                    IFRuntimegroupCommunication fRtgCom = failsafeData.GetRuntimegroupCommunication(fRuntimegroup);
                    if ((fRtgCom != null) && fRtgCom.HasCommunicationBlock)
                    {
                        // get all needed infos
                        var block = fRtgCom.CommunicationBlock.FBlock;
                        if (block != null)
                        {
                            communicationName = GetExtendedBlockName(block);
                            // Destinations can only be looked up through the internal interface.
                            // If failsafeData does not implement it, the destination stays "--"
                            // even though the block name is filled in.
                            if (failsafeData is IFailsafeDataInternal failsafeDataInternalData)
                            {
                                var destinations = failsafeDataInternalData.GetRuntimegroupCommunicationDestination(fRtgCom);
                                if ((destinations != null) && destinations.Any())
                                {
                                    // Only the first destination is printed, even when a
                                    // communication reaches several runtime groups.
                                    var FirstDestination = destinations.First();
                                    if (FirstDestination != null)
                                    {
                                        destination = associator.GetShortNameByRuntimegroupInfo(FirstDestination);
                                    }
                                }
                            }
                        }

                    }
                }

                // The header variable is reused for each data row. Every iteration builds a new
                // array, so rows that have already been added keep their own values.
                tableHeader =
                    new string[]
                    {
                        communicationName,
                        associator.GetShortNameByRuntimegroupInfo(fRuntimegroup),
                        destination
                    };
                tableTransfer.Add(CreatePrintElementWithObject(tableHeader));
            }
        }

        protected override void LayoutStructure(IClientContentDocument clientContentDocument)
        {
            if (clientContentDocument is null)
            {
                return;
            }

            // context header
            ClientContentItem header = BasicPrintContent.GetHeader1(GetKey("0"));
            clientContentDocument.AddClientContentItem(header);

            // The node's first element is the header row, so a count above one means at least one
            // transfer row exists.
            if (Structure.GetElementCount(GetNode("0")) > 1)
            {
                // Data transfer Table
                string columnDataBlock = GetStringData("0 0 0");
                string columnRuntimegroupFrom = GetStringData("0 0 1");
                string columnRuntimegroupTo = GetStringData("0 0 2");

                XmlWriter tableTransfer = clientContentDocument.CreateClientContentItem(GetContentItemId("TableTransfer"));
                BasicPrintContent.WriteSingleFragmentTable(tableTransfer, IntendedLayout.Table);
                tableTransfer.WriteStartElement("RootColumns");
                // The column widths 30, 30 and 40 add up to 100.
                BasicPrintContent.WriteLeafColumnDescription(tableTransfer, columnDataBlock, "30");
                BasicPrintContent.WriteLeafColumnDescription(tableTransfer, columnRuntimegroupFrom, "30");
                BasicPrintContent.WriteLeafColumnDescription(tableTransfer, columnRuntimegroupTo, "40");
                tableTransfer.WriteEndElement();

                TableTransferGetLeafRowContent(GetNode("0"), tableTransfer);

                // Closes the element still open from the table start, after all LeafRow elements
                // have been written.
                tableTransfer.WriteEndElement();
                clientContentDocument.AddClientContentItem(tableTransfer);
            }
            else
            {
                XmlWriter alternativeText = clientContentDocument.CreateClientContentItem("RuntimegroupDataTransfer_AlternativeText");
                BasicPrintContent.WriteSimpleTextLine(alternativeText, Master.RuntimegroupDataTransfer_NoDataTransfer);
                clientContentDocument.AddClientContentItem(alternativeText);
            }
        }

        /// <summary>
        /// Writes one LeafRow per data element, starting at index 1 so that the header row is not
        /// repeated. Each row has exactly three cells, matching the three columns.
        /// </summary>
        private void TableTransferGetLeafRowContent(Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing.IPrintNode printNode, XmlWriter xw)
        {
            if (printNode is null)
            {
                return;
            }
            var elementCount = Structure.GetElementCount(printNode);
            // leaf -> line content
            if (elementCount > 1)
            {
                // Leaf Row Content
                for (var i = 1; i < elementCount; i++)
                {
                    var currentElement = printNode.List[i];
                    xw.WriteStartElement("LeafRow");
                    for (int j = 0; j < 3; j++)
                    {
                        string printText = GetStringData(currentElement, j);
                        BasicPrintContent.WriteTextCellSimpleTextLine(xw, printText);
                    }

                    xw.WriteEndElement();
                }
            }
        }
    }
}
