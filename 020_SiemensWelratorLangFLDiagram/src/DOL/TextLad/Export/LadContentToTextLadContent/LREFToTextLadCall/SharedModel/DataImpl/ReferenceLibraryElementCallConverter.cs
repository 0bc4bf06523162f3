/*
 * Carries a reference's UId and its TextLad operand string. One object serves as the writable
 * exchange view, the readable data view and the output data, so a value added through the exchange
 * side is what later output readers see. The explicit IFldElement members return this for both
 * views. Each Add method overwrites the earlier value and returns true.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.SharedModel.DataImpl
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.DataInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.ExchangeImpl.Factory;
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.ExchangeInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.OutputModel.DataInterface;

    /// <inheritdoc cref="IReferenceLibraryElementCallData"/>
    /// <inheritdoc cref="IExchangeReferenceLibraryElementCallConverter"/>
    /// <inheritdoc cref="IReferenceLibraryElementCallOutputData"/>
    /// <summary>
    /// DTO <see cref="IReferenceLibraryElementCallData"/>.
    /// </summary>
    internal class ReferenceLibraryElementCallConverter : IReferenceLibraryElementCallData, IExchangeReferenceLibraryElementCallConverter, IReferenceLibraryElementCallOutputData,
        IFldElement<IExchangeReferenceLibraryElementCallConverter, IReferenceLibraryElementCallData>
    {
        /// <inheritdoc/>
        public int UId { get; private set; }

        /// <inheritdoc/>
        public string TextLadOperand { get; private set; }

        /// <summary>
        /// Returns this instance, so the exchange and access views share one state.
        /// </summary>
        IExchangeReferenceLibraryElementCallConverter IFldElement<IExchangeReferenceLibraryElementCallConverter, IReferenceLibraryElementCallData>.Exchange => this;

        /// <summary>
        /// Reads through this view reflect the latest Add calls, with no snapshot taken.
        /// </summary>
        IReferenceLibraryElementCallData IFldElement<IExchangeReferenceLibraryElementCallConverter, IReferenceLibraryElementCallData>.Access => this;

        /// <inheritdoc/>
        public bool AddTextLadOperand(string textLadOperand)
        {
            // Overwrites any earlier operand; null is accepted and returned true like any other
            // value.
            this.TextLadOperand = textLadOperand;
            return true;
        }

        /// <inheritdoc/>
        public bool AddUid(int uId)
        {
            // A second call replaces the UId, and the method never reports failure.
            this.UId = uId;
            return true;
        }
    }
}
