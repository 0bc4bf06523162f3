/*
 * Collects the identity of a library element call, namely its UId, display name and ident
 * reference id, through Add methods and exposes the same values through a read-only data
 * interface. The explicit IFldElement members return this object for both the exchange (write)
 * view and the access (read) view, so a value written through one is seen at once through the
 * other. Each Add method overwrites the previous value and returns true. Values never set keep
 * their defaults (0 for the ids, null for the name).
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.SharedModel.DataImpl
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.DataInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.ExchangeImpl.Factory;
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.ExchangeInterface;

    /// <inheritdoc cref="ICallPartReferenceLibraryElementCallData"/>
    /// <inheritdoc cref="IExchangeCallPartReferenceLibraryElementCallConverter"/>
    /// <summary>
    /// DTO <see cref="ICallPartReferenceLibraryElementCallData"/>.
    /// </summary>
    internal class CallPartReferenceLibraryElementCallConverter : ICallPartReferenceLibraryElementCallData, IExchangeCallPartReferenceLibraryElementCallConverter,
        IFldElement<IExchangeCallPartReferenceLibraryElementCallConverter, ICallPartReferenceLibraryElementCallData>
    {
        /// <inheritdoc/>
        public int UId { get; private set; }

        /// <inheritdoc/>
        public string DisplayName { get; private set; }

        /// <inheritdoc/>
        public int IdentRefId { get; private set; }

        /// <summary>
        /// The write view is this same instance, not a copy.
        /// </summary>
        IExchangeCallPartReferenceLibraryElementCallConverter IFldElement<IExchangeCallPartReferenceLibraryElementCallConverter, ICallPartReferenceLibraryElementCallData>.Exchange => this;

        /// <summary>
        /// The read view is also this instance, so it reflects every earlier Add call.
        /// </summary>
        ICallPartReferenceLibraryElementCallData IFldElement<IExchangeCallPartReferenceLibraryElementCallConverter, ICallPartReferenceLibraryElementCallData>.Access => this;

        /// <inheritdoc/>
        public bool AddUid(int uId)
        {
            // A repeated call replaces the earlier UId, and the result is true in every case.
            this.UId = uId;
            return true;
        }

        /// <inheritdoc/>
        public bool AddIdentRefId(int refId)
        {
            // Overwrites without validation, so a zero or negative refId is stored as given.
            this.IdentRefId = refId;
            return true;
        }

        /// <inheritdoc/>
        public bool AddDisplayName(string displayString)
        {
            // Null is accepted and stored, so DisplayName may be null after this call.
            this.DisplayName = displayString;
            return true;
        }
    }
}
