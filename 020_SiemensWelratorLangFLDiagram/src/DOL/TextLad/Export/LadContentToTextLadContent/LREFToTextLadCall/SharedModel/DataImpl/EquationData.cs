/*
 * Pairs an equation string for a part with a flag saying whether that equation is valid. Both
 * values are fixed at construction.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.SharedModel.DataImpl
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.DataInterface;

    /// <inheritdoc cref="IEquationData"/>
    /// <summary>
    /// DTO <see cref="IEquationData"/>.
    /// </summary>
    internal class EquationData : IEquationData
    {
        /// <inheritdoc/>
        public EquationData(bool valid, string equationOfPart)
        {
            // The flag is stored separately from the text, so an invalid equation may still carry
            // a non-null string.
            this.Valid = valid;
            this.EquationOfPart = equationOfPart;
        }

        /// <inheritdoc/>
        public bool Valid { get; }

        /// <inheritdoc/>
        public string EquationOfPart { get; }
    }
}
