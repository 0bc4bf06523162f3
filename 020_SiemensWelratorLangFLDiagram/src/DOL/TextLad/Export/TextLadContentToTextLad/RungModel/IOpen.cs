namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.RungModel
{
    /// <summary>
    /// The open, as its users call it.
    /// </summary>
    internal interface IOpen : DataInterface.IRungElement
    {
    }
}
