/*
 * Output connection to a text LAD call part parameter, given by a direction together with either a
 * kind or a name; the factory has a separate creator for each form.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.OutputModel.DataInterface
{
	using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface;

	internal interface ITextLadCallPartConnectionOutputData : IConnectionBaseOutputData
	{
		ParameterDirection Direction { get; }

		ParameterKind Kind { get; }

		string Name { get; }
	}
}
