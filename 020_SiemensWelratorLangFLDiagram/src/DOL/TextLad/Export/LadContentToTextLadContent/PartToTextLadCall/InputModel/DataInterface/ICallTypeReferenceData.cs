namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.DataInterface
{
    /// <summary>
    /// Callee or instance reference of a call.
    /// </summary>
    internal interface ICallTypeReferenceData
    {
        /// <summary>
        /// gets the UId of the reference
        /// </summary>
        int UId { get; }

/// <summary>
/// gets the refId of the reference, which is associated with this call
/// </summary>
        int RefId { get; }

        /// <summary>
        /// gets the DisplayName of the reference, which is asoociated with this call
        /// </summary>
        string DisplayName { get; }
    }
}
