namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.DataInterface
{
    /// <summary>
    /// The network label text lad builder, as its users call it.
    /// </summary>
    internal interface INetworkLabelTextLadBuilder : ExchangeInterface.IExchangeNetworkLabelTextLadBuilder, INetworkLabelData
    {
    }
}
