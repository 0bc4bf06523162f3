/*
 * Identifies a pin only by its name string.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.DataInterface
{
    internal interface IPinData
    {
        string Name { get; }
    }
}
