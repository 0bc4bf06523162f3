/*
 * Write side shared by both part kinds. Its Add methods take single values for uid, gate, ENO
 * disabling and comment id, and entries for template cardinality, operation and type, equations
 * and negated pins that fit the list members of IPartLibraryElementCallData. Every method returns
 * a bool.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.ExchangeInterface
{
	// This interface is for FLDCallPart and FLDInstructionCallPart
	internal interface IExchangePartLibraryElementCallConverter
	{
		bool AddUid(int uId);

		bool AddGate(string gate);

		bool AddDisableENO(bool disableENO);

		bool AddCommentId(int commentId);

		bool AddTemplateCardinality(string variableName, int cardinality);

		bool AddTemplateOperation(string variableName, string operation);

		bool AddTemplateType(string variableName, ISplSwType ost, bool isAuto);

		bool AddEquation(bool valid, string equation);

		bool AddNegationForConnection(string pinName);
	}
}
