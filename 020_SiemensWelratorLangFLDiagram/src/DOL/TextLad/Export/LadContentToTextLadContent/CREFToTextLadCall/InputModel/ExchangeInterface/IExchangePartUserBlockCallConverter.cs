/*
 * Write side shared by call and instruction parts, each method returning a boolean. The template,
 * equation and negation methods take one entry per call to feed the lists of
 * IPartUserBlockCallData, while uid, gate, ENO disabling and comment are single values.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface
{
    internal interface IExchangePartUserBlockCallConverter
    {
        bool AddUid(int uid);

        bool AddGate(string gate);

        bool AddDisableEno(bool disableEno);

        bool AddComment(int commentId);

        bool AddTemplateCardinality(string variableName, int cardinality);

        bool AddTemplateOperation(string variableName, string operation);

        bool AddTemplateType(string variableName, ISplSwType ost, bool isAuto);

        bool AddEquation(bool valid, string equation);

        bool AddNegationForConnection(string pinName);
    }
}
