/*
 * Key, value and type of one template entry on a TextLad call part; all three are settable.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface
{
    internal interface ITemplateValue
    {
        string Key { get; set; }

        string Value { get; set; }

        string Type { get; set; }
    }
}
