namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.DataInterface
{
    /// <summary>
    /// Equation of a part, kept with a validity flag.
    /// </summary>
    internal interface IEquationData
    {
        /// <summary>
        /// Gets if Enable Input Equation is valid
        /// </summary>
        bool Valid { get; }

        /// <summary>
        /// Gets Equation of Part
        /// </summary>
        string EquationOfPart { get; }
    }
}
