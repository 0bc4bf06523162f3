/*
 * An equation of a part with a validity flag, matching the valid and equation arguments of
 * AddEquation.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface
{
    internal interface IEquationData
    {
        bool Valid { get; }

        string EquationOfPart { get; }
    }
}
