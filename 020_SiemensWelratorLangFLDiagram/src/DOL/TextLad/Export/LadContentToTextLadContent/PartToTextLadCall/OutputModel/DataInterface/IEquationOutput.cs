/*
 * Equation text of a part, paired with a flag telling whether it is valid.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface
{
    internal interface IEquationOutput
    {
        bool Valid { get; }
        string EquationOfPart { get; }
    }
}
