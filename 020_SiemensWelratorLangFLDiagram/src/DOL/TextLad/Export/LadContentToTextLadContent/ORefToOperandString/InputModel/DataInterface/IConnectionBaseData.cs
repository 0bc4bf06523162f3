namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.DataInterface
{
    /// <summary>
    /// Base for all wire connection ends; Uid names the element at that end.
    /// </summary>
    internal interface IConnectionBaseData
    {
        /// <summary>
        /// gets the UId of the first Access partwhich this connection connetcs
        /// </summary>
        int Uid { get; }
    }
}
