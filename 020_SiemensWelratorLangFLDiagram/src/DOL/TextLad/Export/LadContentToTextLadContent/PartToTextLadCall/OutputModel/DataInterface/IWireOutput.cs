/*
 * Output wire filled through its own Add methods, holding a UId, a power line flag and a list of
 * connections. A connection can go to a reference, to a part pin or call part parameter pin with
 * the part's comment id, or to a TextLad call part parameter chosen by kind or by name.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface
{
    internal interface IWireOutput : IPurgeData
    {
        int? UId { get; }
        bool? IsPowerline { get; }
        IList<IConnectionBaseOutput> Connections { get; }

        bool AddUid(int uid);

        bool AddIsPowerline(bool isPowerline);

        bool AddConnectionToReference(int reference);

        bool AddConnectionToPart(string pinName, int partUid, int commentId);

        bool AddConnectionToCallPartParameter(string pinName, int partUid, int commentId);

        bool AddConnection(ParameterKind kind, ParameterDirection direction, int PartUid);

        bool AddNameConnection(string name, ParameterDirection direction, int partUid);
    }
}
