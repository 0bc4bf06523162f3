/*
 * Template entry pairing a variable name with an operation string.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface
{
    internal interface ITemplateOperationData : ITemplateBaseData
    {
        string Operation { get; }
    }
}
