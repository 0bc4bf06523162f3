/*
 * Read side of a TextLad call part: its name, parameter list, comment id and template values. It
 * extends only the part base data, so unlike call and instruction parts it has no gate, equations
 * or negations.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.OutputModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface
{
    internal interface ITextLadCallPartUserBlockCallData : IPartUserBlockCallBaseData, IPurgeDataTextLad
    {
        string CallPartName { get; }

        IList<ICallParameterData> Parameters { get; }

        int CommentId { get; }

        IList<ITemplateValueData> TemplateValues { get; }
    }
}
