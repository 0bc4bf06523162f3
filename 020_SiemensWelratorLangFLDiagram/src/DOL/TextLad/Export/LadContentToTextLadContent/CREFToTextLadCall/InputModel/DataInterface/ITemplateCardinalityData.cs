/*
 * Template entry pairing a variable name with an integer cardinality.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface
{
    internal interface ITemplateCardinalityData : ITemplateBaseData
    {
        int Cardinality { get; }
    }
}
