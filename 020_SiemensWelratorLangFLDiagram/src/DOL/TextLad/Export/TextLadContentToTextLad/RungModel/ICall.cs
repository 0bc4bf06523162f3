namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.RungModel
{
    /// <summary>
    /// A call element of a rung.
    /// </summary>
    internal interface ICall : DataInterface.IRungElement
    {
    }
}
