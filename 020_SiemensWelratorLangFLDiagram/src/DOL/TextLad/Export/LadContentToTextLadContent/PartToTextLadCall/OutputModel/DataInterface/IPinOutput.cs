/*
 * A pin identified only by its name.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface
{
    internal interface IPinOutput
    {
        string Name { get; }
    }
}
