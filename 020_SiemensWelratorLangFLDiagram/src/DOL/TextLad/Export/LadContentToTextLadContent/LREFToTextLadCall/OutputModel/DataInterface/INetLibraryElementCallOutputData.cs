/*
 * Holds the result for one converted net: its call parts, its wires, its network label and its
 * programming language. All four are settable, so a converter can fill the record piece by piece.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.OutputModel.DataInterface
{
    internal interface INetLibraryElementCallOutputData
    {
        IList<ITextLadCallPartLibraryElementCallOutputData> TexLadCallParts { get; set; }

        IList<IWireLibraryElementCallOutputData> Wires { get; set; }

        IReferenceLibraryElementCallOutputData NetworkLabel { get; set; }

        ProgrammingLanguage ProgrammingLanguage { get; set; }
    }
}
