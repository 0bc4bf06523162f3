/*
 * Input view of one call parameter. Only Operand can be reassigned, and Negated is nullable, so a
 * parameter may have no negation value.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.DataInterface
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
