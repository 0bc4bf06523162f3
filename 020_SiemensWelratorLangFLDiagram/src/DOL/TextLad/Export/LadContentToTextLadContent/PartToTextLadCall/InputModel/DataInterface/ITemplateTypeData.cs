/*
 * A template variable name with its ISplSwType and IsAuto flag, the same shape as the
 * ORefToOperandString variant.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.DataInterface
{
    internal interface ITemplateTypeData : ITemplateBaseData
    {
        ISplSwType Type { get; }

        bool IsAuto { get; }
    }
}
