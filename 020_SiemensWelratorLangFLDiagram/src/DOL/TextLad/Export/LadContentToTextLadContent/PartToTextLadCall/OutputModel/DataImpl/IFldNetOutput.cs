/*
 * Network on the output side of the part conversion. It exposes the language, labels, references,
 * parts and wires, and offers the methods that fill them. TextLad call parts and wire outputs are
 * created by the network and handed back, while call parts, instruction parts, labels and
 * references are built elsewhere and passed in. Parts holds IOutputModelPart, the common base of
 * IPartOutput and IPartToTextLadCallPart, so both kinds share one list.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataImpl
{
    internal interface IFldNetOutput : IPurgeData
    {
        ProgrammingLanguage? Language { get; }
        IList<IReferenceOutput> Labels { get; }
        IList<IReferenceOutput> References { get; }
        IList<IOutputModelPart> Parts { get; }
        IList<IWireOutput> Wires { get; }

        IPartToTextLadCallPart AddTextLadCallPart();

        IWireOutput AddWireOutput();

        bool AddCallPart(ICallPartOutput callPart);

        bool AddInstructionPart(IInstructionCallPartOutput instructionCallPart);

        bool AddNetworkLabel(IReferenceOutput reference);

        bool AddReference(IReferenceOutput reference);

        bool AddLang(ProgrammingLanguage language);

    }
}
