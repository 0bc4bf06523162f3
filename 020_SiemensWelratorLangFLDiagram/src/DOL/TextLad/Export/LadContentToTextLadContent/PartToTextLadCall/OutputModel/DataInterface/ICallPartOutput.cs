/*
 * Output data of a call part that adds separate callee and instance references, the block
 * interface ident reference id, a display name, and the pins whose parameter connections are
 * negated or hidden. These pin lists are kept apart from the part-level lists.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface
{
    internal interface ICallPartOutput : IPartOutput
    {
        ICallTypeReferenceOutput CalleeReferenceData { get; }

        ICallTypeReferenceOutput InstanceReferenceData { get; }

        int BlockInterfaceInfoIdentRefId { get; }

        string DisplayName { get; }

        IEnumerable<IPinOutput> NegatedParameterConnections { get; }

        IEnumerable<IPinOutput> InvisibleParameterConnections { get; }

    }
}
