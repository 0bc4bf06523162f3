/*
 * Holds one call parameter as an immutable record whose only settable property is Operand, so the
 * operand can be replaced after construction. The two constructors separate parameters identified
 * by a name from those identified only by a ParameterKind.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.SharedModel.DataImpl
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.DataInterface;

    /// <summary>
    /// DTO <see cref="ICallParameterData"/>.
    /// </summary>
    internal class CallParameterData : ICallParameterData
    {
        /// <inheritdoc/>
        public CallParameterData(string name, ParameterDirection direction, string operand, bool negated)
        {
            // Name is stored only by this constructor; the kind-based constructor leaves it null.
            this.Name = name;
            this.ParameterDirection = direction;
            this.Operand = operand;
            // A named parameter always gets ParameterKind.Name, whatever the caller intends, so
            // Kind and Name stay consistent.
            this.ParameterKind = ParameterKind.Name;
            this.Negated = negated;
        }

        /// <inheritdoc/>
        public CallParameterData(ParameterKind kind, ParameterDirection direction, string operand, bool negated)
        {
            // Name is not assigned here and stays null, so readers must check ParameterKind before
            // using Name.
            this.ParameterKind = kind;
            this.ParameterDirection = direction;
            this.Operand = operand;
            // Negated is nullable, but both constructors assign it from a plain bool, so it is
            // never null when built here.
            this.Negated = negated;
        }

        /// <inheritdoc/>
        public string Name { get; }

        /// <inheritdoc/>
        public string Operand { get; set; }

        /// <inheritdoc/>
        public ParameterKind ParameterKind { get; }

        /// <inheritdoc/>
        public ParameterDirection ParameterDirection { get; }

        /// <inheritdoc/>
        public bool? Negated { get; }
    }
}
