/*
 * Holds one parameter of a call: its name, kind, direction, operand and negation flag. Only
 * Operand can be changed after construction.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface;
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataImpl
{
	class CallParameter : ICallParameter
	{
		public ParameterKind ParameterKind { get; }
		public string Operand { get; set; }
		public string Name { get; }
		public ParameterDirection ParameterDirection { get; }
		/// <summary>
		/// Declared nullable, but the constructor below always assigns true or false.
		/// </summary>
		public bool? Negated { get; }

		public CallParameter(string name, ParameterKind parameterKind, ParameterDirection parameterDirection, string operand, bool negated)
		{
			Name = name;
			ParameterKind = parameterKind;
			ParameterDirection = parameterDirection;
			Operand = operand;
			Negated = negated;
		}
	}
}
