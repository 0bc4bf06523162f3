namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.DataInterface
{
    /// <summary>
    /// Base for all wire connection ends.
    /// </summary>
    internal interface IConnectionBaseData
    {
        /// <summary>
        /// gets the UId of the first Access partwhich this connection connetcs
        /// </summary>
        int UId { get; }
    }
}
