/*
 * Common base of the template outputs, giving the template variable name.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface
{
    internal interface ITemplateBaseOutput
    {
        string Name { get; }
    }
}
