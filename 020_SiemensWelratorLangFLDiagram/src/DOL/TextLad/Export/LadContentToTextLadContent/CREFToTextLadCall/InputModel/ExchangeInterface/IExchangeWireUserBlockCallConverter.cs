/*
 * Write side of a wire: uid and power line flag, then connections to a reference, a part pin, a
 * call part parameter pin, or a parameter given by kind or by name with a direction, matching
 * ITextLadCallPartConnectionData.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface
{
    internal interface IExchangeWireUserBlockCallConverter
    {
        bool AddUid(int uid);

        bool AddIsPowerLine(bool isPowerLine);

        bool AddConnectionToReference(int reference);

        bool AddConnectionToPart(string pinName, int partUid, int commentId);

        bool AddConnectionToCallPartParameter(string pinName, int partUid, int commentId);

        bool AddConnection(ParameterKind kind, ParameterDirection direction, int PartUid);

        bool AddNameConnection(string name, ParameterDirection direction, int partUid);
    }
}
