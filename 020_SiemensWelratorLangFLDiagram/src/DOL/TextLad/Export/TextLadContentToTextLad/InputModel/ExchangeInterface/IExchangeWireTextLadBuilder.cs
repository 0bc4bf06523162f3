/*
 * Fills one wire with its uid and whether it is a power rail. Each connected part end is given as
 * a kind, a part uid and an optional name.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.ExchangeInterface
{
    internal interface IExchangeWireTextLadBuilder
    {
        bool AddUid(int uid);

        bool AddIsPowerRail(bool isPowerRail);

        bool AddParameter(ParameterKind parameterKind, int partUid, string connectionName = null);
    }
}
