/*
 * Output record for one call parameter. Operand is its only settable member, and Negated is
 * nullable, so it can be left without a value.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.OutputModel.DataInterface
{
	internal interface ICallParameterData
	{
		string Name { get; }
		string Operand { get; set; }
		ParameterKind ParameterKind { get; }
		ParameterDirection ParameterDirection { get; }
		bool? Negated { get; }
	}
}
