/*
 * Output record for a text LAD call part: its name, comment id, template values and call
 * parameters, plus the UId from the base part record.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.OutputModel.DataInterface
{
	internal interface ITextLadCallPartUserBlockCallOutputData : IPartUserBlockCallBaseOutputData
	{
		string CallPartName { get; }

		int CommentId { get; }

		IList<ITemplateValueData> TemplateValues { get; }

		IList<ICallParameterData> Parameters { get; }
	}
}
