/*
 * Wraps the name of a pin whose connection is negated, as an immutable single value.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.SharedModel.DataImpl
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.DataInterface;

    /// <inheritdoc cref="INegationData"/>
    /// <summary>
    /// DTO <see cref="INegationData"/>.
    /// </summary>
    internal class NegationData : INegationData
    {
        /// <inheritdoc/>
        public NegationData(string pinName)
        {
            // Stored unchecked, so null or empty pin names pass through.
            this.PinName = pinName;
        }

        /// <inheritdoc/>
        public string PinName { get; }
    }
}
