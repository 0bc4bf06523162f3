/*
 * Extends IPartData with a call part's callee and instance references, a nullable block interface
 * ident, a display name, and its negated and invisible parameter pins.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.DataInterface
{
    internal interface ICallPartData : IPartData, IPurgeDataTextLad
    {
        IReferenceData CalleeReferenceData { get; }

        IReferenceData InstanceReferenceData { get; }

        int? BlockInterfaceInfoIdentRefId { get; }

        string DisplayName { get; }

        IList<IPinData> NegatedParameterConnections { get; }

        IList<IPinData> InvisibleParameterConnections { get; }
    }
}
