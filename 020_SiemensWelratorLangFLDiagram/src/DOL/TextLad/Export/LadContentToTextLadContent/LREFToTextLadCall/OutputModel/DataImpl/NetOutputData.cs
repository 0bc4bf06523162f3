/*
 * Plain mutable holder for the output of one converted network: its call parts, wires, network
 * label and programming language. Every property stays null or default until a caller assigns it,
 * since nothing is initialized here.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.OutputModel.DataInterface;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.OutputModel.DataImpl {
internal class NetOutputData : INetLibraryElementCallOutputData {
  public IList<ITextLadCallPartLibraryElementCallOutputData> TexLadCallParts { get; set; }

  public IList<IWireLibraryElementCallOutputData> Wires { get; set; }

  public IReferenceLibraryElementCallOutputData NetworkLabel { get; set; }

  public ProgrammingLanguage ProgrammingLanguage { get; set; }
    }
}
