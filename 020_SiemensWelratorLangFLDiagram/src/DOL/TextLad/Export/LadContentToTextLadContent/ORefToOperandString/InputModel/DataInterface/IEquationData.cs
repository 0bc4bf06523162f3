namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.DataInterface
{
    /// <summary>
    /// Enable input equation of a part, kept with a flag saying whether it is valid.
    /// </summary>
    internal interface IEquationData 
    {
        /// <summary>
        /// Gets if Enable Input Equation is valid
        /// </summary>
        bool Valid { get; }

        /// <summary>
        /// Gets Enable Input Equation of a Call Part
        /// </summary>
        string Equation { get; }
    }
}
