/*
 * Two fixed notice chapters, one for a print lock and one for a product lock, built the same way.
 * InitStructure stores a header text and a child node "AdditionalText" holding the message text.
 * LayoutStructure prints the header as a level-1 header and the message as a text line in its own
 * content item.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.Printing.Content;
using Siemens.Welrator.Safety.Printing.Resources;

namespace Siemens.Welrator.Safety.Printing
{
    internal class StructurePrintLock : Structure
    {

        protected override string GetContentPrefix()
        {
            return "_0_PrintLock";
        }

        protected override void InitStructure()
        {
            var layer1 = Master.PrintLock_Header;
            this.RootNode = CreatePrintNode("Root");

            // LayoutStructure reads this header through route "0" and the message added to the
            // child node through route "0 0".
            RootNode.Add(CreatePrintElementWithKey(layer1));

            var additionalTextNode = CreatePrintNode("AdditionalText");
            RootNode.AddPrintNode(additionalTextNode);
            additionalTextNode.Add(CreatePrintElementWithKey(Master.PrintLock_Message));
        }

        protected override void LayoutStructure(IClientContentDocument clientContentDocument)
        {
            if (clientContentDocument == null)
            {
                return;
            }

            var chapterHeader = BasicPrintContent.GetHeader1(GetKey("0"));
            clientContentDocument.AddClientContentItem(chapterHeader);

            // The item id becomes "_0_PrintLock_AdditionalText", which is distinct from the
            // product-lock chapter's "_0_ProductLock_AdditionalText".
            var additionalText = clientContentDocument.CreateClientContentItem(GetContentItemId("AdditionalText"));
            BasicPrintContent.WriteSimpleTextLine(additionalText, GetKey("0 0"));

            clientContentDocument.AddClientContentItem(additionalText);
        }
    }

    internal class StructureProductLock : Structure
    {

        protected override string GetContentPrefix()
        {
            return "_0_ProductLock";
        }

        protected override void InitStructure()
        {
            var layer1 = Master.ProductLock_Header;

            RootNode = CreatePrintNode("Root");

            // Same shape as the print-lock chapter; only the resource texts and the prefix differ.
            RootNode.Add(CreatePrintElementWithKey(layer1));

            var additionalTextNode = CreatePrintNode("AdditionalText");
            RootNode.AddPrintNode(additionalTextNode);
            additionalTextNode.Add(CreatePrintElementWithKey(Master.ProductLock_Message));
        }

        protected override void LayoutStructure(IClientContentDocument clientContentDocument)
        {
            if (clientContentDocument == null)
            {
                return;
            }

            var chapterHeader = BasicPrintContent.GetHeader1(GetKey("0"));
            clientContentDocument.AddClientContentItem(chapterHeader);

            var additionalText = clientContentDocument.CreateClientContentItem(GetContentItemId("AdditionalText"));
            BasicPrintContent.WriteSimpleTextLine(additionalText, GetKey("0 0"));

            clientContentDocument.AddClientContentItem(additionalText);
        }
    }
}
