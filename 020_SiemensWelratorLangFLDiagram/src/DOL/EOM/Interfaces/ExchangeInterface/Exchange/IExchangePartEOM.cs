/*
 * Common builder contract for call and instruction parts within a net. Each Add call reports by
 * bool; template cardinality, operation and type are keyed by the template variable name, and
 * negation or invisibility is set per pin name. Parent leads back to the owning net builder.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange
{
	internal interface IExchangePartEOM
	{
		IExchangeNetEOM Parent { get; }
		bool AddUId(int uId);
		bool AddDisableENO(bool disableENO);
		bool AddCommentId(int commentId);
		bool AddTemplateCardinality(string variableName, int cardinality);
		bool AddTemplateOperation(string variableName, string operation);
		bool AddTemplateType(string variableName, string operandType, bool isAuto);
		bool AddEquation(string equation);

		// Negation A (x.StatPin="A")
		// Invisible B (x.StatPin=1)
		bool AddNegationForConnection(string pinName);
		bool AddInvisibleForConnection(string pinName);
	}
}
