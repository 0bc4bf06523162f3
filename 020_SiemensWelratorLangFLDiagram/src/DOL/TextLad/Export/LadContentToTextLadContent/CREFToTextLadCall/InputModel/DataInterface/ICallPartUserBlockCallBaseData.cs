/*
 * Exposes only a call part's integer Uid, spelled differently from the UId of
 * IPartUserBlockCallBaseData.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface
{
    internal interface ICallPartUserBlockCallBaseData
    {
        int Uid { get; }
    }
}
