/*
 * Connection to a part pin together with its comment id; the flag marks connections made for call
 * part parameters.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.OutputModel.DataInterface
{
	internal interface IPartConnectionOutputData : IConnectionBaseOutputData
	{
		string PinName { get; }

		int CommentId { get; }

		bool IsCallPartParameterConnectionData { get; }
	}
}
