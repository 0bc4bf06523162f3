namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.ExchangeInterface
{
    /// <summary>
    /// The net text lad builder, as its users call it.
    /// </summary>
    internal interface INetTextLadBuilder : IExchangeNetTextLadBuilder, IUpdateDataTextLad, IPurgeDataTextLad, IFlushDataTextLad,
        ICreateExchangeToDecorateTextLad
    {
    }
}
