/*
 * Adds call-box data to the V11 part builder: the call type, the block interface ident reference,
 * callee and instance references returned as reference builders to fill further, and per-pin
 * negation, invisibility and a display name.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.RepairCallBoxUsage;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V11
{
	internal interface IExchangeCallPartV11 : IExchangePartV11
	{
		bool AddCallType(CallBoxUsage callBoxUsage);

		bool AddBlockInterfaceInfoIdentRefId(int refId);

		IExchangeReferenceV11 AddCalleeReference();

		IExchangeReferenceV11 AddInstanceReference();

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
