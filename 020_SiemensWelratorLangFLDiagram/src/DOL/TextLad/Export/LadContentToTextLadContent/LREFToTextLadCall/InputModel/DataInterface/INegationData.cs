/*
 * Names one pin whose connection is negated, the value passed to AddNegationForConnection.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.DataInterface
{
	internal interface INegationData
	{
		string PinName { get; }
	}
}
