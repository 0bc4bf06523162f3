/*
 * Settable holder for one converted call part in the output model. Parameters starts as an empty
 * list so callers can append to it directly, while TemplateValues stays null until it is assigned.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.OutputModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.OutputModel.DataImpl {
internal class TextLadCallPartOutputData : ITextLadCallPartLibraryElementCallOutputData {
  public int UId { get; set; }

  public string CallPartName { get; set; }
  public int CommentId { get; set; }
  public IList<ITemplateValueData> TemplateValues { get; set; }

  public IList<ICallParameterData> Parameters {  get; set; } = new List<ICallParameterData>();
    }
}
