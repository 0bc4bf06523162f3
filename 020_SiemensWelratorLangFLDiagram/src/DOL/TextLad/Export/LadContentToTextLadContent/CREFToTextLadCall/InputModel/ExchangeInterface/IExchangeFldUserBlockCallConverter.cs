/*
 * Top-level write side: AddNet returns a converter for each net, and Done reports a boolean.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface
{
    internal interface IExchangeFldUserBlockCallConverter
    {
        IExchangeNetUserBlockCallConverter AddNet();

        bool Done();
    }
}
