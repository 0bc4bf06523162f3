/*
 * Extends the common part contract with call-specific data: the called block's interface ident
 * reference id, per-pin negation and hiding of parameter connections, a display name, and separate
 * instance and callee type references.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeInterface
{
    internal interface IExchangePartToTextLadCallCallPart : IExchangePartToTextLadCallPart
    {
        bool AddBlockInterfaceInfoIdentRefId(int refId);

        bool AddNegationForParameterConnection(string pinName);

        bool AddInvisibleForParameterConnection(string pinName);

        bool AddDisplayName(string displayString);

        IExchangePartToTextLadCallCallTypeReference AddInstanceReference();

        IExchangePartToTextLadCallCallTypeReference AddCalleeReference();
    }
}
