/*
 * Write side of a TextLad call part: uid, name, comment id and template values, plus parameters
 * given either by kind or by name, each with direction, operand and negation flag.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface
{
    internal interface IExchangeTextLadCallPartUserBlockCallConverter
    {
        bool AddUid(int uid);

        bool AddCallPartName(string callPartName);

        bool AddCommentId(int commentId);

        bool AddTemplateValue(string key, string value, string type = "");

        bool AddParameter(ParameterKind kind, ParameterDirection direction, string operand, bool negated);

        bool AddNameParameter(string name, ParameterDirection direction, string operand, bool negated);
    }
}
