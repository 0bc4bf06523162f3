/*
 * Fills a network label with its uid and TextLad operand text.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.ExchangeInterface
{
    internal interface IExchangeNetworkLabelTextLadBuilder
    {
        bool AddUid(int uid);

        bool AddTextLadOperand(string textLadOperand);
    }
}
