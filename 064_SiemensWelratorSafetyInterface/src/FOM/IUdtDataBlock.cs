namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Represents a data block that is based on a user data type.
    /// </summary>
    public interface IUdtDataBlock : IStandardBlock, IOfflineBlockBase
    {
        /// <summary>
        /// The UDT this data block is based on.
        /// </summary>
        IUdt Udt { get; }
    }
}
