/*
 * Pairs a part id with an external link index; a new instance is invalid, with part id -1 and
 * FixedIndex.Invalid.
 */
namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage
{
    using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;

    internal sealed class StorageIdentifier
    {
        internal StorageIdentifier()
        {
            PartId = (XmlPartId) InvalidPartId;
            ExternalLinkId = FixedIndex.Invalid;
        }

        internal static readonly int InvalidPartId = -1;

        internal XmlPartId PartId { get; set; }

        internal FixedIndex ExternalLinkId { get; set; }

        /// <summary>
        /// Only the part id decides validity: an identifier with a usable link index but part id -1
        /// is still invalid.
        /// </summary>
        internal bool IsValid
        {
            get
            {
                return !(((int) PartId) == InvalidPartId);
            }
        }

        /// <summary>
        /// Also false when ExternalLinkId has been set to null.
        /// </summary>
        internal bool HasExternalLink
        {
            get { return ExternalLinkId != null && ExternalLinkId.HasExternalLink; }
        }
    }
}
