/*
 * Per-network TextLad builder that hands out sub-builders for the network label, call parts and
 * wires. It has no generic part or reference builder.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.ExchangeInterface.ExchangeImpl;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.ExchangeInterface
{
    internal interface IExchangeNetTextLadBuilder
    {
        IExchangeNetworkLabelTextLadBuilder AddNetworkLabel();

        IExchangeCallPartTextLadBuilder AddCallPart();

        IExchangeWireTextLadBuilder AddWire();
    }
}
