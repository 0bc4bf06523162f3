/*
 * Input data of a text LAD call part: its name, comment id, template values and parameters. These
 * match AddCallPartName, AddCommentId, AddTemplateValue and both parameter Add methods of its
 * exchange interface, so the parameter list can hold kind-based and name-based entries alike.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.DataInterface
{
	using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.ExchangeInterface;
	using System.Collections.Generic;

	internal interface ITextLadCallPartLibraryElementCallData : IPartLibraryElementCallBaseData, IPurgeDataTextLad
	{
		string CallPartName { get; }

		int CommentId { get; }

		IList<ITemplateValueData> TemplateValues { get; }

		IList<ICallParameterData> Parameters { get; }
	}
}
