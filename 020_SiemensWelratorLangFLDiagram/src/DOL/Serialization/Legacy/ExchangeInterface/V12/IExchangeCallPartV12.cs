/*
 * V12 counterpart of the V11 call-part builder, built on IExchangePartV12: call type, block
 * interface ident reference, callee and instance reference builders, and per-pin negation,
 * invisibility and a display name for call parameters.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.RepairCallBoxUsage;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12
{
    internal interface IExchangeCallPartV12 : IExchangePartV12
    {
        bool AddCallType(CallBoxUsage callBoxUsage);

        bool AddBlockInterfaceInfoIdentRefId(int refId);

        IExchangeReferenceV12 AddCalleeReference();

        IExchangeReferenceV12 AddInstanceReference();

        bool AddNegationForParameterConnection(string pinName);

        /// <summary>
        /// Set isInvisibleFlag
        /// </summary>
        /// <param name="pinName"></param>
        /// <returns></returns>
        bool AddInvisibleForParameterConnection(string pinName);

        bool AddDisplayName(string displayString);
    }
}
