namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.DataInterface
{
    /// <summary>
    /// The call part text lad builder, as its users call it.
    /// </summary>
    internal interface ICallPartTextLadBuilder : ExchangeInterface.IExchangeCallPartTextLadBuilder, ICallPartData
    {
    }
}
