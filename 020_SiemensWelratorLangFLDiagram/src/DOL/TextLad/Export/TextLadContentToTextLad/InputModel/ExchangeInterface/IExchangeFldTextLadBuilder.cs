/*
 * Top-level TextLad builder: each AddNet call returns an IExchangeNetTextLadBuilder, and Done
 * returns a bool.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.ExchangeInterface.ExchangeImpl;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.ExchangeInterface
{
    internal interface IExchangeFldTextLadBuilder
    {
        IExchangeNetTextLadBuilder AddNet();

        bool Done();
    }
}
