using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.ExchangeInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.DataInterface
{
    /// <summary>
    /// Describes a MLC part uid
    /// </summary>
    internal interface IElementData
    {
        /// <summary>
        /// Unique within a network; rung elements and wires refer to parts by it.
        /// </summary>
        int Uid { get; }
    }
}
