/*
 * Fills a reference, or a network label, with its UId and its TextLad operand text.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeInterface
{
    internal interface IExchangePartToTextLadCallReference
    {
        bool AddUId(int uId);

        bool AddTextLadOperand(string textLadOperand);
    }
}
