/*
 * Template type output: the type set for one named template variable, plus the isAuto flag passed
 * with it.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface
{
    internal interface ITemplateTypeOutput : ITemplateBaseOutput
    {
        ISplSwType Type { get; }

        bool IsAuto { get; }
    }
}
