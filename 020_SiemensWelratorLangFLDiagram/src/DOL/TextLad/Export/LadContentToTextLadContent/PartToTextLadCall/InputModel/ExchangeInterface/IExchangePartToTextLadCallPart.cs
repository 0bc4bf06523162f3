/*
 * Common contract for filling any part: UId, gate, ENO disabling, comment id, template
 * cardinality, operation and type keyed by variable name, an equation with a validity flag, and
 * pin negations. Call and instruction parts extend it.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeInterface
{
    internal interface IExchangePartToTextLadCallPart
    {
        bool AddUId(int uId);

        bool AddGate(string gate);

        bool AddDisableENO(bool disableENO);

        bool AddCommentId(int commentId);

        bool AddTemplateCardinality(string variableName, int cardinality);

        bool AddTemplateOperation(string varibaleName , string operation);

        bool AddTemplateType(string varibaleName, ISplSwType ost , bool isAuto);

        bool AddEquation(bool valid, string equation);

        bool AddNegationForConnection(string pinName);
    }
}
