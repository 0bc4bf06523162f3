/*
 * A reference with a nullable UId that carries finished operand text instead of the RefId and
 * display name used in the ORefToOperandString variant.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.DataInterface
{
    internal interface IReferenceData : IPurgeData
    {
        int? UId { get; }

        string TextLadOperand { get; }

    }
}
