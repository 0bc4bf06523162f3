/*
 * Extends the part adapter for calls: callee and instance references return adapters to fill, and
 * parameter pins are negated or hidden by name.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG.Exchange
{
    public interface IExchangeCallPartForFLG : IExchangePartForFLG
    {
        bool AddBlockInterfaceInfoIdentRefId(int refId);
        IExchangeReferenceForFLG AddCalleeReference();
        IExchangeReferenceForFLG AddInstanceReference();
        bool AddNegationForParameterConnection(string pinName);
        bool AddInvisibleForParameterConnection(string pinName);

    }
}
