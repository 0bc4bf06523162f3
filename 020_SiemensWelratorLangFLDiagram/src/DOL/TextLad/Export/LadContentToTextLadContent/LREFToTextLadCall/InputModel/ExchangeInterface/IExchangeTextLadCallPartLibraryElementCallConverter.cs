/*
 * Write side of a text LAD call part. AddParameter identifies a parameter by ParameterKind and
 * AddNameParameter by its name; both also take a direction, an operand and a negation flag.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.ExchangeInterface
{
	internal interface IExchangeTextLadCallPartLibraryElementCallConverter
	{
		bool AddUid(int uId);

		bool AddCallPartName(string name);

		bool AddCommentId(int commentId);

		bool AddTemplateValue(string key, string value, string type);

		bool AddParameter(ParameterKind kind, ParameterDirection direction, string operand, bool negated);

		bool AddNameParameter(string name, ParameterDirection direction, string operand, bool negated);
	}
}
