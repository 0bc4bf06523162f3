namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.RungModel
{
    /// <summary>
    /// A wire element of a rung.
    /// </summary>
    internal interface IWire : DataInterface.IRungElement
    {
    }
}
