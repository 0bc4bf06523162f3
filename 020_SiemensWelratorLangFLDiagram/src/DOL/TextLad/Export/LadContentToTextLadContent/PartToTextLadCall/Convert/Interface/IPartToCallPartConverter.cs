/*
 * Converts one part into a TextLad call part. It receives the target call part, the net, the
 * part's input data and the gate's library pin data, and reports the outcome as a bool.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartLibData.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.Convert.Interface
{
    internal interface IPartToCallPartConverter
    {
        bool Convert(IPartToTextLadCallPart textLadCallPart, IFldNet fldNet, IPartData part, IPartLibPinData partLibPinData);
    }
}
