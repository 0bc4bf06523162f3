/*
 * Builds and lays out a printable table of the standard tags used by each failsafe runtime group,
 * with address, symbol and runtime group short name in each row. InitStructure fills a root node
 * with a header key and a tag table node whose first element is the column caption row, and adds a
 * no-data key when no tag row results. LayoutStructure then writes a heading followed by either
 * that no-data text or a three-column table, whose rows StandardDataUsageGetLeafRows writes after
 * the caption row.
 */
using System.Collections.Generic;
using System.Xml;
using Siemens.Automation.CommonServices.Printing.Content;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Compiler.PrintData;
using Siemens.Welrator.Safety.Printing.Resources;

namespace Siemens.Welrator.Safety.Printing
{
    internal class StructureStandardDataUsageClassic : StructureStandardDataUsage
    {
        protected override void InitStructure()
        {
            IFailsafePrintDataEngine fpde = ComponentProvider.FailsafePrintDataEngine;
            RuntimegroupAssociator rga = ComponentProvider.RuntimegroupAssociator;

            RootNode = CreatePrintNode("Root");
            RootNode.Add(CreatePrintElementWithKey(Master.StandardDataUsage_Header));

            IPrintNode printNode = CreatePrintNode("TagTable");
            RootNode.AddPrintNode(printNode);
            printNode.Add(CreatePrintElementWithObject(
                new string[] { Master.StandardDataUsage_Address, Master.StandardDataUsage_Symbol, Master.StandardDataUsage_FRuntimegroup }
            ));

            List<IFailsafePrintDataRuntimegroup> fpdrs = fpde.Runtimegroups;
            // Without runtime groups the no-data note is added as key "1" before returning.
            if (null == fpdrs)
            {
                RootNode.Add(CreatePrintElementWithKey(Master.StandardDataUsage_NoDataPresent));
                return;
            }

            foreach (IFailsafePrintDataRuntimegroup fpdr in fpdrs)
            {
                string lName = fpdr.Name;
                string sName = rga.GetShortNameByLongName(lName);
                // A group without a tag list adds no rows, but the remaining groups are still
                // processed.
                if (null == fpdr.StandardTags)
                {
                    continue;
                }
                foreach (IFailsafePrintDataStandardTag fpdsdt in fpdr.StandardTags)
                {
                    IIdent ident = fpdsdt.Ident;
                    // The ident is only read inside this registration scope, and the using block
                    // ends the scope even when a tag is skipped with continue.
                    using (ident.IdentManager.Register(Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode.None))
                    {
                        // Idents that are not operands, have no absolute address or give a null
                        // symbol are left out of the table rather than printed with placeholders.
                        IOperand operand = ident as IOperand;
                        if (null == operand)
                        {
                            continue;
                        }
                        string address = operand.AbsDispString;
                        if (string.IsNullOrEmpty(address))
                        {
                            continue;
                        }
                        // Only one leading percent sign is removed, so an address such as "%I0.0"
                        // prints as "I0.0", and an address without the sign is kept unchanged.
                        if (address[0] == '%')
                        {
                            address = address.Substring(1);
                        }
                        string symbol = ident.Display();
                        if (null == symbol)
                        {
                            continue;
                        }
                        printNode.Add(CreatePrintElementWithObject(
                            new string[] { address, symbol, sName}
                        ));
                    }
                }
            }

            // Index 0 of the table is the caption row, so a count of 1 means no tag was added;
            // this path and the early return above each add the no-data key exactly once.
            if (Structure.GetElementCount(printNode) <= 1)
            {
                // no standard data usage tags present
                RootNode.Add(CreatePrintElementWithKey(Master.StandardDataUsage_NoDataPresent));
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
            // A count below 2 matches the case where InitStructure added only the caption row, and
            // the no-data text then takes the place of the table.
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
            // The relative widths 25, 50 and 25 add up to 100, which gives the symbol column half
            // of the table width.
            BasicPrintContent.WriteLeafColumnDescription(xw2, Master.StandardDataUsage_Address, "25");
            BasicPrintContent.WriteLeafColumnDescription(xw2, Master.StandardDataUsage_Symbol, "50");
            BasicPrintContent.WriteLeafColumnDescription(xw2, Master.StandardDataUsage_FRuntimegroup, "25");
            xw2.WriteEndElement();
            StandardDataUsageGetLeafRows(GetNode("0"), xw2);
            // The first end element closed RootColumns; this one closes the element still open
            // from before it, so the writer is balanced before it is added to the document.
            xw2.WriteEndElement();
            clientContentDocument.AddClientContentItem(xw2);
        }

        private void StandardDataUsageGetLeafRows(IPrintNode printNode, XmlWriter xw)
        {
            int count = Structure.GetElementCount(printNode);
            if (count > 1)
            {
                // Starting at 1 skips the caption row, and each row writes exactly three cells in
                // address, symbol, runtime group order, matching the columns described in
                // LayoutStructure.
                for (int i = 1; i < count; ++i)
                {
                    var printElement = printNode.List[i];
                    xw.WriteStartElement("LeafRow");
                    for (int j = 0; j < 3; ++j)
                    {
                        BasicPrintContent.WriteTextCellSimpleTextLine(xw, GetStringData(printElement, j));
                    }
                    xw.WriteEndElement();
                }
            }
        }
    }
}
