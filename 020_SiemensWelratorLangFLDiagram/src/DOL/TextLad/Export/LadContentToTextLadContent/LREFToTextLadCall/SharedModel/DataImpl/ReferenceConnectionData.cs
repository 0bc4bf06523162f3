/*
 * Describes a connection to a reference element, which it identifies only by its UId.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.SharedModel.DataImpl
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.DataInterface;

    /// <inheritdoc cref="IConnectionBaseData"/>
    /// <summary>
    /// DTO <see cref="IConnectionBaseData"/>.
    /// </summary>
    internal class ReferenceConnectionData : IConnectionBaseData
    {
        /// <inheritdoc/>
        public ReferenceConnectionData(int uId)
        {
            // Any int is accepted, including 0, which cannot be told apart from an unset id.
            this.UId = uId;
        }

        /// <inheritdoc/>
        public int UId { get; }
    }
}
