/*
 * One parameter of a TextLad call part on the output side. Only Operand is settable, so it can be
 * filled after the parameter exists; Negated is nullable.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface
{
    internal interface ICallParameter
    {
        string Name { get; }
        ParameterKind ParameterKind { get; }
        string Operand { get; set; }
        ParameterDirection ParameterDirection { get; }
        bool? Negated { get; }
    }
}
