/*
 * Template operation output: the operation text set for one named template variable.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface
{
    internal interface ITemplateOperationOutput : ITemplateBaseOutput
    {
        string Operation { get; }
    }
}
