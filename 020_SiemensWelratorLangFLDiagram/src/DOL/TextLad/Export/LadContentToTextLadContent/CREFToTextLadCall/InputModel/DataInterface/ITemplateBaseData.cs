/*
 * Common base of template entries, each keyed by a variable name.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface
{
    internal interface ITemplateBaseData
    {
        string VariableName { get; }
    }
}
