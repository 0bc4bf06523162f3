/*
 * Output form of a reference or network label: an optional UId and the TextLad operand text.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface
{
    internal interface IReferenceOutput : IPurgeData
    {
        int? UId { get; }

        string TextLadOperand { get; }
    }
}
