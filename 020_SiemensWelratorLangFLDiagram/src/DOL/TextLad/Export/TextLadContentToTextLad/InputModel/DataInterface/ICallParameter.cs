/*
 * Call parameter on the TextLad input side, with every member settable: name, operand, kind,
 * direction and a nullable negation flag.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.ExchangeInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.DataInterface
{
    internal interface ICallParameter
    {
        string Name { get; set; }

        string Operand { get; set; }

        ParameterKind ParameterKind { get; set; }

        ParameterDirection ParameterDirection { get; set; }

        bool? Negated { get; set; }
    }
}
