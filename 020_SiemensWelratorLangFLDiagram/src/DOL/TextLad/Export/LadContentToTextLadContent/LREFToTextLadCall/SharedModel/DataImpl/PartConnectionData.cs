/*
 * Describes one wire end attached to a pin of a part, identified by the part's UId and the pin
 * name, together with a comment id and a flag marking call-part parameter connections. All values
 * are immutable after construction.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.SharedModel.DataImpl
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.DataInterface;

    /// <inheritdoc cref="IPartConnectionData"/>
    /// <summary>
    /// DTO <see cref="IPartConnectionData"/>.
    /// </summary>
    internal class PartConnectionData : IPartConnectionData
    {
        /// <inheritdoc/>
        public PartConnectionData(int commentId, string pinName, int uId, bool isCallPartParameterConnectionData)
        {
            // The constructor takes commentId first, unlike the property order, so callers must
            // pass arguments in constructor order.
            this.CommentId = commentId;
            this.PinName = pinName;
            this.UId = uId;
            // The flag is stored as given, with no check against the pin name.
            this.IsCallPartParameterConnectionData = isCallPartParameterConnectionData;
        }

        /// <inheritdoc/>
        public string PinName { get; }

        /// <inheritdoc/>
        public int UId { get; }

        /// <inheritdoc/>
        public int CommentId { get; }

        /// <inheritdoc/>
        public bool IsCallPartParameterConnectionData { get; }
    }
}
