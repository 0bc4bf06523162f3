/*
 * One end of a wire on the TextLad input side, with a settable part uid, connection name and
 * parameter kind. These are the same three values IExchangeWireTextLadBuilder.AddParameter takes.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.DataTreeInterface;
using Siemens.Welrator.Lang.BlockLogic;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.ExchangeInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.DataInterface
{
    internal interface IConnection
    {
        int PartUid { get; set; }

        string Name { get; set; }

        ParameterKind ParameterKind { get; set; }
    }
}
