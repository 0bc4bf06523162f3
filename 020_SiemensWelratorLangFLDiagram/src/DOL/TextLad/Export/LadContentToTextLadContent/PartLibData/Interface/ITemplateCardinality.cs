/*
 * Pairs a template variable name with its integer cardinality value.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartLibData.Interface
{
    internal interface ITemplateCardinality
    {
        string Name { get; }
        int Value { get; }
    }
}
