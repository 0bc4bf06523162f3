/*
 * Builds and lays out a printable table of standard data accesses from the failsafe print data,
 * with address, symbol, runtime group, block and network in each row. InitStructure reads the data
 * access matrix, puts "--" in place of missing values and keeps a list of joined row strings so
 * that each distinct access is printed once. LayoutStructure then writes a heading and either a
 * no-data text or a five-column table, whose rows StandardDataUsageGetLeafRows writes after the
 * caption row. DiscardStructure drops the duplicate list before the base cleanup runs.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Automation.CommonServices.Printing.Content;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing;
using Siemens.Welrator.Safety.Compiler.PrintData;
using Siemens.Welrator.Safety.Model.HwComponentModels.PrintableModelElements;
using Siemens.Welrator.Safety.Printing.Resources;

namespace Siemens.Welrator.Safety.Printing
{
    internal class StructureStandardDataUsagePlus : StructureStandardDataUsage
    {
        /// <summary>
        /// Holds one space-joined string per printed row; it is created by InitStructure and set
        /// back to null by DiscardStructure.
        /// </summary>
        private List<string> m_AccessCollisionList;

        protected override void InitStructure()
        {
            // The list is recreated on every InitStructure call, so duplicates are only suppressed
            // within a single build.
            InitAccessCollisionList();
            IFailsafePrintDataEngine fpde = ComponentProvider.FailsafePrintDataEngine;

            RootNode = CreatePrintNode("Root");
            RootNode.Add(CreatePrintElementWithKey(Master.StandardDataUsage_Header));

            IPrintNode printNode = CreatePrintNode("TagTable");
            RootNode.AddPrintNode(printNode);
            // The caption row has three entries while data rows have five; the table columns are
            // described separately in LayoutStructure, and rows are read from index 1 onward, so
            // this row is never printed as data.
            printNode.Add(CreatePrintElementWithObject(
                new string[] {
                    Master.StandardDataUsage_Address,
                    Master.StandardDataUsage_Symbol,
                    Master.StandardDataUsage_FRuntimegroup
                }
            ));

            IDataAccessMatrix dam = fpde.StandardDataAccessMatrix;
            // Without a matrix no rows are added, and the check at the end then adds the no-data
            // key.
            if (null != dam)
            {
                foreach (IDataAccessDataset das in dam.DataAccesses)
                {
                    string address = das.AbsolutName;
                    if (string.IsNullOrEmpty(address))
                    {
                        address = "--";
                    }
                    string symbol = das.SymbolicName;
                    if (string.IsNullOrEmpty(symbol))
                    {
                        symbol = "--";
                    }
                    string runtimegroup = das.Runtimegroup.RuntimegroupToken;
                    if (string.IsNullOrEmpty(runtimegroup))
                    {
                        runtimegroup = "--";
                    }
                    // Block and network are only filled when HasFBlock is set; otherwise both
                    // cells show "--".
                    string block = ((das.HasFBlock) ? GetExtendedBlockName(das.FBlock) : "--");
                    string network = (das.HasFBlock) ? das.Network.ToString() : "--";
                    // For example, an access with address "I0.0", symbol "Start", runtime group
                    // "RG1" and no block gives "I0.0 Start RG1 -- --", and any later access
                    // producing the same string is skipped.
                    string match = address + " " + symbol + " " + runtimegroup + " " + block + " " + network;
                    if (m_AccessCollisionList.Contains(match))
                    {
                        // no duplicates in standard tag usage printout
                        continue;
                    }
                    printNode.Add(CreatePrintElementWithObject(
                        new string[] { address, symbol, runtimegroup, block, network }
                    ));
                    // The key is added only after its row has been printed, so the first
                    // occurrence is kept and later ones are dropped.
                    m_AccessCollisionList.Add(match);
                }
            }

            // Index 0 is the caption row, so a count of 1 means the matrix was missing or gave no
            // rows, and the no-data key is added.
            if (Structure.GetElementCount(printNode) <= 1)
            {
                // no standard data usage tags present
                RootNode.Add(CreatePrintElementWithKey(Master.StandardDataUsage_NoDataPresent));
            }
        }

        public override void DiscardStructure()
        {
            DiscardAccessCollisionList();
            base.DiscardStructure();
        }

        private void InitAccessCollisionList()
        {
            m_AccessCollisionList = new List<string>();
        }

        private void DiscardAccessCollisionList()
        {
            // The null check lets this run when InitStructure never ran or when the list has
            // already been discarded.
            if (null != m_AccessCollisionList)
            {
                m_AccessCollisionList.Clear();
                m_AccessCollisionList = null;
            }
        }

        protected override void LayoutStructure(IClientContentDocument clientContentDocument)
        {
            base.LayoutStructure(clientContentDocument);
            if (null == clientContentDocument)
            {
                return;
            }

            ClientContentItem headingItem = BasicPrintContent.GetHeader1(GetKey("0"));
            clientContentDocument.AddClientContentItem(headingItem);
            // A count below 2 means only the caption row exists, so the no-data text is written
            // instead of a table.
            if (Structure.GetElementCount(GetNode("0")) < 2)
            {
                XmlWriter xw = clientContentDocument.CreateClientContentItem(GetContentItemId("TextAlternative"));
                BasicPrintContent.WriteSimpleTextLine(xw, GetKey("1"));
                clientContentDocument.AddClientContentItem(xw);
                return;
            }

            XmlWriter xw2 = clientContentDocument.CreateClientContentItem(GetContentItemId("TableTag"));
            BasicPrintContent.WriteSingleFragmentTable(xw2, IntendedLayout.Table);
            xw2.WriteStartElement("RootColumns");
            // The five widths 20, 30, 10, 30 and 10 add up to 100.
            BasicPrintContent.WriteLeafColumnDescription(xw2, Master.StandardDataUsage_Address, "20");
            BasicPrintContent.WriteLeafColumnDescription(xw2, Master.StandardDataUsage_Symbol, "30");
            BasicPrintContent.WriteLeafColumnDescription(xw2, Master.StandardDataUsage_FRuntimegroup, "10");
            BasicPrintContent.WriteLeafColumnDescription(xw2, Master.StandardDataUsage_Block, "30");
            BasicPrintContent.WriteLeafColumnDescription(xw2, Master.StandardDataUsage_Network, "10");
            xw2.WriteEndElement();
            StandardDataUsageGetLeafRows(GetNode("0"), xw2);
            // Closes the element still open from before RootColumns, so the writer is balanced
            // before it is added to the document.
            xw2.WriteEndElement();
            clientContentDocument.AddClientContentItem(xw2);
        }

        private void StandardDataUsageGetLeafRows(IPrintNode printNode, XmlWriter xw)
        {
            int count = Structure.GetElementCount(printNode);
            if (count > 1)
            {
                // Starting at 1 skips the caption row; each row writes five cells in address,
                // symbol, runtime group, block and network order, the order in which InitStructure
                // stored them.
                for (int i = 1; i < count; ++i)
                {
                    var printElement = printNode.List[i];
                    xw.WriteStartElement("LeafRow");
                    for (int j = 0; j < 5; ++j)
                    {
                        BasicPrintContent.WriteTextCellSimpleTextLine(xw, GetStringData(printElement, j));
                    }
                    xw.WriteEndElement();
                }
            }
        }
    }
}
