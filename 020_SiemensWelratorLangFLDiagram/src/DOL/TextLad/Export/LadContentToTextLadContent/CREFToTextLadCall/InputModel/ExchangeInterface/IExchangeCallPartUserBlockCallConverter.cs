/*
 * Write side for call parts, adding the interface ident ref id, negated and invisible parameter
 * names and display name to the common part methods; callee and instance references are returned
 * for filling.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface
{
    internal interface IExchangeCallPartUserBlockCallConverter : IExchangePartUserBlockCallConverter
    {
        bool AddBlockInterfaceInfoIdentRefId(int refId);

        bool AddNegationForParameterConnection(string pinName);

        bool AddInvisibleForParameterConnection(string pinName);

        bool AddDisplayName(string displayString);

        IExchangeCallTypeReferenceUserBlockConverter AddCalleeReference();

        IExchangeCallTypeReferenceUserBlockConverter AddInstanceReference();
    }
}
