/*
 * Template cardinality output: the number set for one named template variable.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface
{
    internal interface ITemplateCardinalityOutput : ITemplateBaseOutput
    {
        int Cardinality { get; }
    }
}
