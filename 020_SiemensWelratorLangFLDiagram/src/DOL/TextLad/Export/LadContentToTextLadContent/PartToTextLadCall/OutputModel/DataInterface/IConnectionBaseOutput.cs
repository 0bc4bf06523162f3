/*
 * Element type of IWireOutput.Connections; part connections and TextLad call part connections
 * extend it.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface
{
    internal interface IConnectionBaseOutput
    {
        /// <summary>
        /// Editor element UId
        /// </summary>
        int UId { get; }
    }
}
