namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface
{
    /// <summary>
    /// The output model part, as its users call it: a part of the net output, purged with the net.
    /// </summary>
    internal interface IOutputModelPart : InputModel.ExchangeInterface.IPurgeData
    {
    }
}
