/*
 * Describes one connection of a call part for TextLad output, built either from a parameter kind
 * or from a parameter name, with its direction and UId. The same immutable object serves as both
 * the input and the output data interface.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.SharedModel.DataImpl
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.DataInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.OutputModel.DataInterface;

    /// <summary>
    /// DTO <see cref="ITextLadCallPartConnectionData"/>.
    /// </summary>
    internal class TextLadCallPartConnectionData : ITextLadCallPartConnectionData, ITextLadCallPartConnectionOutputData
    {
        /// <inheritdoc/>
        public TextLadCallPartConnectionData(ParameterKind kind, ParameterDirection direction, int uId)
        {
            // The kind-based constructor accepts any kind, including ParameterKind.Name, yet still
            // gives an empty name.
            this.UId = uId;
            this.Direction = direction;
            this.Kind = kind;
            // The name is set to an empty string instead of null, so Name is never null for
            // kind-based connections.
            this.Name = string.Empty;
        }

        /// <inheritdoc/>
        public TextLadCallPartConnectionData(string name, ParameterDirection direction, int uId)
        {
            // The name-based constructor fixes Kind to ParameterKind.Name, whatever the direction.
            this.UId = uId;
            this.Direction = direction;
            this.Kind = ParameterKind.Name;
            // The name passed in is stored unchecked, so a null argument yields a null Name.
            this.Name = name;
        }

        /// <inheritdoc/>
        public int UId { get; }

        /// <inheritdoc/>
        public ParameterDirection Direction { get; }

        /// <inheritdoc/>
        public ParameterKind Kind { get; }

        /// <inheritdoc/>
        public string Name { get; }
    }
}
