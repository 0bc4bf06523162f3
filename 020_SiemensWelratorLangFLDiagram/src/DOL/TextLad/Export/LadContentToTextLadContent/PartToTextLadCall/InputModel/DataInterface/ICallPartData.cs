/*
 * Call part input for the part-to-call conversion. Unlike the ORefToOperandString variant, its
 * callee and instance references are ICallTypeReferenceData with non-nullable UId and RefId, and
 * BlockInterfaceInfoIdentRefId is a plain int.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.DataInterface
{
    internal interface ICallPartData : IPartData, IPurgeData
    {
        ICallTypeReferenceData CalleeReferenceData { get; }

        ICallTypeReferenceData InstanceReferenceData { get; }

        int BlockInterfaceInfoIdentRefId { get; }

        string DisplayName { get; }

        IList<IPinData> NegatedParameterConnections { get; }

        IList<IPinData> InvisibleParameterConnections { get; }
    }
}
