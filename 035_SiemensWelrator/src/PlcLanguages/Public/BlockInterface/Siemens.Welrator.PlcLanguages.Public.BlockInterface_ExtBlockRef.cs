namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
    using System;
    using System.Text;

    /// <summary>
    /// Represents a reference to an external block which has been imported. It is supposed to be
    /// sufficient to detect expired references (referenced block modified or not found) but not to
    /// reliably identify the referenced block (it may only be similar but there is no guarantee that
    /// it's the original block, in particular if renamed, modified and reimported.).
    /// </summary>
    /// <remarks>Exact definition of expired ref is (structureModified of referenced block is greater
    /// than the structureModified stored in the ExtBlockRef. That excludes all types of block changes
    /// but ones that also change the compile units' structureModified but not content. For instance if
    /// the declaration of a struct data type is changed, the import file will have changed and the
    /// block will be reimported. The complete structure is built anew and compile units are re-created.
    /// Only if block is re-imported an identical copy will get the same structureModified which is
    /// forced by the load objects' CreatedDate column being identical to the block's structureModified.
    /// The ExtBlockRef class is introduced mainly to keep the "public" API as simple as possible.
    /// The value of the tracking guid may over time be stale. It's used by applications to find
    /// instances of the referenced object but finding, creating or removing an instance of
    /// the referenced block may cause copying of the tracking guid. That is temporary only as
    /// and when no more relevant instances are around alle may acquire another tracking guid.
    /// </remarks>
    [PublicUse]
    public sealed class ExtBlockRef
    {
        /// <summary>
        /// The last modified structure timestamp of the refered block.
        /// </summary>
        public DateTime StructureModified
        {
            get;
        }

        /// <summary>
        /// An identifier which allows to find same-named objects that are assumed but not known to
        /// be related to this reference.
        /// </summary>
        public Guid TrackingGuid
        {
        get;
        }

        /// <summary>
        /// ctor.
        /// </summary>
        /// <param name="structureModified">The last time structure was modified of the refered block.</param>
        /// <param name="trackingGuid">Guid to match old block if changed.</param>
        public ExtBlockRef(DateTime structureModified, Guid trackingGuid)
        {
            // No validation: any DateTime and any Guid, including Guid.Empty, are stored as given.
            // Both properties are get-only, so they cannot change after construction.
            this.StructureModified = structureModified;
            this.TrackingGuid = trackingGuid;
        }

        /// <summary>
        /// Returns a string representing this object.
        /// </summary>
        /// <returns>The representation string.</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("StructureModified=");
            // Appending a DateTime formats it with the current culture, so this text differs
            // between culture settings.
            sb.Append(this.StructureModified);
            sb.Append(" TGuid=");
            // The Guid is written in its default hyphenated form.
            sb.Append(this.TrackingGuid);
            return sb.ToString();
        }
    }
}
