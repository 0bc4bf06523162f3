/*
 * Output record for one call part. Parameters starts as an empty list, so adding works
 * immediately; TemplateValues has no initializer and is null until assigned.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.OutputModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.OutputModel.DataImpl
{
    internal class TextLadCallPartOutputData : ITextLadCallPartUserBlockCallOutputData, IPartUserBlockCallBaseOutputData
    {
        public int UId { get; set; }

        public string CallPartName { get; set; }

        public IList<ICallParameterData> Parameters { get; set; } = new List<ICallParameterData>();

        public int CommentId { get; set; }

        public IList<ITemplateValueData> TemplateValues { get; set; }
    }
}
