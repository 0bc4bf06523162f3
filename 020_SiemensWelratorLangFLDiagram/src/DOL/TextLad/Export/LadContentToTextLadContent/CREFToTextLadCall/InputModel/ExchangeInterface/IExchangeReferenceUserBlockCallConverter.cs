/*
 * Write side of a reference or network label: its uid and its TextLad operand text.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface
{
    internal interface IExchangeReferenceUserBlockCallConverter
    {
        bool AddUid(int uid);

        bool AddTextLadOperand(string textLadOperand);
    }
}
