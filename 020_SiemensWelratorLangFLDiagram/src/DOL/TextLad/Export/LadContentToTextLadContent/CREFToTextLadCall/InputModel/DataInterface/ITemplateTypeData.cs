/*
 * Template entry giving a variable's type and the IsAuto flag, as passed to AddTemplateType.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface
{
    internal interface ITemplateTypeData : ITemplateBaseData
    {
        ISplSwType SplSwType { get; }

        bool IsAuto { get; }
    }
}
