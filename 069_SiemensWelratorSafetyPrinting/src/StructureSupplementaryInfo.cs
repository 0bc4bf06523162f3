/*
 * Builds the supplementary-info section of the printout. InitStructure creates a root node with a
 * header element and a child node that holds two key/value elements: the print creation time and a
 * "--" placeholder for page numbers. LayoutStructure reads those elements back by navigator path
 * to write a header and a two-column key/value table. InitStructure must therefore run before
 * LayoutStructure, which depends on the paths "0 0" and "0 1".
 */
using System;
using Siemens.Automation.CommonServices.Printing.Content;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing;
using Siemens.Welrator.Safety.Interface;
using static Siemens.Welrator.Safety.Interface.Dlcs;
using Siemens.Welrator.Safety.Printing.Resources;

namespace Siemens.Welrator.Safety.Printing
{
    internal class StructureSupplementaryInfo : Structure
    {
        protected override string GetContentPrefix()
        {
            return "_10_SupplementaryInfo";
        }

        protected override void InitStructure()
        {
            RootNode = CreatePrintNode("Root");
            RootNode.Add(CreatePrintElementWithKey(Master.SupplementaryInfo_Header));

            IPrintNode supplementaryInfoNode = CreatePrintNode("SupplementaryInfo");
            RootNode.AddPrintNode(supplementaryInfoNode);

            // The order of the two additions fixes their indexes. The creation time is element 0
            // and the page-number entry is element 1, which layout addresses as "0 0" and "0 1".
            supplementaryInfoNode.Add(CreatePrintElementWithKeyValue(Master.SupplementaryInfo_PrintCreatedOn, GetCurrentLocalTime()));
            supplementaryInfoNode.Add(CreatePrintElementWithKeyValue(Master.SupplementaryInfo_PageNumbers, "--"));
        }

        protected override void LayoutStructure(IClientContentDocument clientContentDocument)
        {
            if (clientContentDocument == null)
            {
                return;
            }

            ClientContentItem header = BasicPrintContent.GetHeader1(GetKey("0"));
            clientContentDocument.AddClientContentItem(header);

            // The two column captions are the keys of the two elements. Only the creation-time
            // value is written as cell text, while the page-number cell is produced by
            // WritePageNumbers instead of the "--" value.
            string descriptionString = ((IPrintElementNavigator)RootNode)["0 0"].Key;
            string valueString = ((IPrintElementNavigator)RootNode)["0 1"].Key;

            string rootData = ((IPrintElementNavigator)RootNode)["0 0"].Value;

            var xwSupplementaryInfo = clientContentDocument.CreateClientContentItem(GetContentItemId("SupplementaryInfo"));

            BasicPrintContent.WriteSingleFragmentTable(xwSupplementaryInfo, IntendedLayout.KeyValue);

            xwSupplementaryInfo.WriteStartElement("RootColumns");

            // The description and value columns are given widths of "30" and "70".
            BasicPrintContent.WriteLeafColumnDescription(xwSupplementaryInfo, descriptionString, "30");
            BasicPrintContent.WriteLeafColumnDescription(xwSupplementaryInfo, valueString, "70");

            xwSupplementaryInfo.WriteEndElement(); //end RootColumns

            xwSupplementaryInfo.WriteStartElement("LeafRow");
            BasicPrintContent.WriteTextCellSimpleTextLine(xwSupplementaryInfo, rootData);
            BasicPrintContent.WritePageNumbers(xwSupplementaryInfo);
            xwSupplementaryInfo.WriteEndElement(); //end LeafRow

            xwSupplementaryInfo.WriteEndElement(); //end TableClientContentItem
            clientContentDocument.AddClientContentItem(xwSupplementaryInfo);
        }

        private string GetCurrentLocalTime()
        {
            // When the developer setting for UTC time in the print center is active, a fixed
            // DateTime replaces DateTime.UtcNow, so every printout shows the same timestamp.
            // Otherwise the current UTC time is formatted.
            return StructureGeneralInfo.GetTimeInFailsafeFormat(((IFailsafeDevSetting)(object)base.WorkingContext.DlcManager.Load(Dlcs.DevSettingDispatch)).IsDeveloperSettingActive(DevelopmentSettings.PrintCenterShowsUtcTime) ? new DateTime(1970, 1, 1, 0, 0, 0) : DateTime.UtcNow);
        }
    }
}
