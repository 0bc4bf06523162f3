/*
 * A part already shaped as a TextLad call, with a name, UId, comment id, an ordered list of call
 * parameters and a list of template values, each set through its Add method. AddCallParameter
 * identifies a parameter by kind and AddNamedCallParameter by name. AddTemplateValue defaults the
 * type to an empty string.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface
{
    internal interface IPartToTextLadCallPart : IOutputModelPart
    {
        string CallPartName { get; }

        int UId { get; }

        IList<ICallParameter> CallParameters { get; }

        int CommentId { get; }

        IList<ITemplateValue> TemplateValues { get; }

        bool AddCallPartName(string callPartName);

        bool AddUId(int uId);

        bool AddCommentId(int commentId);

        bool AddTemplateValue(string key, string value, string type = "");

        bool AddCallParameter(ParameterKind kind, ParameterDirection direction, string operand, bool negated);

        bool AddNamedCallParameter(string name, ParameterDirection direction, string operand, bool negated);
    }
}
