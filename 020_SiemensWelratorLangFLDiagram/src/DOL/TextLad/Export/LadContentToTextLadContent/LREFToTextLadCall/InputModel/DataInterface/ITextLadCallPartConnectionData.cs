/*
 * Input connection to a call part parameter, given by a direction and either a kind or a name.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.DataInterface
{
	internal interface ITextLadCallPartConnectionData : IConnectionBaseData
	{
		ParameterDirection Direction { get; }

		ParameterKind Kind { get; }

		string Name { get; }
	}
}
