/*
 * Equation text of a part, with a flag telling whether it is valid.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.DataInterface
{
	internal interface IEquationData
	{
		bool Valid { get; }
		string EquationOfPart { get; }
	}
}
