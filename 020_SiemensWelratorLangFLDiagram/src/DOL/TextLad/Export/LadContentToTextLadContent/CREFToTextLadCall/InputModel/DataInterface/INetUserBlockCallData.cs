/*
 * Read side of one network: its parts, wires and references as lists, a network label and its
 * programming language, each matching an Add method of the net exchange converter. Parts are typed
 * as base data, so every part kind shares one list.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface
{
    internal interface INetUserBlockCallData : IPurgeDataTextLad
    {
        IList<IPartUserBlockCallBaseData> Parts { get; }

        IList<IWireUserBlockCallData> Wires { get; }

        IList<IReferenceUserBlockData> References { get; }

        IReferenceUserBlockData NetworkLabel { get; }

        ProgrammingLanguage ProgrammingLanguage { get; }
    }
}
