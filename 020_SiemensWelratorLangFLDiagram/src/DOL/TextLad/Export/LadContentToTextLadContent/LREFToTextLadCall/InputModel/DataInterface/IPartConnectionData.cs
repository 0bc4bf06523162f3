/*
 * Input connection to a part pin with its comment id. AddConnectionToPart and
 * AddConnectionToCallPartParameter take the same arguments, so this flag is the only member here
 * that can tell their results apart.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.DataInterface
{
	internal interface IPartConnectionData : IConnectionBaseData
	{
		string PinName { get; }

		int CommentId { get; }

		bool IsCallPartParameterConnectionData { get; }
	}
}
