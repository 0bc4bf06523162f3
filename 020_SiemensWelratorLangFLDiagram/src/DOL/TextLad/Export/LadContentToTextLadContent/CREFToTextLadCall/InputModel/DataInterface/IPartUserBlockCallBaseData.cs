/*
 * Common base of every part in a net's Parts list, exposing its integer UId and the Purge
 * operation.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface
{
    internal interface IPartUserBlockCallBaseData : IPurgeDataTextLad
    {
        int UId { get; }
    }
}
