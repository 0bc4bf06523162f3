namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.DataInterface
{
    /// <summary>
    /// The wire text lad builder, as its users call it.
    /// </summary>
    internal interface IWireTextLadBuilder : ExchangeInterface.IExchangeWireTextLadBuilder, IWireData
    {
    }
}
