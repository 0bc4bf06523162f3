/*
 * Fills one call part for the TextLad text with a uid, call name, comment id, parameters and
 * templates. One AddParameter overload takes no operand, the name argument is optional, and the
 * template type defaults to empty.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.ExchangeInterface
{
    internal interface IExchangeCallPartTextLadBuilder
    {
        bool AddUid(int uid);

        bool AddCallPartName(string callPartName);

        bool AddParameter(ParameterKind parameterKind, ParameterDirection direction, bool? negated, string name = null);

        bool AddParameter(ParameterKind parameterKind, ParameterDirection direction, string operand , bool? negated, string name = null);

        bool AddTemplate(string name, string value, string type = "");

        bool AddCommentId(int commentId);
    }
}
