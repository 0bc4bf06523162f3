namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeInterface
{
    /// <summary>
    /// Reference to a called block type or instance, given by UId, ident ref id and an optional
    /// display name.
    /// </summary>
    internal interface IExchangePartToTextLadCallCallTypeReference
    {
        /// <summary>
        /// Here the UId for the specific block type, not for the part
        /// </summary>
        bool AddUId(int uId);

        /// <summary>
        /// The ident ref id resolves the referenced ident, not the editor element.
        /// </summary>
        bool AddIdentRefId(int refId);

        /// <summary>
        /// For Example For CallPart
        /// Only in Instance reference !!! if instance reference is empty use callee reference
        /// </summary>
        bool AddDisplayName(string displayString);
    }
}
