/*
 * Read side of a wire: Uid, power line flag and connections, held as base connection data so each
 * connection kind fits one list.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface
{
    internal interface IWireUserBlockCallData : IPurgeDataTextLad
    {
        int Uid { get; }

        bool IsPowerLine { get; }

        IList<IConnectionBaseData> Connections { get; }
    }
}
