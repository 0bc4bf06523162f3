namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.RungModel.DataInterface
{
    /// <summary>
    /// Id is a part uid or a wire uid depending on RungElementType.
    /// </summary>
    internal interface IRungElement
    {
        RungElementType RungElementType { get; }

        /// <summary>
        /// Uid of call or of the free pot
        /// </summary>
        int Id { get; }
    }
}
