namespace Siemens.Welrator.Lang.Online.DomainModel
{
    /// <summary>
    /// The software block, as its users call it.
    /// </summary>
    public interface ISoftwareBlock
    {
        /// <summary>The block's type and number.</summary>
        BlockID BlockID { get; }

        bool IsDeleted { get; }

        string Name { get; }

        string Subtype { get; }

        System.DateTime CodeModifiedTimestamp { get; }

        /// <summary>The name of the software unit the block belongs to; empty where it belongs to none.</summary>
        string UnitName { get; }

        bool HasNamespace { get; }
    }
}
