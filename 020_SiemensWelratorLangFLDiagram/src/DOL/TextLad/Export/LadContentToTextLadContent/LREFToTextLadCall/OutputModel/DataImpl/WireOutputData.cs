/*
 * Settable holder for one output wire, made up of its id, a power line flag and its connections;
 * Connections is null until a caller assigns a list.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.OutputModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.OutputModel.DataImpl {
internal class WireOutputData : IWireLibraryElementCallOutputData {
  public int Uid { get; set; }

  public bool IsPowerLine { get; set; }

  public IList<ITextLadCallPartConnectionOutputData> Connections { get; set; }
    }
}
