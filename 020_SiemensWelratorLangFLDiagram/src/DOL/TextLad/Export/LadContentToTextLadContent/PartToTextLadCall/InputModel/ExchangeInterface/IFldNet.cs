/*
 * Read view of one collected network on the input side. It holds an optional language and mutable
 * lists of labels, references, parts and wires. Labels and references share the IReferenceData
 * type.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeInterface
{
    internal interface IFldNet : IPurgeData
    {
        ProgrammingLanguage? Language { get; }
        IList<IReferenceData> Labels { get; }
        IList<IReferenceData> References { get; }
        IList<IPartData> Parts { get; }
        IList<IWireData> Wires { get; }
    }
}
