/*
 * Read side of a call part collected for conversion: on top of the common part data it holds the
 * interface ident ref id, the negated and invisible parameter names, the display name, and the
 * callee and instance references, matching the call part exchange converter's Add methods.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface
{
    internal interface ICallPartUserBlockCallData : IPartUserBlockCallData, IPartUserBlockCallBaseData, IPurgeDataTextLad
    {
        int BlockInterfaceInfoIdentRefId { get; }

        string ParameterNameForNegation { get; }

        string ParameterNameForInvisible { get; }

        string DisplayName { get; }

        IExchangeCallTypeReferenceUserBlockConverter InstanceReference { get; }

        IExchangeCallTypeReferenceUserBlockConverter CalleeReference { get; }
    }
}
