namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.RungModel
{
    /// <summary>
    /// The powerrail, as its users call it.
    /// </summary>
    internal interface IPowerrail : DataInterface.IRungElement
    {
    }
}
